/*
 * Disconnects Facebook through FBHelper, then closes the current dialog through the main view
 * manager.
 */
using UnityEngine;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class LogoutDialog : AY_DialogView
{
    private void OnBtnLogoutFBClick()
    {
        FBHelper.DisConnectFB();
        AY_ViewManager.main.CloseCurrDialogByDef();
    }
}
