/*
 * Stops its own frame updates, and forwards prop hiding to Game.
 */
using UnityEngine;
public class MainMoto : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Disabling stops Update calls, but onAfterThrowProp still works.
		enabled = false;
	}
	
	void Update () {
			
	}

	public void onAfterThrowProp()
	{
		Game.Instance.HideProp();
	}
}
