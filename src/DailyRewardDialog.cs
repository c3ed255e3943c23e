/*
 * Runs the daily reward box: tapping it credits coins, opens the box and animates the payout. The
 * multiplier comes from GameApp.dailyRewardMulti. It drops back to 1 if its saved date is a
 * calendar day or more old, and it is reset after one use. The coroutine shows a bonus badge,
 * counts the displayed number up to the multiplied total, flies coins from the logo group and
 * closes after 1.5 s. The class's own NormalClose closes only once, with no transition effect.
 */
using SYVORIX.UIFrame;
using RalbeVex.Public;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

///<summary>
///日常奖励界面UI逻辑
///</summary>
public class DailyRewardDialog : AY_DialogView
{
    [SerializeField] GameObject m_BoxClose;
    [SerializeField] GameObject m_BoxOpen;
    [SerializeField] ButtonAutoEffect m_BoxAnim;
    [SerializeField] GameObject m_LogoGroup;
    [SerializeField] RectTransform m_InfoObj;
    [SerializeField] Text m_CoinCountText;
    [SerializeField] GameObject m_BounsMultiObj;
    [SerializeField] Text m_BounsMultiText;

    /// <summary>
    /// A value of 1 means no bonus; the badge and count-up tween run only when it is above 1.
    /// </summary>
    private int rewardMultiple = 1;
    public AnimationCurve MultiEndScaleCurve = AnimationCurve.Linear(0, 0, 1, 1);

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        m_BoxAnim.SetAutoAnim(true);
    }

    private void OnBtnRewardBoxClick()
    {
        AY_GTA.TrackeventButtonClick("btn_Reward", "DailyRewardDialog");
        SetDisable();

        //发放当日双倍流程
        //兼容性设计，防止任务超时，该机制未走
        if (GameApp.dailyRewardMulti != 1)
        {
            //场景存储的是22号，那么到23号就当日数值超时
            string lastGetDailyRewardMultipleDate = AY_Data.GetString(SaveCategory.taskRecorder, TaskConstants.lastDailyRewardMultipleDate, string.Empty);

            if (!string.IsNullOrEmpty(lastGetDailyRewardMultipleDate) && DateTime.TryParse(lastGetDailyRewardMultipleDate, out var lastMark))
            {
                // Only dates are compared, so a multiplier saved at 23:59 has expired by 00:01 the
                // next day.
                var deltaMinutes = DateTime.Now.Date - lastMark.Date;
                if (deltaMinutes.Days >= 1)
                {
                    GameApp.dailyRewardMulti = 1;
                    AY_Data.SetString(SaveCategory.taskRecorder, TaskConstants.lastDailyRewardMultipleDate, string.Empty);
                }
            }
        }

        rewardMultiple = GameApp.dailyRewardMulti;
        if (rewardMultiple != 1)
        {
            // The multiplier is used up here: the global value is reset and the saved date
            // cleared, so the next claim pays the base amount.
            GameApp.dailyRewardMulti = 1;
            AY_Data.SetString(SaveCategory.taskRecorder, TaskConstants.lastDailyRewardMultipleDate, string.Empty);
        }

        int coinCount = GameApp.GetDailyReward();
        // Example: a base of 100 with a multiple of 2 credits 200, while the text first shows "×
        // 100".
        GoodsManager.IncreaseCoin(coinCount * rewardMultiple, TrackEventGoldSrc.Dailypick);
        // Saves the claim time using the current culture's date format.
        AY_Data.SetString(SaveCategory.taskRecorder, "LastDailyRewardDate", System.DateTime.Now.ToString());
        m_BoxClose.SetActive(false);
        m_BoxOpen.SetActive(true);
        m_CoinCountText.text = "× " + coinCount;
        m_CoinCountText.gameObject.SetActive(true);
        m_BoxAnim.CancelAutoAnim();
        StartCoroutine(SetGetRewardBoxAnim(coinCount));
    }

    /// <summary>
    /// 新2.3.0 奖励盒子先监听点击再打开 首次需要播放动画
    /// </summary>
    private void OnBtnOpenBoxClick()
    {
        // The first-open tracking event fires only once, guarded by the saved flag under this
        // exact key spelling.
        bool first = AY_Data.GetBool(SaveCategory.eventRecorder, "FirstGetDailyReawrd", false);
        if (!first)
        {
            AY_Data.SetBool(SaveCategory.eventRecorder, "FirstGetDailyReawrd", true);
            AY_GTA.TrackeventTutorialView("howtoplay_6", string.Empty);
        }

        OnBtnRewardBoxClick();
    }

    private IEnumerator SetGetRewardBoxAnim(int reward)
    {
        if (rewardMultiple > 1)
        {
            m_BounsMultiText .text = string.Format(AY_Localization.GetViewText(this.viewName, "CountText"),rewardMultiple);
            // Moves the info block to make room for the bonus badge.
            m_InfoObj.anchoredPosition = new Vector2(0, -246f);
            m_BounsMultiObj.SetActive(true);
            // From() makes the badge grow from zero to its current scale.
            m_BounsMultiObj.transform.DOScale(0, 0.3f).From();
            yield return new WaitForSeconds(0.4f);

            int number = reward;
            // Counts the number from reward to reward*multiple over 0.3 s, for example 100 to 200,
            // updating the text on each tween step.
            Tween t = DOTween.To(() => number, x => number = x, reward * rewardMultiple, 0.3f);
            t.OnUpdate(() => { UpdateTweenED(number); });

            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            yield return new WaitForSeconds(0.1f);
        }


        // The coin animation uses the total amount, starting from the logo group.
        DevelopEngine.MonoSingleton<CoinGroupManager>.Instance.CoinIncrease(m_LogoGroup.transform, reward * rewardMultiple, true, null, false, true);

        WaitForSecondsDo(1.5f, () => { NormalClose(); });
    }

    private void UpdateTweenED(int number)
    {
        m_CoinCountText.text = "×" + number;
    }


    protected override void OnAndroidBackClick()
    {
    }

    protected virtual void NormalClose()
    {
        // _closing makes repeat calls do nothing; onBeginClose listeners may set _closeCancelled
        // to stop the close.
        if (!_closing)
        {
            _closing = true;
            onBeginClose.Invoke(closeDetail);
            if (!_closeCancelled)
            {
                viewManager.CloseDialog(this, AY_EffectType.None);
            }
        }
    }
}
