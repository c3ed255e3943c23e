/*
 * Runs a timed sale popup for the pkg_welcome_1b product. OnLoad records how it was opened,
 * subscribes OnBuyResult to GoodsManager.onBuyResult, starts or keeps the countdown through
 * GetStartTime, and fills the price labels. The countdown end time and the last-show time live in
 * AY_Data under taskrecorder. While showTime is set, FixedUpdate redraws the remaining time from
 * the stored end time. A buy click disables input, shows the loading HUD and calls
 * GoodsManager.BuyCoin after a short delay; OnBuyResult undoes that and then closes the dialog,
 * shows a failure dialog or only re-enables input.
 */
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;
using RalbeVex.Public;

public class LimitedSaleBDialog : AY_DialogView
{
    [SerializeField]
    private Text InfoText;
    [SerializeField]
    private Text PriceNor;

    [SerializeField]
    private Text BuyBtnText;
    [SerializeField]
    private Transform CoinAnimTrans;

    [SerializeField]
    private Text m_TimeText;

    /// <summary>
    /// Gates the countdown redraw in FixedUpdate; GetStartTime sets it and the feedback 0 purchase
    /// path clears it.
    /// </summary>
    private bool showTime;
    /// <summary>
    /// Where the dialog was opened from; replaced by args.ToString() when args is given, and
    /// compared against "PlayScreen" and "auto".
    /// </summary>
    private string showType = "PlayScreen";
    private string developerPayload = string.Empty;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        if(args != null)
        {
            showType = args.ToString();
        }
        // Payload passed to BuyCoin and to shop logging, in the form "<viewName>.<showType>", e.g.
        // "<viewName>.auto" when opened with "auto".
        developerPayload = string.Format("{0}.{1}", viewName, showType);
        if (showType.Equals("auto"))
        {
            AY_Data.SetString("taskrecorder", "FlashSaleShowLevel", GameApp.player.SelectedLevel.ToString(),true);
        }

        AY_GTA.TrackeventPopupView(viewName);

        // Paired with the RemoveListener in OnUnload; without that, later purchase results would
        // still invoke this dialog's handler.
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

    /// <summary>
    /// Counts open views named ShopFailedDialog; OnBuyResult uses this count to decide whether to
    /// close this dialog.
    /// </summary>
    private int GetShopFailedDlgCount()
    {
        AY_View[] views = viewManager.GetCurrViews();
        int count = 0;
        for (int i = 0; i < views.Length; i++)
        {
            if (views[i].viewName == "ShopFailedDialog")
            {
                count++;
            }
        }
        return count;
    }

    private void OnBuyResult(int feedback, int buyId, string goodsId, int coinCount)
    {
        // Every result path first re-enables input and hides the loading HUD that OnBtnBuyClick
        // and BuyMessage turned on.
        viewManager.SetEnable();
        AY_ViewManager.SetLoadingHud(false, 8.0f);

        if (feedback == 0)
        {
            int count = GetShopFailedDlgCount();
            // feedback 0 marks the sale bought: the buy count is stored as 2 and the end time
            // reset to "n", so any later UpdateTimeText call shows zeros.
            AY_Data.SetInt("taskrecorder", "FlashSaleBuyTimes", 2,true);
            AY_Data.SetString("taskrecorder", "LimitedSaleDisplayedEndTime", "n",true);
            showTime = false;
            closeDetail = 1;
            // The close runs only when no ShopFailedDialog is open; otherwise this dialog is left
            // open.
            if (count <= 0)
            {
                UnityEngine.Events.UnityAction callback = delegate ()
                {
                    // Unity's overloaded null check is true once this component has been
                    // destroyed, which can happen before the coin animation calls back.
                    if (this == null)
                    {
                        return;
                    }
                    viewManager.SetDisable();
                    onBeginClose.Invoke(0);
                    viewManager.CloseDialog(name, AY_Tween.Hash("name", DIALOG_CLOSE));
                };

                // Without a CoinGroupManager instance the close runs at once, with no coin
                // animation.
                if (CoinGroupManager.Instance != null)
                {
                    viewManager.SetDisable();
                    CoinGroupManager.Instance.CoinIncreaseNoRewardAnim(CoinAnimTrans, coinCount, true, callback);
                }
                else
                {
                    callback();
                }
            }            
        }
        else if (feedback == 1)
        {
            // feedback 1 opens ShopFailedDialog with buyId as its argument; feedback 2 only
            // restores input.
            viewManager.SetEnable();
            viewManager.PopupDialogByDef("ShopFailedDialog", buyId);
        }
        else if(feedback == 2)
        {
            viewManager.SetEnable();
        }
        
    }

    [ContextMenu("UpdatePriceTag")]
    private void UpdatePriceTag()
    {
        string priceBuy = string.Empty;
        string priceNor = string.Empty;

        priceBuy      = RalbeVex.Public.AY_IAPMgr.GetIapData("pkg_welcome_1b","localized_price");
        priceNor      = RalbeVex.Public.AY_IAPMgr.GetIapData("pkg_welcome_1b","var_value");

        // Inserts a comma three characters from the end, e.g. "12000" becomes "12,000"; a value of
        // three characters or fewer is used as it is.
        if (priceNor.Length > 3)
        {
            string tmpPriceConVer = priceNor.Insert(priceNor.Length - 3, ",");
            InfoText.text = string.Format(AY_Localization.GetViewText(viewName, "Info"), tmpPriceConVer);
        }
        else
        {
            InfoText.text = string.Format(AY_Localization.GetViewText(viewName, "Info"), priceNor);
        }

        if (!string.IsNullOrEmpty(priceNor))
        {
            if (priceNor.Length > 3)
            {
                string tmpPriceNorConVer = priceNor.Insert(priceNor.Length - 3, ",");
                PriceNor.text = tmpPriceNorConVer;
            }
            else
            {
                PriceNor.text = priceNor;
            }
        }
        else
        {
            PriceNor.text = "--";
        }

        if (!string.IsNullOrEmpty(priceBuy))
        {
            BuyBtnText.text = string.IsNullOrEmpty(priceBuy) ? "$--" : priceBuy;

            ResizeTextWidth(PriceNor, 236);
        }
    }

    /// <summary>
    /// Shrinks the font when the text is wider than the limit, scaling fontSize by the limit over
    /// the preferred width, e.g. size 40 at preferred width 472 with a 236 limit becomes 20.
    /// </summary>
    private void ResizeTextWidth(Text text, float width)
    {
        if (text.preferredWidth > width)
        {
            text.fontSize = (int)(text.fontSize * width / PriceNor.preferredWidth);
        }
    }


    /// <summary>
    /// Runs on the physics step and reads the stored end time on every call instead of caching it.
    /// </summary>
    void FixedUpdate()
    {
        if (showTime)
        {
            UpdateTimeText();
        }
    }

    [ContextMenu("GetStartTime")]
    void GetStartTime()
    {
        string L_LimitedSaleDisplayedEndTime = AY_Data.GetString("taskrecorder", "LimitedSaleDisplayedEndTime", "n");
        string L_lastTimeShowTime = AY_Data.GetString("taskrecorder", "LastLimitedsaleShowTime", "n");
        showTime = true;
        // LastLimitedsaleShowTime is written when it is absent, or when its calendar date is at
        // least one day before today; a later show on the same day keeps the first stamp.
        if (L_lastTimeShowTime == "n")
        {
            AY_Data.SetString("taskrecorder", "LastLimitedsaleShowTime", System.DateTime.Now.ToString(),true);
        }
        else
        {
            if ((System.DateTime.Now.Date - System.DateTime.Parse(L_lastTimeShowTime).Date).TotalDays >= 1)
            {
                AY_Data.SetString("taskrecorder", "LastLimitedsaleShowTime", System.DateTime.Now.ToString(),true);
            }
        }
        bool generateNewTime = false;
        // A new end time is made when none is stored or when the dialog is opened from anywhere
        // but PlayScreen; from PlayScreen an existing countdown continues.
        if (L_LimitedSaleDisplayedEndTime == "n")
        {
            generateNewTime = true;
        }
        else
        {
            if (!showType.Equals("PlayScreen"))
            {
                generateNewTime = true;
            }
        }

        if (generateNewTime)
        {
            int leftTime = 0;
            // The duration in seconds comes from app params, with a different key depending on the
            // remove-ads state, and defaults to 7200 (two hours).
            if (AY_AdsUtils.IsRemoveAds())
            {
                leftTime = AY_Data.GetInt("appparams", "left_welcome_b", 7200);
            }
            else
            {
                leftTime = AY_Data.GetInt("appparams", "left_welcome_a", 7200);
            }
            // Written with DateTime.ToString and read back with DateTime.Parse, so both sides go
            // through the current culture's date format.
            string endTime = System.DateTime.Now.AddSeconds(leftTime).ToString();
            AY_Data.SetString("taskrecorder", "LimitedSaleDisplayedEndTime", endTime,true);
        }
    }

    void UpdateTimeText()
    {
        string L_LimitedSaleDisplayedEndTime = AY_Data.GetString("taskrecorder", "LimitedSaleDisplayedEndTime", "n");
        if (L_LimitedSaleDisplayedEndTime.Equals("n"))
        {
            m_TimeText.text = "Ends in: 00:00:00";
            return;
        }
        System.DateTime book = System.DateTime.Parse(L_LimitedSaleDisplayedEndTime);
        System.TimeSpan span = book - System.DateTime.Now;
        if (span.TotalSeconds > 0)
        {
            // Splits the span into whole hours, minutes and seconds, e.g. 1 h 2 min 5.7 s gives
            // "01:02:05"; hours are not capped at 24, so 25 hours shows "25:" first.
            int t_Hour = (int)span.TotalHours;
            int t_Minutes = (int)span.TotalMinutes - (int)span.TotalHours * 60;
            int t_Segon = (int)span.TotalSeconds - (int)span.TotalMinutes * 60;
            m_TimeText.text = "Ends in: " + System.String.Format("{0:D2}:{1:D2}:{2:D2}", t_Hour, t_Minutes, t_Segon);
        }
        else
        {
            m_TimeText.text = "Ends in: 00:00:00";
        }      
    }

    private void OnBtnBuyClick()
    {
        AY_GTA.TrackeventShopClick("btn_Buy");
        viewManager.SetDisable();
        AY_ViewManager.SetLoadingHud(true, 8.0f);

        StartCoroutine(BuyMessage());         
        
    }
    
    /// <summary>
    /// Waits 0.15 s, turns the disabled input and loading HUD on again, and one frame later logs
    /// the click and starts BuyCoin; the outcome comes back through OnBuyResult.
    /// </summary>
    private System.Collections.IEnumerator BuyMessage()
    {
        yield return new WaitForSeconds(0.15f);
        viewManager.SetDisable();
        AY_ViewManager.SetLoadingHud(true, 8.0f);

        GameUtils.WaitForFramesDo(1, () =>
        {
            AY_GTA.TrackeventButtonClick("pkg_welcome_1b", showType);
            GoodsManager.BuyCoin("pkg_welcome_1b",false, developerPayload);
        });
    }



    protected override void OnBtnCloseDialogClick()
    {
        base.OnBtnCloseDialogClick();
        UpdateCloseListener();
    }

    /// <summary>
    /// Ends by stamping LastLimitedsaleShowTime with the current time, the value GetStartTime later
    /// compares by calendar date.
    /// </summary>
    private void UpdateCloseListener()
    {
        string L_last = RalbeVex.Public.AY_Data.GetString("taskrecorder", "LastLimitedsaleShowTime", "n");

        int dayTimeSpan = System.DateTime.Now.Day - System.DateTime.Parse(L_last).Day;

        string end = RalbeVex.Public.AY_Data.GetString("taskrecorder", "LimitedSaleDisplayedEndTime", "n");

        System.DateTime book = System.DateTime.Parse(end);
        System.TimeSpan span = book - System.DateTime.Now;

        RalbeVex.Public.AY_Data.SetString("taskrecorder", "LastLimitedsaleShowTime", System.DateTime.Now.ToString(), true);

    }


    protected override void OnAndroidBackClick()
    {
        // The back button takes the same path, so it also updates the last-show time.
        OnBtnCloseDialogClick();
    }
}
