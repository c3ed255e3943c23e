/*
 * Purchase dialog for the noads item. On load it records that it was shown, shows the localized
 * price, builds a payload from the view name and the show type passed in args, and subscribes to
 * purchase results unless a ShopDialog is open. The buy button locks the UI and starts the
 * purchase one frame later. OnBuyResult unlocks the UI and either closes the dialog or opens a
 * failure dialog.
 */
using SYVORIX.UIFrame;
using UnityEngine;
using RalbeVex.Public;
using UnityEngine.UI;

public class RemoveAdsDialog : AY_DialogView
{
    [SerializeField]
    private Text m_RemoveAdsTxt;

    private bool isNoAdsBtnClick = false;

    /// <summary>
    /// Replaced by args.ToString() when args is given, and also sent with the button-click event.
    /// </summary>
    private string showType = "PlayScreen";

    private string developerPayload = string.Empty;
    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        if (args != null)
        {
            showType = args.ToString();
        }

        // With the default show type this gives the view name followed by ".PlayScreen".
        developerPayload = string.Format("{0}.{1}",viewName,showType);

        RalbeVex.Public.AY_Data.SetBool("eventrecorder", "NoRemoveAdsPoped", true, true);

        if (m_RemoveAdsTxt )
        {
            string price = AY_IAPMgr.GetIapData("noads", "localized_price");
            m_RemoveAdsTxt.text = string.IsNullOrEmpty(price) ? "$--" : price;
        }

        ShopDialog shopDialog = viewManager.GetDialog("ShopDialog") as ShopDialog;
        // OnUnload repeats this same check before removing the listener.
        if (shopDialog == null)
        {
            GoodsManager.onBuyResult.AddListener(OnBuyResult);
        }

        EventTrackHelper.LogSHOP_1(developerPayload);
    }

    public override void OnUnload()
    {
        ShopDialog shopDialog = viewManager.GetDialog("ShopDialog") as ShopDialog;
        if (shopDialog == null)
        {
            GoodsManager.onBuyResult.RemoveListener(OnBuyResult);
        }
        
        base.OnUnload();
    }

    private void OnBuyResult(int feedback, int buyId, string goodsId, int coinCount)
    {
        viewManager.SetEnable();
        AY_ViewManager.SetLoadingHud(false, 8f, false);
        // Feedback 0 closes this dialog unless a ShopFailedDialog is among the current views, 1
        // opens ShopFailedDialog with the buy id, and 2 only unlocks the UI.
        if (feedback == 0)
        {
            int count = GetShopFailedDlgCount();
            if (count <= 0)
            {
                viewManager.CloseDialog(base.name, AY_Tween.Hash("name", DIALOG_CLOSE));
            }
        }
        else if (feedback == 1)
        {
            viewManager.PopupDialogByDef("ShopFailedDialog", buyId);
        }else if (feedback == 2)
        {

        }
    }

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

    private void OnBtnBuyNoAdsClick()
    {
        string goodsId = "noads";
        AY_GTA.TrackeventButtonClick(goodsId, showType);
        viewManager.SetDisable();
        AY_ViewManager.SetLoadingHud(true, 8f, false);
        GameUtils.WaitForFramesDo(1, () =>
        {
            GoodsManager.BuyCoin(goodsId, true,developerPayload);
        });
        isNoAdsBtnClick = true;
    }
    protected override void OnBtnCloseDialogClick()
    {
        // closeDetail is 0 after a buy attempt and 1 otherwise; Android back always sets 1.
        if (isNoAdsBtnClick)
        {
            closeDetail = 0;
        }
        else
        {
            closeDetail = 1;
        }
        base.OnBtnCloseDialogClick();
    }

    protected override void OnAndroidBackClick()
    {
        closeDetail = 1;
        NormalClose();
    }
}
