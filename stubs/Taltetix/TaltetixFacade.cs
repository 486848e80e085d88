// Stand-in for the Taltetix ad SDK (TaltetixFacade, AD_MODE, AD_POS, FacadeListener): a plain stand-in that prints what it would show.
using System;
using UnityEngine;

public enum AD_MODE
{
    BANNER,
    AD_INSERT,
    AD_MODE_INTERSTITIAL,
    MOBISAGE,
    ADVERCENTER
}

public enum AD_POS
{
    NORMAL,
    TOP_LEFT,
    BOTTOM_CENTER,
    BANNER_BOTTOM,
    POS_END_GAME,
    POS_MORE_GAME
}

public class TaltetixFacade
{
    public static readonly TaltetixFacade Instance = new TaltetixFacade();

    public void Init()
    {
        Host.Print("[ad] init");
    }

    public void ShowAd(AD_MODE mode, AD_POS pos)
    {
        Host.Print("[ad] " + mode + " at " + pos);
    }

    public void ShowMoreGame(bool show)
    {
        Host.Print("[ad] more games");
    }

    // Offers free coins; they come only if FacadeListener.GetFreeGoldSuccess is called (the SDK never grants them itself).
    public void ShowFreeCoin()
    {
        Host.Print("[ad] free coins offer");
    }

    public void Toast(string text, bool longDuration)
    {
        Host.Print("[toast] " + text);
    }
}

public static class FacadeListener
{
    public static event Action<int> GetFreeGoldSuccessEvent;

    // Raised only by a test's own call: the SDK reports that the user earned gold free coins.
    public static void GetFreeGoldSuccess(int gold)
    {
        if (GetFreeGoldSuccessEvent != null) GetFreeGoldSuccessEvent(gold);
    }
}
