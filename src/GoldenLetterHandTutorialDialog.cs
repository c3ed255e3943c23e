/*
 * Hand tutorial for the golden letter, stepped through PlayAnim, which plays the stepN animation,
 * passes its duration to SetDisable and sets the tutorial mask. Loading plays step 1. OK raises
 * the letter container and mesh lines and plays step 2, whose completion starts simulated play on
 * the level's last word. A right word records the end flag, stops the simulation and plays step 3
 * on the ScreenTutorial layer; Continue plays step 4, and Got it closes the dialog and its
 * tutorial state.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoldenLetterHandTutorialDialog : AY_HandTutorDialogView
{
    public List<GameObject> m_PageList;
    public Text prompt2Text;
    public Text prompt3Text;

    public Sprite[] sprites;

    private CoreController core;
    private PlayScreen playScreen;
    private LevelInfo levelInfo;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        // The direct cast throws on any type other than LevelInfo; null passes here and only skips
        // prompt 2.
        levelInfo = (LevelInfo)args;
        UpdatePromptText(levelInfo);

        core = FindObjectOfType<CoreController>();
        playScreen = FindObjectOfType<PlayScreen>();

        PlayAnim(1);
    }

    private void UpdatePromptText(LevelInfo levelInfo)
    {
        int oriGold = 1;
        if (levelInfo != null && prompt2Text != null)
        {
            // Uses the last word of the level, the same one DoTutorialAnim targets.
            prompt2Text.text = string.Format(AY_Localization.GetViewText(viewName, "PromptText2"), levelInfo.words[levelInfo.words.Length - 1]);
        }
        if (prompt3Text != null)
        {
            prompt3Text.text = string.Format(AY_Localization.GetViewText(viewName, "PromptText3"), oriGold);
        }
    }

    private void OnBtnOKClick()
    {
        if (core != null)
        {
            // Sets depth 120 for the letter container and 130 for mesh lines; StopTutorialAnim
            // sets the mesh lines back to 100.
            core.SetMaskShowDepth(core.charContainer, 120, true);

            core.SetMeshLineDepth(130);
        }
        
        PlayAnim(2);
    }

    private void DoTutorialAnim()
    {
        int tagerIndex = levelInfo.words.Length - 1;
        if (core != null)
        {
            core.StartSimulatePlay1(tagerIndex, false);
        }
    }

    private void StopTutorialAnim()
    {
        if (core != null)
        {
            core.StopSimulatePlay();

            core.SetMeshLineDepth(100);
        }
    }

    private void PlayAnim(int step)
    {
        AY_ViewAnim viewAnim = this.GetComponent<AY_ViewAnim>();
        if (viewAnim != null)
        {
            string animname = "step" + step;
            viewAnim.Play(animname);

            AY_ViewManager.main.SetDisable(viewAnim.runningInfo.timeline.duration);

            int index = step;
            // Step 4 reuses mask index 1. Steps 3 and 4 use ScreenTutorial and are popped to that
            // layer, while steps 1 and 2 stay on Overlay.
            if (step == 4)
            {
                index = 1;
            }
            Debug.LogError("step = " + step);
            if (step >= 3)
            {
                TutorialManager.Instance.SetMaskShowDepth(this, index, true, sprites, Layers.ScreenTutorial, false, 2);
                AY_ViewManager.main.PopupToLayer(this.transform, Layers.ScreenTutorial, true, 1, true);
            }
            else
            {
                TutorialManager.Instance.SetMaskShowDepth(this, index, true, sprites, Layers.Overlay, false, 2);
            }
            
            UnityEngine.Events.UnityAction<object> doTutotialAnim = delegate (object param)
            {
                DoTutorialAnim();
            };
            // Only step 2 starts the simulation on completion; the listener is removed 0.02
            // seconds after the timeline's duration, so it is not left attached for later steps.
            if (step == 2)
            {
                viewAnim.onComplete.AddListener(doTutotialAnim);
                WaitForSecondsDo(viewAnim.runningInfo.timeline.duration + 0.02f, delegate ()
                {
                    viewAnim.onComplete.RemoveListener(doTutotialAnim);
                }
                );
            }

        }
    }

    private void OnBtnGotItClick()
    {
        CoinGroupManager.Instance.PopBackManually();

        CloseView(this);

        TutorialManager.Instance.DisableDashLines(this);
        TutorialManager.Instance.CloseDialog(viewName);
    }

    private void OnBtnContinueClick()
    {
        if (playScreen != null)
        {
            playScreen.PopUpGoldLetterParticles(1);
        }
        PlayAnim(4);
    }

    public override void OnClickRightWord()
    {
        // Marks the golden-letter hand tutorial as finished under ShowGoldLetterHandTutorialEnd.
        AY_Data.SetBool("eventrecorder", "ShowGoldLetterHandTutorialEnd", true, true);

        playScreen = FindObjectOfType<PlayScreen>();
        if (core != null)
        {
            core.BackTutorialGos();
        }

        CoinGroupManager.Instance.PopupBtnsManually(false);

        if (playScreen != null)
        {
            playScreen.PopUpGoldLetterParticles(209);
        }

        AY_ViewAnim viewAnim = this.GetComponent<AY_ViewAnim>();
        // The simulation is stopped and step 3 played only when this object has an AY_ViewAnim.
        if (viewAnim != null)
        {
            StopTutorialAnim();
            PlayAnim(3);
        }
    }
}
