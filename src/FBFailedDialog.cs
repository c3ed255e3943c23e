/*
 * Failure dialog whose button closes the current dialog without an effect and then calls
 * FBHelper.TryAgain; both enter overrides only call the base.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class FBFailedDialog : AY_DialogView
{
    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
    }

    private void OnBtnFBTryAgainClick()
    {
        viewManager.CloseCurrDialog(AY_EffectType.None);
        FBHelper.TryAgain();
    }
}
