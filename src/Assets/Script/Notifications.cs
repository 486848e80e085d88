/// <summary>
/// Names of the notifications sent through the facade. Senders and listeners match on the string
/// value, not the constant name, so changing a value breaks every pair that uses it. Values need
/// not mirror names: SHOW_MOTO_SELECTED_NOT_PURCHASED is sent as "showNotPurchased". Each value
/// must stay unique, or two notifications would reach the same handlers.
/// </summary>
public sealed class Notifications
{
    /// <summary>
    /// 显示倒计时
    /// </summary>
    public const string SHOW_COUNTDOWN = "countdown";
    /// <summary>
    /// 显示开始游戏提示
    /// </summary>
    public const string SHOW_TOUCHTOGO = "touchToGo";
    /// <summary>
    /// 隐藏开始游戏提示
    /// </summary>
    public const string HIDE_TOUCHTOGO = "hideTouchToGo";
    /// <summary>
    /// 播放音效
    /// </summary>
    public const string PLAY_SOUND = "playSound";
    /// <summary>
    /// 停止音效
    /// </summary>
    public const string STOP_SOUND = "stopSound";
    /// <summary>
    /// 加载并循环播放背景音乐
    /// </summary>
    public const string PLAY_SOUND_LOOP = "playSoundLoop";
    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public const string PLAY_BGMUSIC = "playBgMusic";
    /// <summary>
    /// 显示主菜单
    /// </summary>
    public const string SHOW_MAIN = "showMain";
    /// <summary>
    /// 隐藏主菜单
    /// </summary>
    public const string HIDE_MAIN = "hideMain";
    /// <summary>
    /// 显示帮助界面
    /// </summary>
    public const string SHOW_HELP = "showHelp";
    /// <summary>
    /// 显示选项框
    /// </summary>
    public const string SHOW_OPTION = "showOption";
    /// <summary>
    /// 显示成就信息
    /// </summary>
    public const string SHOW_ACHIEVEMENT = "showAchievement";
    /// <summary>
    /// 显示小手指示
    /// </summary>
    public const string SHOW_HAND = "showHand";
    /// <summary>
    /// 隐藏小手指示
    /// </summary>
    public const string HIDE_HAND = "hideHand";
    /// <summary>
    /// 隐藏帮助信息
    /// </summary>
    public const string HIDE_HELP = "hideHelp";
    /// <summary>
    /// 显示排行榜
    /// </summary>
    public const string SHOW_RANK = "showRank";
    /// <summary>
    /// 显示游戏评定界面
    /// </summary>
    public const string SHOW_RATE = "showRate";
    /// <summary>
    /// 加载游戏关卡
    /// </summary>
    public const string LOAD_GAME = "loadGame";
    /// <summary>
    /// 显示选择赛车界面
    /// </summary>
    public const string SHOW_SELECT_CAR = "showSelectCar";
    /// <summary>
    /// 隐藏选择赛车界面
    /// </summary>
    public const string HIDE_SELECT_CAR = "hideSelectCar";
    /// <summary>
    /// 显示资金不足信息
    /// </summary>
    public const string SHOW_NOT_ENOUGH_GOLD = "showNotEnoughGold";
    /// <summary>
    /// 显示没有购买的赛车信息
    /// </summary>
    public const string SHOW_MOTO_SELECTED_NOT_PURCHASED = "showNotPurchased";
    /// <summary>
    /// 显示已升级的赛车信息
    /// </summary>
    public const string SHOW_HAVED_REINFORCED = "showHavedReinforced";
    /// <summary>
    /// 显示确定升级信息
    /// </summary>
    public const string SHOW_REINFORCED_CONFIRMED = "showReinforcedConfirmed";
    /// <summary>
    /// 确认进行赛车升级
    /// </summary>
    public const string REINFORCED_CAR = "reinforcedCar";
    /// <summary>
    /// 显示退出信息
    /// </summary>
    public const string SHOW_EXIT = "showExit";
    /// <summary>
    /// 游戏开始
    /// </summary>
    public const string START_GAME = "startGame";
    /// <summary>
    /// 重新开始游戏
    /// </summary>
    public const string RESTART_GAME = "restartGame";
    /// <summary>
    /// 暂停游戏
    /// </summary>
    public const string PAUSE_GAME = "pauseGame";
    /// <summary>
    /// 游戏结束
    /// </summary>
    public const string GAME_OVER = "gameOver";
    /// <summary>
    /// 继续游戏
    /// </summary>
    public const string RESUME_GAME = "resumeGame";
    /// <summary>
    /// 音效关
    /// </summary>
    public const string SOUND_OFF = "soundOff";
    /// <summary>
    /// 更改音乐音量
    /// </summary>
    public const string CHANGE_MUSICVOLUME = "changeMusicVolume";
    /// <summary>
    /// 更改音效音量
    /// </summary>
    public const string CHANGE_SOUNDVOLUME = "changeSoundVolume";
    /// <summary>
    /// 播放加金额动画
    /// </summary>
    public const string PLAY_ADDCOIN_ANIMATION = "playAddCoinAnimation";
}
