/*
 * Stretches the dialog's rect transform to fill its parent when the dialog is initialized.
 */
using SYVORIX.UIFrame;

///<summary>
///每日挑战失败界面UI逻辑
///</summary>
public class DailyFailedDialog : AY_DialogView
{
    public override void OnInit()
    {
        base.OnInit();
        AY_ViewUtil.TransformFullParent(rectTransform);
    }
}
