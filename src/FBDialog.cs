/*
 * Dialog stretched to fill its parent at init; its connect button first closes the current dialog
 * without an effect, then starts FBHelper.ConnectFBAndDoStackedOperation with
 * FBHelper.ConnectCallback.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class FBDialog : AY_DialogView
{
    private static System.Action<bool> re;

    public override void OnInit()
    {
        AY_ViewUtil.TransformFullParent(this.rectTransform);

        base.OnInit();
    }

    private void OnBtnConnectFBClick()
    {
        viewManager.CloseCurrDialog(AY_EffectType.None);

        //做连接FB操作
        FBHelper.ConnectFBAndDoStackedOperation(FBHelper.ConnectCallback);
    }
}
