// Stand-in for the Unity engine: AndroidJavaClass/AndroidJavaObject. No Java runs here: a call answers a default and
// never throws, except the few the game's Android code rests on. The player's activity (UnityPlayer.currentActivity)
// holds the intent the app was opened with: GetNotificationSource answers the source of the notification the player
// opened the game from (UNITY_NOTIFICATION_SOURCE at start, e.g. {"source":"back_reward","reward_count":50}), empty
// otherwise, until the notification plugin's ClearIntent.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static string s_NotificationSource = Environment.GetEnvironmentVariable("UNITY_NOTIFICATION_SOURCE") ?? string.Empty;

        readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }

        public void CallStatic(string methodName, params object[] args)
        {
            if (m_ClassName == "com.unity.notification.UnityNotification" && methodName == "ClearIntent")
            {
                s_NotificationSource = string.Empty;
            }
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (m_ClassName == "com.unity3d.player.UnityPlayerActivity" && methodName == "GetNotificationSource")
            {
                return (T)(object)s_NotificationSource;
            }
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            }
            return default(T);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
