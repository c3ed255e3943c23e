/*
 * Same triple-reward confirmation without a toggle. OK claims the reward through WinLevelDialog,
 * and close or back runs its close animation.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;
using DevelopEngine;
using UnityEngine;

public class TripleRewardNextDialog : AY_DialogView
{
    private WinLevelDialog winLevelDialog;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // WinLevelDialog is found at load and reused by both buttons.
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
    void OnBtnOKClick()
    {
        if (winLevelDialog != null)
        {
            winLevelDialog.OnClickTripleReward();
        }
        NormalClose();
    }
}
