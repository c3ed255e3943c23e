/*
 * Success dialog with no behaviour of its own; both enter overrides only call the base.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class FBSuccessDialog : AY_DialogView
{
    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
    }
}
