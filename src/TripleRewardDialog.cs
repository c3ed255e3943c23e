/*
 * Confirms the triple reward from WinLevelDialog and saves the don't-show-again toggle. OK claims
 * the reward through WinLevelDialog and closes. Close or back closes and asks WinLevelDialog to
 * play its close animation.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;

public class TripleRewardDialog : AY_DialogView
{
    private WinLevelDialog winLevelDialog;
    [SerializeField]
    private AY_Toggle m_toggleNoShow;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // Looked up once per load, so WinLevelDialog must already be in the scene.
        winLevelDialog = FindObjectOfType<WinLevelDialog>();
    }

    protected override void OnBtnCloseDialogClick()
    {
        NormalClose();
        winLevelDialog.OnCloseAnim();
    }

    protected override void OnAndroidBackClick()
    {
        OnBtnCloseDialogClick();
    }

    private void OnBtnOKClick()
    {
        // The flag is written on every OK, so unticking clears an earlier hide choice.
        if (m_toggleNoShow.isOn)
        {
            AY_Data.SetBool("eventrecorder", "HideTripleRewardDialog", true);
        }
        else
        {
            AY_Data.SetBool("eventrecorder", "HideTripleRewardDialog", false);
        }

        if (winLevelDialog !=null)
        {
            winLevelDialog.OnClickTripleReward();
        }
        NormalClose();
    }
}
