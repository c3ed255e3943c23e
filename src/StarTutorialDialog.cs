/*
 * Tutorial dialog for the star word. On enter it raises itself to the tutorial mask depth and
 * highlights the star word. Outside Crossy mode it masks through TutorialManager. In Crossy mode
 * it builds a popup path for the star word. OK removes the dash lines for the current mode and
 * closes. Exit end closes the tutorial and, outside Crossy mode, restores the star word
 * background.
 */
using SYVORIX.UIFrame;
using UnityEngine;

public class StarTutorialDialog : AY_DialogView
{
    [SerializeField]
    Object[] spriteOrMat;
    private CoreController core;
    public override void OnInit()
    {
        base.OnInit();
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // Found once per load and used by enter, exit and OK, so a CoreController must exist in
        // the scene.
        core = FindObjectOfType<CoreController>();
    }

    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        TutorialManager.Instance.SetMaskShowDepth(viewName, gameObject, SYVORIX.UIFrame.Layers.ScreenTutorial, true, true);

        if (core.gameMode != GameMode.Crossy)
        {
            TutorialManager.Instance.SetMaskShowDepth(this, 1, false, spriteOrMat, SYVORIX.UIFrame.Layers.ScreenTutorial, true);
        }
        else
        {
            // find which word is star
            int starIdx = core.GetStarWordIdx();
            // A negative index skips the highlight. spriteOrMat[0] must be a Material, otherwise
            // the as-cast passes null.
            if (starIdx >= 0)
                core.SetMaskShowDepth(core.SetCrossWordPopUpWordsPath(starIdx, null, spriteOrMat[0] as Material, 220), 220, false);
        }

        var anim = GetComponent<AY_ViewAnim>();
        anim.Play("enter");
    }

    public override void OnExitEnd()
    {
        base.OnExitEnd();
        TutorialManager.Instance.CloseDialog(viewName);

        if (core.gameMode != GameMode.Crossy)
        {
            core.BackStarWordBg();
        }
    }

    private void OnBtnOKClick()
    {
        if (core.gameMode != GameMode.Crossy)
        {
            TutorialManager.Instance.DisableDashLines(this);
        }
        else
        {
            core.DestroyCrossWordDashLines(true);
            core.BackTutorialGos();          
        }
        CloseView(this, true);
    }
}
