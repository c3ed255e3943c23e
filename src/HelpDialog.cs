/*
 * Defines a help dialog that fills its parent rect on init, plus three button handlers. The
 * support handler opens a web support view at once. The other two wait 0.1 seconds, then log a
 * tutorial-view event and pop up another dialog by its definition name.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SYVORIX.UIFrame;

public class HelpDialog : AY_DialogView
{
    public HelpDialog() : base() { }

    public override void OnInit()
    {
        AY_ViewUtil.TransformFullParent(this.rectTransform);
        base.OnInit();
    }

    private static void OnBtnSendEmailConfigClick()
    {
        RalbeVex.Public.AY_WebView.ShowSupport();
    }

    private static void OnBtnStackClick()
    {
        // Returns at once; after 0.1 seconds BtnStackAnim logs the "iamstuck" event and opens
        // "StackDialog".
        GameUtils.WaitForSecondsDo(0.1f, () => BtnStackAnim());
    }
    private static void BtnStackAnim()
    {
        RalbeVex.Public.AY_GTA.TrackeventTutorialView("iamstuck", "btn_stuckHelp");
        AY_ViewManager.main.PopupDialogByDef("StackDialog");
    }

    private static void OnBtn_HTPHelpClick()
    {
        // Same deferred pattern as the stuck button, ending in "HowToPlayDialog".
        GameUtils.WaitForSecondsDo(0.1f, () => BtnHTPHelpAnim());
    }

    private static void BtnHTPHelpAnim()
    {
        RalbeVex.Public.AY_GTA.TrackeventTutorialView("howtoplay", "btn_HTPHelp");
        AY_ViewManager.main.PopupDialogByDef("HowToPlayDialog");
    }

}
