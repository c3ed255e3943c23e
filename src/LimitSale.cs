/*
 * Drives a limited-sale button with a countdown on a singleton component. The button is active
 * only while no "OnBuyLimitSale" flag is stored and the end time saved in "taskrecorder" lies in
 * the future. FixedUpdate refreshes the remaining hours and minutes until the time runs out.
 * Clicking the button or queueing a sale opens dialog A or B depending on FlashSaleBuyTimes, and
 * closing it with detail 1 stores TaskParams.ON_BUYLIMIT_SALE before the button state is checked
 * again.
 */
using RalbeVex.Public;
using SYVORIX;
using SYVORIX.UIFrame;
using DevelopEngine;
using System;
using TMPro;
using UnityEngine;

public class LimitSale : MonoSingleton<LimitSale>
{
    [SerializeField]
    AY_Button m_BtnLimitedSale;
    [SerializeField]
    TextMeshProUGUI m_TimeText;
    /// <summary>
    /// Once set, the countdown stops refreshing; nothing here clears it again.
    /// </summary>
    bool m_ShowTimeOver = false;
    /// <summary>
    /// Cached end time string; "n" means none is stored.
    /// </summary>
    private string displayEndTime;
    /// <summary>
    /// Becomes true on the first SetBtnLimitSaleState call, so FixedUpdate reads the end time only
    /// after it has been loaded.
    /// </summary>
    bool canShowBtnLimitSale = false;

    private void OnEnable()
    {
        SetBtnLimitSaleState();
    }

    void OnBtnLimitSaleClick(AY_Button button)
    {
        // Clicks during a view transition are ignored.
        if (AY_ViewManager.main.IsTransiting())
            return;

        AY_ScreenView screen = AY_ViewManager.main.GetCurrScreen();
        PlayScreen playScreen = screen as PlayScreen;

        AY_GTA.TrackeventButtonClick("FlashSaleTag", "PlayScreen");
        AudioHelper.PlaySound("OnButtonClick", string.Empty);

        // The name is computed once and reused to fetch the opened dialog and attach the close
        // listener.
        string dlgName = GetSaleDialogName();
        AY_ViewManager.main.PopupDialogByDef(dlgName, null);

        AY_DialogView dlg = AY_ViewManager.main.GetDialog(dlgName);
        dlg.onClose.AddListener(OnSaleClose);

        AY_GTA.TrackeventSetEventFrom(m_BtnLimitedSale.name, screen.name);
    }

    /// <summary>
    /// Queues the sale behind the dialogs queued before it; "auto" starts a new countdown, which the
    /// button shows once the sale closes.
    /// </summary>
    public void QueueSale(object showType)
    {
        AY_ViewManager.main.AddDialog(GetSaleDialogName(), DialogPriority.Third, showType, OnSaleClose);
    }

    /// <summary>
    /// Sale A until it is bought (FlashSaleBuyTimes 1), then sale B.
    /// </summary>
    static string GetSaleDialogName()
    {
        return AY_Data.GetInt("taskrecorder", TaskParams.FLASHSALEBUYTIMES, 0) > 0 ? "LimitedSaleBDialog" : "LimitedSaleADialog";
    }

    /// <summary>
    /// A sale closes with detail 1 when it was bought, which ends the sale for good.
    /// </summary>
    void OnSaleClose(int detail)
    {
        if (detail == 1)
        {
            AY_Data.SetBool("taskrecorder", TaskParams.ON_BUYLIMIT_SALE, true, true);
        }
        // Unity reports a destroyed object as null here, so a close that fires after this
        // component is gone skips touching the button.
        if (this != null)
        {
            SetBtnLimitSaleState();
        }
    }

    bool CanShowBtnLimitedSale()
    {
        bool hasBuyFlag = AY_Data.GetBool("taskrecorder", "OnBuyLimitSale", false);

        if (hasBuyFlag)
        {
            return false;
        }

        displayEndTime = AY_Data.GetString("taskrecorder", "LimitedSaleDisplayedEndTime", "n");
        if (displayEndTime.Equals("n"))
        {
            return false;
        }
        // The stored string is parsed as a date and compared against local time.
        DateTime endTime = DateTime.Parse(displayEndTime);

        TimeSpan countdownTimeSpan = endTime - DateTime.Now;

        if (countdownTimeSpan.TotalSeconds > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Passing false hides the button whatever the stored state.
    /// </summary>
    public void SetBtnLimitSaleState(bool show = true)
    {

        displayEndTime = AY_Data.GetString("taskrecorder", "LimitedSaleDisplayedEndTime", "n");

        canShowBtnLimitSale = true;

        if (CanShowBtnLimitedSale() && show)
        {
            m_BtnLimitedSale.gameObject.SetActive(true);
        }
        else
        {
            m_BtnLimitedSale.gameObject.SetActive(false);
        }
    }

    private void FixedUpdate()
    {
        if (!m_ShowTimeOver && canShowBtnLimitSale)
        {
            UpdateTimeText();
        }
    }

    void UpdateTimeText()
    {
        if (displayEndTime.Equals("n"))
        {
            return;
        }

        DateTime endTime = DateTime.Parse(displayEndTime);

        TimeSpan countdownTimeSpan = endTime - DateTime.Now;

        if (countdownTimeSpan.TotalSeconds > 0)
        {
            int hour = (int)countdownTimeSpan.TotalHours;
            // With 2h 5m 30s left, TotalHours 2.09 gives 2 and TotalMinutes 125.5 gives 125 minus
            // 120, so 5; the text reads "02:05", and hours above 24 are shown as they are.
            int minute = (int)countdownTimeSpan.TotalMinutes - (int)countdownTimeSpan.TotalHours * 60;
            int second = (int)countdownTimeSpan.TotalSeconds - (int)countdownTimeSpan.TotalMinutes * 60;

            m_TimeText.text = String.Format("{0:D2}:{1:D2}", hour, minute);
        }
        else
        {
            // Expiry is handled once: the text shows "00:00" and later refreshes stop.
            m_ShowTimeOver = true;
            m_TimeText.text = "00:00";
        }
    }

    Canvas canvas;
    public Canvas Canvas
    {
        // Looks up the Canvas component on first access and caches it for later calls.
        get { return canvas = canvas ?? this.GetComponent<Canvas>(); }
    }
}
