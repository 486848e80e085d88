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

	protected int turnIdx;

	protected static readonly Vector3 ALARMSPEED = new Vector3(0.1f, 0f, 0f);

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
			return;
		}
	}

	public Car(int type, Transform trans)
	: base(trans)
	{
		this.leftLight = trans.Find("LeftLight");
		this.rightLight = trans.Find("RightLight");
		if (this.leftLight == null || this.rightLight == null)
		{
			Debug.LogError("Npc car or moto hadn\'t added lights ");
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
			Debug.LogError("Npc car or moto hadn\'t band BoxCollider ");
		}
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

	public static UnityEngine.Rigidbody AddRigidOnCar(Car car)
	{
		if (car == null)
		{
			return null;
		}
		UnityEngine.Rigidbody component = car.transform.GetComponent<UnityEngine.Rigidbody>();
		if (component == null)
		{
			component = car.transform.gameObject.AddComponent<UnityEngine.Rigidbody>();
		}
		component.mass = Global.NPC_CAR_MASS[car.Type];
		component.drag = Global.NPC_CAR_DRAG[car.Type];
		if (car.Type == Global.POLICE_CAR_TYPE)
		{
			component.constraints = UnityEngine.RigidbodyConstraints.FreezePositionY | UnityEngine.RigidbodyConstraints.FreezeRotationX | UnityEngine.RigidbodyConstraints.FreezeRotationY | UnityEngine.RigidbodyConstraints.FreezeRotationZ;
		}
		return component;
	}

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
			UnityEngine.Rigidbody component = this.transform.GetComponent<UnityEngine.Rigidbody>();
			if (component != null)
			{
				UnityEngine.Object.Destroy(component);
			}
			this.transform = null;
		}
	}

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

	public static void DealCollitionWithOtherNpcCar()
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

	protected bool CheckDodge()
	{
		float x = this.GetX(false);
		foreach (Car activeCar in Car.activeCars)
		{
			if (activeCar == this || activeCar.state != ST_NORMAL)
			{
				continue;
			}
			float x1 = activeCar.GetX(false) - x;
			if (x1 != 0f)
			{
				continue;
			}
			float z = activeCar.GetZ(false) - this.GetZ(false);
			if (z > Global.NPC_CAR_ALARM_DIS || z <= 0f)
			{
				continue;
			}
			x1 = x - Global.RANDOM_OBJ_POSX[1];
			if (x1 > 0f)
			{
				this.turnIdx = 1;
				this.state = ST_TURN_LEFT;
			}
			else
			{
				if (x1 < 0f)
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
				float x1 = item.GetX(false) - x;
				float z = item.GetZ(false) - this.GetZ(false);
				Vector3 size = item.transform.collider.bounds.size;
				float itemWidth = size.x;
				float itemDepth = size.z;
				Vector3 ownSize = this.transform.collider.bounds.size;
				float ownWidth = ownSize.x;
				float ownDepth = ownSize.z;
				if (x1 >= 0f && x1 < (itemWidth + ownWidth) / 2f && this.state == ST_NORMAL && z <= Global.NPC_CAR_ALARM_DIS + itemDepth + ownDepth / 2f && z > itemDepth + ownDepth / 2f)
				{
					this.turnIdx = 2;
					this.state = ST_TURN_RIGHT;
					return true;
				}
				if (x1 < 0f && x1 > -(itemWidth + ownWidth) / 2f && this.state == ST_NORMAL && z <= Global.NPC_CAR_ALARM_DIS + itemDepth + ownDepth / 2f && z > itemDepth + ownDepth / 2f)
				{
					this.turnIdx = 0;
					this.state = ST_TURN_LEFT;
					return true;
				}
			}
			if (item.Type == Global.ITEM_OBSTACLEH)
			{
				Vector3 size1 = item.transform.collider.bounds.size;
				float itemWidth1 = size1.x;
				float itemDepth1 = size1.z;
				float x2 = item.GetX(false) - x;
				float z1 = item.GetZ(false) - this.GetZ(false);
				Vector3 ownSize1 = this.transform.collider.bounds.size;
				float ownHeight = ownSize1.y;
				float ownDepth1 = ownSize1.z;
				float halfSpan = (itemWidth1 + ownHeight) / 2f;
				bool inLane = (x2 > 0f && x2 < halfSpan && this.state == ST_NORMAL) || (x2 < 0f && x2 > -halfSpan && this.state == ST_NORMAL) || x2 == 0f;
				if (!inLane || z1 > Global.NPC_CAR_ALARM_DIS + itemDepth1 / 2f + ownDepth1 / 2f || z1 <= itemDepth1 / 2f + ownDepth1)
				{
					continue;
				}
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

	protected virtual void Update()
	{
		if (!this.active || this.IsCollider)
		{
			return;
		}
		this.Speed = (this.Speed < 0f ? UnityEngine.Random.Range(Global.NPC_CAR_SPEED[0], Global.NPC_CAR_SPEED[1]) : this.Speed);
		float[] duckBounds = Global.DUCK_BOUNDS;
		this.CurPos = this.transform.position;
		this.CurPos.z = this.CurPos.z + this.Speed * Time.deltaTime;
		switch (this._state)
		{
			case ST_TURN_LEFT:
			{
				this.Speed *= 0.98f;
				this.CurPos = this.CurPos - Car.ALARMSPEED;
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
				this.CurPos = this.CurPos + Car.ALARMSPEED;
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

	protected void Turn(TURN_DIR dir)
	{
		if (this.dir == dir)
		{
			return;
		}
		this.dir = dir;
		if (dir == TURN_DIR.NORMAL)
		{
			GoKitTweenExtensions.eulerAnglesTo(transform, 0.3f, Car.originRotation[transform.name], false);
		}
		else
		{
			if (dir == TURN_DIR.LEFT)
			{
				Vector3 item = Car.originRotation[transform.name];
				if (this.Type == Global.POLICE_CAR_TYPE || this.Type >= Global.MOTO_MIN && this.Type <= Global.MOTO_MAX)
				{
					item.y -= 5f;
				}
				else
				{
					item.z -= 5f;
				}
				GoKitTweenExtensions.eulerAnglesTo(transform, 0.5f, item, false);
			}
			else
			{
				Vector3 vector3 = Car.originRotation[transform.name];
				if (this.Type == Global.POLICE_CAR_TYPE || this.Type >= Global.MOTO_MIN && this.Type <= Global.MOTO_MAX)
				{
					vector3.y += 5f;
				}
				else
				{
					vector3.z += 5f;
				}
				GoKitTweenExtensions.eulerAnglesTo(transform, 0.5f, vector3, false);
			}
		}
	}

	public static void UpdateActiveCars(float outSign)
	{
		for (int i = Car.activeCars.Count - 1; i >= 0; i--)
		{
			Car item = Car.activeCars[i];
			if (item.transform.position.z > outSign)
			{
				item.Update();
			}
			else
			{
				UnityEngine.BoxCollider component = item.GetComponent<UnityEngine.BoxCollider>();
				if (component != null)
				{
					component.enabled = false;
				}
				item.Dispose();
				Car.activeCars.RemoveAt(i);
			}
		}
	}
}
