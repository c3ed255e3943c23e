/*
 * Static entry point for analytics, login and payment reporting. Each method forwards its
 * arguments unchanged to the single client held in NormetiaAnalysisClient.Instance and adds no
 * logic of its own. The first call to any member runs that class's static constructor, which
 * builds the client once; every later call shares that same client. Only GetOpenId returns a
 * value, and it is passed straight back from the client.
 */
using System.Collections.Generic;

namespace GalmeDor
{
    public class NormetiaAnalysis
    {
        /// <summary>
        /// The Android client passes the current Unity activity to the platform SDK here, so this
        /// is where the SDK first receives an Android context.
        /// </summary>
        public static void Init(string productId, string channelId, string appId)
        {
            NormetiaAnalysisClient.Instance.Init(productId, channelId, appId);
        }

        public static void SetDebug()
        {
            NormetiaAnalysisClient.Instance.SetDebug();
        }

        public static void Log(string key)
        {
            NormetiaAnalysisClient.Instance.Log(key);
        }

        public static void Log(string key, string value)
        {
            NormetiaAnalysisClient.Instance.Log(key, value);
        }

        /// <summary>
        /// A null dictionary is passed straight through. The Android client turns it into a Java
        /// null, not an empty map.
        /// </summary>
        public static void Log(string key, Dictionary<string, string> dictionary)
        {
            NormetiaAnalysisClient.Instance.Log(key, dictionary);
        }

        public static void Count(string key)
        {
            NormetiaAnalysisClient.Instance.Count(key);
        }

        public static void GuestLogin(string playerId)
        {
            NormetiaAnalysisClient.Instance.GuestLogin(playerId);
        }

        public static void FacebookLogin(string playerId, string facebookId, string facebookToken)
        {
            NormetiaAnalysisClient.Instance.FacebookLogin(playerId, facebookId, facebookToken);
        }

        public static void TwitterLogin(string playerId, long twitterId, string twitterUserName, string twitterAuthToken)
        {
            NormetiaAnalysisClient.Instance.TwitterLogin(playerId, twitterId, twitterUserName, twitterAuthToken);
        }

        public static void PortalLogin(string playerId, string portalId)
        {
            NormetiaAnalysisClient.Instance.PortalLogin(playerId, portalId);
        }

        public static void LogPayment(string gameAccountId, string iabPurchaseOriginalJson, string iabPurchaseSignature)
        {
            NormetiaAnalysisClient.Instance.LogPayment(gameAccountId, iabPurchaseOriginalJson, iabPurchaseSignature);
        }

        public static void LogPaymentWithServer(string gameAccountId, string gameAccountServer, string iabPurchaseOriginalJson, string iabPurchaseSignature)
        {
            NormetiaAnalysisClient.Instance.LogPaymentWithServer(gameAccountId, gameAccountServer, iabPurchaseOriginalJson, iabPurchaseSignature);
        }

        /// <summary>
        /// Returns the client's value unchanged: an empty string from the base client, or whatever
        /// the Java getOpenId returns on Android.
        /// </summary>
        public static string GetOpenId()
        {
            return NormetiaAnalysisClient.Instance.GetOpenId();
        }

        public static void SetCustomerId(string customerId)
        {
            NormetiaAnalysisClient.Instance.SetCustomerId(customerId);
        }
    }
}
