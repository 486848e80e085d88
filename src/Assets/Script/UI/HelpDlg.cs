using System;

using UnityEngine;

using NorvaDex.Core;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;

public class HelpDlg : BaseUI
{

    void OnClick()
    {
        IFacade facede = Facade.Instance;

        facede.SendNotification(Notifications.PLAY_SOUND, "click");

        GameObject gameObject = UICamera.lastHit.collider.gameObject;
        if (gameObject.name.Equals("backBtn"))
        {
            facede.SendNotification(Notifications.SHOW_MAIN);
            Hide();
            return;
        }

        if (gameObject.name.Equals("rate"))
        {
            facede.SendNotification(Notifications.SHOW_RATE, this.gameObject);
        }
    }
}
