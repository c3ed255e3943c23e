/*
 * Wraps ad calls: shows the "levelend" interstitial through AY_AdsUtils, and on banner hide calls
 * FitAdBanner(false) on the current screen when one exists.
 */
using UnityEngine;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using SYVORIX;

public class ADHelper
{
    public ADHelper()
    {
    }

    public static void Init()
    {
    }

    public static void ShowADInterstitial()
    {
        AY_AdsUtils.ShowADInterstitial("levelend", null);
    }

    static void OnAdBannerHide()
    {
        AY_ScreenView screen = AY_ViewManager.main.GetCurrScreen();
        if(screen != null)
        screen.FitAdBanner(false);
    }
}
