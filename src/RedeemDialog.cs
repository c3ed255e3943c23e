/*
 * Redeem-code entry: as the player types, the code is cut down to uppercase letters and digits,
 * and the execute button sends it to AY_Redeem.FetchRedeem while the dialog and a loading HUD
 * block input until the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;
using RalbeVex.Public;

public class RedeemDialog : AY_DialogView
{
	public InputField CodeInputField;

	public override void OnInit()
	{
		base.OnInit();
		AY_ViewUtil.TransformFullParent(rectTransform);
	}

	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		// These listeners are removed in OnUnload, so reloading the dialog does not stack them.
		CodeInputField.onValueChanged.AddListener(OnInputChanged);
		CodeInputField.onEndEdit.AddListener(OnInputEndEdit);
	}
	
    public override void OnUnload()
    {
    	base.OnUnload();
		CodeInputField.onValueChanged.RemoveListener(OnInputChanged);
		CodeInputField.onEndEdit.RemoveListener(OnInputEndEdit);
    }
	
	void OnInputEndEdit(string s)
	{
		if ( CodeInputField.placeholder != null && string.IsNullOrEmpty(s) )
		{
			CodeInputField.placeholder.enabled = true;
		}
	}

	void OnInputChanged(string input)
	{
		if ( string.IsNullOrEmpty(input) )
			return;

		string tmp = input.ToUpper();
		string output = string.Empty;
		for ( int i = 0; i < tmp.Length; ++i )
		{
			if ( ( tmp[i] >= 'A' && tmp[i] <= 'Z' ) || ( tmp[i] >= '0' && tmp[i] <= '9' ) )
			{
				output += tmp[i];
			}
		}

		// Setting text fires onValueChanged again, and with clean input output equals input, so
		// that second call returns here; for example, "ab-1" becomes "AB1" and the repeat call
		// stops.
		if ( output == input )
			return;

		CodeInputField.text = output;
	}

	void OnBtnExcuteRedeemClick()
	{
		string code = CodeInputField.text;

		if ( code == string.Empty )
			return;

		SetDisable();
		AY_ViewManager.SetLoadingHud(true, 0f, false);
		AY_Redeem.FetchRedeem(code, (ret) =>
		{
			SetEnable();
			AY_ViewManager.main.SetEnable();
			AY_ViewManager.SetLoadingHud(false, 8f, false);
		});
	}

	protected override void OnBtnCloseDialogClick()
	{
		base.OnBtnCloseDialogClick();
		AY_GTA.TrackeventSet("btn_CloseDialog");
	}
}
