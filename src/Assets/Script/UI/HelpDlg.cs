/*
 * Handles clicks on the help screen. Every click plays a sound; back shows the main menu and hides
 * this dialog, and rate requests the rate screen.
 */
using System;

using UnityEngine;

using NorvaDex.Core;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;

public class HelpDlg : BaseUI
{

    void OnClick()
    {
        IFacade facade = Facade.Instance;

        facade.SendNotification(Notifications.PLAY_SOUND, "click");

        GameObject go = UICamera.lastHit.collider.gameObject;
        if (go.name.Equals("backBtn"))
        {
            facade.SendNotification(Notifications.SHOW_MAIN);
            Hide();
            return;
        }

        if (go.name.Equals("rate"))
        {
            facade.SendNotification(Notifications.SHOW_RATE, gameObject);
        }
    }
}
