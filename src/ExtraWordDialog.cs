/*
 * Tutorial dialog for extra words. Once entered, it raises its own object and its dash-line
 * sprites to the ScreenTutorial layer through TutorialManager and plays the child "enter"
 * animation if one exists. Exiting tells TutorialManager to close the dialog by view name, the
 * button closes the view, and the Android back override is empty.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ExtraWordDialog : AY_DialogView
{

    private CoreController core;
    public Sprite[] dashLines;
    private bool useLong;

    public override void OnInit()
    {
        base.OnInit();

        core = FindObjectOfType<CoreController>();
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();

        TutorialManager.Instance.SetMaskShowDepth(viewName, gameObject, Layers.ScreenTutorial, true, true);
        TutorialManager.Instance.SetMaskShowDepth(this, 1, true, dashLines, Layers.ScreenTutorial);

        AY_ViewAnim anim = GetComponentInChildren<AY_ViewAnim>();
        if (anim != null)
        {
            anim.Play("enter");
        }
    }

    public override void OnExitBegin()
    {
        base.OnExitBegin();
        TutorialManager.Instance.CloseDialog(viewName);
    }

    private void OnBtnExtraWordClick()
    {
        CloseView(this);
    }

    protected override void OnAndroidBackClick()
    {
    }

}
