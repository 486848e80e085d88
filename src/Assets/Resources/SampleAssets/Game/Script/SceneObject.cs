/*
 * Pooled scene segment: Init records its start position in a table shared by all instances and
 * parks it inactive in the pool under Global.P_SCENE plus idx, Reset restores that position (so
 * Init must run first), and Dispose returns it to the same pool key.
 */
using UnityEngine;
using NorvaDex.Utils;
using System;
public class SceneObject : MonoBehaviour,IDisposable
{
	public int idx = 0;
	private static Vector3[] InitPositions = new Vector3[Global.MAX_SCENE_NUM];
	private float _width = 0;
	/// <summary>
	/// Measured once along z from this object's renderer, or else the Road/Object child's, and
	/// cached while positive.
	/// </summary>
	public float Width {
		get {
			if (_width <= 0) {
				MeshRenderer ren = gameObject.GetComponent<MeshRenderer> ();
				if (ren == null) {
					ren = transform.Find ("Road/Object").GetComponent<MeshRenderer>();
				}
				if (ren == null) {
					Debug.LogError("can't find scene object's meshrender");
				}
				_width = ren.bounds.size.z;
			}
			return _width;
		}
	}
	
	void Awake(){
		enabled = false;
	}

	public void Init(){
		enabled = false;
		gameObject.SetActiveRecursively (false);
		SafeObjPool<SceneObject>.Add (Global.P_SCENE + idx, this);
		InitPositions[idx] = transform.position;
	}
	
	public void Reset(){
		transform.position = InitPositions [idx];
	}
	
	public void Dispose(){
		gameObject.SetActiveRecursively (false);
		SafeObjPool<SceneObject>.Add (Global.P_SCENE + idx, this);
	}
}
