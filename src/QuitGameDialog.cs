/*
 * Confirms quitting; its button exits the application.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using SYVORIX.UIFrame;

public class QuitGameDialog : AY_DialogView
{
	void OnBtnQuitClick()
	{
		Application.Quit();
	}
}
