/*
 * Announces a new feature, pays 200 coins and then routes the player. OnLoad moves the dialog onto
 * the Effect layer. The Go button adds the coins and, once the coin animation finishes, closes the
 * dialog and opens either the create-puzzle screen or the daily puzzle, as m_GoItem (set in the
 * inspector) selects.
 */
using UnityEngine;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using DevelopEngine;

public class NewVersionDialog : AY_DialogView
{
    public enum GoItem
    {
        None,
        CreatePuzzle,
        DailyPuzzle,
    }

    [SerializeField]
    private GoItem m_GoItem = GoItem.None;

    public GameObject coinSrcGo;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        viewManager.PopupToLayer(transform, Layers.Effect, true, 5);
        Debug.LogError("onload .. ");
    }

    /// <summary>
    /// Logs the entry and saves the daily top level, then opens PlayScreen in Daily mode only when
    /// the daily level is effective; otherwise it opens DailyFailedDialog.
    /// </summary>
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
        UnityEngine.Events.UnityAction callback = () =>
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
        };
        IncreaseCoin(callback);
    }

    /// <summary>
    /// Left empty, so the back button does nothing.
    /// </summary>
    protected override void OnAndroidBackClick()
    {

    }

    private void IncreaseCoin(UnityEngine.Events.UnityAction callback)
    {
        int coinCount = 200;
        GoodsManager.IncreaseCoin(coinCount, 11, null, 0.017f, true);

        CoinGroupManager.Instance.CoinIncrease(coinSrcGo.transform, coinCount, true, callback);
    }
}
