/*
 * Game-over dialog built on the pause dialog. Show may show an interstitial ad and caches child
 * references on first use. It then drops the panel in from y 1400 to its first recorded spot. Only
 * when that tween ends does it run the pause-dialog button slide-in and fill the score labels.
 * OnClick turns clicks into notifications; Submit runs Commit, which stores the score in LocalDB
 * and plays a three-step slide of the SubmitScore banner chained through tween callbacks.
 * HighScore wraps the result labels, and SubmitScore reuses it for the banner without filling
 * labels.
 */
using UnityEngine;
using Holoville.HOTween;
using System;
using NorvaDex.Utils;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;

public class OverDlg : PauseDlg
{
    private static Vector3 panelInitialPos;//同一个游戏中，第一次show的位置就不会改变
    private static bool isInitPanelPos = false;
    private HighScore high;
    private SubmitScore submit;
    private Transform panel;
    private UIInput input;
    private float panelWidth;

    public override void Show()
    {
        // About three shows in ten display an interstitial ad.
        if (UnityEngine.Random.Range(0f, 1f) < 0.3f)
        {
            TaltetixFacade.Instance.ShowAd(AD_MODE.AD_INSERT, AD_POS.POS_END_GAME);
        }
        background.active = true;
        panel = transform.Find("Panel");
        panel.gameObject.active = true;
        // Must run before the panel is moved off-screen below, otherwise the recorded spot would
        // be the off-screen one.
        if (!isInitPanelPos)
        {
            isInitPanelPos = true;
            panelInitialPos = panel.position;
        }
        input = transform.Find("SubmitText").GetComponent<UIInput>();
        if (panelWidth <= 0)
        {
            panelWidth = panel.GetComponent<BoxCollider>().bounds.size.x;
        }
        // The wrappers are built once and reused on later shows.
        if (high == null)
        {
            high = new HighScore(panel.Find("HighScore"));
        }
        if (submit == null)
        {
             submit = new SubmitScore(transform.Find("SubmitScore"));
        }
        // Start above the view so the tween drops the panel in.
        panel.position = new Vector3(0, 1400, 0);
        // base.Show sets the pause flag and slides the buttons in only after the panel lands;
        // high.active = true then writes the score, best and gold labels.
        Go.to(panel, 0.3f, new GoTweenConfig().setEaseType(GoEaseType.BackOut).position(panelInitialPos, false).onComplete(c => { base.Show();  high.active = true; }));
    }

    public override void Hide()
    {
        // The panel tween and the button slide-out in base.Hide run together, and base.Hide does
        // nothing if the object is already inactive.
        Go.to(panel, 0.3f, new GoTweenConfig().position(new Vector3(0, 1400, 0), false));       
        base.Hide();
    }

    public bool isShow()
    {
        // Unity's bool conversion on gameObject is false once the object is destroyed, so active
        // is never read on a destroyed object.
        return gameObject && gameObject.active;
    }

    void OnClick()
    {
        IFacade facade = Facade.Instance;
        facade.SendNotification("playSound", "click");
        var obj = UICamera.lastHit.collider.gameObject;
        switch (obj.name)
        {
            case "Menu":
                Hide();
                facade.SendNotification("showMain");
                break;
            case "Restart":
                // Restart deactivates the whole parent UI tree, while Option below deactivates
                // only this dialog.
                transform.parent.gameObject.SetActiveRecursively(false);
                facade.SendNotification("restartGame");
                break;
            case "Option":
                selfEnabled = false;
                facade.SendNotification("showOption");
                break;
            case "Submit":
                Commit();
                break;
            case "Box":
                TaltetixFacade.Instance.ShowAd(AD_MODE.AD_INSERT, AD_POS.POS_MORE_GAME);
                break;
        }
    }

    void OnStartEnter()
    {
        submit.ClearEnterField();
    }

    void ShowSubmit()
    {
        submit.active = true;
        // Slide to x 0 at the current height; when this 0.3 s tween ends, stopSubmit runs.
        Go.to(transform.Find("SubmitScore"), 0.3f, new GoTweenConfig().position(new Vector3(0, submit.position.y, 0), false).onComplete(c => stopSubmit()));
    }

    void stopSubmit()
    {
        // submit.position is read after the first tween has ended, so the target equals the
        // current spot and this 1 s tween only holds the banner still before HideSubmit.
        Go.to(transform.Find("SubmitScore"), 1f, new GoTweenConfig().position(submit.position, false).onComplete(c => HideSubmit()));
    }

    void HideSubmit()
    {
        // Slides the banner off to the right at x 1400; nothing is chained after it.
        Go.to(transform.Find("SubmitScore"), 0.3f, new GoTweenConfig().position(new Vector3(1400, submit.position.y, 0), false));
        
    }

    void Commit()
    {
        // Hiding the field and the button stops a second submit for the same result.
        transform.Find("SubmitText").gameObject.SetActiveRecursively(false);
        transform.Find("Submit").gameObject.SetActiveRecursively(false);
        string name = input.text;
        // The placeholder text, an empty name or null are all stored as Player1, e.g. an untouched
        // field saves Player1 with the current score and formatted time.
        LocalDB.addScore(name == "ENTER_NAME" || name == string.Empty || name == null ? "Player1" : name, GameUI.instance.score, TimeUtil.FormatMilliSecondsToString(GameUI.instance.time, 2, false));
        // Put the placeholder back so the next result starts with it; Commit treats it as no name.
        input.text = "ENTER_NAME";
        ShowSubmit();
    }
}

class HighScore
{
    public Transform trans;

    public HighScore(Transform trans)
    {
        this.trans = trans;
    }

    /// <summary>
    /// Setter only; true also refreshes the labels from GameUI and Game.
    /// </summary>
    public virtual bool active
    {
        set
        {
            trans.gameObject.SetActiveRecursively(value);
            if (value)
            {
                GameUI gameUI = GameUI.instance;
                trans.Find("HighScore").GetComponent<UILabel>().text = gameUI.highScore.ToString();
                trans.Find("Score").GetComponent<UILabel>().text = gameUI.score.ToString();
                trans.Find("Gold").GetComponent<UILabel>().text = Game.Instance.goldThisTime.ToString();
                Transform record = trans.Find("Record");
                // Strictly greater: a score equal to the best, e.g. 500 against 500, leaves Record
                // hidden.
                if (gameUI.score > gameUI.highScore)
                {
                    record.gameObject.active = true;
                }
                else
                {
                    record.gameObject.active = false;
                }
            }
        }
    }

    public Vector3 position
    {
        get { return trans.position; }
        set { trans.position = value; }
    }

}

class SubmitScore : HighScore
{
    public SubmitScore(Transform trans)
        : base(trans)
    {
    }

    /// <summary>
    /// Only toggles the banner; it has no HighScore, Score or Gold labels to fill.
    /// </summary>
    public override bool active
    {
        set { trans.gameObject.SetActiveRecursively(value); }
    }

    /// <summary>
    /// Blanks the EnterName field; OnStartEnter calls it.
    /// </summary>
    public void ClearEnterField()
    {
        trans.Find("EnterName").GetComponent<UIInput>().text = string.Empty;
    }

    /// <summary>
    /// Read from the field on every access; nothing is cached.
    /// </summary>
    public string name { get { return trans.Find("EnterName").GetComponent<UIInput>().text; } }
}
