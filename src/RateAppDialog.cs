/*
 * Follow-up rating dialog that reports each interaction through TrackeventRateStar2: being shown,
 * the rate button (which closes the dialog and hands off to RateHelper), the close button and
 * Android back.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using SYVORIX.UIFrame;
using RalbeVex.Public;

public class RateAppDialog : AY_DialogView
{
	public override void OnInit()
	{
		base.OnInit();		
         AY_GTA.TrackeventRateStar2(viewName, "enter_screen");
    }
	
	void OnBtnToAppWinClick()
	{
		AY_ViewManager.main.CloseCurrDialogByDef();
		RateHelper.HandleRateBtnClicked("btn_ToAppWin");
		AY_GTA.TrackeventRateStar2(viewName, "btn_rate");																					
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
