/*
 * When the class is first used, its static constructor creates one GameObject named by
 * unityReceiver that carries this component, so messages can address it by that name. A listener
 * set through SetListener is called once with the settings string parsed as an integer, then
 * cleared.
 */
using System;
using RalbeVex.Public;
using UnityEngine;
using UnityEngine.UI;

namespace RalbeVex.Private{
    public class AY_NotificationHelper : MonoBehaviour {
    // local notify
        static AY_NotificationHelper instance;
        public static string unityReceiver = "AY_NotificationHelper";
        static Action<int> notificationListener;
        static AY_NotificationHelper(){
            if(instance == null){
                instance = new GameObject(unityReceiver,typeof(AY_NotificationHelper)).GetComponent<AY_NotificationHelper>();
            }
        }
        public static void SetListener(Action<int> listener){
            notificationListener = listener;
        }

        void OnRegisterUserNotificationSettings(string notificationSetting){
            AY_DebugForAY.Log("notify","AY_NotificationHelper OnRegisterUserNotificationSettings: settings: " + notificationSetting);
            if(notificationListener != null){
                int settings = 0;
                // A string that is not an integer leaves settings at 0, so the listener is still
                // called, with 0.
                int.TryParse(notificationSetting,out settings);
                notificationListener(settings);
                notificationListener = null;
            }
        }
    }
}
