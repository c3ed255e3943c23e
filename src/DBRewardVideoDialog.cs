/*
 * Offers a rewarded ad that unlocks the daily reward. An int argument of 1 raises the queued
 * dialog to First priority; otherwise it stays Second. When the ad finishes normally,
 * DailyRewardDialog is queued and this dialog closes; any other outcome re-enables input so the
 * player can try again.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;

///<summary>
///存档奖励领取界面UI逻辑
///</summary>
public class DBRewardVideoDialog : AY_DialogView
{
    private DialogPriority priority = DialogPriority.Second;
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // A non-null argument must be a boxed int, or this cast fails.
        if (args != null && (int)args == 1)
        {
            priority = DialogPriority.First;
        }
    }

    private void OnBtnWatchVideoClick()
    {
        AY_GTA.TrackeventRewardBtnClick("DBRewardVideoDialog");
        // Input is disabled while the ad runs so the button cannot start a second ad.
        SetDisable();
        AY_AdsUtils.ShowRewardAd(detail =>
        {
            if (detail == ViewCloseDetailRef.Normal)
            {
                AY_ViewManager.main.AddDialog("DailyRewardDialog", priority);
                NormalClose();
            }
            else
            {
                SetEnable();
            }
        }, "DBRewardVideoDialog");
    }
}
