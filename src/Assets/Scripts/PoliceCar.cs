/*
 * A pooled police car that adds chase, overtake and overhead states on top of Car's normal
 * driving. Active places it ahead of the player, but only after a cooldown since the last Dispose.
 * The state setter runs a one-time entry action for each new state. Each frame, Update compares
 * the car's position with the player's (Game.mycar_transform) and sets speed and lateral moves for
 * the current state. In the normal state it defers to Car.Update. After moving, it checks for hits
 * with other active cars and obstacle items. A hit counts a destroyed police car, starts the coin
 * animation and stops the cars involved.
 */
using System.Collections.Generic;
using NorvaDex.Patterns;
using UnityEngine;

public class PoliceCar : Car
{
	BoxCollider bc;
	float _width;
	float _length;
	float _motoWidth;
	float _motoLength;
	/// <summary>
	/// State codes beyond the base Car states; ST_NORMAL comes from Car.
	/// </summary>
	const byte ST_CHASE = 3;
	const byte ST_OVERTAKE = 4;
	const byte ST_OVERHEAD = 5;
	/// <summary>
	/// Distances behind the player (negative deltaZ) that pick the chase speed band.
	/// </summary>
	static float CUTOFFPOINT_DISTANCE_TO_CHASE_NO_TURN = 20f;
	static float CUTOFFPOINT_DISTANCE_TO_CHASE_LITTLE_TURN = 14f;
	/// <summary>
	/// Static, so every police car shares one activation cooldown.
	/// </summary>
	static float _lastDeactiveTime;
	
	public PoliceCar(Transform trans) : base(Global.POLICE_CAR_TYPE, trans)
	{
		bc = trans.GetComponent<BoxCollider>();
		if (bc == null)
		{
			Debug.LogError("police car not band boxcollider");
		}
		SetActiveRecursively(false, true);
	}
	
	public override void  SetActiveRecursively(bool value, bool recursively = true)
	{
		base.SetActiveRecursively(value, recursively);
		// A _width below 1 means the size has not been measured. It is taken from the collider
		// once, on the first activation. Collider x is the length and z the width, and the
		// player's size is taken as a third of the width and half the length.
		if (value && _width < 1f)
		{
			_width = collider.bounds.size.z;
			_length = collider.bounds.size.x;
			_motoWidth = _width/3;
			_motoLength = _length/2;
		}

		AudioSource audio = transform.GetComponent<AudioSource>();
		// Needs an AudioSource on the car. The volume is synced again on every activation and
		// deactivation.
		audio.volume = LocalDB.soundVolume;
	}

	public void UpdateSoundVolume()
	{
		AudioSource audio = transform.GetComponent<AudioSource>();
		audio.volume = LocalDB.soundVolume;
	}
	#region state control
	public override byte state
	{
		get
		{
			return base.state;
		}
		set
		{
			// Setting the current state again does nothing, so entry actions run once per change.
			// Chase sets speed to 1.1 times the start speed. Overtake picks a side on a coin flip.
			// Overhead straightens up. Any other value goes to the base setter with a random NPC
			// speed.
			if (_state == value)
			{
				return;
			}
			switch (value)
			{
			case ST_CHASE:
				Speed = Global.START_CAR_SPEED.z * 1.1f;
				break;
			case ST_OVERTAKE:
				if (Random.Range(0f, 1f) < 0.5f)
				{
					Turn(TURN_DIR.LEFT);
				}
				else
				{
					Turn(TURN_DIR.RIGHT);
				}
				break;
			case ST_OVERHEAD:
				Turn(TURN_DIR.NORMAL);
				break;
			default:
				Speed = Random.Range(Global.NPC_CAR_SPEED[0], Global.NPC_CAR_SPEED[1]);
				base.state = value;
				break;
			}
			_state = value;
		}
	}
	#endregion

	float _keepChaseTime;
	List<Car> stoppingCars = new List<Car>();

	override protected void Update()
	{
		// While inactive or crashed, any crashed active car not yet stopping is tweened to speed 0
		// over 3 seconds and then disposed. stoppingCars keeps a second tween from starting for
		// the same car.
		if (!active || IsCollider)
		{
			for (int i = activeCars.Count-1; i >= 0; i--)
			{
				Car car = activeCars[i];
				if (car.IsCollider && !stoppingCars.Contains(car))
				{
					stoppingCars.Add(car);
					Go.to(car, 3f, new GoTweenConfig().floatProp("Speed", 0f).onComplete(
						delegate(AbstractGoTween c)
					    {
							car.Dispose();
							activeCars.Remove(car);
							stoppingCars.Remove(car);
					    })
					);
				}
			}
			return;
		}
		bool baseUpdate = false;
		Transform moto = Game.mycar_transform;
		float moveSpeedZ = Game.moveSpeed.z;
		CurPos = transform.position;
		// Negative when the police car is behind the player.
		float deltaZ = GetZ(false) - moto.position.z;
		float deltaX = GetX(false) - moto.position.x;
		float chaseSpeed = 0f;
		switch (_state)
		{
		case ST_CHASE:
			// Once ahead of the player, the chase ends and the car returns to normal.
			if (deltaZ > 0f)
			{
				state = ST_NORMAL;
			}
			else
			{
				if (deltaZ > -CUTOFFPOINT_DISTANCE_TO_CHASE_NO_TURN)
				{
					// Within 14 behind, the car holds 95% of the player's speed. When the
					// keep-chase time runs out, it starts an overtake with 70% chance if the
					// player is below 90% of max speed. Otherwise it extends the chase window.
					if (deltaZ > -CUTOFFPOINT_DISTANCE_TO_CHASE_LITTLE_TURN)
					{
						Speed = moveSpeedZ * 0.95f;
						if (Time.time > _keepChaseTime)
						{
							if (moveSpeedZ < Game.maxSpeed * 0.90f && Random.Range(0f, 1f) < 0.7f)
							{
								state = ST_OVERTAKE;
							}
							else
							{
								_keepChaseTime = Time.time + Random.Range(Global.MIN_KEEP_CHASE_TIME, Global.MAX_KEEP_CHASE_TIME);
							}
						}
					}
					else
					{
						Speed = moveSpeedZ * 1.02f;
					}
					if (deltaX > 2f || deltaX < -2f)
					{
						Speed = Speed * 0.95f;
					}
				}
				else
				{
					// More than 20 behind, the car goes at least 104% of the player's speed.
					chaseSpeed = moveSpeedZ * 1.04f;
					Speed = Speed < chaseSpeed ? chaseSpeed : Speed;
				}
				// Closes 0.1 per frame toward the player's x.
				if (deltaX > 0.1f)
				{
					CurPos.x -= 0.1f;
				}
				else if (deltaX < -0.1f)
				{
					CurPos.x += 0.1f;
				}
				// The speed scale runs from 1.1 at player speed 0 to 0.95 at max speed. At half of
				// max it is 1.1 - 0.075 = 1.025.
				Speed = Speed * (1.1f-0.15f*moveSpeedZ/Game.maxSpeed);
				CurPos.z += Speed * Time.deltaTime;
				transform.position = CurPos;
			}
			break;
		case ST_OVERTAKE:
			// No movement this frame when either dodge check returns true.
			if ( ! CheckDodge() && ! CheckDodgeWithObstacle())
			{
				if (deltaZ > 0f)
				{
					// More than 9 ahead, the car moves back toward the player's x by 0.05 per
					// frame. It enters overhead once within 0.05 of that x.
					if (deltaZ > 9f)
					{
						Speed = moveSpeedZ;
						if (deltaX > 0.05f)
						{
							CurPos.x -= 0.05f;
							Turn(TURN_DIR.LEFT);
						}
						else if (deltaX < -0.05f)
						{
							CurPos.x += 0.05f;
							Turn(TURN_DIR.RIGHT);
						}
						else
						{
							state = ST_OVERHEAD;
						}
					}
					else
					{
						// Ahead by up to 9, the car drives straight, slower than the player if the
						// player is near max speed and faster otherwise.
						Turn(TURN_DIR.NORMAL);
						if (moveSpeedZ > Game.maxSpeed * 0.90f)
						{
							Speed = moveSpeedZ * 0.96f;
						}
						else
						{
							Speed = moveSpeedZ * 1.04f;
						}
					}
				}
				else
				{
					if (deltaZ > -CUTOFFPOINT_DISTANCE_TO_CHASE_LITTLE_TURN)
					{
						Speed = moveSpeedZ;
					}
					// Behind, the car side-steps until its x is clear of the player by half the
					// sum of both widths. For example, width 3 and player width 1 give a gap of 2.
					// It reverses direction when it reaches the road edge still not clear.
					if (dir == Car.TURN_DIR.RIGHT)
					{
						if (CurPos.x > Global.ROAD_HALF_SIZE - _width/2 && deltaX <= (_width + _motoWidth)/2)
						{
							Turn(TURN_DIR.LEFT);
						}
						else if (deltaX <= (_width + _motoWidth)/2)
						{
							CurPos.x += 0.1f;
						}
						else
						{
							Turn(TURN_DIR.NORMAL);
						}
					}
					else if (dir == Car.TURN_DIR.LEFT)
					{
						if (CurPos.x < -Global.ROAD_HALF_SIZE + _width/2 && deltaX >= -(_width + _motoWidth)/2)
						{
							Turn(TURN_DIR.RIGHT);
						}
						else if (deltaX >= -(_width + _motoWidth)/2)
						{
							CurPos.x -= 0.1f;
						}
						else
						{
							Turn(TURN_DIR.NORMAL);
						}
					}
					else
					{
						// With no turn under way, the car steers away from the player's side. If
						// the gap is already clear, it goes straight at 104% of the player's
						// speed.
						if (deltaX < (_width + _motoWidth)/2 && deltaX > 0f)
						{
							Turn(TURN_DIR.RIGHT);
						}
						else if (deltaX > -(_width + _motoWidth)/2 && deltaX < 0f)
						{
							Turn(TURN_DIR.LEFT);
						}
						else
						{
							Turn(TURN_DIR.NORMAL);
							Speed = moveSpeedZ * 1.04f;
						}
					}
					Speed = Speed * (1.1f-0.15f*moveSpeedZ/Game.maxSpeed);
				}
				CurPos.z += Speed * Time.deltaTime;
				transform.position = CurPos;
			}
			break;
		case ST_OVERHEAD:
			if ( ! CheckDodge() && ! CheckDodgeWithObstacle())
			{
				// Runs at 98% of the player's speed. It switches to chase whenever it is ahead of
				// the player or less than 10 behind.
				Speed = moveSpeedZ * 0.98f;
				if (deltaX > 2f || deltaX < -2f )
				{
					Speed = Speed * 0.99f;
				}
				if (deltaZ > -10f)
				{
					state = ST_CHASE;
				}
				 
				CurPos.z += Speed * Time.deltaTime;
				transform.position = CurPos;
			}
			break;
		default:
			// In normal driving, a car more than 10 behind the player starts a chase; otherwise
			// Car.Update moves it.
			if (deltaZ < -10 && _state!=ST_OVERTAKE)
			{
				state = ST_CHASE;
			}
			else
			{
				baseUpdate = true;
				base.Update();
			}
			break;
		}
		  
		// Direction lights are updated every NUMBER_TO_CHANGE_LIGHT_ANIMATION frames, only on
		// frames where Car.Update was not called.
		if (Time.frameCount % Car.NUMBER_TO_CHANGE_LIGHT_ANIMATION == 0 && !baseUpdate)
		{
			directionLighting();
		}
		CheckCollisition();
		DealCollisionWithOtherNpcCar();
	}

	void dodgeMoto()
	{
		foreach(Car activeCar in activeCars)
		{
			if (activeCar != this)
			{
				if (activeCar.collider.bounds.Intersects(collider.bounds))
 				{
					break;
				}
			}
		}
	}
	
	void CheckCollisition()
	{
		// Only the first intersecting car is handled each frame. Both cars stop and are marked
		// crashed. The other car goes through AddRigidOnCar, and this car gets a Rigidbody if it
		// has none. The obstacle check still runs afterwards.
		foreach(Car activeCar in activeCars)
		{
			if (activeCar != this)
			{
				if (activeCar.collider.bounds.Intersects(collider.bounds))
				{
					Facade.Instance.SendNotification(Notifications.PLAY_SOUND, "car-collision");
					Facade.Instance.SendNotification(Notifications.PLAY_ADDCOIN_ANIMATION);
					LocalDB.destroyPoliceCarNum++;
					IsCollider = true;
					Speed = 0;
					activeCar.IsCollider = true;
					activeCar.Speed = 0;
					// 被撞上的车会往前甩
					AddRigidOnCar(activeCar);
					Rigidbody rb = transform.GetComponent<Rigidbody>();
					if (rb == null)
					{
						rb = transform.gameObject.AddComponent<Rigidbody>();
					}
					break;
				}
			}
		}
		CheckCollideWithObstacle();
	}

	protected void CheckCollideWithObstacle()
	{
		// Only obstacle item types count. On the first hit, only this car is affected.
		foreach (Item item in GameScene.Instance.list_items)
		{
			if (item.Type == Global.ITEM_OBSTACLEV || item.Type == Global.ITEM_OBSTACLEH)
			{
				if (item.collider.bounds.Intersects(collider.bounds))
				{
					Facade.Instance.SendNotification(Notifications.PLAY_SOUND, "car-collision");
					// add coin number with animation
					Facade.Instance.SendNotification(Notifications.PLAY_ADDCOIN_ANIMATION);
					LocalDB.destroyPoliceCarNum++;
					IsCollider = true;
					Speed = 0;
					Rigidbody rb = transform.GetComponent<Rigidbody>();
					if (rb == null)
					{
						rb = transform.gameObject.AddComponent<Rigidbody>();
					}
					break;
				}
			}
		}
	}
	public void Active()
	{
		// Returns early when the car is already active or the cooldown since the last Dispose has
		// not passed. _state is set directly, so no setter entry action runs. The car is placed in
		// a random lane, GENERATE_NPCCAR_DIS plus a random gap ahead of the player.
		if (Time.time - _lastDeactiveTime < Global.POLICE_ACTIVE_INTERVAL || active) { return;}
		_state = ST_NORMAL;
		SetActiveRecursively(true, true);
		Speed = Random.Range(Global.NPC_CAR_SPEED[0], Global.NPC_CAR_SPEED[1]);
		SetX(Global.RANDOM_OBJ_POSX[Random.Range(0, Global.RANDOM_OBJ_POSX.Length)], false);
		SetY(originPosY[transform.name], false);
		float z = Game.mycar_transform.position.z+Global.GENERATE_NPCCAR_DIS;
		SetZ(z + Random.Range(Global.NPC_CAR_SPACE[0], Global.NPC_CAR_SPACE[1]), false);
	}
	
	public override void Dispose()
	{
		if (transform)
		{
			// Clears the crash flag and state and records the time for the Active cooldown. It
			// then removes any crash Rigidbody before the car goes back inactive.
			IsCollider = false;
			_state = ST_NORMAL;
			_lastDeactiveTime = Time.time;
			Rigidbody rb = transform.GetComponent<Rigidbody>();
			if (rb != null) {
				GameObject.Destroy(rb);
			}
			SetActiveRecursively(false, true);
		}
	}

	public float LastDeactiveTime
	{
		get
		{
			return _lastDeactiveTime;
		}
		set
		{
			_lastDeactiveTime = value;
		}
	}
}
