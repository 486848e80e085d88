/*
 * Simulates NPC cars and motorbikes that drive along +z, change lane to avoid a car directly ahead
 * or an obstacle item, blink turn lights and gain rigidbodies on impact. All instances share
 * static tables: the rotation and height first seen for each transform name, and activeCars, which
 * activation fills. UpdateActiveCars is the per-frame driver: it steps each car beyond a z limit
 * and disposes and removes the rest. A turn starts by setting turnIdx and then state; Update
 * slides the car sideways to the matching DUCK_BOUNDS x, then restores the previous state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Car : DeObject
{
	public enum TURN_DIR
	{
		NORMAL,
		LEFT,
		RIGHT
	}

	/// <summary>
	/// Index into Global.DUCK_BOUNDS giving the x where the current turn ends; set before state so
	/// Update has the right target.
	/// </summary>
	protected int turnIdx;

	protected static readonly Vector3 ALARMSPEED = new Vector3(0.1f, 0f, 0f);

	/// <summary>
	/// Keyed by transform name; only the first car seen with a name records a value, and later cars
	/// with that name are reset to it.
	/// </summary>
	protected static readonly Dictionary<string, Vector3> originRotation = new Dictionary<string, Vector3>();

	protected static readonly Dictionary<string, float> originPosY = new Dictionary<string, float>();

	protected static readonly List<Car> activeCars = new List<Car>();

	protected const byte ST_NORMAL = 0;

	protected const byte ST_TURN_LEFT = 1;

	protected const byte ST_TURN_RIGHT = 2;

	protected TURN_DIR dir;

	protected byte _state;

	protected byte _preState;

	public bool IsCollider;

	public BoxCollider collider;

	protected Vector3 CurPos;

	public float Speed;

	public int Type;

	protected static readonly int NUMBER_TO_CHANGE_LIGHT_ANIMATION = 15;

	private Transform leftLight;

	private Transform rightLight;

	/// <summary>
	/// Setting the same value does nothing. Otherwise the old value goes to _preState. Turn values
	/// start the matching Turn, and any other value rolls a new Speed within Global.NPC_CAR_SPEED
	/// and straightens the car.
	/// </summary>
	public virtual byte state
	{
		get
		{
			return this._state;
		}
		set
		{
			if (this._state == value)
			{
				return;
			}
			this._preState = this._state;
			switch (value)
			{
				case ST_TURN_LEFT:
				{
					this.Turn(TURN_DIR.LEFT);
					break;
				}
				case ST_TURN_RIGHT:
				{
					this.Turn(TURN_DIR.RIGHT);
					break;
				}
				default:
				{
					this.Speed = UnityEngine.Random.Range(Global.NPC_CAR_SPEED[0], Global.NPC_CAR_SPEED[1]);
					this.Turn(TURN_DIR.NORMAL);
					break;
				}
			}
			this._state = value;
		}
	}

	public Car(int type, Transform trans)
	: base(trans)
	{
		this.leftLight = trans.Find("LeftLight");
		this.rightLight = trans.Find("RightLight");
		if (this.leftLight == null || this.rightLight == null)
		{
			Debug.LogError("Npc car or moto hadn't added lights ");
		}
		if (!Car.originRotation.ContainsKey(trans.name))
		{
			Car.originRotation.Add(trans.name, trans.eulerAngles);
		}
		if (!Car.originPosY.ContainsKey(trans.name))
		{
			Car.originPosY.Add(trans.name, trans.position.y);
		}
		this.Type = type;
		this.IsCollider = false;
		this.collider = trans.GetComponent<BoxCollider>();
		if (this.collider == null)
		{
			Debug.LogError("Npc car or moto hadn't band BoxCollider ");
		}
		// On a fresh object _state already equals ST_NORMAL, so the setter returns at its equality
		// check and neither Speed nor Turn is touched here.
		this.state = ST_NORMAL;
		this.SetActiveRecursively(true, true);
		this.SetY(Car.originPosY[trans.name], false);
		trans.eulerAngles = Car.originRotation[trans.name];
	}

	public static void AddRigidOnActiveCars()
	{
		foreach (Car activeCar in Car.activeCars)
		{
			Car.AddRigidOnCar(activeCar);
		}
	}

	/// <summary>
	/// Reuses an existing Rigidbody or adds one, then sets mass and drag from tables indexed by
	/// Type; police cars are also locked in height and rotation.
	/// </summary>
	public static Rigidbody AddRigidOnCar(Car car)
	{
		if (car == null)
		{
			return null;
		}
		Rigidbody body = car.transform.GetComponent<Rigidbody>();
		if (body == null)
		{
			body = car.transform.gameObject.AddComponent<Rigidbody>();
		}
		body.mass = Global.NPC_CAR_MASS[car.Type];
		body.drag = Global.NPC_CAR_DRAG[car.Type];
		if (car.Type == Global.POLICE_CAR_TYPE)
		{
			body.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		}
		return body;
	}

	/// <summary>
	/// Acts only while transform is set and clears it at the end, so a second call does nothing.
	/// The car stays in activeCars, so callers must remove it.
	/// </summary>
	public override void Dispose()
	{
		if (this.transform)
		{
			this.SetActiveRecursively(false, true);
			this.IsCollider = false;
			Animation animation = this.transform.gameObject.animation;
			if (animation && this.Type >= Global.MOTO_MIN && this.Type <= Global.MOTO_MAX)
			{
				foreach (AnimationState animationState in animation)
				{
					if (!animationState.name.Equals("running"))
					{
						continue;
					}
					animation.Play("running");
				}
			}
			Rigidbody body = this.transform.GetComponent<Rigidbody>();
			if (body != null)
			{
				UnityEngine.Object.Destroy(body);
			}
			this.transform = null;
		}
	}

	/// <summary>
	/// Runs every 15th frame, so the light on the turning side flips on or off each time while the
	/// other is forced off; driving straight turns both off.
	/// </summary>
	protected void directionLighting()
	{
		switch (this.dir)
		{
			case TURN_DIR.LEFT:
			{
				if (this.leftLight.gameObject.active)
				{
					this.leftLight.gameObject.active = false;
				}
				else
				{
					this.leftLight.gameObject.active = true;
				}
				if (this.rightLight.gameObject.active)
				{
					this.rightLight.gameObject.active = false;
				}
				break;
			}
			case TURN_DIR.RIGHT:
			{
				if (this.rightLight.gameObject.active)
				{
					this.rightLight.gameObject.active = false;
				}
				else
				{
					this.rightLight.gameObject.active = true;
				}
				if (this.leftLight.gameObject.active)
				{
					this.leftLight.gameObject.active = false;
				}
				break;
			}
			default:
			{
				if (this.leftLight.gameObject.active)
				{
					this.leftLight.gameObject.active = false;
				}
				if (this.rightLight.gameObject.active)
				{
					this.rightLight.gameObject.active = false;
				}
				break;
			}
		}
	}

	public static void ClearActiveCars()
	{
		foreach (Car activeCar in Car.activeCars)
		{
			activeCar.Dispose();
		}
		Car.activeCars.Clear();
	}

	/// <summary>
	/// Each unordered pair is checked once, and overlapping cars swap speeds, so cars at 10 and 12
	/// end at 12 and 10; the swap repeats on every call while they still overlap.
	/// </summary>
	public static void DealCollisionWithOtherNpcCar()
	{
		for (int i = 0; i < Car.activeCars.Count - 1; i++)
		{
			Car first = Car.activeCars[i];
			for (int j = i + 1; j < Car.activeCars.Count; j++)
			{
				Car second = Car.activeCars[j];
				if (first == second)
				{
					continue;
				}
				if (first.collider.bounds.Intersects(second.collider.bounds))
				{
					float speed = first.Speed;
					first.Speed = second.Speed;
					second.Speed = speed;
				}
			}
		}
	}

	/// <summary>
	/// Looks for another ST_NORMAL car at exactly the same x, ahead by more than 0 and at most
	/// NPC_CAR_ALARM_DIS. A car right of Global.RANDOM_OBJ_POSX[1] turns left and one left of it
	/// turns right, both toward DUCK_BOUNDS[1]. A car exactly on it goes left to index 0 or right
	/// to index 2 with even odds.
	/// </summary>
	protected bool CheckDodge()
	{
		float x = this.GetX(false);
		foreach (Car activeCar in Car.activeCars)
		{
			if (activeCar == this || activeCar.state != ST_NORMAL)
			{
				continue;
			}
			float dx = activeCar.GetX(false) - x;
			if (dx != 0f)
			{
				continue;
			}
			float dz = activeCar.GetZ(false) - this.GetZ(false);
			if (dz > Global.NPC_CAR_ALARM_DIS || dz <= 0f)
			{
				continue;
			}
			float offset = x - Global.RANDOM_OBJ_POSX[1];
			if (offset > 0f)
			{
				this.turnIdx = 1;
				this.state = ST_TURN_LEFT;
			}
			else
			{
				if (offset < 0f)
				{
					this.turnIdx = 1;
					this.state = ST_TURN_RIGHT;
				}
				else
				{
					if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
					{
						this.turnIdx = 0;
						this.state = ST_TURN_LEFT;
					}
					else
					{
						this.turnIdx = 2;
						this.state = ST_TURN_RIGHT;
					}
				}
			}
			return true;
		}
		return false;
	}

	protected bool CheckDodgeWithObstacle()
	{
		float x = this.GetX(false);
		foreach (Item item in GameScene.Instance.list_items)
		{
			if (item.Type == Global.ITEM_OBSTACLEV)
			{
				float dx = item.GetX(false) - x;
				float dz = item.GetZ(false) - this.GetZ(false);
				Vector3 size = item.transform.collider.bounds.size;
				float itemWidth = size.x;
				float itemDepth = size.z;
				Vector3 ownSize = this.transform.collider.bounds.size;
				float ownWidth = ownSize.x;
				float ownDepth = ownSize.z;
				// Counts when dx lies within half the summed widths and dz lies in the alarm
				// window beyond itemDepth plus half the car's depth; with widths 2 and 1 the span
				// is 1.5, so dx 1 turns right and dx -1 turns left.
				if (dx >= 0f && dx < (itemWidth + ownWidth) / 2f && this.state == ST_NORMAL && dz <= Global.NPC_CAR_ALARM_DIS + itemDepth + ownDepth / 2f && dz > itemDepth + ownDepth / 2f)
				{
					this.turnIdx = 2;
					this.state = ST_TURN_RIGHT;
					return true;
				}
				if (dx < 0f && dx > -(itemWidth + ownWidth) / 2f && this.state == ST_NORMAL && dz <= Global.NPC_CAR_ALARM_DIS + itemDepth + ownDepth / 2f && dz > itemDepth + ownDepth / 2f)
				{
					this.turnIdx = 0;
					this.state = ST_TURN_LEFT;
					return true;
				}
			}
			if (item.Type == Global.ITEM_OBSTACLEH)
			{
				Vector3 size = item.transform.collider.bounds.size;
				float itemWidth = size.x;
				float itemDepth = size.z;
				float dx = item.GetX(false) - x;
				float dz = item.GetZ(false) - this.GetZ(false);
				Vector3 ownSize = this.transform.collider.bounds.size;
				float ownHeight = ownSize.y;
				float ownDepth = ownSize.z;
				// This span pairs the obstacle's x size with the car's y size, and dx exactly 0
				// passes whatever the state.
				float halfSpan = (itemWidth + ownHeight) / 2f;
				bool inLane = (dx > 0f && dx < halfSpan && this.state == ST_NORMAL) || (dx < 0f && dx > -halfSpan && this.state == ST_NORMAL) || dx == 0f;
				if (!inLane || dz > Global.NPC_CAR_ALARM_DIS + itemDepth / 2f + ownDepth / 2f || dz <= itemDepth / 2f + ownDepth)
				{
					continue;
				}
				// Direction follows the sign of the obstacle's own x, not its offset from the car;
				// at x 0 the integer Random.Range(0, 2) gives 0 or 1.
				if (item.GetX(false) > 0f)
				{
					this.turnIdx = 0;
					this.state = ST_TURN_LEFT;
					return true;
				}
				if (item.GetX(false) < 0f)
				{
					this.turnIdx = 2;
					this.state = ST_TURN_RIGHT;
					return true;
				}
				if (UnityEngine.Random.Range(0, 2) > 0)
				{
					this.turnIdx = 2;
					this.state = ST_TURN_RIGHT;
					return true;
				}
				this.turnIdx = 0;
				this.state = ST_TURN_LEFT;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the nearest moto not marked IsCollider whose z lies above Sight.MIN_TO_ATTACK and at
	/// most Sight.MAX_TO_SEARCH_ATTACK ahead. Distance is measured in x and z, ties keep the
	/// earlier car, and null means none qualified.
	/// </summary>
	public static Car FindSuitableMotoForAttack(Vector3 myMotoPos)
	{
		float myX = myMotoPos.x;
		float myZ = myMotoPos.z;
		Car car = null;
		float nearest = float.MaxValue;
		foreach (Car activeCar in Car.activeCars)
		{
			if (activeCar.Type < Global.MOTO_MIN || activeCar.Type > Global.MOTO_MAX || activeCar.IsCollider)
			{
				continue;
			}
			float x = activeCar.GetX(false) - myX;
			float z = activeCar.GetZ(false) - myZ;
			if (z <= Sight.MIN_TO_ATTACK || z > Sight.MAX_TO_SEARCH_ATTACK)
			{
				continue;
			}
			float distance = Mathf.Sqrt(x * x + z * z);
			if (distance >= nearest)
			{
				continue;
			}
			car = activeCar;
			nearest = distance;
		}
		return car;
	}

	/// <summary>
	/// Every overlap gives all active cars a Rigidbody, but a police car doesn't count as a hit, so
	/// the search continues.
	/// </summary>
	public static bool HitTestWithActiveCars(BoxCollider collider)
	{
		foreach (Car activeCar in Car.activeCars)
		{
			if (activeCar.IsCollider)
			{
				continue;
			}
			if (!activeCar.collider.bounds.Intersects(collider.bounds))
			{
				continue;
			}
			Car.AddRigidOnActiveCars();
			if (activeCar.Type != Global.POLICE_CAR_TYPE)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A negative Speed is rerolled. The car advances Speed units per second along z. While turning
	/// it also loses 2% speed and moves 0.1 in x per frame. Once it passes the target, say reaching
	/// 1.05 for a target of 1.0, it is clamped to the target and its previous state is restored.
	/// </summary>
	protected virtual void Update()
	{
		if (!this.active || this.IsCollider)
		{
			return;
		}
		this.Speed = (this.Speed < 0f ? UnityEngine.Random.Range(Global.NPC_CAR_SPEED[0], Global.NPC_CAR_SPEED[1]) : this.Speed);
		float[] duckBounds = Global.DUCK_BOUNDS;
		this.CurPos = this.transform.position;
		this.CurPos.z += this.Speed * Time.deltaTime;
		switch (this._state)
		{
			case ST_TURN_LEFT:
			{
				this.Speed *= 0.98f;
				this.CurPos -= Car.ALARMSPEED;
				if (this.CurPos.x > duckBounds[this.turnIdx])
				{
					break;
				}
				this.CurPos = new Vector3(duckBounds[this.turnIdx], this.CurPos.y, this.CurPos.z);
				this.state = this._preState;
				break;
			}
			case ST_TURN_RIGHT:
			{
				this.Speed *= 0.98f;
				this.CurPos += Car.ALARMSPEED;
				if (this.CurPos.x < duckBounds[this.turnIdx])
				{
					break;
				}
				this.CurPos = new Vector3(duckBounds[this.turnIdx], this.CurPos.y, this.CurPos.z);
				this.state = this._preState;
				break;
			}
			default:
			{
				this.CheckDodge();
				this.CheckDodgeWithObstacle();
				break;
			}
		}
		this.transform.position = this.CurPos;
		if (Time.frameCount % Car.NUMBER_TO_CHANGE_LIGHT_ANIMATION == 0)
		{
			this.directionLighting();
		}
	}

	/// <summary>
	/// Always recurses, whatever the argument. The Contains check stops a car being added twice,
	/// and deactivating leaves it in the list.
	/// </summary>
	public override void SetActiveRecursively(bool value, bool recursively = true)
	{
		base.SetActiveRecursively(value, true);
		this.transform.eulerAngles = Car.originRotation[this.transform.name];
		this.transform.GetComponent<BoxCollider>().enabled = value;
		if (value && !Car.activeCars.Contains(this))
		{
			Car.activeCars.Add(this);
		}
	}

	/// <summary>
	/// Police cars and motorbikes yaw (y) and other types roll (z) by 5 degrees; the target is
	/// built from the recorded rotation each time, so repeated turns don't add up.
	/// </summary>
	protected void Turn(TURN_DIR dir)
	{
		if (this.dir == dir)
		{
			return;
		}
		this.dir = dir;
		if (dir == TURN_DIR.NORMAL)
		{
			transform.eulerAnglesTo(0.3f, Car.originRotation[transform.name], false);
		}
		else
		{
			if (dir == TURN_DIR.LEFT)
			{
				Vector3 angles = Car.originRotation[transform.name];
				if (this.Type == Global.POLICE_CAR_TYPE || this.Type >= Global.MOTO_MIN && this.Type <= Global.MOTO_MAX)
				{
					angles.y -= 5f;
				}
				else
				{
					angles.z -= 5f;
				}
				transform.eulerAnglesTo(0.5f, angles, false);
			}
			else
			{
				Vector3 angles = Car.originRotation[transform.name];
				if (this.Type == Global.POLICE_CAR_TYPE || this.Type >= Global.MOTO_MIN && this.Type <= Global.MOTO_MAX)
				{
					angles.y += 5f;
				}
				else
				{
					angles.z += 5f;
				}
				transform.eulerAnglesTo(0.5f, angles, false);
			}
		}
	}

	public static void UpdateActiveCars(float outSign)
	{
		// Iterates backwards so RemoveAt doesn't skip the next car; cars at or below outSign are
		// disposed and dropped.
		for (int i = Car.activeCars.Count - 1; i >= 0; i--)
		{
			Car car = Car.activeCars[i];
			if (car.transform.position.z > outSign)
			{
				car.Update();
			}
			else
			{
				BoxCollider boxCollider = car.GetComponent<BoxCollider>();
				if (boxCollider != null)
				{
					boxCollider.enabled = false;
				}
				car.Dispose();
				Car.activeCars.RemoveAt(i);
			}
		}
	}
}
