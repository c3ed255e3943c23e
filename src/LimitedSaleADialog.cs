/*
 * Runs a timed sale popup for the product "pkg_welcome_1a". On load it records how the popup was
 * shown, subscribes to buy results, sets or reuses a stored countdown end time, and fills the
 * price texts from IAP data. FixedUpdate redraws the countdown while showTime is set. A buy click
 * blocks input, waits 0.15 seconds and one frame, then calls GoodsManager.BuyCoin. OnBuyResult
 * unblocks input and, on success, plays a coin animation and closes unless a ShopFailedDialog is
 * open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SYVORIX.UIFrame;
using RalbeVex.Public;
using DevelopEngine;

public class LimitedSaleADialog : AY_DialogView
{
    [SerializeField] Text InfoText;
    [SerializeField] Text PriceNor;
    [SerializeField] Text BuyBtnText;
    [SerializeField] Transform CoinAnimTrans;
    [SerializeField] Text m_TimeText;

    bool showTime = false;
    /// <summary>
    /// Used as is when OnLoad receives null.
    /// </summary>
    string showType = "PlayScreen";
    string developerPayload = string.Empty;
    public LimitedSaleADialog() : base()
    {
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        if (args != null)
        {
            showType = args.ToString();
        }
        // Example: viewName "LimitedSaleADialog" with args "auto" gives "LimitedSaleADialog.auto".
        developerPayload = string.Format("{0}.{1}", viewName, showType);
        if (showType.Equals("auto"))
        {
            AY_Data.SetString("taskrecorder", "FlashSaleShowLevel", GameApp.player.SelectedLevel.ToString());
        }
        AY_GTA.TrackeventPopupView(viewName);
        // Paired with the RemoveListener in OnUnload, so a closed dialog stops receiving results.
        GoodsManager.onBuyResult.AddListener(OnBuyResult);
        GetStartTime();
        UpdatePriceTag();
        EventTrackHelper.LogSHOP_1(developerPayload);
    }

    public override void OnUnload()
    {
        GoodsManager.onBuyResult.RemoveListener(OnBuyResult);
        base.OnUnload();
    }

    private int GetShopFailedDlgCount()
    {
        // Counts open views named "ShopFailedDialog".
        AY_View[] allView = viewManager.GetCurrViews();
        int count = 0;
        for (int i = 0; i < allView.Length; i++)
        {
            if (allView[i].viewName == "ShopFailedDialog")
                count++;
        }
        return count;
    }

    void OnBuyResult(int feedback, int buyId, string goodsId, int coinCount)
    {
        // Input and the loading hud are released for every result value.
        viewManager.SetEnable();
        AY_ViewManager.SetLoadingHud(false, 8f);
        if (feedback == (int)BuyCoinResult.Success)
        {
            int show = GetShopFailedDlgCount();
            // Success records the purchase, clears the stored end time to "n" and stops the
            // countdown.
            AY_Data.SetInt("taskrecorder", "FlashSaleBuyTimes", 1);
            AY_Data.SetString("taskrecorder", "LimitedSaleDisplayedEndTime", "n");
            showTime = false;
            closeDetail = 1;
            // Closes only when no ShopFailedDialog is open.
            if (show <= 0)
            {
                UnityEngine.Events.UnityAction action = () =>
                {
                    // A destroyed Unity object compares equal to null, so a late callback after
                    // destruction does nothing.
                    if (this != null)
                    {
                        viewManager.SetDisable();
                        onBeginClose.Invoke(0);
                        viewManager.CloseDialog(name, AY_Tween.Hash("name", DIALOG_CLOSE));
                    }
                };
                // With a coin manager present the close waits for the coin animation; otherwise it
                // happens immediately.
                if (MonoSingleton<CoinGroupManager>.Instance != null)
                {
                    viewManager.SetDisable();
                    MonoSingleton<CoinGroupManager>.Instance.CoinIncreaseNoRewardAnim(CoinAnimTrans, coinCount, true, action);
                }
                else
                {
                    action();
                }
            }
        }
        else if (feedback == (int)BuyCoinResult.Fail)
        {
            viewManager.SetEnable();
            viewManager.PopupDialogByDef("ShopFailedDialog", buyId);
        }
        else if (feedback == (int)BuyCoinResult.Cancel)
        {
            viewManager.SetEnable();
        }
    }
    [ContextMenu("UpdatePriceTag")]
    void UpdatePriceTag()
    {
        string localized_price = string.Empty;
        string var_value = string.Empty;

        localized_price = AY_IAPMgr.GetIapData("pkg_welcome_1a", "localized_price");
        var_value = AY_IAPMgr.GetIapData("pkg_welcome_1a", "var_value");
        InfoText.text = AY_Localization.GetViewText(viewName, "Info");

        if (!string.IsNullOrEmpty(var_value))
        {
            string sell_price = var_value;
            if (var_value.Length > 3)
            {
                // Inserts one comma before the last three digits: "12000" becomes "12,000", and
                // "1234567" becomes "1234,567".
                sell_price = var_value.Insert(var_value.Length - 3, ",");
                InfoText.text = string.Format(AY_Localization.GetViewText(viewName, "Info"), sell_price);
            }
            else
            {
                InfoText.text = string.Format(AY_Localization.GetViewText(viewName, "Info"), var_value);
            }
            PriceNor.text = sell_price;
        }
        else
        {
            PriceNor.text = "--";
        }

        if (!string.IsNullOrEmpty(localized_price))
        {
            BuyBtnText.text = string.IsNullOrEmpty(localized_price) ? "$--" : localized_price;
            // Shrinks the font in proportion: size 40 at a preferred width of 295 becomes 40 × 236
            // / 295 = 32.
            ResizeTextWidth(PriceNor, 236);
        }
    }

    private void ResizeTextWidth(Text text, float width)
    {
        if (text.preferredWidth > width)
        {
            text.fontSize = (int)(text.fontSize * width / PriceNor.preferredWidth);
        }
    }

    void FixedUpdate()
    {
        // Redraws at the fixed-update rate, not once per frame.
        if (showTime)
            UpdateTimeText();
    }

    [ContextMenu("GetStartTime")]
    void GetStartTime()
    {
        string limitedTime = AY_Data.GetString("taskrecorder", "LimitedSaleDisplayedEndTime", "n");
        string prestime = AY_Data.GetString("taskrecorder", "LastLimitedsaleShowTime", "n");
        showTime = true;
        // Resets the stored show time when it is unset or the calendar date has changed since it
        // was saved.
        if (prestime == "n" || (System.DateTime.Now.Date - System.DateTime.Parse(prestime).Date).TotalDays >= 1)// 天数改变，重新计时
        {
            AY_Data.SetString("taskrecorder", "LastLimitedsaleShowTime", System.DateTime.Now.ToString());
        }

        bool needNew = false;
        // A new end time is written when none is stored or the popup did not come from
        // "PlayScreen"; 7200 seconds puts it two hours from now.
        if (limitedTime == "n")
        {
            needNew = true;
        }
        if (!showType.Equals("PlayScreen")) //通过商城feature弹出不再使用倒计时缓存数据计算
        {
            needNew = true;
        }
        if (needNew)
        {
            int left_welcome_seconds = 0;
            // The remove-ads state picks which stored duration applies.
            if (AY_AdsUtils.IsRemoveAds())
            {
                left_welcome_seconds = AY_Data.GetInt("appparams", "left_welcome_b", 7200);
            }
            else
            {
                left_welcome_seconds = AY_Data.GetInt("appparams", "left_welcome_a", 7200);
            }
            string endTime = System.DateTime.Now.AddSeconds(left_welcome_seconds).ToString();
            AY_Data.SetString("taskrecorder", "LimitedSaleDisplayedEndTime", endTime);
        }
    }

    void UpdateTimeText()
    {
        string time = AY_Data.GetString("taskrecorder", "LimitedSaleDisplayedEndTime", "n");
        if (time.Equals("n"))
        {
            m_TimeText.text = "Ends in: 00:00:00";
            return;
        }
        System.DateTime endTime = System.DateTime.Parse(time);
        System.TimeSpan span = endTime - System.DateTime.Now;
        if (span.TotalSeconds > 0)
        {
            // Whole units from the span: 1 h 5 m 30 s gives TotalHours 1, 65 − 60 = 5 minutes and
            // 3930 − 3900 = 30 seconds, shown as "01:05:30".
            double hour = (int)span.TotalHours;
            double min = (int)span.TotalMinutes - (int)span.TotalHours * 60;
            double sec = (int)span.TotalSeconds - (int)span.TotalMinutes * 60;
            m_TimeText.text = "Ends in: " + string.Format("{0:D2}:{1:D2}:{2:D2}", (int)hour, (int)min, (int)sec);
        }
        else
        {
            m_TimeText.text = "Ends in: 00:00:00";
        }
    }

    void OnBtnBuyClick()
    {
        AY_GTA.TrackeventShopClick(string.Format("btn_Buy"));
        viewManager.SetDisable();
        AY_ViewManager.SetLoadingHud(true, 8f);
        StartCoroutine(BuyMessage());
    }
    System.Collections.IEnumerator BuyMessage()
    {
        //点击动画时间
        yield return new WaitForSeconds(0.15f);
        viewManager.SetDisable();
        AY_ViewManager.SetLoadingHud(true, 8f);
        // One frame later the click is tracked and the purchase starts with the payload built in
        // OnLoad.
        GameUtils.WaitForFramesDo(1, () =>
        {
            AY_GTA.TrackeventButtonClick("pkg_welcome_1a", showType);
            GoodsManager.BuyCoin("pkg_welcome_1a", false, developerPayload);
        });
    }

    protected override void OnBtnCloseDialogClick()
    {
        base.OnBtnCloseDialogClick();
        // Stores the close time as the last show time after the base close runs.
        UpdateCloseListener();
    }

    private void UpdateCloseListener()
    {
        AY_Data.SetString("taskrecorder", "LastLimitedsaleShowTime", System.DateTime.Now.ToString());
    }

    protected override void OnAndroidBackClick()
    {
        // Back behaves like the close button, including recording the show time.
        OnBtnCloseDialogClick();
    }
}
