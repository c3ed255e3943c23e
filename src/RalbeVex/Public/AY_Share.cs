using System;
using System.IO;
using RalbeVex.Private;
using UnityEngine;

namespace RalbeVex.Public
{
    /// <summary>
    /// Sharing the app's store page (Facebook, Twitter) or a screenshot. Each share opens its URL
    /// through Application.OpenURL; the callback gets RESULT_CODE_SUCCESSED once it is open, one
    /// frame later, and IsBusying is true until then.
    /// </summary>
    public static class AY_Share
    {
        private const string logTag = "share";

        public const int RESULT_CODE_SUCCESSED = 0;
        public const int RESULE_CODE_FAILED = 1;

        private const string SHARE_IMAGE_FILE = "share_image.png";

        private static bool busying = false;

        public static bool IsBusying()
        {
            return busying;
        }

        /// <summary>
        /// shareType "app" shares the app's store page.
        /// </summary>
        public static void ShareWithFacebook(Action<int> callback, string shareType = "app")
        {
            string url = "https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString(GetAppLink());
            Share("facebook", shareType, url, callback);
        }

        public static void ShareWithTwitter(string message, Action<int> callback, string shareType = "app")
        {
            string url = "https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(message ?? string.Empty)
                + "&url=" + Uri.EscapeDataString(GetAppLink());
            Share("twitter", shareType, url, callback);
        }

        /// <summary>
        /// Saves the picture as a PNG in the app's folder and opens it with the message for the
        /// system's share sheet.
        /// </summary>
        public static void ShareTexture(string message, Texture2D texture, Action<int> callback)
        {
            if (texture == null)
            {
                if (callback != null)
                    callback(RESULE_CODE_FAILED);
                return;
            }
            string path = Path.Combine(AY_File.GetInternalStoragePath(), SHARE_IMAGE_FILE);
            File.WriteAllBytes(path, texture.EncodeToPNG());
            string url = new Uri(path).AbsoluteUri + "?text=" + Uri.EscapeDataString(message ?? string.Empty);
            Share("image", "image", url, callback);
        }

        /// <summary>
        /// The app's store page.
        /// </summary>
        internal static string GetAppLink()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return "https://apps.apple.com/app/id" + AY_Data.GetString("appcfg", "ios_app_id", string.Empty);
            }
            return "https://play.google.com/store/apps/details?id=" + AY_Data.GetString("appcfg", "target_package_id", string.Empty);
        }

        private static void Share(string platform, string shareType, string url, Action<int> callback)
        {
            AY_DebugForAY.Log(logTag, "Share " + platform + " " + shareType + ": " + url);
            busying = true;
            Application.OpenURL(url);
            AY_Helper.PerformWithDelayFrame(1, () =>
            {
                busying = false;
                AY_GTA.TrackeventShare(platform, "done", string.Empty);
                if (callback != null)
                    callback(RESULT_CODE_SUCCESSED);
            });
        }
    }
}
