/*
 * Shows a hint count before and after applying a multiplier read from stored data, and runs a
 * countdown while GameApp.SurplusDiscdTime is positive. A one-second repeating invoke rewrites the
 * countdown text and cancels itself once the time reaches zero. Closing dispatches
 * "hint_discd_change" before the base close runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Globalization;
using SYVORIX.UIFrame;

public class HintDiscdDialog : AY_DialogView
{
    [SerializeField] Text m_CountdownTxt;
    [SerializeField] Text m_HintBeforTxt;
    [SerializeField] Text m_HintNormalTxt;

    int startSecond, endSecond;

    public HintDiscdDialog()
    : base()
    {
    }

    /// <summary>
    /// Must match the method name exactly, because InvokeRepeating, IsInvoking and CancelInvoke
    /// look the method up by this string.
    /// </summary>
    const string CHECK_DISCD_TIME = "CheckDiscdAvailiable";

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        // The value needs at least three underscore-separated fields; the third is parsed as the
        // multiplier, so the default "0_0_1" gives 1.
        string defaultVal = RalbeVex.Public.AY_Data.GetString("sys", "hint_discd_time", "0_0_1");
        // args must be a boxed int or this cast throws.
        int hintBeforeCount = (int)args;
        float discdValue = 1;
        // Invariant culture makes "0.8" parse the same whatever the device locale.
        if (!float.TryParse(defaultVal.Split('_')[2], NumberStyles.Float, CultureInfo.InvariantCulture, out discdValue))
        {
            Debug.Log("discd value does not change");
        }

        m_HintBeforTxt.text = hintBeforeCount.ToString();
        // Rounds up: 5 hints at 0.7 gives 3.5, shown as 4.
        m_HintNormalTxt.text = Mathf.CeilToInt(hintBeforeCount * discdValue).ToString();

        if (GameApp.SurplusDiscdTime > 0)
        {
            // The guard keeps a second OnLoad from stacking another repeating invoke.
            if (!IsInvoking(CHECK_DISCD_TIME))
            {
                // A zero first delay fills the countdown text immediately rather than a second
                // later.
                InvokeRepeating(CHECK_DISCD_TIME, 0, 1);
            }
        }
        else
        {
            m_CountdownTxt.text = AY_Localization.GetViewText(viewName, "Info2");
        }
    }

    void CheckDiscdAvailiable()
    {
        if (GameApp.SurplusDiscdTime > 0)
        {
            int curSecond = (int)GameApp.SurplusDiscdTime;
            int hour = curSecond / 3600;
            int minute = (curSecond / 60) % 60;
            int second = curSecond % 60;
            // Pads each part to two digits; hours are not capped, e.g. 3725 seconds gives
            // "01:02:05".
            string seconds = (hour > 9 ? hour.ToString() : "0" + hour) + ":" + (minute > 9 ? minute.ToString() : ("0" + minute)) + ":" + (second > 9 ? second.ToString() : "0" + second);
            m_CountdownTxt.text = string.Format(AY_Localization.GetViewText(viewName, "Info1"), seconds);
        }
        else
        {
            m_CountdownTxt.text = AY_Localization.GetViewText(viewName, "Info2");
            // Stops the repeat once time runs out, leaving the Info2 text in place.
            CancelInvoke(CHECK_DISCD_TIME);
        }
    }

    protected override void NormalClose()
    {
        RalbeVex.Public.AY_EventDispatcher.Instance.Dispatch("hint_discd_change", "hintdiscd");
        base.NormalClose();
    }
}
