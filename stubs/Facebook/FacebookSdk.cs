// Stand-in for the Facebook SDK: sign-in of one local user (the fixed id LocalUserId), link sharing and app events.
// The session is kept in facebook_session.txt under the persistent data path, as the SDK keeps its access token,
// so a signed-in user stays signed in after a restart. A shared link's dialog is the URL, which is opened through
// Application.OpenURL (the engine logs it), and the post is reported made. App events are logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Facebook
{
    public static class FacebookSdk
    {
        public const string LocalUserId = "100000000000001";
        const string SessionFile = "facebook_session.txt";

        static string s_UserId = string.Empty;

        static bool IsInitialized { get; set; }

        public static bool IsLoggedIn
        {
            get { return !string.IsNullOrEmpty(s_UserId); }
        }

        // The signed-in user's id, or empty.
        public static string UserId
        {
            get { return s_UserId; }
        }

        // Starts the SDK and picks up the saved session.
        public static void Init()
        {
            IsInitialized = true;
            s_UserId = File.Exists(SessionPath) ? File.ReadAllText(SessionPath).Trim() : string.Empty;
        }

        // Signs in the local user; the callback gets (success, user id).
        public static void LogIn(string[] permissions, Action<bool, string> callback)
        {
            if (!IsInitialized)
            {
                Debug.Log("FacebookSdk: LogIn before Init");
                if (callback != null)
                {
                    callback(false, string.Empty);
                }
                return;
            }
            s_UserId = LocalUserId;
            File.WriteAllText(SessionPath, s_UserId);
            Debug.Log("FacebookSdk: signed in " + s_UserId + " (" + string.Join(",", permissions ?? new string[0]) + ")");
            if (callback != null)
            {
                callback(true, s_UserId);
            }
        }

        public static void LogOut()
        {
            s_UserId = string.Empty;
            if (File.Exists(SessionPath))
            {
                File.Delete(SessionPath);
            }
            Debug.Log("FacebookSdk: signed out");
        }

        // Opens the share dialog for the link; the callback gets whether the post was made.
        public static void ShareLink(string url, Action<bool> callback)
        {
            Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString(url));
            if (callback != null)
            {
                callback(true);
            }
        }

        public static void LogAppEvent(string eventName, Dictionary<string, object> parameters)
        {
            Debug.Log("FacebookSdk: app event " + eventName + Describe(parameters));
        }

        public static void LogPurchase(float amount, string currency, Dictionary<string, object> parameters)
        {
            Debug.Log("FacebookSdk: purchase " + amount + " " + currency + Describe(parameters));
        }

        static string Describe(Dictionary<string, object> parameters)
        {
            if (parameters == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> p in parameters)
            {
                sb.Append(' ').Append(p.Key).Append('=').Append(p.Value);
            }
            return sb.ToString();
        }

        static string SessionPath
        {
            get { return Path.Combine(Application.persistentDataPath, SessionFile); }
        }
    }
}
