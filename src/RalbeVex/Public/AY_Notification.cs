/*
 * Schedules and cancels local notifications by calling static methods of the Java class
 * com.unity.notification.UnityNotification. It keeps a per-id registry of every request so
 * requests can be rescheduled when notifications are turned back on. The on/off flag is saved
 * under sys/notification_enable, and while it is off, requests are only recorded. Init should run
 * first: it loads the flag, clears shown notifications, reads which notification opened the app,
 * hands that source to the game, and registers the same handling for each resume.
 */
namespace RalbeVex.Public
{
    using RalbeVex.Private;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;

    public class AY_Notification
    {
        public const string logTag = "notify";
        private const string NOTIFICATION_SOURCE = "notification_source";
        /// <summary>
        /// Starts at 1 and is replaced by the stored value in Init; any value above 0 means
        /// enabled.
        /// </summary>
        private static int notificationEnable = 1;
        /// <summary>
        /// Keyed by notification id, so adding an id again replaces its entry.
        /// </summary>
        private static Dictionary<int, AY_NotificationData> notificationDatas = new Dictionary<int, AY_NotificationData>();
        /// <summary>
        /// Filled by CleanAllNotification with the source that the Java side reports for the
        /// notification that opened the app.
        /// </summary>
        private static string openSource = string.Empty;
        private static string unityNotificationClassName = "com.unity.notification.UnityNotification";
        /// <summary>
        /// Created lazily outside the editor and reused for all later calls.
        /// </summary>
        private static AndroidJavaClass unityNotificationClass = null;
        private const string KEY_NOTIFICATION_ENABLE = "notification_enable";
        private static Action<bool> aaa;
        /// <summary>
        /// IsBusying is true while any tag maps to true.
        /// </summary>
        private static Dictionary<string, bool> notifyBusyingTags = new Dictionary<string, bool>();

        public static void AddNotification(string androidTitle, string androidMessage, string androidTicker, string iosMessage, int id, int afterDays, int hour, int minute, NotifyRepeatMode notifyRepeatMode, string notificationSource = "")
        {
            AY_NotificationData data = new AY_NotificationData(androidTitle, androidMessage, androidTicker, iosMessage, id, afterDays, hour, minute, notifyRepeatMode, notificationSource);
            // Recorded even when notifications are disabled, so SetEnableInternal can schedule the
            // request once they are enabled.
            notificationDatas[id] = data;
            if (notificationEnable > 0)
            {
                SetNotification(id, afterDays, hour, minute, notifyRepeatMode, androidTitle, androidMessage, androidTicker, notificationSource);
            }
        }

        /// <summary>
        /// Android receives the relative path under RalbeVex/UnityNotification, while iOS gets the
        /// same path under streamingAssetsPath.
        /// </summary>
        public static void AddNotificationWithImageName(string androidTitle, string androidMessage, string androidTicker, NotifyParams notifyParams, string iosTitle, string iosSubTitle, string iosMessage, string imageName, int id, int afterDays, int hour, int minute, NotifyRepeatMode notifyRepeatMode, string notificationSource = "")
        {
            string str = $"RalbeVex/UnityNotification/{imageName}";
            string iosImagePath = Path.Combine(Application.streamingAssetsPath, str);
            AddNotificationWithImage(androidTitle, androidMessage, androidTicker, str, notifyParams, iosTitle, iosSubTitle, iosMessage, iosImagePath, id, afterDays, hour, minute, notifyRepeatMode, notificationSource);
        }

        private static void AddNotificationWithImage(string androidTitle, string androidMessage, string androidTicker, string androidImagePath, NotifyParams notifyParams, string iosTitle, string iosSubTitle, string iosMessage, string iosImagePath, int id, int afterDays, int hour, int minute, NotifyRepeatMode notifyRepeatMode, string notificationSource = "")
        {
            // Because this entry stores an image path, SetEnableInternal reschedules it through
            // the image route.
            AY_NotificationData data = new AY_NotificationData(androidTitle, androidMessage, androidTicker, androidImagePath, notifyParams, iosTitle, iosSubTitle, iosMessage, iosImagePath, id, afterDays, hour, minute, notifyRepeatMode, notificationSource);
            notificationDatas[id] = data;
            if (notificationEnable > 0)
            {
                SetNotificationWithImage(data);
            }
        }

        public static void AddNotificationWithTexture(string androidTitle, string androidMessage, string androidTicker, NotifyParams notifyParams, string iosTitle, string iosSubTitle, string iosMessage, Texture2D texture, int id, int afterDays, int hour, int minute, NotifyRepeatMode notifyRepeatMode, string notificationSource = "")
        {
            // Both platforms get the same absolute path to the saved PNG.
            string str = SaveImage(texture, id);
            AddNotificationWithImage(androidTitle, androidMessage, androidTicker, str, notifyParams, iosTitle, iosSubTitle, iosMessage, str, id, afterDays, hour, minute, notifyRepeatMode, notificationSource);
        }

        private static bool AreNotificationsEnabled()
        {
            bool flag = true;
            // In the editor the class stays null and the method answers true.
            if (((unityNotificationClass == null) && (Application.platform != RuntimePlatform.OSXEditor)) && (Application.platform != RuntimePlatform.WindowsEditor))
            {
                unityNotificationClass = new AndroidJavaClass(unityNotificationClassName);
            }
            if (unityNotificationClass != null)
            {
                flag = unityNotificationClass.CallStatic<bool>("AreNotificationsEnabled", new object[0]);
            }
            return flag;
        }

        private static void CancelAlarm(int id)
        {
            AY_DebugForAY.LogFormat("notify", "CancelAlarm: id:{0}", new object[] { id });
            NotificationClassCallStatic("CancelNotification", new object[] { id });
        }

        private static void CleanAllNotification()
        {
            AY_DebugForAY.LogFormat("notify", "CleanAllNotification", new object[0]);
            // The open source is read before ClearIntent runs.
            openSource = AY_Android.GetCurrentActivity().CallStatic<string>("GetNotificationSource", new object[0]);
            NotificationClassCallStatic("CleanAllNotifications", new object[0]);
            NotificationClassCallStatic("ClearIntent", new object[0]);
        }

        public static int GetEnable()
        {
            return notificationEnable;
        }

        public static string GetOpenSource()
        {
            return openSource;
        }

        public static void Init()
        {
            // Without a stored value, the game's default setting decides the initial state.
            notificationEnable = AY_Data.GetInt("sys", "notification_enable", AY_BaseGameApp.GetNotificationEnabled() ? 1 : 0);
            Action<bool> onSystemCallbacks = null;
            // On resume, repeats the launch handling and passes true to the game, where the launch
            // passes false.
            onSystemCallbacks = isPause => {
                if (!isPause)
                {
                    CleanAllNotification();
                    if (AY_BaseGameApp.GetInstance() != null)
                    {
                        AY_BaseGameApp.GetInstance().DealWithNotificationSource(GetOpenSource(), true);
                    }
                }
            };
            // Launch handling runs once immediately.
            CleanAllNotification();
            if (AY_BaseGameApp.GetInstance() != null)
            {
                AY_BaseGameApp.GetInstance().DealWithNotificationSource(GetOpenSource(), false);
            }
            if (onSystemCallbacks != null)
            {
                AY_Helper.AddOnSystem("notify", onSystemCallbacks, 3);
            }
        }

        public static bool IsBusying()
        {
            return notifyBusyingTags.ContainsValue(true);
        }

        public static int IsLocalRegistered()
        {
            return (AreNotificationsEnabled() ? 1 : 0);
        }

        public static int IsRegisterLocalRequestShown()
        {
            // Always returns 1, so SetEnable's permission check depends only on IsLocalRegistered.
            return 1;
        }

        public static void MarkRegisterLocalRequstShown()
        {
        }

        private static void NotificationClassCallStatic(string methodName, params object[] args)
        {
            // Creates the Java class on first use; in the editor it only logs, and the call is
            // dropped.
            if (unityNotificationClass == null)
            {
                if ((Application.platform != RuntimePlatform.OSXEditor) && (Application.platform != RuntimePlatform.WindowsEditor))
                {
                    unityNotificationClass = new AndroidJavaClass(unityNotificationClassName);
                }
                else
                {
                    AY_DebugForAY.Log("notify", "SetNotification would not show a notification in editor");
                }
            }
            if (unityNotificationClass != null)
            {
                unityNotificationClass.CallStatic(methodName, args);
            }
        }

        public static void OpenNotificationSettings()
        {
            _OpenNotificationSettings();
        }

        public static void OpenOverlayPermission()
        {
            _OpenOverlayPermission();
        }

        private static void _OpenNotificationSettings()
        {
            NotificationClassCallStatic("OpenNotificationSettings", new object[0]);
        }

        private static void _OpenOverlayPermission()
        {
            if ((Application.platform != RuntimePlatform.OSXEditor) && (Application.platform != RuntimePlatform.WindowsEditor))
            {
                NotificationClassCallStatic("OpenOverlayPermission", new object[0]);
            }
        }

        private static void _OpenSettings()
        {
            NotificationClassCallStatic("OpenSettings", new object[0]);
        }

        public static void RegisterLocal(Action<int> callback = null)
        {
            // Does nothing without a callback; with one, it turns notifications on and reports 1
            // without asking the system.
            if (callback != null)
            {
                SetEnableInternal(1);
                callback(1);
            }
        }

        public static void RemoveAllNotifications()
        {
            // Cancels every registered alarm, then forgets all entries.
            foreach (int num in notificationDatas.Keys)
            {
                CancelAlarm(num);
            }
            notificationDatas.Clear();
        }

        public static void RemoveNotification(int id)
        {
            if (notificationDatas.ContainsKey(id))
            {
                notificationDatas.Remove(id);
            }
            // The alarm is cancelled even when the id was never registered here.
            CancelAlarm(id);
        }

        private static string SaveImage(Texture2D texture, int notificationId)
        {
            // One file per id, so a later texture for the same id overwrites the earlier image.
            string path = Path.Combine(AY_File.GetInternalStoragePath(), $"notification/notification_image_{notificationId}.png");
            string directoryName = Path.GetDirectoryName(path);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
            byte[] bytes = texture.EncodeToPNG();
            File.WriteAllBytes(path, bytes);
            return path;
        }

        private static void SetBusyingTag(string tag, bool isBusying)
        {
            // Null or empty tags are ignored.
            if (!string.IsNullOrEmpty(tag))
            {
                notifyBusyingTags[tag] = isBusying;
            }
        }

        public static void SetEnable(int isEnable, Action<int> callback = null)
        {
            if (isEnable > 0)
            {
                // If notifications are being turned on while the system reports them blocked, a
                // dialog is shown. OK opens the system settings, enables, reports and tracks;
                // Cancel reports the unchanged flag and enables nothing.
                if ((IsRegisterLocalRequestShown() > 0) && (IsLocalRegistered() <= 0))
                {
                    AY_Utils.OpenAlertDialogNoBlod(AY_LocalizationForAY.localizationInfo.NotifyOpenSettingsTitle, AY_LocalizationForAY.localizationInfo.NotifyOpenSettingsMsg, AY_LocalizationForAY.localizationInfo.NotifyOpenSettingsOK, AY_LocalizationForAY.localizationInfo.NotifyOpenSettingsCancel, delegate {
                        OpenNotificationSettings();
                        SetEnableInternal(isEnable);
                        if (callback != null)
                        {
                            callback(notificationEnable);
                        }
                        AY_GTA.TrackeventSetNotificationsOn();
                    }, delegate {
                        if (callback != null)
                        {
                            callback(notificationEnable);
                        }
                    });
                    return;
                }
                SetEnableInternal(isEnable);
                if (callback != null)
                {
                    callback(notificationEnable);
                }
                AY_GTA.TrackeventSetNotificationsOn();
                return;
            }
            // Turning off reports the requested value itself, not the stored flag.
            SetEnableInternal(isEnable);
            if (callback != null)
            {
                callback(isEnable);
            }
            AY_GTA.TrackeventSetNotificationsOff();
        }

        public static void SetEnableInternal(int isEnable)
        {
            // Passes only when the state flips between off and on: 1 to 0 and 0 to 1 pass, while 1
            // to 2 or 0 to -1 change nothing and are not stored.
            if (((notificationEnable <= 0) || (isEnable <= 0)) && ((notificationEnable > 0) || (isEnable > 0)))
            {
                notificationEnable = isEnable;
                AY_Data.SetInt("sys", "notification_enable", notificationEnable, true);
                // On enable, every recorded request is scheduled again, through the image route
                // when it has an image path.
                if (notificationEnable > 0)
                {
                    foreach (int num in notificationDatas.Keys)
                    {
                        AY_NotificationData data = notificationDatas[num];
                        if (string.IsNullOrEmpty(data.andoridImagePath))
                        {
                            SetNotification(num, data.afterDays, data.hour, data.minute, data.notifyRepeatMode, data.androidTitle, data.androidMessage, data.androidTicker, data.notificationSource);
                        }
                        else
                        {
                            SetNotificationWithImage(data);
                        }
                    }
                }
                else
                {
                    // On disable, only the alarms are cancelled; the registry stays, so a later
                    // enable can restore them.
                    foreach (int num2 in notificationDatas.Keys)
                    {
                        CancelAlarm(num2);
                    }
                }
            }
        }

        private static void SetNotification(int id, int afterDays, int hour, int minute, NotifyRepeatMode notifyRepeatMode, string title, string message, string ticker, string notificationSource)
        {
            int repeateTime = 0;
            // Repeat interval: 0x15180 is 86400 (24 × 3600) for Daily, 0x278d00 is 2592000 (30 ×
            // 86400) for Monthly, and any other mode passes 0.
            if (notifyRepeatMode == NotifyRepeatMode.Daily)
            {
                repeateTime = 0x15180;
            }
            else if (notifyRepeatMode == NotifyRepeatMode.Monthly)
            {
                repeateTime = 0x278d00;
            }
            AY_DebugForAY.LogFormat("notify", "SetNotificationAndorid: id:{0} afterDays:{1} hour:{2} minute:{3} repeateTime:{4}", new object[] { id, afterDays, hour, minute, repeateTime });
            // CallStatic passes arguments by position, so this order must match the Java method's
            // parameters.
            NotificationClassCallStatic("SetNotification", new object[] { id, afterDays, hour, minute, repeateTime, title, message, ticker, notificationSource });
        }

        private static void SetNotificationWithImage(AY_NotificationData notificationData)
        {
            int repeateTime = 0;
            if (notificationData.notifyRepeatMode == NotifyRepeatMode.Daily)
            {
                repeateTime = 0x15180;
            }
            else if (notificationData.notifyRepeatMode == NotifyRepeatMode.Monthly)
            {
                repeateTime = 0x278d00;
            }
            AY_DebugForAY.LogFormat("notify", "SetNotificationWithImageAndorid: id:{0} afterDays:{1} hour:{2} minute:{3} repeateTime:{4}", new object[] { notificationData.notificationId, notificationData.afterDays, notificationData.hour, notificationData.minute, repeateTime });
            // The text color goes as #RRGGBB. The stroke color is rearranged alpha first to
            // #AARRGGBB; for example, RGBA FF000080 becomes #80FF0000.
            NotificationClassCallStatic("SetNotificationWithImage", new object[] { notificationData.notificationId, notificationData.afterDays, notificationData.hour, notificationData.minute, repeateTime, notificationData.androidTitle, notificationData.androidMessage, notificationData.androidTicker, notificationData.andoridImagePath, "#" + ColorUtility.ToHtmlStringRGB(notificationData.notifyParams.notifyTextColor), "#" + ColorUtility.ToHtmlStringRGBA(notificationData.notifyParams.notifyTextStrokeColor).Substring(6) + ColorUtility.ToHtmlStringRGB(notificationData.notifyParams.notifyTextStrokeColor), notificationData.notifyParams.notifyTextWidthOffset, notificationData.notifyParams.notifyTextFontName, notificationData.notificationSource });
        }
    }
}
