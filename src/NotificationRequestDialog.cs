/*
 * Asks the player to allow notifications: opening it records NotificationRequestPop, and the enter
 * button locks the dialog, waits 0.6 s, registers local notifications, then closes from the
 * callback.
 */
using SYVORIX.UIFrame;
using RalbeVex.Public;

public class NotificationRequestDialog : AY_DialogView
{
    private void OnBtnEnterClick()
    {
        interactable = false;

        GameUtils.WaitForSecondsDo(0.6f, () =>
        {
            System.Action<int> regCb = (detail) =>
            {
                AY_ViewManager.main.SetDisable();
                NormalClose();
            };
            AY_Notification.RegisterLocal(regCb);
        });
    }

    public override void OnInit()
    {
        RalbeVex.Public.AY_Data.SetBool("eventrecorder", "NotificationRequestPop", true, true);
    }
}
