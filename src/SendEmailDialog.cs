/*
 * Low-rating follow-up dialog: it tracks being shown, the close button and Android back through
 * TrackeventRateStar2, and its send button closes it with no effect and calls
 * RateHelper.HandleEmailBtnClickedWithRate.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using SYVORIX.UIFrame;
using RalbeVex.Public;

public class SendEmailDialog : AY_DialogView
{
	public override void OnInit()
	{
		base.OnInit();		
         AY_GTA.TrackeventRateStar2(viewName, "enter_screen");
    }
	
	void OnBtnSendEmailWinClick()
	{
        viewManager.CloseCurrDialog(AY_EffectType.None);
        RateHelper.HandleEmailBtnClickedWithRate();
        AY_GTA.TrackeventRateStar2(viewName, "btn_SendEmailWin");
    }
	
	protected override void OnBtnCloseDialogClick()
	{
		base.OnBtnCloseDialogClick();
        AY_GTA.TrackeventRateStar2(viewName, "btn_x");
    }
		
	protected override void OnAndroidBackClick()
	{
		base.OnAndroidBackClick();
         AY_GTA.TrackeventRateStar2(viewName, "btn_back");
	}
}
