/*
 * Offers a refresh in exchange for a rewarded ad: it finds the CoreController on load, and when
 * the ad callback reports 3 it calls UseHint(0, true, true), tweens the coin text if that returns
 * true, and closes.
 */
using UnityEngine;
using DevelopEngine;
using SYVORIX.UIFrame;
using UnityEngine.UI;
using TMPro;
using RalbeVex.Public;
using UnityEngine.Events;


public class RefreshDialog : AY_DialogView
{
    CoreController core;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        core = GameObject.FindObjectOfType<CoreController>();       
    }
    protected override void OnBtnCloseDialogClick()
    {
        NormalClose();
    }
    protected override void OnAndroidBackClick()
    {
        OnBtnCloseDialogClick();
    }
    private void OnBtnGoClick()
    {
        AY_AdsUtils.ShowRewardAd((detail) =>
        {
            // Any other callback value leaves the dialog open and usable.
            if (detail == 3)
            {
                SetDisable();
                if(core.UseHint(0,true,true))
                {
                    CoinGroupManager.Instance.TextTween(0, 25f);
                }
                NormalClose();
            }
        }, "RewardVideo_RefreshThreeTimes");
        EventTrackHelper.LogADV_RDA_ENTRY_CLICK("RewardVideo_RefreshThreeTimes", 1, 1);
    }
}
