using UnityEngine;

/// <summary>
/// 摄像机跟踪组件（敌方角色模型死亡时摄像机前后移动跟随，适用于2.5D效果）
/// </summary>
[AddComponentMenu("NorvaDex/Assist/SmoothFollow")]
public class SmoothFollow : MonoBehaviour {	
	// The target we are following
	public Transform target;
	
	// The distance in the x-z plane to the target
	public float distance = 10.0f;

	// the height we want the camera to be above the target
	public float height = 5.0f;
	
	public float heightDamping = 0.5f;
	
	public float rotationDamping = 0.3f;
	
	public Vector3 offset = Vector3.zero;
	
	public bool lookAt = true;
	
	private float _RefRotation;

	private float _RefHigh;
	
	void LateUpdate () {
		// Early out if we don't have a target
		if (!target) {return;}
        float wantedRotationAngle = target.eulerAngles.y;
        float wantedHeight = target.position.y + height;

		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
    	
		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.SmoothDampAngle(currentRotationAngle, wantedRotationAngle, ref _RefRotation, rotationDamping);
    
		// Damp the height
		currentHeight = Mathf.SmoothDamp(currentHeight, wantedHeight, ref _RefHigh, heightDamping);
		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
	
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		transform.position = target.position;
		transform.position -= currentRotation * Vector3.forward * distance;
	
		// Set the height of the camera
		transform.position = new Vector3(transform.position.x,currentHeight ,transform.position.z);
		
		if(lookAt){ transform.LookAt(target.transform.position + offset);}
	}
}
