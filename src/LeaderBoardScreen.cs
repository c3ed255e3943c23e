using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;
using RalbeVex.Public;

/// <summary>
/// The signed-in player's standing: their id and their level, once FBHelper.ShowLeaderBoard has
/// matched it with their cloud record.
/// </summary>
public class LeaderBoardScreen : AY_ScreenView
{
    /// <summary>
    /// The signed-in player's row.
    /// </summary>
    public Text PlayerText;

    /// <summary>
    /// Filled after the screen's entry, by when the cloud record has come.
    /// </summary>
    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        PlayerText.text = string.Format(AY_Localization.GetViewText(viewName, "Row"), AY_Facebook.GetUserId(), GameApp.player.TopLevel);
    }

    void OnBtnBackClick()
    {
        viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, SCREEN_BACK));
    }

    void OnAndroidBackClick()
    {
        OnBtnBackClick();
    }
}
