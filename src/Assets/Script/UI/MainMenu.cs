/*
 * Main menu screen. Start prepares the local store, subscribes to the free-gold event, registers
 * the UI mediator, sets the frame rate, schedules the banner ad, collects the button transforms
 * and shows the menu with slide-in tweens. Each frame it pulses the play button and turns Escape
 * or Home into an exit prompt, guarded by a one-second timer. Button clicks play a sound, send the
 * notification for the chosen screen and usually hide the menu. Until the achievement dialog has
 * been opened once, a pointing hand is shown and each button click hides it.
 */
using System.Collections.Generic;
using NorvaDex.Core;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;
using UnityEngine;

public class MainMenu : BaseUI
{
    public enum TWEEN_DIRECTION { VERTICAL, HORIZONTAL }

    /// <summary>
    /// Filled once from btnNames; the list order is the order in which showBtns starts the slide-in
    /// tweens.
    /// </summary>
    private List<Transform> btns;

    private string[] btnNames = { "play", "help", "more", "rank", "option", "achievement", "title" };

    /// <summary>
    /// Flips on each pulse to choose which of the two scales the play button tweens to next.
    /// </summary>
    private bool hasReachEnd = false;

    private int frameCounter = 0;

    private Transform playBtn;

    private float timer = 0;

    /// <summary>
    /// True when an exit prompt may be raised. It is cleared on each prompt and set again after
    /// about one second or by Show.
    /// </summary>
    private bool shouldExited = true;

    /// <summary>
    /// Handler for the free-gold event: it adds the amount, saves the store and shows a toast with
    /// the amount.
    /// </summary>
    private void getFreeGold(int gold)
    {
        LocalDB.gold += gold;
        LocalDB.save();
        TaltetixFacade.Instance.Toast("You have received " + gold + " free golds.", true);
    }

    void Start()
    {
        LocalDB.Init();
        // Removing the handler before adding it keeps at most one subscription from this instance
        // if Start runs again; OnDestroy removes it.
        FacadeListener.GetFreeGoldSuccessEvent -= this.getFreeGold;
        FacadeListener.GetFreeGoldSuccessEvent += this.getFreeGold;
        Facade.Instance.RegisterMediator(new UIMediator());
        Application.targetFrameRate = Global.FRAME_RATE;
        IceTimer.Start(1f, 1, null, () =>
        {
            ShowBanner();
        }, true);

        // The button list is built only on the first Start.
        if (btns == null)
        {
            btns = new List<Transform>();
            foreach(string btnName in btnNames)
            {
                btns.Add(transform.Find(btnName));
            }
        }

        playBtn = transform.Find("play");
        Show();
        if(!LocalDB.hasClickedAchievementDlg)
        {
            // Places the hand at a fixed local position for the achievement entry, then asks for
            // it to be shown.
            HandDlg.Positions[HandDlg.OPEN_ACHIEVEMENT] = new Vector3(151.231f, -242.4297f, 0f);
            Facade.Instance.SendNotification(Notifications.SHOW_HAND, HandDlg.OPEN_ACHIEVEMENT);
        }
    }

    void OnDestroy()
    {
        FacadeListener.GetFreeGoldSuccessEvent -= this.getFreeGold;
    }

    void Update()
    {
        if (!shouldExited)
        {
            // After a prompt, frame time accumulates, and exits are allowed again once the total
            // passes 1 s.
            if (timer > 1)
            {
                shouldExited = true;
                timer = 0;
            }
            else
            {
                timer += Time.deltaTime;
            }
        }
        if ((Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home)) && shouldExited)
        {
            shouldExited = false;
            CallBack();
        }
        frameCounter++;
        // Every 25 frames a 0.5 s scale tween starts, alternating between the two target scales,
        // so the play button pulses.
        if (frameCounter % 25 == 0)
        {
            if (hasReachEnd)
            {
                Go.to(playBtn, 0.5f, new GoTweenConfig().scale(1.05f));
                hasReachEnd = false;
            }
            else
            {
                Go.to(playBtn, 0.5f, new GoTweenConfig().scale(0.952381f));
                hasReachEnd = true;
            }
        }
    }

    public void ShowBanner()
    {
        TaltetixFacade.Instance.ShowAd(AD_MODE.BANNER, AD_POS.BOTTOM_CENTER);
    }

    public void CallBack()
    {
        Facade.Instance.SendNotification(Notifications.SHOW_EXIT);
    }

    public override void Show()
    {
        base.Show();
        showBtns();
        // Showing the menu re-allows the exit prompt at once, even if the one-second timer is
        // still running.
        shouldExited = true;
    }

    void OnClick()
    {
        IFacade facade = Facade.Instance;
        facade.SendNotification(Notifications.PLAY_SOUND, "click");
        GameObject go = UICamera.lastHit.collider.gameObject;
        switch (go.name)
        {
            case "play":
                if (!LocalDB.hasClickedAchievementDlg)
                {
                    Facade.Instance.SendNotification(Notifications.HIDE_HAND);
                }
                facade.SendNotification(Notifications.SHOW_SELECT_CAR);
                Hide();
                break;
            case "help":
                if (!LocalDB.hasClickedAchievementDlg)
                {
                    Facade.Instance.SendNotification(Notifications.HIDE_HAND);
                }
                facade.SendNotification(Notifications.SHOW_HELP);
                Hide();
                break;
            case "more":
                if (!LocalDB.hasClickedAchievementDlg)
                {
                    Facade.Instance.SendNotification(Notifications.HIDE_HAND);
                }
                // Opens the more-games page and leaves the menu visible, as the rate button also
                // does.
                TaltetixFacade.Instance.ShowMoreGame(true);
                break;

            case "rank":
                if (!LocalDB.hasClickedAchievementDlg)
                {
                    Facade.Instance.SendNotification(Notifications.HIDE_HAND);
                }
                facade.SendNotification(Notifications.SHOW_RANK);
                Hide();
                break;
            case "rate":
                if (!LocalDB.hasClickedAchievementDlg)
                {
                    Facade.Instance.SendNotification(Notifications.HIDE_HAND);
                }
                facade.SendNotification(Notifications.SHOW_RATE, gameObject);
                break;
            case "option":
                if (!LocalDB.hasClickedAchievementDlg)
                {
                    Facade.Instance.SendNotification(Notifications.HIDE_HAND);
                }
                facade.SendNotification(Notifications.SHOW_OPTION, gameObject);
                Hide();
                break;
            case "achievement":
                if (!LocalDB.hasClickedAchievementDlg)
                {
                    // Only the achievement button records that the dialog was seen; after that,
                    // later Starts no longer show the hand.
                    LocalDB.hasClickedAchievementDlg = true;
                    Facade.Instance.SendNotification(Notifications.HIDE_HAND);
                }
                facade.SendNotification(Notifications.SHOW_ACHIEVEMENT, gameObject);
                Hide();
                break;
        }
    }

    private void showBtns(TWEEN_DIRECTION model, Transform trans)
    {
        // The button is moved off screen (x=1500 for horizontal, y=-1500 for vertical), then
        // tweened back to its saved local position over 0.5 s with a cubic-in ease.
        Vector3 pos = trans.localPosition;
        Vector3 position = pos;
        if (model == TWEEN_DIRECTION.HORIZONTAL)
        {
            position.x = 1500;
            trans.localPosition = position;
        }
        else
        {
            position.y = -1500;
            trans.localPosition = position;
        }
        Go.to(trans, 0.5f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.CubicIn));
    }

    private void showBtns()
    {
        // Play and title slide in horizontally and the other buttons vertically.
        foreach (Transform trans in btns)
        {
            if (trans.name == "play")
            {
                showBtns(TWEEN_DIRECTION.HORIZONTAL, trans);
            }
            else if (trans.name == "help")
            {
                showBtns(TWEEN_DIRECTION.VERTICAL, trans);
            }
            else if (trans.name == "more")
            {
                showBtns(TWEEN_DIRECTION.VERTICAL, trans);
            }
            else if (trans.name == "rank")
            {
                showBtns(TWEEN_DIRECTION.VERTICAL, trans);
            }
            else if (trans.name == "option")
            {
                showBtns(TWEEN_DIRECTION.VERTICAL, trans);

            }
            else if (trans.name == "achievement")
            {
                // The badge shows the number of new achievements only when that number is above
                // zero; otherwise it is hidden.
                if (LocalDB.hasNewAchievements > 0)
                {
                    trans.Find("sign").gameObject.SetActiveRecursively(true);
                    trans.Find("sign/Number").GetComponent<UILabel>().text = LocalDB.hasNewAchievements.ToString();
                }
                else
                {
                    trans.Find("sign").gameObject.SetActiveRecursively(false);
                }
                showBtns(TWEEN_DIRECTION.VERTICAL, trans);
            }
            else if (trans.name == "title")
            {
                showBtns(TWEEN_DIRECTION.HORIZONTAL, trans);
            }
        }
    }
}
