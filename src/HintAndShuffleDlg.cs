using SYVORIX.UIFrame;
using UnityEngine;

/// <summary>
/// Hint and shuffle tutorial on level 2: the hint and shuffle buttons (its holes in
/// Data/tutorCondInfo) stand above the mask until OK closes it.
/// </summary>
public class HintAndShuffleDlg : AY_DialogView
{
    [SerializeField]
    private Sprite[] dashLines;

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        TutorialManager.Instance.SetMaskShowDepth(this, 1, false, dashLines, Layers.ScreenTutorial, true);
    }

    public override void OnExitBegin()
    {
        base.OnExitBegin();
        TutorialManager.Instance.CloseDialog(viewName);
    }

    private void OnBtnOKClick()
    {
        TutorialManager.Instance.DisableDashLines(this);
        CloseView(this, true);
    }
}
