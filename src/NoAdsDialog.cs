/*
 * Shows the remaining no-ads time, counting down to the UTC second stored under
 * sys/no_ads_time_end and switching to a second message once that time passes; closing also hides
 * the ad banner.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class NoAdsDialog : AY_DialogView
{
    [SerializeField] private Text m_CountdownTxt;

    private int endSecond;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        // A missing value reads as 0, which shows the ended text.
        endSecond = RalbeVex.Public.AY_Data.GetInt("sys", "no_ads_time_end", 0);
    }


    private void FixedUpdate()
    {
        if (endSecond >= RalbeVex.Public.AY_Utils.GetUtcDtSec())
        {
            int sec = endSecond - RalbeVex.Public.AY_Utils.GetUtcDtSec();
            // E.g. 3725 seconds left gives "01:02:05"; hours are not wrapped at 24.
            int hour = sec / 3600;
            int min = sec / 60 % 60;
            int second = sec % 60;
            string timeStr = (hour > 9 ? hour.ToString() : "0" + hour) + ":" + (min > 9 ? min.ToString() : "0" + min) + ":" + (second > 9 ? second.ToString() : "0" + second);
            m_CountdownTxt.text = string.Format(AY_Localization.GetViewText(viewName, "Info1"), timeStr);
        }
        else
        {
            m_CountdownTxt.text = AY_Localization.GetViewText(viewName, "Info2");
        }
    }

    protected override void NormalClose()
    {
        RalbeVex.Public.AY_AdsUtils.HideADBanner();
        base.NormalClose();
    }
}
