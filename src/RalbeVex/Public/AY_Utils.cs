using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using SimpleJSON;
using RalbeVex.Private;
using SYVORIX.UIFrame;

namespace RalbeVex.Public
{
    public static class AY_Utils
    {
        private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        //------------------------------------------------------------------ time

        /// <summary>
        /// Seconds since the device booted, a clock the user cannot set. Android reports its
        /// elapsed realtime; elsewhere the system's monotonic timer is used.
        /// </summary>
        public static int GetElapsedRealtime()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return AY_Android.GetElapsedRealtime();
            }
            return (int)(System.Diagnostics.Stopwatch.GetTimestamp() / System.Diagnostics.Stopwatch.Frequency);
        }

        /// <summary>
        /// Unix time now, in seconds.
        /// </summary>
        public static int GetUtcDtSec()
        {
            return GetUtcDtSec(DateTime.UtcNow);
        }

        /// <summary>
        /// Unix time of dt in seconds. A local or unspecified time is converted to UTC first, so
        /// GetReadableTime gives the same local time back.
        /// </summary>
        public static int GetUtcDtSec(DateTime dt)
        {
            return (int)(dt.ToUniversalTime() - epoch).TotalSeconds;
        }

        /// <summary>
        /// Unix time of today's local midnight.
        /// </summary>
        public static int GetTodayFirstUtcSec()
        {
            return GetUtcDtSec(DateTime.Now.Date);
        }

        /// <summary>
        /// The local time of a Unix time in seconds.
        /// </summary>
        public static DateTime GetReadableTime(int utcSec)
        {
            return epoch.AddSeconds(utcSec).ToLocalTime();
        }

        /// <summary>
        /// Seconds played since the app started or last came back to the foreground.
        /// </summary>
        public static int GetPlaySeconds()
        {
            return (int)AY_Helper.GetPlaySeconds();
        }

        //------------------------------------------------------------------ device

        /// <summary>
        /// Android's id of the device; the engine's unique device id elsewhere.
        /// </summary>
        public static string GetDeviceId()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return AY_Android.GetDeviceId();
            }
            return SystemInfo.deviceUniqueIdentifier;
        }

        /// <summary>
        /// The upper-case MD5 of the Android id (the id ad networks use); empty on other platforms.
        /// </summary>
        public static string GetDeviceId2()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return AY_Android.GetAdmobDeviceId();
            }
            return string.Empty;
        }

        /// <summary>
        /// The advertising id on Android; the device id elsewhere.
        /// </summary>
        public static string GetDeviceUuid()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return AY_Android.GetDeviceUuid();
            }
            return GetDeviceId();
        }

        /// <summary>
        /// 1 for a phone, 2 for a tablet (a screen diagonal of 7 inches or more). A screen that
        /// reports no dpi counts as a phone.
        /// </summary>
        public static int GetDeviceType()
        {
            float dpi = Screen.dpi;
            if (dpi <= 0f)
            {
                return 1;
            }
            float inches = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / dpi;
            return inches >= 7f ? 2 : 1;
        }

        /// <summary>
        /// 1 for iOS, 2 for Android and every other target.
        /// </summary>
        public static int GetTargetType()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return 1;
            }
            return 2;
        }

        public static bool isEditor()
        {
            return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor;
        }

        /// <summary>
        /// The device's two-letter region code.
        /// </summary>
        public static string GetCountryCode()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return AY_Android.GetCountryCode();
            }
            return RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }

        //------------------------------------------------------------------ json and strings

        /// <summary>
        /// The JSON object in str; an empty object when str is null, empty or not JSON.
        /// </summary>
        public static JSONNode GetJsonMap(string str)
        {
            JSONNode node = null;
            if (!string.IsNullOrEmpty(str))
            {
                try
                {
                    node = JSONNode.Parse(str);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("GetJsonMap parse error: " + e.Message);
                }
            }
            if (node == null)
            {
                node = JSONNode.Parse("{}");
            }
            return node;
        }

        /// <summary>
        /// MD5 of the UTF-8 bytes as 32 lower-case hex digits.
        /// </summary>
        public static string Md5Sum(string str)
        {
            return AY_File.MD5Encrypt(str);
        }

        /// <summary>
        /// True when value matches any entry of filter. Entries are separated by ',' or '|'; an
        /// entry is either a value or a whole-number range "from-to", ends included. So "1,5,10-20"
        /// matches "5" and "12" but not "7". An empty filter matches nothing.
        /// </summary>
        public static bool MatchOrFilter(string value, string filter)
        {
            if (string.IsNullOrEmpty(filter))
            {
                return false;
            }
            string[] entries = filter.Split(new char[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string rawEntry in entries)
            {
                string entry = rawEntry.Trim();
                if (entry == value)
                {
                    return true;
                }
                string[] range = entry.Split('-');
                int from, to, number;
                if (range.Length == 2 && int.TryParse(range[0], out from) && int.TryParse(range[1], out to)
                    && int.TryParse(value, out number) && from <= number && number <= to)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// "k1=v1&amp;k2=v2" with keys and values URL-escaped, in the dictionary's order.
        /// </summary>
        public static string ArrayToUrlValuePair(Dictionary<string, string> pairs)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in pairs)
            {
                if (sb.Length > 0)
                {
                    sb.Append('&');
                }
                sb.Append(Uri.EscapeDataString(pair.Key));
                sb.Append('=');
                sb.Append(Uri.EscapeDataString(pair.Value == null ? string.Empty : pair.Value));
            }
            return sb.ToString();
        }

        //------------------------------------------------------------------ ui and links

        /// <summary>
        /// AY_AdsUtils.OpenAdUrl for an ad config held in a dictionary.
        /// </summary>
        public static void OpenAdUrl(Dictionary<string, string> adData)
        {
            JSONClass node = new JSONClass();
            foreach (KeyValuePair<string, string> pair in adData)
            {
                node[pair.Key] = pair.Value;
            }
            AY_AdsUtils.OpenAdUrl(node);
        }

        /// <summary>
        /// One-button alert. The action runs however the alert is closed.
        /// </summary>
        public static void OpenAlertDialog(string title, string message, string buttonLabel, Action action)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AY_Android.OpenAlertDialog(title, message, buttonLabel, action);
                return;
            }
            OpenAlertDialogView(true, title, message, buttonLabel, null, action, action);
        }

        /// <summary>
        /// Two-button alert: actionOK for the first button, actionCancel for the second or a back
        /// press.
        /// </summary>
        public static void OpenAlertDialog(string title, string message, string okLabel, string cancelLabel, Action actionOK, Action actionCancel)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AY_Android.OpenAlertDialog(title, message, okLabel, cancelLabel, actionOK, actionCancel);
                return;
            }
            OpenAlertDialogView(true, title, message, okLabel, cancelLabel, actionOK, actionCancel);
        }

        /// <summary>
        /// Two-button alert without the modal overlay behind it.
        /// </summary>
        public static void OpenAlertDialogNoBlod(string title, string message, string okLabel, string cancelLabel, Action actionOK, Action actionCancel)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AY_Android.OpenAlertDialog(title, message, okLabel, cancelLabel, actionOK, actionCancel);
                return;
            }
            OpenAlertDialogView(false, title, message, okLabel, cancelLabel, actionOK, actionCancel);
        }

        public static void CopyToClipboard(string message)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AY_Android.CopyToClipboard(message);
                return;
            }
            GUIUtility.systemCopyBuffer = message;
        }

        /// <summary>
        /// The root canvas the views live on, or null before the view manager exists.
        /// </summary>
        public static GameObject GetCanvasRoot()
        {
            AY_ViewManager viewManager = AY_ViewManager.main;
            if (viewManager == null || viewManager.MainCanvas == null)
            {
                return null;
            }
            return viewManager.MainCanvas.gameObject;
        }

        /// <summary>
        /// Where there is no native dialog, the alert is a dialog view opened by the view manager.
        /// </summary>
        private static void OpenAlertDialogView(bool modal, string title, string message, string okLabel, string cancelLabel, Action actionOK, Action actionCancel)
        {
            Hashtable args = new Hashtable();
            args["title"] = title;
            args["message"] = message;
            args["okLabel"] = okLabel;
            args["cancelLabel"] = cancelLabel;
            args["actionOK"] = actionOK;
            args["actionCancel"] = actionCancel;
            if (modal)
            {
                AY_ViewManager.main.PopupDialogByDef(AY_AlertDialog.VIEW_NAME, args);
            }
            else
            {
                AY_ViewManager.main.PopupDialogNonModalByDef(AY_AlertDialog.VIEW_NAME, args);
            }
        }
    }
}
