/*
 * Confirms restoring purchases: OK closes the dialog, shows a loading HUD and, one frame later,
 * disables the views and calls AY_ItemMgr.Restore, then enables everything again when the callback
 * arrives, whatever the result.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using SYVORIX.UIFrame;
using RalbeVex.Public;

public class RestoreDialog : AY_DialogView
{
    bool m_isClicked = false;
    int selectedLevel = 5;
    public override void OnInit()
    {
        base.OnInit();
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
    }
    

    void OnBtnOKClick()
    {
        viewManager.CloseCurrDialog(AY_EffectType.None);

        AY_ViewManager.SetLoadingHud(true, 8f, false);
        // The loading overlay is locked as well and is unlocked only in the restore callback.
        AY_ViewManager.loadingInstance.SetDisable(8f);

        GameUtils.WaitForFramesDo(1, () =>
        {
            viewManager.SetDisable();
            AY_ItemMgr.Restore((success) =>
            {
                viewManager.SetEnable();
                AY_ViewManager.loadingInstance.SetEnable();
                AY_ViewManager.SetLoadingHud(false, 8f, false);
            });
        });
    }
}
