/*
 * Runs one Unity scene in which the player's motorbike rides forward along a road. Update switches
 * on an integer state: camera intro, ride-on and ready animations, countdown and demo drive, run,
 * after-collide and over. The state setter resets speed, camera offset and the pause flag when a
 * state is entered. In the run state each frame steers the bike from tilt or on-screen buttons,
 * boosts while a touch is held and nitrogen remains, moves bike and camera along z, tests item and
 * traffic collisions, and advances a prop pick-up, aim and attack cycle. The bike, speed, camera
 * and material data sit in static fields, and FirstStart must run first to cache camera, UI and
 * scene before InitGame loads the chosen bike.
 */
using System.Collections.Generic;
using UnityEngine;
using NorvaDex.Patterns;
using NorvaDex.Utils;
using NorvaDex;

public class Game : MonoBehaviour
{
	/// <summary>
	/// Values stored in _curState through the state property; the entry actions for each value live
	/// in that setter and the per-frame work in Update's switch.
	/// </summary>
	public const int ST_START = 0;
	public const int ST_RUN = 1;
	public const int ST_OVER = 2;
	public const int ST_AFTER_COLLIDE = 5;
	
	public const int ST_COUNTDOWN = 10;		

	//demo state except Run
	public const int ST_DEMO = 11;
	public const int ST_ROTATE_CAMERA = 12;
	public const int ST_ROTATE_CAMERA_ANGLE = 13;
	public const int ST_READYTORIDE = 14;
	public const int ST_RIDEON_ANIMATION = 15;
	public const int ST_READYTOGO_ANIMATION = 16;

	//move precicion
	private const int FORWARD = 0;
	private const int LEFT = 1;
	private const int RIGHT = 2;
	
	/// <summary>
	/// Upper bound for cameraAngleX in ST_ROTATE_CAMERA_ANGLE; at 0.2 per frame the look-at offset
	/// reaches it after 150 frames.
	/// </summary>
	private const float finalCameraRotateX = 30;

	/// <summary>
	/// Prop attack sub-state used only in ST_RUN. Picking a prop sets PICKINGPROPS, but
	/// ShowPickingUpPropsAnimation moves it straight on to HADPROPS. A found target gives SIGHTING,
	/// a hit gives ATTACKING, and the end of both animations returns it to NOPROPS.
	/// </summary>
	public enum RACER_STATE
	{
		NOPROPS,
		PICKINGPROPS,
		HADPROPS,
		SIGHTING,	//瞄准敌车
		ATTACKING	//攻击敌车
	}


	//my car
	private static GameObject mycar;
	/// <summary>
	/// Transform of the bike instantiated by LoadMyCar; it is replaced on every load, so other
	/// scripts must not hold an old copy.
	/// </summary>
	public static Transform mycar_transform;
	/// <summary>
	/// Pose captured right after instantiation; InitGame places the bike from it, and the intro
	/// uses it to measure the camera-to-bike distance.
	/// </summary>
	private static Vector3 mycar_initialPos;
	private static Vector3 mycar_initEulerAngle;	
	private static Quaternion mycar_initRotation;
	//my car's collider
	private static BoxCollider mycar_collider;
	//rigidbody
	private static Rigidbody mycar_rigidbody;
	//my car's animation
	private static Animation mycar_animation;
	
	/// <summary>
	/// Bike materials grouped by their original shader, so SetCarUnHiding can give each group its
	/// own shader back after SetCarHiding switched them all. LoadMyCar refills both lists.
	/// </summary>
	private static readonly List<Material> mycar_solidShader_materials = new List<Material>();
	private static readonly List<Material> mycar_alphaShader_materials = new List<Material>();
	
	//skybox color change
	private Material skyBoxMaterialUp;
	private Material skyBoxMaterialDown;

	//camera
	private static Transform camera_transform;
	private static Camera mainCamera;
	
	//car nitrogen
	private static ParticleEmitter speedLine;
	private static MotionBlurEx motionBlur;

	/// <summary>
	/// Camera position before camera_initOffset is added. Its x trails the bike through
	/// ReviseCameraX and its z copies the bike's z.
	/// </summary>
	private static Vector3 camera_move;
	/// <summary>
	/// Set when the intro tilt ends: the camera's x and y, and minus camera_car_init_distance on z.
	/// </summary>
	private static Vector3 camera_initOffset;
	public static Vector3 camera_initialPos;
	public static Sight sight = null;
	/// <summary>
	/// Gap along z between the bike's start and the camera. UpdateCar subtracts it from the camera
	/// z to give the reference point for traffic.
	/// </summary>
	public static float camera_car_init_distance = 0;	
	/// <summary>
	/// Subtracted from forward speed every ST_AFTER_COLLIDE frame; a speed of 20 therefore reaches
	/// zero after 40 frames.
	/// </summary>
	private float speed_after_collide;
	
	/// <summary>
	/// Found by tag in InitGame; each is spun by speed × deltaTime × 100 degrees per frame while
	/// driving.
	/// </summary>
	public  static Transform behindWheel = null;
	public  static Transform beforeWheel = null;

	
	/// <summary>
	/// Set when the run starts; UpdateTime shows the milliseconds since this moment.
	/// </summary>
	private float game_start_time;
	/// <summary>
	/// realtimeSinceStartup of the last half-second tick in ST_RUN.
	/// </summary>
	private float updatetime;
	/// <summary>
	/// Seconds of boost left. It drains while the gas effect is shown, is refilled by nitrogen
	/// items and is capped at NitrogenTimeCap.
	/// </summary>
	private float remaining_nitrogen_time;
	
	//shader
	private Shader alphaColor_shader;
	private Shader solid_shader;
	private Shader alpha_shader;


	
	//select car
	private static int selectCar;
	/// <summary>
	/// Upper clamp for moveSpeed.z, applied by the moveSpeed setter.
	/// </summary>
	public static float maxSpeed;
	
	//UI
	private static GameUI ui;
	//scene manager
	private static GameScene scene;


	/// <summary>
	/// NORMAL holds the start speed, SPEED_UP accelerates toward maxSpeed, and SLOW_DOWN
	/// decelerates until it reaches the start speed and then switches to NORMAL.
	/// </summary>
	public enum SPEED_STATE
	{
		NORMAL,
		SPEED_UP,
		SLOW_DOWN
	};
	/// <summary>
	/// Written through curSpeedState so the looping run sound changes only when the state changes.
	/// </summary>
	private SPEED_STATE _curSpeedState = SPEED_STATE.NORMAL;

	public Transform policeCar;
	/// <summary>
	/// Wrapper built around policeCar in FirstStart; UpdateCar activates it and the run transitions
	/// stamp its LastDeactiveTime.
	/// </summary>
	public PoliceCar police;
		
	//camera rotation around car
	private RotateAroundTarget rotateScript;
	
	/// <summary>
	/// Progress from 0 to 1 passed to rotateScript.setPosition; at 0.01 per frame it takes about
	/// 100 frames.
	/// </summary>
	private float position = 0.0f;
	private float cameraAngleX = 0;
	
	/// <summary>
	/// Coin popup shown by PlayAddCoinAnimation; scoreNum is looked up on first use and then kept.
	/// </summary>
	private Transform score;
	private UILabel scoreNum;
	
	/// <summary>
	/// Coins earned in this run; reset in InitGame and raised by CoinCap on each hit.
	/// </summary>
	public int goldThisTime;
	public static float acc_DirX = 0.0f;

	//props
	private GameObject knife;
	private GameObject bottle;
	private GameObject stick;
	private GameObject propsJunction;
	
	public RACER_STATE racerStateInRun;
	
	private float addForceTimer;

	//static method for other scripts
	private static Game _instance = null;
	/// <summary>
	/// Falls back to FindObjectOfType when FirstStart has not yet set the instance; OnDestroy
	/// clears it.
	/// </summary>
	public static Game Instance {
		get {
			if( _instance == null) {
				_instance = (Game)FindObjectOfType(typeof(Game));				
			}
			return _instance;
		}
	}
	
	private float last_sense_time = 0;
	/// <summary>
	/// The last three smoothed tilt values, used in a four-sample moving average in tilt mode.
	/// </summary>
	private float pre0SenseX = 0.0f;
	private float pre1SenseX = 0.0f;
	private float pre2SenseX = 0.0f;
	
	/// <summary>
	/// Maps an item type to the prop object held in the rider's hand. InitGame rebuilds it;
	/// Global.propsType of -1 means no prop is held.
	/// </summary>
	private Dictionary<int, GameObject> propsMap = new Dictionary<int, GameObject>();
	
	/// <summary>
	/// Called each ST_RUN frame. It builds a steering value from the buttons (clamped to ±1) or
	/// from the scaled accelerometer, and sets the speed state from held touches while boost
	/// remains. It then tilts and shifts the bike, checks the road edge and changes moveSpeed
	/// according to the speed state.
	/// </summary>
	private void UpdateMyCarByGravitySense()
	{
		float sensorAccX = 0;
		// Button mode: each active touch on the left button subtracts 0.25 and each on the right
		// adds 0.25, so two fingers on the left give -0.5.
		if( !LocalDB.isGravitySensor )
		{
			bool hasTouched = false;
			foreach(Touch touch in Input.touches)
			{	
				if(touch.phase!=TouchPhase.Ended && touch.phase!=TouchPhase.Canceled)
				{
					// The touch is moved into the UI camera's world space so it can be compared
					// with the buttons' world positions and collider sizes.
					Vector3 touchWorldPos = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 0f));
					
					Vector2 leftButtonPos = ui.transform.FindChild("leftButton").position;
					Vector3 leftButtonScale = ui.transform.FindChild("leftButton").gameObject.collider.bounds.size;
					if( contains(touchWorldPos, leftButtonPos, leftButtonScale) ) 
					{	
						//go left
						sensorAccX -= 0.25f;
						if( sensorAccX < -1) {
							sensorAccX = -1;
						}
						// A touch that steers is never also counted as a boost touch.
						continue;
						
					}
					
					Vector2 rightButtonPos = ui.transform.FindChild("rightButton").position;
					Vector3 rightButtonScale = ui.transform.FindChild("rightButton").gameObject.collider.bounds.size;
					if( contains(touchWorldPos, rightButtonPos, rightButtonScale) ) 
					{	
						//go right
						sensorAccX += 0.25f;
						if( sensorAccX > 1) {
							sensorAccX = 1;
						}
						continue;
					}
					
					// Any other active touch boosts only while nitrogen remains. The gas and
					// speed-line effects are switched on only if they are off.
					if( remaining_nitrogen_time > 0 )
					{
						curSpeedState = SPEED_STATE.SPEED_UP;
						hasTouched =true;
						if( isShowGas == false )
						{
							ShowCarGas();
						}
						if( isShowSpeedLine == false )
						{
							ShowSpeedLine();
						}
					}
				}
			}
			
			// With no boosting touch, a speed within 4 of the start speed goes straight to NORMAL;
			// a higher speed uses SLOW_DOWN to slow gradually. The effects are switched off.
			if( !hasTouched )
			{
				if( moveSpeed.z - Global.START_CAR_SPEED.z < 4f)
				{
					curSpeedState = SPEED_STATE.NORMAL;
				}else {
					curSpeedState = SPEED_STATE.SLOW_DOWN;				
				}
				if( isShowGas == true )
				{
					ShowCarGas(false);
				}
				if( isShowSpeedLine == true)
				{
					ShowSpeedLine(false);
				}
			}	
		}else {
		
			// Tilt mode: the negated accelerometer y is multiplied by the user's sensitivity and
			// then scaled to the screen size.
			sensorAccX = -Input.acceleration.y * LocalDB.gravitySensor;	// - the counter systeam
			sensorAccX = AdjustGravitySensor(sensorAccX);
			
			// Average of the new value and the three previous outputs; after 0, 0, 0 a new reading
			// of 0.8 gives 0.2, which damps jitter.
			sensorAccX = (pre0SenseX+pre1SenseX+pre2SenseX+sensorAccX)/4;
			
			pre2SenseX = pre1SenseX;
			pre1SenseX = pre0SenseX;
			pre0SenseX = sensorAccX;
			
			// In tilt mode an active touch anywhere on the screen can boost.
			bool hasTouched = false;
			foreach(Touch touch in Input.touches)
			{	
				if(touch.phase!=TouchPhase.Ended && touch.phase!=TouchPhase.Canceled)
				{					
					if( remaining_nitrogen_time > 0 )
					{
						
						curSpeedState = SPEED_STATE.SPEED_UP;
						hasTouched = true;
						if( isShowGas == false )
						{
							ShowCarGas();
						}
						if( isShowSpeedLine == false )
						{
							ShowSpeedLine();
						}
					}
				}
			}
			
			if( !hasTouched )
			{
				if( moveSpeed.z - Global.START_CAR_SPEED.z < 4f)
				{
					curSpeedState = SPEED_STATE.NORMAL;
				}else {
					curSpeedState = SPEED_STATE.SLOW_DOWN;				
				}
				if( isShowGas == true )
				{
					ShowCarGas(false);
				}
				if( isShowSpeedLine == true)
				{
					ShowSpeedLine(false);
				}
			}	
		}
		
		// While paused, the input and speed state above are still updated, but the bike does not
		// move.
		if( Global.m_gamePause == true )
		{
			return ;
		}
		
		// The turn sound needs a magnitude of at least 0.1, a previous reading within 0.1 s, and a
		// jump of at least 5 from pre0SenseX.
		if( Mathf.Abs(sensorAccX) >= 0.1f && last_sense_time!=0f && Time.time-last_sense_time <= 0.1f && Mathf.Abs(sensorAccX-pre0SenseX) >= 5f){
			last_sense_time = Time.time;
			pre0SenseX = sensorAccX;
			//play turn sound
			Facade.Instance.SendNotification("playSound", "car_turn");
		}	
		
		// Multiplying by the magnitude squares the value but keeps its sign, so small inputs steer
		// gently: 0.5 gives 0.25 × sensitivity. The result is then clamped to ±MAX_CAR_TURN_ANGLE.
		float dirValue = sensorAccX * Mathf.Abs(sensorAccX) * Global.MYMOTO_TURN_ANGLE_Z_SENCITIVITY;	// - the counter systeam
		float rotateValue = Global.MAX_CAR_TURN_ANGLE;
		dirValue = dirValue>=rotateValue?rotateValue:(dirValue<=-rotateValue?-rotateValue:dirValue);
		
	
		
		// The yaw uses the same squared curve and the same clamp as the roll.
		float pitchValue = sensorAccX * Mathf.Abs(sensorAccX) * Global.MYMOTO_TURN_ANGLE_Y_SENCITIVITY;
		pitchValue = pitchValue>=rotateValue?rotateValue:(pitchValue<=-rotateValue?-rotateValue:pitchValue);

		
		// Rotation is rebuilt from absolute values each frame (initial x, 180 plus the yaw, and
		// the roll), so turning never accumulates.
		mycar_transform.eulerAngles = new Vector3(mycar_initEulerAngle.x, pitchValue+180, dirValue);				   	
   	
   		// The sideways step is x·|x|^0.2 per frame; an input of 0.5 moves about 0.435 units.
   		mycar_transform.position +=  new Vector3(sensorAccX * Mathf.Pow(Mathf.Abs(sensorAccX), 0.2f), 0,0);
		
		
		last_sense_time = Time.time;
		pre0SenseX = sensorAccX;

		Vector3 mycarPos = mycar_transform.position;
		// Distance from the bike to the nearer road edge: ROAD_HALF_SIZE minus |x|.
		float blood = Global.ROAD_HALF_SIZE - (mycarPos.x > 0 ? mycarPos.x : -mycarPos.x);
		// Inside the warning line the warning level is 1.2 - blood/2, so a blood of 0.4 gives 1.0.
		// At or past the edge the bike crashes and the speed update is skipped.
		if( blood <= Global.WARNNING_LINE) 
		{
			ui.ShowBlood(1.2f-blood/2);
			if( blood <= 0) {
				state = ST_AFTER_COLLIDE;
				speed_after_collide = 0.5f;
				if( !mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_DEATH) ) {
					mycar_animation.Play(Global.MOTO_ANIMATIONS_DEATH);
				}
				return;
			}
		}else {
			ui.ShowBlood(0);
		}
		
		switch (_curSpeedState)
		{
		// Each branch of this case assigns START_CAR_SPEED, so NORMAL pins the speed at the start
		// speed.
		case SPEED_STATE.NORMAL :
		{
			if(_moveSpeed.z < Global.START_CAR_SPEED.z - moveAcc.z * Time.deltaTime * 5) {
				moveSpeed = Global.START_CAR_SPEED;
			}else if(_moveSpeed.z > Global.START_CAR_SPEED.z + moveAcc.z * Time.deltaTime * 5) {
				moveSpeed = Global.START_CAR_SPEED;
			}else {
				moveSpeed = Global.START_CAR_SPEED;
			}
					
			
		}
			break;
		case SPEED_STATE.SPEED_UP:
		{	
			// At or over the cap the field is written directly to hold the cap; otherwise the
			// setter adds acceleration and clamps to maxSpeed.
			if( _moveSpeed.z >= maxSpeed ) {
				_moveSpeed.z = maxSpeed; 
			}else{ 
				moveSpeed += moveAcc * Time.deltaTime;
			}
			
		}
			break;
		case SPEED_STATE.SLOW_DOWN:
		{
			// Decelerates until the speed is at or below the start speed, then snaps to it and
			// goes back to NORMAL.
			if( _moveSpeed.z <= Global.START_CAR_SPEED.z) {
				moveSpeed = Global.START_CAR_SPEED;
				curSpeedState = SPEED_STATE.NORMAL;
			}else {
				moveSpeed -= moveAcc * Time.deltaTime;
			}
		}
         	break;
		}
	}
	
	
	
	/// <summary>
	/// Scales by the average of the height and width ratios to the reference size; a screen twice
	/// the reference both ways gives a scale of 2.
	/// </summary>
	float AdjustGravitySensor(float src)
	{
		int screenHeight = Screen.height;
		int screenWidth = Screen.width;
		
		float r = screenHeight/Global.SRC_HEIGHT;
		float s = screenWidth/Global.SRC_WIDTH;
		
		float scale = (r+s)/2;
		
		return src*scale;
	}

	
	/// <summary>
	/// Rectangle test in x and y around a centre, with edges counted as inside; z is ignored. The
	/// Vector2 button positions arrive with z set to 0.
	/// </summary>
	bool contains(Vector3 point, Vector3 center, Vector3 size) 
	{
		if( point.x < center.x-size.x/2 || point.x > center.x+size.x/2 
		   || point.y < center.y-size.y/2 || point.y > center.y+size.y/2 ) {
			return false;
		}
		return true;
	}
	
	void FixedUpdate() 
	{
		// Lifetime play time in LocalDB, checked by the 1800 s and 3600 s achievements. It is
		// added here with no pause check.
		LocalDB.runTime += Time.deltaTime;				
	}
	
	
	/// <summary>
	/// Escape only asks for a pause through a notification. Nothing below runs while paused or
	/// before FirstStart has set the scene.
	/// </summary>
	void Update()
	{
		if( !Global.m_gamePause && Input.GetKeyDown(KeyCode.Escape))
		{
			Facade.Instance.SendNotification("pauseGame");
		}
		
		if( scene == null || Global.m_gamePause )
			return;
		// Runs in every state that is not paused, before the per-state work.
		scene.UpdateItems();
		
		switch(_curState)
		{
		case ST_RUN:
		{
			//wheel rotate 
			behindWheel.RotateAroundLocal(Vector3.back, moveSpeed.z * Time.deltaTime * 100);
			beforeWheel.RotateAroundLocal(Vector3.back, moveSpeed.z * Time.deltaTime * 100);
			SetSkyBoxColor();

			//连击计时
			if(_combosTimer < Global.COMBOS_TIME) {
				_combosTimer += Time.deltaTime;
			}else {
				CombosTimes = 1;
				_combosTimer = 0; 
			}
			
			//玩家持有道具所需进度
			switch (racerStateInRun) {
				case RACER_STATE.NOPROPS:
					break;
				case RACER_STATE.PICKINGPROPS:
					break;
				case RACER_STATE.HADPROPS:
				{
					//瞄准最合适的敌车
					Car foundCar = Car.FindSuitableMotoForAttack(mycar_transform.position);
					if(foundCar != null) {
						racerStateInRun = RACER_STATE.SIGHTING;
						sight.Show(mycar_transform, foundCar);
					}
				}
					break;
				case RACER_STATE.SIGHTING:
				{
					//攻击瞄准车
					if(sight.isShouldAttacking()) {
						if(_combosTimer < Global.COMBOS_TIME) {
							CombosTimes ++;
							_combosTimer = 0;
						}
	
						// The first attack ever hides the tutorial hand and records this in
						// LocalDB, so the hint stops for good.
						if(!LocalDB.hasAttackingMoto) {
							LocalDB.hasAttackingMoto = true;
							Facade.Instance.SendNotification("hideHand");
						}
						// Starting the animation also starts the throw tween, whose completion
						// sets isNpcMotoAnimationPlayOver, the flag ATTACKING waits for.
						ShowAttackingAnimation();
						PlayAddCoinAnimation();
						LocalDB.destroyMotoNum++;
						racerStateInRun = RACER_STATE.ATTACKING;
					}else if(sight.isShouldChangeTarget()) {
						//更换瞄准车
						racerStateInRun = RACER_STATE.HADPROPS;
						sight.Reset();
						if(!LocalDB.hasAttackingMoto) {
							Facade.Instance.SendNotification("hideHand");
						}
					}else if(!LocalDB.hasAttackingMoto) {
						//显示指引
						Vector3 target = ui.ScreenPointToUICamera( mainCamera.WorldToScreenPoint(sight.MoveTarget.position));
						HandDlg.Positions[HandDlg.ATTACKING_MOTO] = target + new Vector3(-160.0f, 140.0f, 0.0f);
						Facade.Instance.SendNotification("showHand",HandDlg.ATTACKING_MOTO);
					}
				}
					break;
				case RACER_STATE.ATTACKING:
				{
					// The attack ends only when the rider's attack animation has stopped and the
					// throw tween has finished. The prop is then hidden, propsType is cleared to
					// -1 and ScoreCap is added.
					if( !mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_ATTACKING) && isNpcMotoAnimationPlayOver)
					{
						racerStateInRun = RACER_STATE.NOPROPS;
						isNpcMotoAnimationPlayOver = false;
						if( propsMap.ContainsKey(Global.propsType))
						{
							GameObject prop = null;
							propsMap.TryGetValue(Global.propsType, out prop);
							prop.SetActiveRecursively(false);
						}
						Global.propsType = -1;
						mycar_animation.Play(Global.MOTO_ANIMATIONS_RUNNING);
						sight.Reset();
						
						Global.m_score += ScoreCap;
					}
				}
					break;
				default:
					break;
			}
			//敌人踩到本方道路
			UpdateCar();
			
			//update my car by gravity sensor
			UpdateMyCarByGravitySense();
			
			//detect the car collider with active cars in the free car queue
			//滞后碰撞处理:sight的相对位移使碰撞难于发生
        	UpdateDetectCollisionWithCars();
			
			// Real-time tick every half second: it spawns items, refreshes the clock and adds 0.5
			// s worth of distance and score.
			float now = Time.realtimeSinceStartup;
			if ( now - updatetime >= 0.5f)
			{
				scene.GenerateAllItems();
				
				UpdateTime();
				UpdateScore(0.5f);
				updatetime = now;
			}
			
			// Forward motion is applied after steering, so collisions below use this frame's final
			// position.
			mycar_transform.Translate( _moveSpeed * Time.deltaTime,Space.World);
			
			// The camera x catches up by small steps, the z copies the bike, and the fixed offset
			// is added last.
			ReviseCameraX(mycar_transform.position);

			camera_move.z = mycar_transform.position.z;
		
			camera_transform.position = camera_move + camera_initOffset;
			
			
			DetectCollisionWithItems();			

			scene.UpdateGround();
		}
			break;
		// The crash sequence turns the boost effects off, adds physics, and lowers speed each
		// frame until it reaches zero, then moves to ST_OVER.
		case ST_AFTER_COLLIDE:
		{
			if(isShowGas) 
			{
				ShowCarGas(false);
			}
			if(isShowSpeedLine) 
			{
				ShowSpeedLine(false);
			}
			
			// Each frame the rigidbody is reused if present and added if not; its mass and drag
			// come from the per-car tables.
			Rigidbody rigidbody = mycar.GetComponent<Rigidbody>();	
			if(rigidbody == null) {
				rigidbody = mycar.AddComponent<Rigidbody>();
			}
				
			rigidbody.mass = Global.MY_CAR_MASS[selectCar]; 
			rigidbody.drag = Global.MY_CAR_DRAG[selectCar];
			rigidbody.AddRelativeForce( new Vector3(0, 0, 1));
			// The integer overload of Random.Range excludes its maximum, so the yaw torque is 0, 1
			// or 2.
			rigidbody.AddTorque(new Vector3(0, Random.Range(0,3), 0) );
			
			_moveSpeed.z -= speed_after_collide;
			// The bike only keeps moving while it is less than 50 units ahead of the camera.
			if ( mycar_transform.position.z < camera_transform.position.z + 50f) {
				mycar_transform.position +=  _moveSpeed * Time.deltaTime;
			}
			UpdateCar();
			
			
			camera_move.z = mycar_transform.position.z;
			
			camera_transform.position = camera_move + camera_initOffset;
			scene.UpdateGround();
			// Vibrates on every frame of the crash sequence.
			iPhoneUtils.Vibrate();
			
			if ( _moveSpeed.z <= 0.0f )
			{
				_moveSpeed.z = 0;
				state = ST_OVER;
			}
		}
			break;
		// Approach drive: the bike speeds in until it reaches the camera z minus the offset z,
		// which is the camera z plus camera_car_init_distance. The game then switches to ST_RUN.
		case ST_START:
		{
			if( mycar_transform.position.z >= camera_transform.position.z - camera_initOffset.z)
			{
				state = ST_RUN;
				police.LastDeactiveTime = Time.time;
			}else {
				ShowMyCar();
				scene.GenerateAllItems();
				UpdateTime();
				UpdateScore(Time.deltaTime);
				UpdateCar();
			}
		}
			break;
		// Same approach as ST_START, but it ends in ST_DEMO.
		case ST_COUNTDOWN:
		{
			if( mycar_transform.position.z >= camera_transform.position.z - camera_initOffset.z)
			{
				state = ST_DEMO;
			}else {
				
				ShowMyCar();
			}
		}
			break;
		case ST_ROTATE_CAMERA:
		{
			if(position<1) 
			{
				position += 0.01f;
				rotateScript.setPosition(position, false);
			}else {
				rotateScript.enabled = false;
				// Writes _curState directly, so no entry actions from the state setter run.
				_curState = ST_ROTATE_CAMERA_ANGLE;
			}
		}
			break;
		case ST_ROTATE_CAMERA_ANGLE:
		{
			// Tilts the look-at point 0.2 further along z per frame. When done, it saves the
			// camera pose as the baseline for all later offsets and waits for a tap.
			if(cameraAngleX < finalCameraRotateX) {
				cameraAngleX += 0.2f;
				camera_transform.LookAt(mycar.transform.position + new Vector3(0,0,cameraAngleX));
			}else {
				camera_initialPos = camera_transform.position;
				
				camera_car_init_distance = mycar_initialPos.z - camera_initialPos.z;	
				camera_initOffset = new Vector3(camera_initialPos.x, camera_initialPos.y, -camera_car_init_distance);
				camera_move = Vector3.zero;
				WaitTouchToGo();
			}
		}
			break;
		case ST_READYTORIDE:
		{
			// A tap (mouse button 0) starts the ride-on animation.
			if(Input.GetMouseButtonDown(0)) 
			{
				ShowRideOnAnimation();
				_curState = ST_RIDEON_ANIMATION;	
				Facade.Instance.SendNotification("hideTouchToGo");
			}
		}
			break;
		case ST_RIDEON_ANIMATION:
		{
			// Waits until no clip at all is playing on the bike.
			if( !mycar_animation.isPlaying)
			{
				state = ST_READYTOGO_ANIMATION;
				if( !mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_READY_TO_GO) ){
					mycar_animation.Play(Global.MOTO_ANIMATIONS_READY_TO_GO);
				}
			}
		}
			break;
		case ST_READYTOGO_ANIMATION:
		{
			if(!mycar_animation.isPlaying)
			{
				// The run clock and the police timer start only when the ready animation ends.
				state = ST_RUN;
				police.LastDeactiveTime = Time.time;
				game_start_time = Time.time;
				if( !mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_RUNNING) ){
					mycar_animation.Play(Global.MOTO_ANIMATIONS_RUNNING);
				}
			}
		}
			break;
		// Demo drive at the speed set on entry, with the camera following; there is no input or
		// collision here.
		case ST_DEMO:
		{
			mycar_transform.position +=  _moveSpeed * Time.deltaTime;
			
			camera_move.z = mycar_transform.position.z;
			camera_transform.position = camera_move + camera_initOffset;
			
			scene.UpdateGround();
			
			behindWheel.RotateAroundLocal(Vector3.back, moveSpeed.z * Time.deltaTime * 100);
			beforeWheel.RotateAroundLocal(Vector3.back, moveSpeed.z * Time.deltaTime * 100);	

		}
			break;
		default:
			break;
		}


		if(isShowGas) 
		{
			// Drains boost time in any state while the gas effect is shown; the UI gets the
			// remaining fraction, so 3 s left of a 12 s cap shows 0.25.
			remaining_nitrogen_time -= Time.deltaTime;
			ui.UpdateNitrogen(remaining_nitrogen_time/NitrogenTimeCap);
		}
	}
	
	public void ChangeSoundVolume()
	{
		police.UpdateSoundVolume();
	}
	
	
	/// <summary>
	/// Adds 10 per frame until the speed is at least the start speed, and can overshoot by up to
	/// 10. The bike moves at 1.4 times the speed and the camera at 1 times, so the bike gains on
	/// the camera until the threshold is met.
	/// </summary>
	private void ShowMyCar()
	{
		if( _moveSpeed.z < Global.START_CAR_SPEED.z ) {
			_moveSpeed.z += 10f;
		}
		if( !mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_RUNNING) ){
			mycar_animation.Play(Global.MOTO_ANIMATIONS_RUNNING);
		}
		
		mycar_transform.position +=  _moveSpeed * 1.4f* Time.deltaTime;
		
		ReviseCameraX(camera_initialPos);

		camera_move.y = camera_initialPos.y;
		camera_move.z += _moveSpeed.z * Time.deltaTime;
		
		// During the approach the camera is placed without camera_initOffset.
		camera_transform.position = camera_move;
		
		scene.UpdateGround();
		behindWheel.RotateAroundLocal(Vector3.back, moveSpeed.z * Time.deltaTime * 100);
		beforeWheel.RotateAroundLocal(Vector3.back, moveSpeed.z * Time.deltaTime * 100);			
	}
	
	
	private void ShowRideOnAnimation()
	{
		if( !mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_RIDE_ON) ){
			mycar_animation.Play(Global.MOTO_ANIMATIONS_RIDE_ON);
		}
	}
	
	
	/// <summary>
	/// Moves camera_move.x by at most 0.06 per call. A gap of 0.2 closes by 0.06 three times, and
	/// the last 0.02 snaps on the fourth call.
	/// </summary>
	private void ReviseCameraX(Vector3 pos)
	{
		float dis = camera_move.x - pos.x;
		
		if( dis  > 0.06f) {
			camera_move.x -= 0.06f;
		}else if( dis < -0.06f) {
			camera_move.x += 0.06f;
		}else {
			camera_move.x = pos.x;
		}
	}
	

	
	public void UpdateTime()
	{
		// Milliseconds since game_start_time.
		ui.time = (int)((Time.time - game_start_time)*1000);
	}
	
	/// <summary>
	/// Scans from the end so removing items does not skip entries. The first hit plays a sound and
	/// ends the scan for this frame, and the off-screen culling for the items not yet reached is
	/// skipped too.
	/// </summary>
	public void DetectCollisionWithItems()
	{
		if(scene.list_items.Count == 0)
			return;
		
		for (int i = scene.list_items.Count-1 ; i >= 0 ; i--)
		{
			Item item = scene.list_items[i];
			if ( item == null)
				continue;				
			
			if (item.HitTest(mycar_collider.bounds))
			{
				switch (item.Type)
				{
				case Global.ITEM_UNKNOWN:	//unKnownProps
				{
					// While not attacking, an unknown item picks a random index. Indexes 0 to 3
					// rewrite item.Type and move on to the next item, leaving this item in the
					// list to be handled as that type on a later frame. Higher indexes award
					// coins, and then the item is disposed.
					if(racerStateInRun == RACER_STATE.NOPROPS || racerStateInRun == RACER_STATE.PICKINGPROPS 
						|| racerStateInRun == RACER_STATE.HADPROPS || racerStateInRun == RACER_STATE.SIGHTING) 
					{
						int index = Random.Range(0, Global.ITEM_NAME.Length);
						switch(index) 
						{
							case 0:
							case 1:
							case 2:
							case 3:
								item.Type = index;
								continue;
							default:
								PlayAddCoinAnimation();
								break;
						}
					}
						
					
					
					item.Dispose();
					scene.list_items.Remove(item);
				}
					break;
				case Global.ITEM_OBSTACLEV:	//car-cars[4]		
				{	
					// A hit within 1/16 of the obstacle's width from its centre crashes the bike;
					// a width of 3.2 gives ±0.2. Otherwise the first contact gives the obstacle a
					// rigidbody and knocks the bike sideways and backwards. Later contacts find
					// the rigidbody already there and do nothing.
					float offset = mycar_transform.position.x - item.transform.position.x;
					
					if( Mathf.Abs(offset) < item.collider.bounds.size.x/16 ){
						state = ST_AFTER_COLLIDE;
						moveSpeed = Vector3.zero;
						if( !mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_DEATH) ) {
							mycar_animation.Play(Global.MOTO_ANIMATIONS_DEATH);
						}
					}else{
						Rigidbody rigidbody = item.transform.gameObject.GetComponent<Rigidbody>();
						if(rigidbody == null) {
							rigidbody = item.transform.gameObject.AddComponent<Rigidbody>();
							rigidbody.mass = Global.OBSTACLEV_MASS; 
							rigidbody.drag = Global.OBSTACLEV_DRAG;
							if( mycar_transform.position.x > item.transform.position.x){
								mycar_rigidbody.AddForce( new Vector3(1.0f, 0 , -20.0f), ForceMode.Impulse);
							}else {
								mycar_rigidbody.AddForce( new Vector3(-1.0f, 0 , -20.0f), ForceMode.Impulse);
							}
						}
						
					}	
				}
					break;
				case Global.ITEM_OBSTACLEH:	// - police
				{
					// A police obstacle crashes the bike on any contact.
					state = ST_AFTER_COLLIDE;
					moveSpeed = Vector3.zero;
					if(!mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_DEATH) ) {
						mycar_animation.Play(Global.MOTO_ANIMATIONS_DEATH);
					}					
				}
					break;
				case Global.ITEM_NITROGEN:	// - nitrogen
				{
					// Negative time is raised to 0 first, then 1/NITROGEN_EAT_TIMES_FILL_BOTTLE of
					// the cap is added; a cap of 12 with 4 fills adds 3. The cap clamp comes after
					// the UI update.
					remaining_nitrogen_time = remaining_nitrogen_time < 0 ? 0 : remaining_nitrogen_time;
					remaining_nitrogen_time += NitrogenTimeCap/Global.NITROGEN_EAT_TIMES_FILL_BOTTLE;
					ui.UpdateNitrogen( remaining_nitrogen_time/NitrogenTimeCap );
					remaining_nitrogen_time = remaining_nitrogen_time > NitrogenTimeCap ? NitrogenTimeCap : remaining_nitrogen_time;
					
					item.Dispose();
					scene.list_items.Remove(item);					
				}
					break;
				case Global.ITEM_KNIFE://knife
				{
					// While not attacking, a pickup hides the current prop, shows the knife,
					// resets the sight and starts the pick-up, which moves the state to HADPROPS.
					// During an attack the item is only consumed.
					if(racerStateInRun == RACER_STATE.NOPROPS || racerStateInRun == RACER_STATE.PICKINGPROPS 
						|| racerStateInRun == RACER_STATE.HADPROPS || racerStateInRun == RACER_STATE.SIGHTING) 
					{
						if( propsMap.ContainsKey(Global.propsType)) 
						{
							GameObject prop = null;
							propsMap.TryGetValue(Global.propsType, out prop);
							prop.SetActiveRecursively(false);
						}
						
						Global.propsType = Global.ITEM_KNIFE;
						knife.SetActiveRecursively(true);
						racerStateInRun = RACER_STATE.PICKINGPROPS;
						sight.Reset();
						ShowPickingUpPropsAnimation();
					}
						
					
					item.Dispose();
					scene.list_items.Remove(item);
				}
					break;
				case Global.ITEM_BOTTLE: // bottle
				{
					// Same pickup rules as the knife, for the bottle.
					if(racerStateInRun == RACER_STATE.NOPROPS || racerStateInRun == RACER_STATE.PICKINGPROPS 
						|| racerStateInRun == RACER_STATE.HADPROPS || racerStateInRun == RACER_STATE.SIGHTING) 
					{
						if( propsMap.ContainsKey(Global.propsType)) 
						{
							GameObject prop = null;
							propsMap.TryGetValue(Global.propsType, out prop);
							prop.SetActiveRecursively(false);
						}
						
						Global.propsType = Global.ITEM_BOTTLE;
						bottle.SetActiveRecursively(true);
						racerStateInRun = RACER_STATE.PICKINGPROPS;
						sight.Reset();
						ShowPickingUpPropsAnimation();
					}
						
					
					item.Dispose();
					scene.list_items.Remove(item);
				}
					break;
				case Global.ITEM_STICK://stick
				{
					// Same pickup rules as the knife, for the stick.
					if(racerStateInRun == RACER_STATE.NOPROPS || racerStateInRun == RACER_STATE.PICKINGPROPS 
						|| racerStateInRun == RACER_STATE.HADPROPS || racerStateInRun == RACER_STATE.SIGHTING) 
					{
						if( propsMap.ContainsKey(Global.propsType)) 
						{
							GameObject prop = null;
							propsMap.TryGetValue(Global.propsType, out prop);
							prop.SetActiveRecursively(false);
						}
							
						Global.propsType = Global.ITEM_STICK;
						stick.SetActiveRecursively(true);
						racerStateInRun = RACER_STATE.PICKINGPROPS;
						sight.Reset();
						ShowPickingUpPropsAnimation();
					}
						
					item.Dispose();
					scene.list_items.Remove(item);
				}
					break;
				}
				
				
				Facade.Instance.SendNotification("playSound", "eat_coins");
				break;
			}
			
			
			// Items at or behind the camera z plus half of |camera_initialPos.z| are disposed;
			// with the camera at 100 and an initial z of -20 the cut is at 110.
			if(item.transform.position.z <= camera_transform.position.z + Mathf.Abs(camera_initialPos.z)/2)
			{
					item.Dispose();
					scene.list_items.Remove(item);
			}
		}
	}
	
	/// <summary>
	/// Changes sharedMaterials, so every renderer using them is affected. SetCarUnHiding puts the
	/// shaders back, and OnDestroy and LoadMyCar both call it.
	/// </summary>
	public void SetCarHiding()
	{
		foreach(Material mat in mycar_solidShader_materials)
		{
			mat.shader = alphaColor_shader;
			mat.SetColor("_TintColor", new Color(1, 1, 1, 0.21176471f) );	
	   	}
	   	
	   	foreach(Material mat in mycar_alphaShader_materials)
		{
			mat.shader = alphaColor_shader;
			mat.SetColor("_TintColor", new Color(1, 1, 1, 0.21176471f) );	
	   	}
	}
	
   	/// <summary>
   	/// The starting indices 1 and 2 need SKYBOX_COLOR to hold at least three colours.
   	/// </summary>
   	private int curSkyColorIdx = 1;
   	private int nextSkyColorIdx = 2;
   	
   	private float skyBoxTimer = 0;
   	
	/// <summary>
	/// Blends linearly, weighting the next colour by the elapsed fraction: with a change time of 10
	/// and a timer of 2.5 the result is 25% next and 75% current. On the frame the time runs out,
	/// the indices advance and a random next colour is picked, which may equal the current one, and
	/// no colour is set on that frame.
	/// </summary>
	public void SetSkyBoxColor()
	{
	   	if( skyBoxTimer > Global.SKYBOX_COLOR_CHANGE_TIME )
	   	{
	   		skyBoxTimer = 0;
	   		curSkyColorIdx = nextSkyColorIdx;
	   		nextSkyColorIdx = Random.Range( 0, Global.SKYBOX_COLOR.Count);
	   	}else {
	   		skyBoxTimer += Time.deltaTime;
	   		Color calColor = (skyBoxTimer * Global.SKYBOX_COLOR[nextSkyColorIdx] + (Global.SKYBOX_COLOR_CHANGE_TIME-skyBoxTimer) * Global.SKYBOX_COLOR[curSkyColorIdx]) / Global.SKYBOX_COLOR_CHANGE_TIME;
	   		skyBoxMaterialUp.SetColor("_TintColor", calColor);
	   		skyBoxMaterialDown.SetColor("_TintColor", calColor);
	   	}
	   	
	}
	
   	/// <summary>
   	/// Gives each group its original shader back; the tint set while hidden stays on the materials.
   	/// </summary>
   	public void SetCarUnHiding()
	{
	   	foreach(Material mat in mycar_solidShader_materials){
			mat.shader = solid_shader;
		}
	   	
	   	foreach(Material mat in mycar_alphaShader_materials){
			mat.shader = alpha_shader;
		}			
	}
	
	
	/// <summary>
	/// Each frame with contact has a 50% chance of being ignored, so contact over three frames
	/// crashes with 87.5% odds.
	/// </summary>
	void UpdateDetectCollisionWithCars()
	{
		if( Car.HitTestWithActiveCars(mycar_collider) )
		{
			if(Random.Range(0.0f,1.0f) < 0.5f)
				return;
			
			state = ST_AFTER_COLLIDE;
			if( !mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_DEATH) ) {
				mycar_animation.Play(Global.MOTO_ANIMATIONS_DEATH);
			}
		}
	}
	
	/// <summary>
	/// Distance comes from deltaTime × RUN_SPEED_PER_SEC, not from the bike's actual speed, and
	/// score adds multiplier × distance. The traffic cap grows by one per 1000 distance up to MAX;
	/// a distance of 2500 gives MIN + 2.
	/// </summary>
	private void UpdateScore(float deltaTime) 
	{					
		float distanceDelta = deltaTime * Global.RUN_SPEED_PER_SEC;
		Global.m_distance += distanceDelta;
		LocalDB.runDistance += distanceDelta;
		
		Global.maxNpcCarNum = Global.MIN_NPCCAR_ON_SCENE + (int)( Global.m_distance/1000);
		Global.maxNpcCarNum = Global.maxNpcCarNum>Global.MAX_NPCCAR_ON_SCENE?Global.MAX_NPCCAR_ON_SCENE:Global.maxNpcCarNum;
		
		Global.m_score += Global.m_scoreMultiFactor*distanceDelta;

		ui.score = (int)Global.m_score;
		ui.coinNum = LocalDB.gold;
		
		//成就提示和保存
		if(LocalDB.destroyMotoNum == 1 && LocalDB.getAchievementStatus(0)==0 ) {
			ui.ShowAchievementCue();
			LocalDB.saveAchievement(0, 1);
			LocalDB.save();
		}
		
		if(LocalDB.destroyPoliceCarNum == 1 && LocalDB.getAchievementStatus(1) == 0) {
			ui.ShowAchievementCue();
			LocalDB.saveAchievement(1, 1);
			LocalDB.save();
		}
		
		// runDistance and runTime are lifetime totals in LocalDB, while m_distance counts only the
		// current run.
		if(LocalDB.runDistance > 100000 && LocalDB.getAchievementStatus(2) == 0) {
			ui.ShowAchievementCue();
			LocalDB.saveAchievement(2, 1);
			LocalDB.save();
		}		
		if(LocalDB.runDistance > 500000 && LocalDB.getAchievementStatus(3) == 0) {
			ui.ShowAchievementCue();
			LocalDB.saveAchievement(3, 1);
			LocalDB.save();
		}		
		if(LocalDB.runDistance > 1000000 && LocalDB.getAchievementStatus(4) == 0) {
			ui.ShowAchievementCue();
			LocalDB.saveAchievement(4, 1);
			LocalDB.save();
		}
		
		if( (int)Global.m_distance > 5000 && LocalDB.getAchievementStatus(5) == 0) {
			ui.ShowAchievementCue();
			LocalDB.saveAchievement(5, 1);
			LocalDB.save();
		}
		
		if( (int)Global.m_distance > 20000 && LocalDB.getAchievementStatus(6) == 0) {
			ui.ShowAchievementCue();
			LocalDB.saveAchievement(6, 1);
			LocalDB.save();
		}
		
		if( (int)Global.m_distance > 50000 && LocalDB.getAchievementStatus(7) == 0) {
			ui.ShowAchievementCue();
			LocalDB.saveAchievement(7, 1);
			LocalDB.save();
		}
		
		
		if(LocalDB.runTime>1800 && LocalDB.getAchievementStatus(8) == 0) {
			ui.ShowAchievementCue();
			LocalDB.saveAchievement(8, 1);
			LocalDB.save();
		}
		
		if(LocalDB.runTime>3600 && LocalDB.getAchievementStatus(9) == 0) {
			ui.ShowAchievementCue();
			LocalDB.saveAchievement(9, 1);
			LocalDB.save();
		}
		
		if( LocalDB.destroyMotoNum > 200 && LocalDB.getAchievementStatus(10) == 0) 
		{
			ui.ShowAchievementCue();
			LocalDB.saveAchievement(10, 1);
			LocalDB.save();
		}
		
		if( LocalDB.destroyMotoNum > 1000 && LocalDB.getAchievementStatus(11) == 0) 
		{
			ui.ShowAchievementCue();
			LocalDB.saveAchievement(11, 1);
			LocalDB.save();
		}
		
		if( LocalDB.getAchievementStatus(12) == 0 && LocalDB.destroyMotoNum > 5000){
			ui.ShowAchievementCue();
			LocalDB.saveAchievement(12, 1);
			LocalDB.save();
		}
		
		//消费10万
		if( LocalDB.getAchievementStatus(18) == 0 && LocalDB.goldNoConsume > 100000) {
			ui.ShowAchievementCue();
			LocalDB.saveAchievement(18, 1);
			LocalDB.save();
		}
		
		//消费100万
		if( LocalDB.getAchievementStatus(19) == 0 && LocalDB.goldNoConsume > 1000000) {
			ui.ShowAchievementCue();
			LocalDB.saveAchievement(19, 1);
			LocalDB.save();
		}
		
	}
	
	/// <summary>
	/// Updates traffic against the camera z minus the start gap. The police activation and NPC
	/// spawning run only on every 10th frame.
	/// </summary>
	private void UpdateCar() 
	{
		Car.UpdateActiveCars(camera_transform.position.z - camera_car_init_distance );
		
		if(Time.frameCount % 10 == 0)
		{
			police.Active();
			NpcCar.GenerateNpcCars();
		}
	}

	
	/// <summary>
	/// Casts from the mouse position through Camera.main for up to 10000 units. A miss returns the
	/// zero vector, which looks the same as a hit at the origin.
	/// </summary>
	public Vector3 GetPhyWorldPoint()
	{
		Vector3 result = Vector3.zero;
		
		//屏幕指向世界
		Ray cursor_location = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		//射线碰撞条件4个参数
		RaycastHit hit_location;
		hit_location = new RaycastHit();
		
		if (Physics.Raycast(cursor_location,out hit_location,10000.0f)) 
		{
			result = hit_location.point;
		}
		
		return result;
	}
	
	
	/// <summary>
	/// Checks only x and z, with edges counted as inside; y is ignored.
	/// </summary>
	public bool IsPointInBounds( Bounds _bounds, Vector3 _point )
	{
		bool _result = false;
		
		//得到子item区域的最大最小点
		Vector3 _boundsMin = _bounds.min;
		Vector3 _boundsMax =_bounds.max;
		
		if( _point.x >=_boundsMin.x && _point.x <=_boundsMax.x
			&& _point.z >= _boundsMin.z && _point.z <= _boundsMax.z )
		{
			_result = true;
		}
		
		return _result;
	}
	
	
	private Vector3 GetScreenPoint(Vector3 worldPoint)
	{
		Vector3 screenPoint = Camera.main.WorldToScreenPoint(worldPoint);
		return screenPoint;
	}

	
	public float nitrogenTime
	{
		get {
			return remaining_nitrogen_time;
		}
		set {
			remaining_nitrogen_time = value;
		}
	}
	
	private static Vector3 _moveSpeed;
	/// <summary>
	/// Shared speed. The setter ignores values whose z equals the current z, so changes to x or y
	/// alone are dropped. Otherwise it clamps z to [0, maxSpeed] and shows it.
	/// </summary>
	public static Vector3 moveSpeed {
		get {
			return _moveSpeed;
		}
		set {
			if( _moveSpeed.z == value.z) {
				return;
			}
			
			value.z = value.z>maxSpeed?maxSpeed:(value.z<0?0:value.z);
			
			_moveSpeed = value;
			
			float currentSpeed = _moveSpeed.z;
			ui.speed = currentSpeed;	
			
			float averageSpeed = Global.START_CAR_SPEED.z;
			// Above the start speed the multiplier is floor((speed − start) / step), at least 1; a
			// start of 20, a step of 5 and a speed of 33 give 2. At or below the start speed the
			// last multiplier is kept.
			if( currentSpeed > averageSpeed ) //计算超标速度的倍数
			{
				int multiFactor = (int)( (currentSpeed-averageSpeed)/Global.SCORE_MULTI_STEP[selectCar] );
				multiFactor = multiFactor<1?1:multiFactor;
				if(multiFactor!=Global.m_scoreMultiFactor)
				{
					ui.scoreTimes = multiFactor;
					Global.m_scoreMultiFactor = multiFactor;
				}
			}
		}
	}
	
	private static Vector3 _moveAcc;
	/// <summary>
	/// Reloads the per-car acceleration whenever z is zero or less; InitGame also sets it directly.
	/// </summary>
	public Vector3 moveAcc {
		get {
			if(_moveAcc.z <= 0) {
				_moveAcc = Global.CAR_ACCS[selectCar];
			}
			return _moveAcc;
		}
		set {
			_moveAcc = value;
		}
	}
		
	private void ResetSpeed()
	{
		curSpeedState = SPEED_STATE.NORMAL;
	}

	/// <summary>
	/// Set-only property; it reacts only to a change, looping the run sound for SPEED_UP and
	/// stopping it for any other state.
	/// </summary>
	public SPEED_STATE curSpeedState {
		set{
			if( _curSpeedState == value)
				return;
				
			_curSpeedState = value;
			
			if( value == SPEED_STATE.SPEED_UP )
			{
				//loop run sound
	            Facade.Instance.SendNotification("playSoundLoop", "run");
	        }else{
	        	//stop loop play
	             Facade.Instance.SendNotification("stopSound", "run");
	        }
		}
	}
	
	
	
	/// <summary>
	/// Called by name through InvokeRepeating in FirstStart, so renaming it stops the periodic pool
	/// collection.
	/// </summary>
	private void GC()
	{
		SafeObjPool<GameObject>.GC();
	}
	
	/// <summary>
	/// Tracks whether the gas effect is shown; it gates the boost drain in Update.
	/// </summary>
	private static bool isShowGas = false;
	
	/// <summary>
	/// Toggles the children gas1 and gas2 if they exist; the flag is updated even when neither is
	/// found.
	/// </summary>
	private void ShowCarGas(bool value = true)
	{
		Transform trans = mycar_transform.Find("gas1");
		if(trans) trans.gameObject.active = value;
		
		trans = mycar_transform.Find("gas2");
		if(trans) trans.gameObject.active = value;
		
		isShowGas = value;
	}
	
	/// <summary>
	/// With the default true the animation restarts every time and the state becomes HADPROPS; with
	/// false this happens only if the animation is not already playing.
	/// </summary>
	private void ShowPickingUpPropsAnimation(  bool value = true)
	{
		if( !mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_READYTOATTACKING) || value == true ){
			mycar_animation.Play(Global.MOTO_ANIMATIONS_READYTOATTACKING, PlayMode.StopSameLayer);
			racerStateInRun = RACER_STATE.HADPROPS;
		}
	}
	
	/// <summary>
	/// Starts only if the attack clip is not already playing, so the throw tween is not started
	/// twice.
	/// </summary>
	public void ShowAttackingAnimation()
	{
		if( !mycar_animation.IsPlaying(Global.MOTO_ANIMATIONS_ATTACKING) ){
			mycar_animation.Play(Global.MOTO_ANIMATIONS_ATTACKING, PlayMode.StopSameLayer);
			ShowPropThrowAnimation();
		}
	}
	
	/// <summary>
	/// Adds to goldThisTime, not to LocalDB.gold, and shows the amount at the bike's screen
	/// position.
	/// </summary>
	public void PlayAddCoinAnimation()
	{
		goldThisTime += CoinCap;
		score.gameObject.SetActiveRecursively(true);
		if(scoreNum == null) 
		{
			scoreNum = score.Find("Number").GetComponent<UILabel>();
		}
		scoreNum.text = CoinCap.ToString();
		ui.PlayAddCoinAnimation(score, mainCamera.WorldToScreenPoint(mycar_transform.position));
	}
	
	/// <summary>
	/// Tweens the held prop to the target over 0.6 s with bounce easing, spinning it 360 degrees on
	/// each axis. When the tween completes, the prop gets back its local pose and the target plays
	/// slipdown. The target then slides 30 along z while turning 90 degrees of yaw, loses its
	/// collider, and the flag ATTACKING waits on is set.
	/// </summary>
	public void ShowPropThrowAnimation()
	{
		GameObject prop = null;
		propsMap.TryGetValue(Global.propsType, out prop);
		Transform propTrans = prop.transform;
		
		Vector3 originLocalPos = propTrans.localPosition;
		Quaternion originQuaternion = propTrans.localRotation;
		
		GoTweenConfig config = new GoTweenConfig();
		config.position(sight.MoveTarget.position);
		config.setEaseType(GoEaseType.BounceOut);
		
		config.localRotation( new Vector3(prop.transform.localEulerAngles.x + 360, prop.transform.localEulerAngles.y + 360, prop.transform.localEulerAngles.z + 360));
		 
		//add tween complete update function
		config.onComplete( (c) => {
			
			// The target is read when the tween completes, before sight.Reset clears it.
			Transform target = sight.MoveTarget;
			//re locale postion and rotation
			propTrans.localPosition = originLocalPos;
			propTrans.localRotation = originQuaternion;
			
			Animation anim = target.GetComponent<Animation>();
			anim.Play("slipdown");
			
			Vector3 direction = new Vector3(0, 90, 0) + target.eulerAngles; 
			GoTweenConfig slideConfig = new GoTweenConfig();
			slideConfig.position(target.position + new Vector3(0, 0,30));
			slideConfig.localEulerAngles(direction);
			Go.to( target, 0.6f, slideConfig);
			
			//disable the collider
			BoxCollider targetCollider = target.GetComponent<BoxCollider>();
			if( targetCollider != null) { 
				targetCollider.enabled = false;
			}
			
			sight.Reset();
			isNpcMotoAnimationPlayOver = true;
		});	 		  
		Go.to( propTrans, 0.6f, config);
	}
	
	private bool isNpcMotoAnimationPlayOver = false;
	
	//speed line
	private static bool isShowSpeedLine = false;

	/// <summary>
	/// Acts only on a change, and kills pending blur tweens first so an opposite fade cannot
	/// overlap. Switching off fades the blur from 0.9 to 0 over 1 s and then disables it; switching
	/// on enables it and ramps from 0 to 0.9.
	/// </summary>
	private void ShowSpeedLine( bool value = true)
	{
		if( isShowSpeedLine != value)
		{			
			speedLine.gameObject.SetActiveRecursively( value );
			isShowSpeedLine = value;
			Go.killAllTweensWithTarget( motionBlur);
			
			if( value == false)
			{	//close
				motionBlur.blurAmount = 0.9f;
							
				Go.to(motionBlur, 1.0f, 
						new GoTweenConfig().
						floatProp("BlurAmount", 0.0f).
						onComplete( (c) => { motionBlur.enabled = value;}) );
			}else {	
				motionBlur.enabled = value;
				motionBlur.blurAmount = 0f;
			
				Go.to(motionBlur, 1.0f, 
						new GoTweenConfig().
						floatProp("BlurAmount", 0.9f));
			}
		}
	}

	// Use this for initialization
	void Awake ()
	{
		// The target frame rate is fixed before the first frame; the banner request is put off
		// through IceTimer.
		Application.targetFrameRate = Global.FRAME_RATE;
		
		//加载横幅
		IceTimer.Start(1.0f, 1, null, delegate() {
			ShowBanner();
		});
	}
	
	/// <summary>
	/// Asks for a banner ad at the bottom of the screen.
	/// </summary>
	public void ShowBanner() {
		TaltetixFacade.Instance.ShowAd(AD_MODE.MOBISAGE, AD_POS.BANNER_BOTTOM);
	}
	
	void OnDestroy()
	{
		// Gives the shared bike materials their shaders back when the scene object goes away, and
		// clears the cached instance.
		SetCarUnHiding();
		_instance = null;
	}
	
	/// <summary>
	/// Needs alpha_shader and solid_shader from FirstStart. It restores and destroys the old bike,
	/// instantiates the chosen prefab, caches its components and starting pose, and sorts its
	/// materials by shader name. Materials with any other shader are left out. If the root renderer
	/// is a MeshRenderer, GetComponentsInChildren lists it again, which only repeats the same
	/// entries.
	/// </summary>
	private void LoadMyCar()
	{
		SetCarUnHiding();
		
		if(mycar!=null){
			// Immediate destruction removes the old bike before the new one, also named MyMoto, is
			// made.
			DestroyImmediate(mycar);
		}
	
		selectCar = LocalDB.selectCar;
		maxSpeed = Global.MAX_CAR_SPEED[selectCar];
		
		//load my car
		GameObject motoPrefab  = Resources.Load("Car/Moto"+selectCar) as GameObject;
		mycar = Instantiate(motoPrefab) as GameObject;
		mycar.name = "MyMoto";
		//cache value
		mycar_transform = mycar.transform;
		
		mycar_collider = mycar.GetComponent<BoxCollider>();
		if(mycar_collider == null){
			Debug.LogError("my car hadn't band BoXCollider");
		}
		
		mycar_rigidbody = mycar.GetComponent<Rigidbody>();
		if(mycar_rigidbody == null){
			Debug.LogError("my car hadn't band Rigidbody");
		}
		
		mycar_animation = mycar.GetComponent<Animation>();
		mycar_initialPos = mycar_transform.position;
		mycar_initEulerAngle = mycar_transform.eulerAngles;
		mycar_initRotation = mycar_transform.rotation;
		mycar_solidShader_materials.Clear();
		mycar_alphaShader_materials.Clear();
		
		//single mesh
		if(mycar.renderer != null){
			foreach(Material m in mycar.renderer.sharedMaterials)
			{
				if(m.shader.name == alpha_shader.name)
				{
					mycar_alphaShader_materials.Add(m);
				}else if(m.shader.name == solid_shader.name) {
					mycar_solidShader_materials.Add(m);
				}
			}
		}
		//mutiple mesh
		MeshRenderer[] meshRenders = mycar.GetComponentsInChildren<MeshRenderer>();
				
		foreach(MeshRenderer renderer in meshRenders )
		{
			foreach(Material m in renderer.sharedMaterials)
			{
				if(m.shader.name == alpha_shader.name)
				{
					mycar_alphaShader_materials.Add(m);
				}else  if(m.shader.name == solid_shader.name){
					mycar_solidShader_materials.Add(m);
				}
			}
		}
		
	}
		
		
	/// <summary>
	/// Resets camera, effects and nitrogen, loads the bike, binds the hand props, and resets
	/// globals, UI and scene. The first call then runs the camera intro; later calls start the
	/// countdown instead.
	/// </summary>
	public void InitGame()
	{
		camera_transform.position = camera_initialPos;
		camera_move = Vector3.zero;
		motionBlur.enabled = false;
		speedLine.gameObject.SetActiveRecursively(false);
		
		remaining_nitrogen_time = NitrogenTimeCap;
		goldThisTime = 0;

		LoadMyCar();
		
		propsJunction = GameObject.FindWithTag("PropsJunction");
		if(propsJunction == null){
			Debug.LogError("don't set the props junction");
		}
		knife = propsJunction.transform.Find("Knife").gameObject;
		bottle = propsJunction.transform.Find("Bottle").gameObject;
		stick = propsJunction.transform.Find("Stick").gameObject;
		
		if(knife == null || bottle == null || stick == null){
			Debug.LogError("don't band  props in racer hand");
		}
		
		knife.SetActiveRecursively(false);
		bottle.SetActiveRecursively(false);
		stick.SetActiveRecursively(false);
		
		// Cleared first because Add throws on a duplicate key, and the prop objects are new after
		// every load.
		propsMap.Clear();
		propsMap.Add(Global.ITEM_KNIFE, knife);
		propsMap.Add(Global.ITEM_BOTTLE, bottle); 
		propsMap.Add(Global.ITEM_STICK, stick); 
		
		isNpcMotoAnimationPlayOver = false;
		isShowSpeedLine = false;
		isShowGas = false;
		
		ShowCarGas(false);
		ShowSpeedLine(false);
		// Stops the run sound only if the previous run ended while boosting.
		curSpeedState = SPEED_STATE.NORMAL;
		
		behindWheel = GameObject.FindGameObjectWithTag("BehindWheel").transform;
		beforeWheel = GameObject.FindGameObjectWithTag("BeforeWheel").transform;	
		if(behindWheel == null || beforeWheel == null)
		{
			Debug.LogError("MainMoto behind wheel or before wheel  tag is not set");
		}
		
		ui.gameObject.SetActiveRecursively(true);
		ui.Reset();
		ui.StartGame();
		
		
		Global.m_gamePause = false;
		Global.maxNpcCarNum = Global.MIN_NPCCAR_ON_SCENE;
		Global.m_score = 0;
		Global.m_distance = 0;
		Global.propsType = -1;
		
		racerStateInRun = RACER_STATE.NOPROPS;
		sight.Reset();
		
		//初始化成就弹出标识
		hasShowedAchieSignList.Clear();
		// One not-yet-shown flag for each achievement.
		for(int i=0; i<Global.ACHIEVEMENT_NUMBER; i++) {
			hasShowedAchieSignList.Add(false);
		}

		scene.InitScene();
		
		_moveAcc = Global.CAR_ACCS[selectCar];
		
		if( isFirstStartGame ) {
			isFirstStartGame = false;
			RotateCamera();
		}else {
			// The bike z becomes mycar_initialPos.z minus camera_car_init_distance, which equals
			// camera_initialPos.z. The countdown drive then carries it back to its usual place
			// ahead of the camera.
			Vector3 tempTargetPos = mycar_initialPos;
			tempTargetPos.z += camera_initOffset.z;
			mycar_transform.position = tempTargetPos;

			StartCountDown();
		}
	}
	
	private bool isFirstStartGame = true;
	
	/// <summary>
	/// Must run on the camera's own object, since its transform is treated as the camera. It caches
	/// children by path, the UI, the scene and the shaders, and hides the objects named Moto0 to
	/// Moto(MAIN_MOTO_NUM−1). It takes the camera pose that InitGame later restores, then calls
	/// InitGame.
	/// </summary>
	public void FirstStart()
	{
		_instance = this;
		
		camera_transform = transform;
		mainCamera = transform.GetComponent<Camera>();

		speedLine = transform.Find("SpeedLine/SpeedLine").GetComponent<ParticleEmitter>();
		
		sight = transform.Find("Sight").GetComponent<Sight>();
		skyBoxMaterialUp = transform.Find("SkyBoxUp").GetComponent<MeshRenderer>().material;
		skyBoxMaterialDown = transform.Find("SkyBoxDown").GetComponent<MeshRenderer>().material;
		
		motionBlur = transform.GetComponent<MotionBlurEx>();
		
		SetSkyBoxColor();
	    
	    score = GameObject.Find("Score").transform;
		if(score == null) {
			Debug.LogError("hadn't set the coin score gameobject");
		}
		
		for(int i=0; i<Global.MAIN_MOTO_NUM; i++)
		{
			GameObject moto = GameObject.Find("Moto"+i);
			if(moto != null)
			{
				moto.SetActiveRecursively(false);
			}
		}
		
		
		camera_initialPos = camera_transform.position;
		
		ui = GameUI.instance;
		scene = GameScene.Instance;
		
		// First pool collection after 50 s, then one every 30 s.
		InvokeRepeating( "GC", 50, 30);
		
		alphaColor_shader = Shader.Find("iPhone/AlphaBlend_Color");
		alpha_shader = Shader.Find("iPhone/AlphaBlend");
		solid_shader = Shader.Find("iPhone/SolidTexture");
		
		police = new PoliceCar(policeCar);
		
		InitGame();
	}
	
	private delegate void Callback();
	
	/// <summary>
	/// Entering ST_COUNTDOWN sets half the start speed and unpauses the game.
	/// </summary>
	public void StartCountDown()
	{
		state = ST_COUNTDOWN;
		SetCarUnHiding();
		Facade.Instance.SendNotification("countdown");
	}
	
	public void WaitTouchToGo()
	{
		state = ST_READYTORIDE;
		Facade.Instance.SendNotification("touchToGo");
	}
	
	/// <summary>
	/// Unlike ST_ROTATE_CAMERA_ANGLE, this goes through the state setter, which has no case for
	/// this value.
	/// </summary>
	public void RotateCamera()
	{
		state = ST_ROTATE_CAMERA;
		SetCarUnHiding();
		
		rotateScript = camera_transform.GetComponent<RotateAroundTarget>();
	}
	
	/// <summary>
	/// Clears the scene and traffic before InitGame rebuilds them.
	/// </summary>
	public void RestartGame()
	{
		Dispose();
		
		InitGame();
	}
	
	public void Dispose()
	{
		scene.DestroyGameScene();
		Car.ClearActiveCars();
	}
	
	/// <summary>
	/// Goes straight to the run state, skipping the intro states.
	/// </summary>
	public void StartGame()
	{
		state = ST_RUN;
		police.LastDeactiveTime = Time.time;
		game_start_time = Time.time;
		ui.StartGame();
		
		//bgmusic		
		Facade.Instance.SendNotification("playBgMusic");
	}
	
	public void Resume()
	{
		Global.m_gamePause = false;
		ui.ResumeGame();
	}
	
	public void HideProp()
	{
		if ( propsMap.ContainsKey(Global.propsType) ) {
			GameObject prop = null;
			propsMap.TryGetValue(Global.propsType, out prop);
			prop.SetActiveRecursively(false);
		}
	}
	
	public void Pause()
	{
		Global.m_gamePause = true;
	}
	
	
	/**
	if game app has sent to background, pause the game
	*/
	void OnApplicationFocus(bool value) {
		// Runs when the app gains focus while not paused, and only asks for a pause through a
		// notification.
		if( Global.m_gamePause == false && value == true) {
			Facade.Instance.SendNotification("pauseGame");
		}
	}
	
	
	/// <summary>
	/// Starts at -1, which no case in Update handles; ST_OVER is also left without a case, so
	/// nothing runs after game over.
	/// </summary>
	private int _curState = -1;
	/// <summary>
	/// Runs entry actions before storing the value. ST_START, ST_COUNTDOWN and ST_AFTER_COLLIDE
	/// write half the start speed straight to the field, bypassing the clamp and the UI.
	/// ST_AFTER_COLLIDE also plays the crash sound and resets the per-frame slowdown. ST_OVER
	/// pauses, stops the run sound, hides the UI and sends gameOver.
	/// </summary>
	public int state {
		set{			
			switch (value)
				{
				case ST_RUN:
				{
					camera_move = new Vector3(0, 0, 0);                    //fixed
				}
					break;
				case ST_START:
				case ST_COUNTDOWN:
				{	
					Global.m_gamePause = false;
					_moveSpeed = Global.START_CAR_SPEED*0.5f;
					
				}
					break;
				case ST_DEMO:
				{
					Global.m_gamePause = false;
					_moveSpeed = Global.START_CAR_SPEED;
					camera_move = new Vector3(0, 0, 0); 
				}
					break;
				case ST_OVER:
				{					
					Global.m_gamePause = true;
					curSpeedState = SPEED_STATE.NORMAL;
					_curState = -1;
					ui.gameObject.SetActiveRecursively(false);//fixed
					Facade.Instance.SendNotification("gameOver");
				}
					break;
				case ST_AFTER_COLLIDE:
				{
					Facade.Instance.SendNotification("playSound", "car-collision");
					speed_after_collide = 0.5f;
					_moveSpeed = Global.START_CAR_SPEED*0.5f;
				}
					break;
				default:
	                break;
				}

			_curState = value;
		}
		get {
			return _curState;
		}
	}
	
	/// <summary>
	/// (base rank + upgrade rank) × per-rank seconds + base seconds; ranks 2 and 1 with 2 s per
	/// rank and a base of 6 give 12. It reads LocalDB.selectCar, not the cached selectCar.
	/// </summary>
	public int NitrogenTimeCap {
		get {
			int curCar = LocalDB.selectCar;
			return (Global.CAR_NITROGEN_RANK[curCar] + LocalDB.getReinforcedNitrogenRank(curCar)) * Global.CAR_NITROGENTIME_CAP_PER_RANK + Global.CAR_BASE_NITROGENTIME_CAP;
		}
	}
	
	/// <summary>
	/// Adds 50 for each combo step past the first; a combo of 3 adds 100.
	/// </summary>
	public int ScoreCap {
		get {
			int curCar = LocalDB.selectCar;
			return (Global.CAR_SCORE_RANK[curCar] + LocalDB.getReinforcedScoreRank(curCar)) * Global.CAR_SCORE_CAP_PER_RANK + Global.CAR_BASE_SCORE_CAP + (CombosTimes-1)*50 ;
		}	
	}
	
	/// <summary>
	/// Adds 1 coin for each combo step past the first.
	/// </summary>
	public int CoinCap {
		get {
			int curCar = LocalDB.selectCar;
			return ( Global.CAR_COIN_RANK[curCar] + LocalDB.getReinforcedCoinRank(curCar)) * Global.CAR_COIN_CAP_PER_RANK + Global.CAR_BASE_COIN_CAP + (CombosTimes-1) ;
		}
	}
	
	public int CombosTimes {
		get { return _combosTimes; }
		// Sends the count to the UI only when it changes.
		set {
			if(_combosTimes == value) 
				return;
				
			_combosTimes = value;
			ui.combosTimes = value;
		}
	}
	
	/// <summary>
	/// Static, so the combo timer and count carry over into a restarted run; InitGame does not
	/// reset them.
	/// </summary>
	private static float _combosTimer = 0;
	private static int _combosTimes = 1;
	
	//achievement
	private static List<bool> hasShowedAchieSignList = new List<bool>();
}
