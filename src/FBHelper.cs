/*
 * Drives a Facebook connect flow through AY_Facebook and AY_ViewManager. FBConnector.ConnectFB
 * shows the loading HUD and disables the main view. It fails at once without a network, and
 * otherwise reports the AY_Facebook result only if the HUD was not cancelled.
 * ConnectFBAndDoStackedOperation resets the sync ids and persists them under "taskrecorder",
 * connects, and on success replays the operation that ShowLeaderBoard or ShowInviteDlg queued
 * while disconnected. ConnectCallback, chained by TryAgain, records the sync on success, raises
 * onFBConnect and shows a result dialog. The loading HUD is hidden when that dialog's exit
 * animation ends.
 */
using UnityEngine;
using UnityEngine.Events;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using System;

public class FBHelper
{
    /// <summary>
    /// These are in-memory copies of the persisted values begin_sync_id and sync_success_id.
    /// ConnectCallback copies the begin id into the success id on a successful connect.
    /// </summary>
    public static int beginSyncID = 0;
    public static int syncSuccessID = 0;
    /// <summary>
    /// onFBConnect is raised only by ConnectCallback on success, and onFBDisconnect only by
    /// FBConnector.DisConnectFB.
    /// </summary>
    public static UnityEvent onFBConnect = new UnityEvent();
    public static UnityEvent onFBDisconnect = new UnityEvent();

    public class Operation
    {
        public OperationKind kind;
        public object data;

        public Operation(OperationKind kind, object data = null)
        {
            this.kind = kind;
            this.data = data;
        }
    }

    /// <summary>
    /// Holds a request made while disconnected until ConnectFBAndDoStackedOperation succeeds and
    /// replays it. It is null when nothing is waiting.
    /// </summary>
    public static Operation stackedOperation;

    public class FBConnector
    {
        static private bool ifNetReachable
        {
            get{
                // Any state other than NotReachable counts as reachable, whether through carrier
                // data or a local area network.
                return Application.internetReachability == NetworkReachability.NotReachable ? false : true;
            }
        }

        static public bool CheckConnected()
        {
            return AY_Facebook.IsConnectedAndUpdate();
        }

        static public bool CheckConnectedAndReach()
        {
            return AY_Facebook.IsConnected();
        }

        static public void DisConnectFB()
        {
            AY_Facebook.DisConnect();
            // The persisted success id is cleared before the listeners run, so they already see it
            // as 0.
            AY_Data.SetInt("taskrecorder", "sync_success_id", 0);
            onFBDisconnect.Invoke();
        }

        static public void ConnectFB(Action<bool> callback = null)
        {
            AY_ViewManager.SetLoadingHud(true, 8, false);
            var lhud = AY_ViewManager.loadingInstance as LoadingHud;
            // If the user cancels the loading HUD, this listener removes itself, shows the failure
            // dialog and re-enables the main view. The connect callback below then stays silent
            // because IsCancelled is true.
            lhud.onCanceledDo.AddListener(() => {
                lhud.onCanceledDo.RemoveAllListeners();
                FBHelper.PopupFailedDialog();
                AY_ViewManager.main.SetEnable();
            });
            AY_ViewManager.main.SetDisable();
            // Without a network, the HUD, listener and disabled view set up above are undone, and
            // false is reported at once without calling AY_Facebook.
            if(!ifNetReachable){
                lhud.onCanceledDo.RemoveAllListeners();
                AY_ViewManager.SetLoadingHud(false, 8, false);
                AY_ViewManager.main.SetEnable();
                if (callback != null) callback(false);
                return;
            }
            AY_Facebook.ConnectWithoutFriends((bool success) => {
                var lhud1 = AY_ViewManager.loadingInstance as LoadingHud;
                // The cancel listener is dropped whatever the outcome, so a later cancel no longer
                // shows the failure dialog. When the HUD was already cancelled, callback is never
                // invoked.
                lhud1.onCanceledDo.RemoveAllListeners();
                if (success && lhud1 != null && !lhud1.IsCancelled())
                {
                    if (callback != null) callback(true);
                }
                else if (lhud1 != null && !lhud1.IsCancelled())
                {
                    if (callback != null) callback(false);
                }
            });
        }
    }

    public static void DisConnectFB()
    {
        FBConnector.DisConnectFB();
    }

    public static void ConnectCallback(bool success)
    {
        var lhud = AY_ViewManager.loadingInstance as LoadingHud;
        // Results that arrive after the user cancelled the loading HUD are ignored.
        if (success && lhud != null && !lhud.IsCancelled())
        {
            syncSuccessID = beginSyncID;
            AY_Data.SetInt("taskrecorder", "sync_success_id", syncSuccessID);
            onFBConnect.Invoke();
            AY_ViewManager.main.PopupDialogByDef("FBSuccessDialog");
            // The loading HUD stays up until the success dialog has finished its exit animation.
            AY_ViewManager.main.GetDialog("FBSuccessDialog").onAnimStateChanged.AddListener((int detail) => {
                if (detail == (int)Dialog.AnimState.Exited)
                {
                    AY_ViewManager.SetLoadingHud(false, 8, false);
                }
            });
        }
        else if(lhud != null && !lhud.IsCancelled())
        {
            PopupFailedDialog();
        }
    }

    private static void PopupFailedDialog()
    {
        AY_ViewManager.main.PopupDialogByDef("FBFailedDialog");
        AY_ViewManager.main.GetDialog("FBFailedDialog").onAnimStateChanged.AddListener((int detail) => {
            if (detail == (int)Dialog.AnimState.Exited)
            {
                AY_ViewManager.SetLoadingHud(false, 8, false);
            }
        });
    }

    public static void ConnectFBAndDoStackedOperation(System.Action<bool> callback = null)
    {
        // Both ids are zeroed and begin is then incremented, so every call stores begin_sync_id 1
        // and sync_success_id 0 before connecting.
        beginSyncID = 0;
        syncSuccessID = 0;
        AY_Data.SetInt("taskrecorder", "sync_success_id", 0);
        beginSyncID++;
        AY_Data.SetInt("taskrecorder", "begin_sync_id", beginSyncID);
        FBConnector.ConnectFB((bool success) => {
            var lhud = AY_ViewManager.loadingInstance as LoadingHud;
            if (success && lhud != null && !lhud.IsCancelled())
            {
                GameApp.player.GetRemoteRecoder(callback);
                // What the player asked for before connecting follows the connect, once.
                Operation operation = stackedOperation;
                // The slot is cleared before the replay because ShowLeaderBoard and ShowInviteDlg
                // queue a new operation when not connected, and that new one must survive.
                stackedOperation = null;
                // A LeaderBoard request opens the leaderboard, and a request of any other kind
                // opens the invite dialog.
                if (operation != null && operation.kind == OperationKind.LeaderBoard)
                {
                    ShowLeaderBoard();
                }
                else if (operation != null)
                {
                    ShowInviteDlg();
                }
            }
            else if(lhud != null && !lhud.IsCancelled())
            {
                if (callback != null) callback(false);
            }
        });
    }

    public static void TryAgain()
    {
        // Restarts the full connect and replay flow, with ConnectCallback handed on to
        // GameApp.player.GetRemoteRecoder.
        ConnectFBAndDoStackedOperation(ConnectCallback);
    }

    public static void ShowLeaderBoard()
    {
        // When not connected, the request is remembered and the connect prompt is shown, so a
        // later successful connect opens the leaderboard itself.
        if (FBConnector.CheckConnectedAndReach())
        {
            GameApp.player.GetRemoteRecoder();
            AY_ViewManager.main.GotoScreenForward("LeaderBoardScreen");
        }
        else
        {
            stackedOperation = new Operation(OperationKind.LeaderBoard);
            AY_ViewManager.main.PopupDialogByDef("FBDialog");
        }
    }

    public static void ShowInviteDlg()
    {
        if (FBConnector.CheckConnectedAndReach())
        {
            AY_ViewManager.main.PopupDialogByDef("InviteDialog");
        }
        else
        {
            stackedOperation = new Operation(OperationKind.Invite);
            AY_ViewManager.main.PopupDialogByDef("FBDialog");
        }
    }

    public enum OperationKind
    {
        /// <summary>
        /// Invite is explicitly 0, which makes LeaderBoard 1.
        /// </summary>
        Invite = 0,
        LeaderBoard
    }
}
