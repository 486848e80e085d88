/*
 * Pause dialog. Show sets the global pause flag, records each button's layout position once, then
 * slides the buttons in from the left with growing distance and time. Hide slides them out in a
 * cascade 0.1 s apart and removes the dialog when the last one finishes. OnClick turns button
 * names into notifications.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;
using System.Collections.Generic;

public class PauseDlg : BasePopupUI
{
    public List<Transform> btns;
    List<Vector3> originPositions;

    void Awake()
    {
        this.enabled = false;
    }

    /// <summary>
    /// Enabling here means activating the whole GameObject tree, not this component.
    /// </summary>
    protected override bool selfEnabled
    {
        get { return gameObject.active; }
        set { gameObject.SetActiveRecursively(value); }
    }

    public override void Show()
    {
        Global.m_gamePause = true;
        // Captured on the first Show only, so later shows return to the first layout even if
        // buttons were left offset.
        if (originPositions == null)
        {
            originPositions = new List<Vector3>();
            foreach (Transform btn in btns)
            {
                originPositions.Add(btn.position);
            }
        }

        int i = 0;
        foreach (Transform btn in btns)
        {
            Vector3 pos = originPositions[i];
            // For example, button 2 starts 2000 units left and takes 0.5 s, while button 0 starts
            // 1000 left and takes 0.3 s.
            pos.x -= 1000 + 500 * i;
            btn.position = pos;
            Go.to(btn, 0.3f + 0.1f * i, new GoTweenConfig().position(originPositions[i], false));
            i++;
        }
        base.Show();
    }

    public override void Hide()
    {
        // A coroutine cannot start on an inactive GameObject, and a hidden dialog needs no
        // slide-out.
        if (gameObject.active)
        {
            StartCoroutine(_Hide());
        }
    }

    IEnumerator _Hide()
    {
        // Relies on originPositions filled by an earlier Show.
        int i = 0;
        foreach (Transform trans in btns)
        {
            Vector3 pos = originPositions[i];
            pos.x -= 1000;
            // Only the last button's tween calls RemoveSelf, so an empty btns list never reaches
            // it.
            if (i == btns.Count - 1)
            {
                Go.to(trans, 0.2f, new GoTweenConfig().position(pos, false).onComplete(c => RemoveSelf()));
            }
            else
            {
                Go.to(trans, 0.2f, new GoTweenConfig().position(pos, false));
            }
            yield return new WaitForSeconds(0.1f);
            i++;
        }
    }

    void OnClick()
    {
        IFacade facade = Facade.Instance;
        facade.SendNotification("playSound", "click");
        var obj = UICamera.lastHit.collider.gameObject;
        switch (obj.name)
        {
            case "Resume":
                Hide();
                facade.SendNotification("resumeGame");
                break;
            case "Menu":
                // Deactivates the parent tree, not just this dialog.
                transform.parent.gameObject.SetActiveRecursively(false);
                facade.SendNotification("showMain");
                break;
            case "Restart":
                selfEnabled = false;
                facade.SendNotification("restartGame");
                break;
            case "Option":
                selfEnabled = false;
                facade.SendNotification("showOption");
                break;
            case "More":
                TaltetixFacade.Instance.ShowMoreGame(true);
                break;
        }
    }

}
