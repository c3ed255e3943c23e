using System;
using UnityEngine;
using RalbeVex.Private;

namespace RalbeVex.Public
{
    /// <summary>
    /// The SDK's start and app-level helpers.
    /// </summary>
    public static class AY_RalbeVex
    {
        private const string logTag = "ralbevex";
        private const string KEY_LAST_VERSION = "ay_last_ver";
        private const string KEY_VERSION_BEFORE_UPDATE = "ay_ver_before_update";
        private const string KEY_DEBUG = "ay_debug";

        private static bool inited = false;
        private static bool justUpdated = false;

        /// <summary>
        /// Starts the SDK once: registers the app's config categories, notes a version update,
        /// then starts the item store (which starts tracking and its uploader), the ads, the mail
        /// (which brings in the month-card rewards) and the notifications, and hands the game the
        /// notification the app was opened from.
        /// </summary>
        public static void Init()
        {
            if (inited)
            {
                return;
            }
            inited = true;

            AY_Data.AddResourceCategory("appcfg", "Data/appcfg");
            AY_Data.AddResourceCategory("appparams", "Data/appparams");

            CheckVersionUpdate();

            // Tracking starts inside, and the ads read its level, so this comes first.
            AY_ItemMgr.Init();
            AY_AdsUtils.Init();
            AY_Mail.Init();

            // Reads the player's saved choice and hands the game the notification the app was opened
            // from (empty when it was opened normally).
            AY_Notification.Init();
        }

        /// <summary>
        /// True in the first run after the app's version changed.
        /// </summary>
        public static bool IsJustUpdated()
        {
            return justUpdated;
        }

        /// <summary>
        /// The version the app was updated from, kept until the next update. Without an update
        /// since install it is the current version.
        /// </summary>
        public static int GetVersionBeforeUpdate()
        {
            return AY_Data.GetInt("sys", KEY_VERSION_BEFORE_UPDATE, AY_Data.GetInt("appcfg", "ver", 0));
        }

        /// <summary>
        /// True when the SDK takes the back key itself: while an update prompt, a web view or a
        /// full-screen ad is up. Only on false do the views get it.
        /// </summary>
        public static bool OnAndroidBack()
        {
            return AY_UpdateApp.IsUpdateShowing()
                || AY_WebView.IsWebViewShown()
                || AY_AdsMgr.IsInterstitialShow()
                || AY_AdsMgr.IsRewardAdShow();
        }

        /// <summary>
        /// Opens the app's store page.
        /// </summary>
        public static void RateApp()
        {
            string url;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                url = "itms-apps://itunes.apple.com/app/id" + AY_Data.GetString("appcfg", "ios_app_id", string.Empty) + "?action=write-review";
            }
            else
            {
                url = "market://details?id=" + AY_Data.GetString("appcfg", "target_package_id", string.Empty);
            }
            AY_DebugForAY.Log(logTag, "RateApp: " + url);
            Application.OpenURL(url);
        }

        /// <summary>
        /// Opens a mail to support, with the app and device details support needs in the body.
        /// </summary>
        public static void SendSupportMail()
        {
            string subject = AY_Data.GetString("appcfg", "target_display_name", string.Empty) + " Support";
            string body = string.Format("\n\n\n----\nApp: {0} ({1})\nDevice: {2}\nSystem: {3}\nId: {4}",
                AY_Data.GetString("appcfg", "ver_string", string.Empty),
                AY_Data.GetInt("appcfg", "ver", 0),
                SystemInfo.deviceModel,
                SystemInfo.operatingSystem,
                AY_Utils.GetDeviceId());
            string url = string.Format("mailto:{0}?subject={1}&body={2}",
                AY_Data.GetString("appcfg", "support_email", string.Empty),
                Uri.EscapeDataString(subject),
                Uri.EscapeDataString(body));
            AY_DebugForAY.Log(logTag, "SendSupportMail: " + url);
            Application.OpenURL(url);
        }

        public static bool GetDebug()
        {
            return AY_Data.GetInt("sys", KEY_DEBUG, 0) > 0;
        }

        /// <summary>
        /// 1 or more turns the SDK's debug mode on, 0 turns it off. It is kept across runs.
        /// </summary>
        public static void SetDebug(int debug)
        {
            AY_Data.SetInt("sys", KEY_DEBUG, debug, true);
        }

        /// <summary>
        /// Compares the running version with the one stored at the last run. The first run after
        /// a change keeps the old version and tells the game.
        /// </summary>
        private static void CheckVersionUpdate()
        {
            int currentVersion = AY_Data.GetInt("appcfg", "ver", 0);
            int lastVersion = AY_Data.GetInt("sys", KEY_LAST_VERSION, -1);
            if (lastVersion != -1 && lastVersion != currentVersion)
            {
                justUpdated = true;
                AY_Data.SetInt("sys", KEY_VERSION_BEFORE_UPDATE, lastVersion);
            }
            AY_Data.SetInt("sys", KEY_LAST_VERSION, currentVersion, true);
            if (justUpdated)
            {
                AY_DebugForAY.LogFormat(logTag, "version updated {0} -> {1}", lastVersion, currentVersion);
                AY_BaseGameApp.OnVersionUpdateInter();
            }
        }
    }
}
