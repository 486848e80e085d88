/*
 * Runs the in-race heads-up display. Start looks up each child widget by name, registers a game
 * mediator with the facade and caches the UI camera. Other code then pushes values through the
 * properties (score, coins, speed, nitrogen, time, multipliers), which write straight into labels,
 * sliders and sprite animations. Score, coins and the achievement meter are read back by parsing
 * their label text, so the label is their only store. Go tweens animate the speed needle, the coin
 * fly-in and the achievement banner. Escape and the pause label both send the pause notification.
 */
using System.Collections.Generic;

using UnityEngine;
using NorvaDex.Core;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;


//游戏内容界面
//加入左右烟雾效果的显示
public class GameUI : MonoBehaviour
{
    GameObject bloodEffect;

    /// <summary>
    /// Index into the per-car tables in Global. It is copied from LocalDB in StartGame, and the
    /// speed setter does nothing while it is negative.
    /// </summary>
    int selectCar;

    /// <summary>
    /// Its frames run in reverse: the frame shown is the frame count minus the multiplier.
    /// </summary>
    UISpriteAnimation _scoreTimes;//大于等于1小于等于10

    /// <summary>
    /// Units digit of the combo multiplier; frames run in reverse like the score multiplier.
    /// </summary>
    UISpriteAnimation _combosTimesUnits;

    /// <summary>
    /// Tens digit of the combo multiplier; it is only active when the multiplier is 10 or more.
    /// </summary>
    UISpriteAnimation _combosTimesTens;

    UILabel _coinNum;

    Transform _coinNumTrans;

    Camera uiCamera;

    UILabel _score;

    UILabel _time;

    UILabel _speedUnits;

    UILabel _speedTens;

    UILabel _speedHundred;

    UILabel _test;

    UILabel _highScoreLabel;

    UILabel _achievementSignLabel;

    Transform _achievementSign;

    UISlider leftAcc;

    UISlider rightAcc;

    Transform pointer;

    UISprite magnet;

    UISprite god;

    UISlider nitrogenSlider;

    UISlider nitrogenIconSlider;

    float _nitrogenPercent;

    int _timeNum;

    float _speedNum;

    /// <summary>
    /// Assigned in Start, so it points at the HUD whose Start ran most recently.
    /// </summary>
    public static GameUI instance = null;

    Transform leftButton;

    Transform rightButton;

    /// <summary>
    /// Clickable pause label. OnClick hides it when pausing, and ResumeGame shows it again.
    /// </summary>
    public GameObject pause;

    /// <summary>
    /// 加载UI界面
    /// </summary>
    void Start()
    {
        instance = this;

        Transform trans = this.transform;
        bloodEffect = trans.Find("BloodEffect").gameObject;
        _score = trans.Find("ScoreTxt").GetComponent<UILabel>();
        _coinNumTrans = trans.Find("CoinNumTxt");
        _coinNum = _coinNumTrans.GetComponent<UILabel>();
        // Seeds the coin label with the stored gold balance, because the coinNum property keeps
        // its value in the label text.
        coinNum = LocalDB.gold;
        _time = trans.Find("TimeTxt").GetComponent<UILabel>();
        _speedUnits = trans.Find("SpeedTxtUnits").GetComponent<UILabel>();
        _speedTens = trans.Find("SpeedTxtTens").GetComponent<UILabel>();
        _speedHundred = trans.Find("SpeedTxtHundred").GetComponent<UILabel>();
        _achievementSignLabel = trans.Find("AchievementCue/meter").GetComponent<UILabel>();
        _achievementSign = trans.Find("AchievementCue");
        _scoreTimes = trans.Find("ScoreTimes").GetComponent<UISpriteAnimation>();
        _combosTimesUnits = trans.Find("CombosTimesUnits").GetComponent<UISpriteAnimation>();
        _combosTimesTens = trans.Find("CombosTimesTens").GetComponent<UISpriteAnimation>();
        rightAcc = trans.Find("RightAcc").GetComponent<UISlider>();
        leftAcc = trans.Find("LeftAcc").GetComponent<UISlider>();
        pointer = trans.Find("Pointer");
        nitrogenIconSlider = trans.Find("NitrogenIconSlider").GetComponent<UISlider>();
        nitrogenSlider = trans.Find("NitrogenSlider").GetComponent<UISlider>();
        leftButton = trans.Find("leftButton");
        // The on-screen steering buttons only appear when tilt control is off; StartGame and
        // ResumeGame repeat this check.
        leftButton.gameObject.SetActiveRecursively(!LocalDB.isGravitySensor);
        rightButton = trans.Find("rightButton");
        rightButton.gameObject.SetActiveRecursively(!LocalDB.isGravitySensor);
        pause = trans.Find("PauseLabel").gameObject;
        

        // Registers a new game mediator with the facade every time Start runs.
        Facade.Instance.RegisterMediator(new GameMediator());

        // Needs an object tagged UICamera in the scene; ScreenPointToUICamera and
        // PlayAddCoinAnimation both project through this camera.
        uiCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        // Escape pauses only while the global pause flag is clear, so pressing it while already
        // paused sends nothing.
        if (Input.GetKeyDown(KeyCode.Escape) && !Global.m_gamePause)
        {
            Facade.Instance.SendNotification(Notifications.PAUSE_GAME);
        }
    }

    /// <summary>
    /// 弹出成就提示
    /// </summary>
    public void ShowAchievementCue()
    {
        this._achievementSign.gameObject.SetActiveRecursively(true);
        // The banner starts parked at y=1000, bounces down to the origin over 0.6 s, then fades
        // alpha to 0 over 1 s. When the fade ends it is hidden and parked at y=1000 again, ready
        // for the next call.
        this._achievementSign.localPosition = new Vector3(0, 1000, 0);
        Go.to(this._achievementSign, 0.6f,
            new GoTweenConfig().localPosition(new Vector3(0, 0, 0)).setEaseType(GoEaseType.BounceOut)
                .onComplete(c =>
                {
                    Go.to(this._achievementSign, 1f,
                        new GoTweenConfig().floatProp("alpha", 0f).onComplete(cc =>
                        {
                            //成就提示延迟消失
                            this._achievementSign.gameObject.SetActiveRecursively(false);
                            this._achievementSign.localPosition = new Vector3(0, 1000, 0);
                        })
                    );
                })
            );
    }


    /// <summary>
    /// Projects a screen point onto the UI camera at depth 0, giving a world position that UI
    /// objects can use.
    /// </summary>
    public Vector3 ScreenPointToUICamera(Vector3 screenPosition)
    {
        return uiCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
    }

    /// <summary>
    /// 播放加分动画
    /// </summary>
    /// <param name="scoreAniTrans">分数和动画容器Transform</param>
    public void PlayAddCoinAnimation(Transform scoreAniTrans, Vector3 screenPosition)
    {
        // The token starts at the screen point, flies to the coin label over 1.6 s with a back-in
        // ease, then fades out in 0.1 s. Only after the fade does Game.Instance.CoinCap get added
        // to both gold totals, followed by a 1 s shake of the coin label.
        scoreAniTrans.position = uiCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
        var tween = new GoTweenConfig();
        tween.position(_coinNumTrans.position, false);
        tween.setEaseType(GoEaseType.BackIn);
        tween.onComplete(c =>
        {
            Go.to(scoreAniTrans, 0.1f, new GoTweenConfig().floatProp("alpha", 0f).onComplete(cc =>
            {
                scoreAniTrans.gameObject.SetActiveRecursively(false);
                LocalDB.gold += Game.Instance.CoinCap;
                LocalDB.goldNoConsume += Game.Instance.CoinCap;
                Go.to(_coinNumTrans, 1f, new GoTweenConfig().shake(new Vector3(5, 5, 5), GoShakeType.Scale));
            }
                )
            );
        }
            );
        Go.to(scoreAniTrans, 1.6f, tween);
    }

    /// <summary>
    /// Restores the start-of-race display: full nitrogen, x1 multipliers and no blood overlay. Time
    /// and score are cleared only when resetAll is true, so a partial reset keeps them.
    /// </summary>
    public void Reset(bool resetAll = true)
    {
        UpdateNitrogen(1);
        scoreTimes = 1;
        combosTimes = 1;
        ShowBlood(0);
        if (resetAll)
        {
            time = 0;
            score = 0;
        }
        // Speed drops to 0 and is then tweened over 2 s to the z part of the start speed; each
        // tween step goes through the speed setter.
        speed = 0;
        Go.to(this, 2f, new GoTweenConfig().floatProp("speed", Global.START_CAR_SPEED.z));
    }

    //当开始游戏时，加载选择的赛车的加速度数据并重置界面为初始界面
    public void StartGame()
    {
        // Must be set before speed changes mean anything, because the speed setter indexes per-car
        // tables with it.
        selectCar = LocalDB.selectCar;
        leftButton.gameObject.SetActiveRecursively(!LocalDB.isGravitySensor);
        rightButton.gameObject.SetActiveRecursively(!LocalDB.isGravitySensor);
        Go.to(this, 2f, new GoTweenConfig().floatProp("speed", Global.START_CAR_SPEED.z));
    }

    public void ResumeGame()
    {
        leftButton.gameObject.SetActiveRecursively(!LocalDB.isGravitySensor);
        rightButton.gameObject.SetActiveRecursively(!LocalDB.isGravitySensor);
        pause.active = true;
    }


    /// <summary>
    /// 显示红色版，当主角血时
    /// </summary>
    /// <param name="alpha">不透明度</param>
    public void ShowBlood(float alpha = 1)
    {
        if (bloodEffect == null)
        {
            return;
        }
        // Any alpha above 0 activates the overlay and applies that alpha to every child sprite; 0
        // or below deactivates it.
        if (alpha > 0)
        {
            if (!bloodEffect.active)
            {
                bloodEffect.SetActiveRecursively(true);
            }
            UISprite[] sprites = bloodEffect.GetComponentsInChildren<UISprite>();
            foreach (UISprite s in sprites)
            {
                s.alpha = alpha;
            }
        }
        else if (bloodEffect.active)
        {
            bloodEffect.SetActiveRecursively(false);
        }
    }

    #region property
    /// <summary>
    /// 赛车当前分数
    /// </summary>
    public int score
    {
        get{
            // Parses the label text, so a label holding a non-number throws.
            return int.Parse(_score.text);
        }
        set
        {
            _score.text = value.ToString();
        }
    }

    /// <summary>
    /// 赛车收集到的金币数
    /// </summary>
    public int coinNum
    {
        get
        {
            return int.Parse(_coinNum.text);
        }
        set
        {
            _coinNum.text = value.ToString();
        }
    }

    /// <summary>
    /// 显示的分数倍数，大于等于1小于等于10
    /// </summary>
    public int scoreTimes
    {
        get
        {
            // Reverses the frame index; with 10 frames, current frame 7 reads as multiplier 3.
            return _scoreTimes.frames - _scoreTimes.currentFrame;
        }
        set
        {
            // The sprite list is rebuilt before jumping to a frame, then the animation stops on
            // the frame for this multiplier.
            _scoreTimes.RebuildSpriteList();
            _scoreTimes.gotoAndStop(_scoreTimes.frames - value);
        }
    }

    /// <summary>
    /// 显示连续击破分数的倍数
    /// </summary>
    public int combosTimes
    {
        get
        {
            // Units digit plus ten times the tens digit when the tens sprite is active. For
            // example, units reading 3 with tens reading 1 gives 13.
            return _combosTimesUnits.frames - _combosTimesUnits.currentFrame + (_combosTimesTens.gameObject.active ? (_combosTimesTens.frames - _combosTimesTens.currentFrame) * 10 : 0);
        }
        set
        {
            // Returns early when the value is unchanged, so the sprites are not rebuilt.
            if (value == combosTimes)
            {
                return;
            }
            // At 10 or more the tens sprite is shown, with its frame chosen from value / 10; below
            // 10 it is hidden.
            if (value >= 10)
            {
                _combosTimesTens.RebuildSpriteList();
                _combosTimesTens.gameObject.SetActiveRecursively(true);
                _combosTimesTens.gotoAndStop(_combosTimesUnits.frames - value / 10);
            }
            else if (_combosTimesTens.gameObject.active)
            {
                _combosTimesTens.gameObject.SetActiveRecursively(false);
            }
            _combosTimesUnits.RebuildSpriteList();
            // The units frame comes from value % 10, so 13 shows 3.
            _combosTimesUnits.gotoAndStop(_combosTimesUnits.frames - value % 10);
        }
    }

    /// <summary>
    /// 历史最高分
    /// </summary>
    public int highScore
    {
        get
        {
            // Returns the score of the first rank entry, or 0 when the list is empty.
            List<RankObj> ranks = LocalDB.rankList;
            if (ranks.Count == 0)
                return 0;

            return ranks[0].score;
        }
    }

    /// <summary>
    /// 成就到达计数
    /// </summary>
    public int achievementSignMeter
    {
        get
        {
            return int.Parse(_achievementSignLabel.text);
        }
        set
        {
            _achievementSignLabel.text = value.ToString();
        }
    }
    public float speed
    {
        get
        {
            return _speedNum;
        }
        set
        {
            // Repeated values are ignored, and so is every value while no car index is set.
            if (_speedNum == value || selectCar < 0)
                return;
            float maxSpeed = Global.MAX_CAR_SPEED[selectCar];
            // Clamps to the selected car's maximum speed.
            _speedNum = value > maxSpeed ? maxSpeed : value;
            var angles = pointer.eulerAngles;
            // The needle sits at 90 degrees for speed 0, and its z angle drops by the car's
            // SPEED_RATE for each unit of speed.
            angles.z = 90 - _speedNum * Global.SPEED_RATE[selectCar];
            pointer.eulerAngles = angles;
            // The truncated speed is split into three digit labels; 137.6 becomes hundreds 1, tens
            // 3, units 7.
            _speedUnits.text = ((int)(_speedNum % 10)).ToString();
            _speedTens.text = ((int)((_speedNum % 100) / 10)).ToString();
            _speedHundred.text = ((int)(_speedNum / 100)).ToString();
            // The parameter is reused as the fraction of speed left below the maximum. Both
            // acceleration sliders read 1 at rest and 0 at top speed.
            value = 1 - _speedNum / maxSpeed;
            leftAcc.sliderValue = value;
            rightAcc.sliderValue = value;
           
        }
    }

    /// <summary>
    /// 氮气百分比
    /// </summary>
    public float nitrogenPercent
    {
        get
        {
            return _nitrogenPercent;
        }
        set
        {
            if (_nitrogenPercent == value)
                return;
            _nitrogenPercent = value;
            // The bar slider gets half the percent and the icon slider the full percent, so 1
            // shows 0.5 and 1.
            nitrogenSlider.sliderValue = value / 2;
            nitrogenIconSlider.sliderValue = value;
        }
    }

    /// <summary>
    /// 历时
    /// </summary>
    public int time
    {
        get
        {
            return _timeNum;
        }
        set
        {
            if (_timeNum == value)
                return;
            _timeNum = value;
            // Formats the millisecond count for the timer label; timeStr returns that formatted
            // text.
            _time.text = NorvaDex.Utils.TimeUtil.FormatMilliSecondsToString(_timeNum, 2, false);
        }
    }

    //历时文本
    public string timeStr
    {
        get
        {
            return _time.text;
        }
    }
    #endregion property

    //绑定点击事件处理，必须的，如果控件是UI系统的话。
    void OnClick()
    {
        // The collider last hit by the UI camera tells which child was clicked.
        var clickedName = UICamera.lastHit.collider.gameObject.name;

        switch (clickedName)
        {
            case "BtnBrake":

                break;
            case "PauseLabel":
                // Pausing only works while the game is running. The label is hidden so it can't be
                // clicked again until ResumeGame.
                if (Game.Instance.state != Game.ST_RUN)
                {
                    return;
                }
                pause.active = false;
                Facade.Instance.SendNotification(Notifications.PAUSE_GAME);
                break;

            default:

                break;
        }
    }

    //氮气改变
    public void UpdateNitrogen(float percent)
    {
        nitrogenPercent = percent;
    }

    public void changeNitrogen(float percent)
    {
        // Adds a delta to the current percent without clamping, so repeated calls can leave the
        // 0–1 range.
        UpdateNitrogen(nitrogenPercent + percent);
    }
}
