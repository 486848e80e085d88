/**
 * 全局变量
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class Global {

    private Global() {
    }

    #region 创建新的角色时的初始化变量 BEGIN

    public const string APP_ID = "com.example.DeathMoto3D";
    public const int FRAME_RATE = 60;
    public const string MORE_URL = @"https://play.google.com/store/apps/developer?id=Example+Studio";
    public const string RATE_URL = @"http://play.google.com/store/apps/details?id=" + APP_ID;

    public const string DEFAULT_PLAYER_NAME = "Player1";

    public const float SRC_WIDTH = 480;
    public const float SRC_HEIGHT = 854;

    public const float HALF_SRC_WIDTH = 240;
    public const float HALF_SRC_HEIGHT = 427;
    #endregion

    #region 公共参数

    // Res Root
    public const string RES_ROOT = "swf/Res.swf:";
    public const string GAMEUI_ROOT = "swf/GameUI.swf:";

    // Road Setting
    public const float ROAD_HALF_SIZE = 8f;

    public const float BRAKE_INTERVAL = 5f;

#if MOBILE
    public const float NITROGEN_EAT_TIMES_FILL_BOTTLE = 5.0f / 3;
#else
    public const float NITROGEN_EAT_TIMES_FILL_BOTTLE = 5.0f / 3;
#endif

    // setting for generate the distance in one second
    public const int RUN_SPEED_PER_SEC = 90;

    public const int MAX_RANK_SIZE = 20;

    public const float WARNNING_LINE = 2f;

    // Scene loop
    public const int MAX_SCENE_LOOP = 8;
    public const int MIN_SCENE_LOOP = 2;

    // Audio
    public const string AU_MENU = "menuSound";
    public const string AU_CLICK = "click";
    public const string AU_COLLISION = "car-collision";
    public const string AU_TURN = "car_turn";
    public const string AU_COINS = "eat_coins";
    public const string AU_POLICE = "jingche";
    public const string AU_RUN = "run";
    public const string AU_START = "start";

    // Pool keys
    public const int P_EFFECT = 100;
    public const int P_CAR = 200;
    public const int P_ITEM = 300;
    public const int P_SCENE = 400;

    // Pool sizes
    public const int P_SIZE_SCENE = 2;
    public const int P_SIZE_CAR = 4;

    #endregion

    #region 关卡参数 BEGIN

    public static readonly string[] AU_GAMEBG = new string[] { "gamebg1", "gamebg2" };

    // MAX Scenes
    #region Scene Rand
    // setting the size of scene, eg. length, width.
    public static readonly int[] P_SIZE_ITEM = new int[] { 2, 2, 2, 2, 2, 1, 1 };
    public static readonly float[] RANDOM_OBJ_POSX = new float[] { -5, 0, 5 };
    public static readonly float[] DUCK_BOUNDS = new float[] { -6.5f, 0, 6.5f };
    public static readonly float[] GENERATE_ITEM_TIMESETP = new float[] { 0.7f, 2.3f };
    #endregion

    #region Item Rand
    public const int ITEM_NITROGEN = 0;
    public const int ITEM_KNIFE = 1;
    public const int ITEM_BOTTLE = 2;
    public const int ITEM_STICK = 3;
    public const int ITEM_UNKNOWN = 4;
    public const int ITEM_OBSTACLEV = 5;
    public const int ITEM_OBSTACLEH = 6;

    public const int OBSTACLEV_MASS = 10;
    public const int OBSTACLEV_DRAG = 10;

    public const int GENERATE_ITEM_DIS = 500;

    public static readonly float[] GENERATE_ITEM_RATE = new float[] { 0.3f, 0.50f, 0.55f, 0.75f, 0.8f, 0.9f, 1f };

    public static readonly string[] ITEM_NAME = new string[]{
        "Item/Nitrogen",
        "Item/Knife",
        "Item/Bottle",
        "Item/Stick",
        "Item/Unknown",
        "Item/ObstacleV",
        "Item/ObstacleH"
    };
    #endregion

    public static readonly string[] SCENE_NAME = new string[]{
        "scenes/scene1",
        "scenes/scene2",
        "scenes/scene3",
        "scenes/scene4",
        "scenes/scene5"
    };
    public static readonly int MAX_SCENE_NUM = SCENE_NAME.Length;

    #endregion

    #region 车辆参数 BEGIN
    public const float MAX_CAR_TURN_ANGLE = 60f;
    public const float MYMOTO_TURN_ANGLE_Z_SENCITIVITY = 250f;
    public const float MYMOTO_TURN_ANGLE_Y_SENCITIVITY = 20f;

    public const int MAX_CAR_REINFORCED = 6;

    // Car types
    public const int CAR_PLAYER = 100;
    public const int CAR_BLUE = 0;
    public const int CAR_GREEN = 1;
    public const int CAR_OIL = 2;
    public const int CAR_PIKA = 3;
    public const int CAR_YELLOW = 4;
    public const int MOTO_MIN = 5;
    public const int MOTO_0 = 5;
    public const int MOTO_1 = 6;
    public const int MOTO_2 = 7;
    public const int MOTO_3 = 8;
    public const int MOTO_MAX = 8;

    // 最大氮气次数
    public static readonly int CAR_BASE_NITROGENTIME_CAP = 6;
    // 最大得分上限
    public static readonly int CAR_BASE_SCORE_CAP = 80;
    // 最大收集金币上限
    public static readonly int CAR_BASE_COIN_CAP = 2;
    // 每升一级最大氮气次数
    public static readonly int CAR_NITROGENTIME_CAP_PER_RANK = 2;
    // 每升一级最大得分上限
    public static readonly int CAR_SCORE_CAP_PER_RANK = 20;
    // 每升一级最大收集金币上限
    public static readonly int CAR_COIN_CAP_PER_RANK = 2;
	

    // setting Car n-lifes.
    public static readonly int[] CAR_LIFE = new int[] { 1, 1, 1, 1, 1 };
    // setting Car n-coins add per rank.
    public static readonly int[] CAR_COIN_RANK = new int[] { 1, 1, 2, 3, 3 };
    // setting Car n-score add per rank.
    public static readonly int[] CAR_SCORE_RANK = new int[] { 1, 1, 2, 3, 4 };
    // setting Car n-nitrogen add per rank.
    public static readonly int[] CAR_NITROGEN_RANK = new int[] { 1, 1, 2, 2, 4 };
    // setting Car n-price add per rank.
    public static readonly int[] CAR_PRICE = new int[] { 0, 5000, 20000, 100000, 500000 };

    #region 升级需要的经验值计算
    // 升级
    public static readonly int[] OPEN_CAR_PRIZE = new int[] { 0, 400, 1500, 2500, 3500 };
    // 金币升级
    public static readonly List<int[]> CAR_RENIFORCE_COIN_PRICE = new List<int[]>(){
        new int[] { 500, },
        new int[] { 500, },
        new int[] { 1600, 4900, },
        new int[] { 4900, 14800, }, 
        new int[] { 4900, 14800, 44500, }
    };
    // 氮气瓶升级
    public static readonly List<int[]> CAR_RENIFORCE_NITROGEN_PRICE = new List<int[]>(){
        new int[] { 300, },
        new int[] { 300,1000, },
        new int[] { 1000, 3100, },
        new int[] { 1000, 3100, 9400, }, 
        new int[] { 9400, 28300 }
    };
    // 分数升级
    public static readonly List<int[]> CAR_RENIFORCE_SCORE_PRICE = new List<int[]>(){
        new int[] { 400 },
        new int[] { 400, 1300, },
        new int[] { 1300, 4000, },
        new int[] { 4000, 12100, },
        new int[] { 12100, 36400 }
    };
    #endregion

    #region Car-Physics params

    #region SpeedRate

    public static readonly float[] MY_CAR_MASS = new float[] { 3f, 4f, 5f, 8f, 10f };
    public static readonly float[] MY_CAR_DRAG = new float[] { 3f, 4f, 4f, 4f, 5f };

    public static readonly Vector3 START_CAR_SPEED = new Vector3(0, 0, 80);
    // 最大速度
    public static readonly float[] MAX_CAR_SPEED = new float[] { 200f, 220f, 240f, 240f, 250f };
    public static readonly int[] EXTENDED_CAR_SPEED = new int[] { 1, 1, 2, 2, 4 };
    public static readonly int[] MAX_CAR_SPEED_INT = new int[] { 1, 2, 3, 3, 4 };
    // Gas to Speed
    public static readonly float[] SPEED_RATE = new float[] {
        180 / MAX_CAR_SPEED[0], 
        180 / MAX_CAR_SPEED[1], 
        180 / MAX_CAR_SPEED[2], 
        180 / MAX_CAR_SPEED[3], 
        180 / MAX_CAR_SPEED[4] 
    };

    #endregion

    #region Acceration
    public static readonly Vector3[] CAR_ACCS = new Vector3[] {
        new Vector3(0f, 0f, 10f),
        new Vector3(0f, 0f, 15f),
        new Vector3(0f, 0f, 18f),
        new Vector3(0f, 0f, 12f),
        new Vector3(0f, 0f, 18f)
    };
    #endregion

    #endregion

    public static readonly float[] NPC_CAR_SPEED = { START_CAR_SPEED.z * 0.6f, START_CAR_SPEED.z * 0.8f };
    // 生成NPC的间距时间
    public static readonly float[] NPC_CAR_SPACE = { 30f, 200 };

    public static readonly float NPC_CAR_ALARM_DIS = 30f;

    public static readonly float[] SCORE_MULTI_STEP = new float[] { (Global.MAX_CAR_SPEED[0] - Global.START_CAR_SPEED.z) / 5, (Global.MAX_CAR_SPEED[1] - Global.START_CAR_SPEED.z) / 5, (Global.MAX_CAR_SPEED[2] - Global.START_CAR_SPEED.z) / 5, (Global.MAX_CAR_SPEED[3] - Global.START_CAR_SPEED.z) / 5, (Global.MAX_CAR_SPEED[4] - Global.START_CAR_SPEED.z) / 5 };
    public static readonly int[] SCORE_MULTI_STEP_INT = new int[] { 1, 2, 2, 3, 3 };
    public static readonly int[] ORIGINAL_SCORE_MULTI_STEP_INT = new int[] { 1, 1, 1, 2, 2 };

    #region NPC Car Physics
    public const int MAX_NPCCAR_ON_SCENE = 10;
    public const int MIN_NPCCAR_ON_SCENE = 4;
    public const int GENERATE_NPCCAR_DIS = 400;
    public const float GENERATE_NPCCAR_INTERVAL = 0.5f;

    public static readonly float[] NPC_CAR_MASS = new float[] { 2f, 3f, 10f, 3, 3f, 1f, 1f, 1f, 1f, 3f, 3f };
    public static readonly float[] NPC_CAR_DRAG = new float[] { 2f, 3f, 4f, 3f, 3f, 1f, 1f, 2f, 1f, 30f, 30f };
    public static readonly string[] NPC_CAR_NAME = new string[] { 
        "Car/Car_Blue", 
        "Car/Car_Green", 
        "Car/Car_Oil", 
        "Car/Car_Pika", 
        "Car/Car_Yellow", 
        "Car/Moto_Green", 
        "Car/Moto_PURPLE", 
        "Car/Moto_Blue", 
        "Car/Moto_Yellow" 
    };
    public static readonly float[] NPC_CAR_PRODUCE_PROBABILITY = new float[] { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.85f, 1 };
    public static readonly int NPC_CAR_TYPE = NPC_CAR_NAME.Length;

    #endregion

    #endregion

    #region 全局参数 BEGIN
    public const int ACHIEVEMENT_NUMBER = 5;

    public static bool m_gamePause = false;

    public static int m_scoreMultiFactor = 1;

    public static float m_score = 0f;

    public static float m_distance = 0;

    public static int propsType = -1;
    //当前地图的最大车辆数 默认为4
    public static int maxNpcCarNum = MIN_NPCCAR_ON_SCENE;
    #endregion

    #region 角色参数 BEGIN

    public static readonly string[] MOTO_NAME = new string[] { "SKY WALKER0", "BONE COLLECTORT", "ALIEN", "GHOST", "BEAST" };
    public static readonly int MAIN_MOTO_NUM = Global.MOTO_NAME.Length;
    #endregion

    #region 背景动画名称 BEGIN
    //游戏背景音乐
    public static readonly string[] GAME_MUSIC_NAME = new string[]{
        "gamebg1",
        "gamebg2"
    };
    //游戏音效
    public static readonly string[] GAME_SOUND_NAME = new string[]{
        Global.AU_COLLISION,
        Global.AU_TURN,
        Global.AU_CLICK,
        Global.AU_COINS,
        "hurt",
        Global.AU_RUN,
        Global.AU_START
    };
    #endregion

	#region Tween BEGIN
	public static float SELECTEDCAR_CAR_ORIGINAL_POSITION = 100f;
	#endregion

    #region CarManager Global Variables Definition Begin
    // setting the max p-reinforced that contains the max-p-reinforced factor
    public static readonly int MAX_REINFORCED_SCORE_MUTIPLE = 5;
    #endregion

    #region Motobike Animation Name Definition Begin
    public static readonly string MOTO_ANIMATIONS_RIDE_ON = "rideOn";
    public static readonly string MOTO_ANIMATIONS_READY_TO_GO = "readyToGo";
    public static readonly string MOTO_ANIMATIONS_RUNNING = "running";
    public static readonly string MOTO_ANIMATIONS_READYTOATTACKING = "readyToAttacking";
    public static readonly string MOTO_ANIMATIONS_ATTACKING = "attacking";
    public static readonly string MOTO_ANIMATIONS_DEATH = "death";
    #endregion

    #region Police.cs Define Variables Section Begin
    public const int POLICE_CAR_TYPE = 9;
    public const string POLICE_CAR = "Car/PoliceCar";
    public const float POLICE_ACTIVE_INTERVAL = 10f;
    public const float MIN_KEEP_CHASE_TIME = 2f;
    public const float MAX_KEEP_CHASE_TIME = 4f;

    public static readonly float COMBOS_TIME = 5f;
    #endregion

	#region SkyBoxManager Define Variables Section Begin
    public static readonly List<Color> SKYBOX_COLOR = new List<Color> {
        Color.yellow,
        new Color(24/255f,116/255f,60/255f,1f),
		new Color(50/255f, 153/255f, 130/255f, 1f),
        Color.grey
    };
    public static readonly float SKYBOX_COLOR_CHANGE_TIME = 8f;	
	#endregion

	#region SightManager Define Variables Section Begin
    public static readonly float SIGHT_GREEN_SCALE_TIME = 0.5f;
	#endregion
}
