/*
 * The component turns off its own Update at Start. onAfterNpcMotoSlidedown stops and flags the car
 * in Game.sight.MoveTargetCarPrevious. It then tweens the moto 30 units forward, -2 to 1 sideways,
 * with an extra yaw of 180–359 degrees, over one second.
 */
using UnityEngine;

public class NpcMoto : MonoBehaviour {

	// Use this for initialization
	void Start () {
		enabled = false;
	}
	
	void Update () {
	}
	
	public void onAfterNpcMotoSlidedown()
	{
		if (Game.sight.MoveTargetCarPrevious == null)
		{
			Debug.LogError("MoveTargetCarPrevious == null");
			return;
		}
		Game.sight.MoveTargetCarPrevious.Speed = 0;
		Game.sight.MoveTargetCarPrevious.IsCollider = true;
		int dir = Random.Range(180, 360);
		Vector3 angle = new Vector3(0, dir, 0) + transform.eulerAngles;
		GoTweenConfig config = new GoTweenConfig();
		config.position(transform.position + new Vector3(Random.Range(-2, 2), 0, 30));
		config.localEulerAngles(angle);
		Go.to (transform, 1f, config);
	}
}
