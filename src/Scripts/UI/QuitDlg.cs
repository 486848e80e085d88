/*
 * Quit dialog. Confirm hides it and opens the vote URL when voting is on in config. Yes quits the
 * app, no cancels, and more opens the more-games page.
 */
using UnityEngine;
using Holoville.HOTween;
using NorvaDex.Patterns;

public class QuitDlg : ConfirmDlg
{
    protected override void OnConfirm()
    {
        Hide();
        if (TaltetixConf.voteOn)
        {
            Application.OpenURL(TaltetixConf.voteUrl);
        }
    }

    protected void OnExit()
    {
        Application.Quit();
    }

    public override void OnBtnClick()
    {
        Facade.Instance.SendNotification("playSound", "click");
        var obj = UICamera.lastHit.collider.gameObject;
        // Names not listed here only play the click sound.
        switch (obj.name)
        {
            case "confirmBtn":
                OnConfirm();
                break;
            case "noBtn":
                OnCancel();
                break;
            case "yesBtn":
                OnExit();
                break;
            case "moreBtn":
              TaltetixFacade.Instance.ShowMoreGame(true);
                break;
        }
    }
}
