/*
 * A purchase-failure dialog that holds the id of the failed buy. Try-again closes it and, one
 * frame later, asks GoodsManager to retry that id with the loading HUD shown. A normal close
 * cancels the buy.
 */
using SYVORIX.UIFrame;
using UnityEngine.Events;

public class ShopFailedDialog : AY_DialogView
{
    private int id;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        // args must be a boxed int, because the cast throws on null or any other type.
        id = (int)args;
    }

    void OnBtnStoreTryAgainClick()
    {
        WaitForSecondsDo(0.1f, BtnStoreTryAgin);
    }

    private void BtnStoreTryAgin()
    {
        viewManager.CloseCurrDialog(AY_EffectType.None);
        AY_ViewManager.main.SetDisable();
        AY_ViewManager.SetLoadingHud(true);
        GameUtils.WaitForFramesDo(1, () =>
        {
            GoodsManager.TryBuyAgain(id, "coin");
        });
    }

    protected override void NormalClose()
    {
        // _closing makes repeated close requests a no-op. The buy is cancelled and the dialog
        // closed only while _closeCancelled is false.
        if (_closing == false)
        {
            _closing = true;
            onBeginClose.Invoke(closeDetail);
            if (_closeCancelled == false)
            {
                GoodsManager.CancelBuy(id);
                viewManager.CloseDialog(this, GetEffectParam((string)null, (string)null, DIALOG_CLOSE));
            }
        }
    }

}
