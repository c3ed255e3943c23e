/*
 * Follows the same routing as the coin-paying new-version dialog but gives no reward. OnLoad
 * raises it onto the Effect layer, and the Go button closes it at once, then opens the
 * create-puzzle screen or the daily puzzle chosen by m_GoItem, or nothing for None.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using DevelopEngine;

public class NewVersionRocketDialog : AY_DialogView
{
    public enum GoItem
    {
        None,
        CreatePuzzle,
        DailyPuzzle,
    }

    [SerializeField]
    private GoItem m_GoItem = GoItem.None;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        viewManager.PopupToLayer(transform, Layers.Effect, true, 5);
    }

    private void GoDailyPuzzle()
    {
        AY_GTA.TrackeventDailyLevelEnter(GameApp.player.GetDailyLevelState(), "HomeScreen");
        GameApp.player.SaveDailyTopReachedLevel();

        if (GameApp.levelMgr.IsEffectiveDailyLevel)
        {
            GameApp.Mode = GameMode.Daily;
            AY_ViewManager.main.GotoScreenForward("PlayScreen");
        }
        else
        {
            AY_ViewManager.main.PopupDialogByDef("DailyFailedDialog");
        }
    }

    private void OnBtnGoClick()
    {
        NormalClose();

        if (m_GoItem == GoItem.CreatePuzzle)
        {
            viewManager.GotoScreenForward("CreatePuzzleScreen");
        }
        else if (m_GoItem == GoItem.DailyPuzzle)
        {
            GoDailyPuzzle();
        }
    }

    /// <summary>
    /// Left empty, so the back button does nothing.
    /// </summary>
    protected override void OnAndroidBackClick()
    {

    }

}
