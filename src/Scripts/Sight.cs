/*
 * Drives a targeting reticle from a start transform to a target Car. After Show, Update glides the
 * green marker toward the target at 250 units per second, then snaps it on and parents it to the
 * target. While the target is 0 to 150 ahead of the start in z, a red marker tracks the start's x
 * at the target's depth and the green marker pulses in scale. Reset clears the current references
 * and keeps them as the Previous ones only when all three were set.
 */
using UnityEngine;
using Holoville.HOTween;

public class Sight : MonoBehaviour {
	public static readonly float MIN_TO_ATTACK = 0;
	public static readonly float MAX_TO_ATTACK = 150;
	public static readonly float MAX_TO_SEARCH_ATTACK = 280;
	public static readonly float MIN_TO_SEARCH_ATTACK = 1;
	public static readonly float ACCURACY_TO_ATTACK = 1;

	private Transform _moveTarget;
	private Transform _startObject;
	private Car _moveCar;
	
	private Transform _moveTargetPrevious;
	private Transform _startObjectPrevious;
	private Car _moveCarPrevious;
	
	private bool isEndSighting = false;

	private Vector3 initialRotationGreen;
	private Vector3 initialScaleGreen;
	private float sightGreenTimer = 0f;

	private Transform sightGreen;
	private Transform sightRed;
	void Awake(){
		sightGreen = transform.Find ("SightGreen");
		sightRed = transform.Find ("SightRed");
		initialRotationGreen = sightGreen.eulerAngles;
		initialScaleGreen 	 = sightGreen.localScale;
		sightGreen.gameObject.active = false;
		sightRed.gameObject.active = false;
	}
	
	
	void Update(){
		// Nothing to track until Show has supplied all three references;
		// SetActiveRecursively(false) and Reset clear them.
		if (_startObject == null || _moveCar == null || _moveTarget == null){
			return;
		}

		if(_moveTarget != null && !isEndSighting){
			Vector3 targetOnSightY = new Vector3(_moveTarget.position.x, sightGreen.position.y, _moveTarget.position.z);
			sightGreen.position = Vector3.MoveTowards(sightGreen.position, targetOnSightY, Time.deltaTime * 250);
			
			float dx = sightGreen.position.x - _moveTarget.position.x;
			float dz = sightGreen.position.z - _moveTarget.position.z;
			// The snap radius is twice the per-frame step: at deltaTime 0.02 the marker moves 5
			// units per frame and locks on once within 10.
			if(Mathf.Sqrt(Mathf.Pow(dx, 2) + Mathf.Pow (dz,2)) < Time.deltaTime * 500){
				sightGreen.position = new Vector3(_moveTarget.position.x, sightGreen.position.y, _moveTarget.position.z);
				// Parenting makes the marker follow the target with no further per-frame moves.
				sightGreen.parent = _moveTarget;
				isEndSighting = true;
			}
			
		}
		
		if(isEndSighting){
			if(sightGreen.position.z - _startObject.position.z < MAX_TO_ATTACK && sightGreen.position.z - _startObject.position.z > MIN_TO_ATTACK){
				if(!sightRed.gameObject.active){
					sightRed.gameObject.SetActiveRecursively(true);
				}
				
				sightRed.position = new Vector3(_startObject.position.x,sightGreen.position.y, sightGreen.position.z);
				
				
				// Every SIGHT_GREEN_SCALE_TIME seconds a pulse starts: the marker goes to half
				// scale over half that time, then the completion callback divides the scale it has
				// at that moment by 0.5.
				if (sightGreenTimer < Global.SIGHT_GREEN_SCALE_TIME) {
					sightGreenTimer += Time.deltaTime;
				} else {
					sightGreenTimer = 0f;
					GoTweenConfig tweenSightGreen = new GoTweenConfig ();
					tweenSightGreen.vector3Prop("localScale", sightGreen.localScale * 0.5f);
					tweenSightGreen.onComplete(delegate {
						Go.to (sightGreen, Global.SIGHT_GREEN_SCALE_TIME/2f, new GoTweenConfig().vector3Prop("localScale", sightGreen.localScale / 0.5f));								
					});
					Go.to (sightGreen, Global.SIGHT_GREEN_SCALE_TIME/2f, tweenSightGreen);
				}
				
			}else{
				// On leaving range, the red marker is hidden only once, the pulse is killed and
				// the scale is restored, so a half-finished pulse does not leave the marker
				// shrunk.
				if (sightRed.gameObject.active){
					sightRed.gameObject.SetActiveRecursively(false);
					Go.killAllTweensWithTarget(sightGreen);
					sightGreen.localScale = initialScaleGreen;
				}
			}
			
		}
	}
	
	public void Show(Transform startObject, Car endObject){
		transform.gameObject.active = true;
		sightGreen.gameObject.SetActiveRecursively(true);
		sightGreen.eulerAngles = initialRotationGreen;
		sightGreen.localScale  = initialScaleGreen;
		sightGreenTimer = 0f;
		sightRed.gameObject.SetActiveRecursively(false);
		_startObject = startObject;
		_moveCar = endObject;
		_moveTarget = endObject.transform;
		sightGreen.position = new Vector3(_startObject.position.x, sightGreen.position.y, _startObject.position.z);
		isEndSighting = false;
	}
	
	/// <summary>
	/// An attack needs the target within 1 unit of the start's x and strictly between 0 and 150
	/// ahead of it in z.
	/// </summary>
	public bool isShouldAttacking(){
		if(Mathf.Abs(_moveTarget.position.x - _startObject.position.x) < ACCURACY_TO_ATTACK 
		   && (_moveTarget.position.z - _startObject.position.z > MIN_TO_ATTACK)
		   && _moveTarget.position.z - _startObject.position.z < MAX_TO_ATTACK){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// True once the target is less than 0.1 ahead of the start in z, or behind it.
	/// </summary>
	public bool isShouldChangeTarget(){
		if(_moveTarget.position.z - _startObject.position.z < 0.1f){
			return true;
		}
		return false;
	}
	
	public void SetActiveRecursively(bool value){
		gameObject.SetActiveRecursively(value);
		if(value == false){
			_moveCar = null;
			_moveTarget = null;
			_startObject = null;
		}
	}

	public Transform MoveTarget{
		get{return _moveTarget;}
	}
	
	public Car MoveTargetCar{
		get{return _moveCar;}
	}

	public Transform MoveTargetPrevious{
		get{return _moveTargetPrevious;}
	}

	public Car MoveTargetCarPrevious{
		get{return _moveCarPrevious;}
	}
	
	/// <summary>
	/// Puts the green marker back under this object, undoing the snap onto the target.
	/// </summary>
	public void Reset(){
		Go.killAllTweensWithTarget(sightGreen);
		sightGreen.parent = transform;
		sightGreen.gameObject.active = false;
		sightRed.gameObject.active = false;
		if (_moveTarget != null && _startObject != null && _moveCar != null){
			_moveTargetPrevious = _moveTarget;
			_startObjectPrevious = _startObject;
			_moveCarPrevious = _moveCar;
		}
		_moveCar = null;
		_moveTarget = null;
		_startObject = null;
		isEndSighting = false;
	}
}
