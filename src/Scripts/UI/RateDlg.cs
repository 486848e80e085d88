using UnityEngine;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;

public class RateDlg : ConfirmDlg
{
    protected override void OnConfirm()
    {
        // Opens voteUrl only when voteOn is set.
        if (TaltetixConf.voteOn)
        {
            Application.OpenURL(TaltetixConf.voteUrl);
        }
        // Base confirm handling runs whether or not the link was opened.
        base.OnConfirm();
    }
}
