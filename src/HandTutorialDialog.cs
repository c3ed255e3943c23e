/*
 * First hand tutorial, driven by OnClickRightWord and a step counter. OnLoad caches the core,
 * fills the three prompts and calls it once, which plays init. The next right word plays step1,
 * sets mask 2 when it completes and restarts simulated play afterwards; the one after that records
 * FirstHTPEnd, disables the dash lines, resets the mesh lines and closes the view. Entering raises
 * the page container to ScreenTutorial, and exiting closes the dialog in TutorialManager.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class HandTutorialDialog : AY_HandTutorDialogView
{
    private UnityEvent<int, string> _onRightWordClick;

    public GameObject m_PageContainer;
    public Text prompt1Text;
    public Text prompt2Text;
    public Text prompt3Text;

    private CoreController core;
    private LevelInfo levelInfo;
    public Sprite[] sprites;
    int step = 0;

    public UnityEvent<int, string> OnRightWordClick
    {
        get { return _onRightWordClick; }
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        core = FindObjectOfType<CoreController>();
        // With null args, levelInfo stays null and the prompts keep their text.
        if (args != null)
        {
            levelInfo = (LevelInfo)args;
            UpdatePromptText(levelInfo);
        }
        OnClickRightWord();
    }

    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        if (m_PageContainer != null)
        {
            TutorialManager.Instance.SetMaskShowDepth(viewName, m_PageContainer, Layers.ScreenTutorial, false, true);
        }
    }

    public override void OnExitBegin()
    {
        base.OnExitBegin();
        TutorialManager.Instance.CloseDialog(viewName);
    }

    private void UpdatePromptText(LevelInfo levelInfo)
    {
        // Prompt 1 takes the first and second letters of the first word, so words needs at least
        // two entries and the first word at least two letters: CAT gives C and A.
        prompt1Text.text = string.Format(AY_Localization.GetViewText(viewName, "TutorialText1"), levelInfo.words[0].Substring(0, 1), levelInfo.words[0].Substring(1, 1));
        prompt2Text.text = string.Format(AY_Localization.GetViewText(viewName, "TutorialText2"), levelInfo.words[0]);
        prompt3Text.text = string.Format(AY_Localization.GetViewText(viewName, "TutorialText3"), levelInfo.words[1]);
    }

    public override void OnClickRightWord()
    {
        base.OnClickRightWord();

        AY_ViewAnim viewAnim = this.GetComponent<AY_ViewAnim>();
        if (viewAnim != null)
        {
            // The letter container and mesh lines are raised on every step, including the closing
            // one.
            core.SetMaskShowDepth(core.charContainer, 120, true);

            core.SetMeshLineDepth(130);

            if (step == 0)
            {
                viewAnim.Play("init");

                TutorialManager.Instance.SetMaskShowDepth(this, 1, true, null, Layers.Overlay, true, 2);
            }
            else if (step == 1)
            {
                viewAnim.Play("step1");

                viewAnim.onComplete.AddListener(delegate (object o) {
                    TutorialManager.Instance.SetMaskShowDepth(this, 2, true, null, Layers.Overlay, true, 2);
                });

                // The restart waits for the step1 animation plus 0.2 seconds: a 1.5 second
                // timeline gives 1.7.
                float delay = viewAnim.runningInfo.timeline.duration + 0.2f;
                StartNextSimulatePlay(delay);
            }
            else if (step == 2)
            {
                AY_Data.SetBool("eventrecorder", "FirstHTPEnd", true, true);

                TutorialManager.Instance.DisableDashLines(this);

                core.SetMeshLintToDefault();
                viewManager.CloseView(this);
            }
            // The counter advances only when an AY_ViewAnim exists; values above 2 match no
            // branch.
            step++;
        }
    }

    private void StartNextSimulatePlay(float delay)
    {
        // SetDisable gets the same delay; the running simulation stops at once and restarts with
        // -1 and true once the delay ends.
        AY_ViewManager.main.SetDisable(delay);
        
        core.StopSimulatePlay();

        WaitForSecondsDo(delay, () => {
            //simulate play 
            core.StartSimulatePlay1(-1, true);
        }
        );
    }
}
