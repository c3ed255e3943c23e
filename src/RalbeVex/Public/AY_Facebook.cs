using System;
using System.Collections.Generic;
using Facebook;
using RalbeVex.Private;
using SimpleJSON;

namespace RalbeVex.Public
{
    /// <summary>
    /// Facebook sign-in, link sharing and app events through the Facebook SDK. The user id is kept
    /// from the SDK's session and is empty while nobody is signed in. Sign-in and share answers come
    /// one frame after the request; IsBusying is true until then.
    /// </summary>
    public static class AY_Facebook
    {
        private const string logTag = "facebook";

        private static string userId = string.Empty;
        private static bool busying = false;

        /// <summary>
        /// Starts the SDK, which brings back the session of a user who signed in before.
        /// </summary>
        public static void Init()
        {
            FacebookSdk.Init();
            userId = FacebookSdk.UserId;
            AY_DebugForAY.Log(logTag, "Init: user " + userId);
        }

        public static bool IsConnected()
        {
            return !string.IsNullOrEmpty(userId);
        }

        /// <summary>
        /// Asks the SDK again whether the session is still there, keeps its user id, and answers
        /// IsConnected.
        /// </summary>
        public static bool IsConnectedAndUpdate()
        {
            userId = FacebookSdk.IsLoggedIn ? FacebookSdk.UserId : string.Empty;
            return IsConnected();
        }

        public static bool IsBusying()
        {
            return busying;
        }

        public static string GetUserId()
        {
            return userId;
        }

        /// <summary>
        /// Signs in asking for the public profile only (no friend list). The callback gets whether
        /// the user is signed in; a second request while one is pending gets false.
        /// </summary>
        public static void ConnectWithoutFriends(Action<bool> callback)
        {
            if (busying)
            {
                if (callback != null)
                    callback(false);
                return;
            }
            busying = true;
            AY_GTA.TrackeventFbConnBegin("without_friends");
            AY_Helper.PerformWithDelayFrame(1, () =>
            {
                FacebookSdk.LogIn(new string[] { "public_profile" }, (success, id) =>
                {
                    busying = false;
                    userId = success ? id : string.Empty;
                    if (success)
                    {
                        AY_GTA.TrackeventFbConnEndSucc(id, 0);
                    }
                    else
                    {
                        AY_GTA.TrackeventFbConnEndFail();
                    }
                    if (callback != null)
                        callback(success);
                });
            });
        }

        public static void DisConnect()
        {
            FacebookSdk.LogOut();
            userId = string.Empty;
            AY_GTA.TrackeventFbDisconnect();
        }

        /// <summary>
        /// Shares the app's store page on Facebook. The callback gets AY_Share's codes: 0 when the
        /// post was made, 1 otherwise.
        /// </summary>
        public static void ShareNewLink(Action<int> callback)
        {
            busying = true;
            AY_Helper.PerformWithDelayFrame(1, () =>
            {
                FacebookSdk.ShareLink(AY_Share.GetAppLink(), (posted) =>
                {
                    busying = false;
                    if (posted)
                    {
                        AY_GTA.TrackeventFbShare("link");
                    }
                    if (callback != null)
                        callback(posted ? AY_Share.RESULT_CODE_SUCCESSED : AY_Share.RESULE_CODE_FAILED);
                });
            });
        }

        public static void LogEventLevelEnd(string level)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["level"] = level;
            FacebookSdk.LogAppEvent("level_achieved", parameters);
        }

        public static void LogEventPurchase(float price, string currency, JSONNode itemId, string maxLevel)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["content_id"] = itemId == null ? string.Empty : itemId.Value;
            parameters["max_level"] = maxLevel;
            FacebookSdk.LogPurchase(price, currency, parameters);
        }
    }
}
