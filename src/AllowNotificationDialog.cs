/*
 * Asks the player whether to allow notifications. The No button records a close detail of 0, Yes
 * records 1, and the choice goes to AY_Notification.SetEnable as 0 or 1.
 */
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class AllowNotificationDialog: AY_DialogView
{
    static System.Action<int> qq;
    
    public AllowNotificationDialog()
    {

    }

    public override void OnInit () {
        base.OnInit ();

        // Stretches the dialog to fill its parent once, at init.
        AY_ViewUtil.TransformFullParent (this.rectTransform);
    }


    public override void OnLoad (object args) {
        base.OnLoad (args);
    }

    private void OnBtnNoClick () {
        this.closeDetail = 0;
        SetNotificationEnable(false);
    }

    private void OnBtnYesClick () {
        this.closeDetail = 1;
        SetNotificationEnable(true);
    }

    private void SetNotificationEnable (bool isEnable) {
        RalbeVex.Public.AY_Notification.SetEnable(isEnable == true ? 1 : 0, (ret) =>
        {
           
        });
    }
}
