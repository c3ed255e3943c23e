/*
 * Android client that relays each call to static methods on three Java classes through Unity's JNI
 * bridge. Analytics events and ids go to one class, login events to a second, and purchase records
 * to a third. Handles to these classes and to the current Unity activity are looked up once, when
 * the type is first used, and all calls share them. Dictionaries are copied into a Java HashMap
 * before crossing the bridge, so event properties reach Java as a map object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalmeDor
{
    internal class NormetiaAnalysisClientAndroid : NormetiaAnalysisClient
    {
        static private string normetiaAnalysisClassName = "com.normetia.sdk.NormetiaAnalysis";
        static private AndroidJavaClass normetiaAnalysisClass = new AndroidJavaClass(normetiaAnalysisClassName);

        static private string normetiaPayClassName = "com.normetia.pay.NormetiaPay";
        static private AndroidJavaClass normetiaPayClass = new AndroidJavaClass(normetiaPayClassName);

        static private string normetiaLoginClassName = "com.normetia.account.NormetiaLogin";
        static private AndroidJavaClass normetiaLoginClass = new AndroidJavaClass(normetiaLoginClassName);

        /// <summary>
        /// Read once from UnityPlayer's static currentActivity field during type setup, so later
        /// calls reuse the activity that existed at that time.
        /// </summary>
        static private AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");

        public override void Init(string productId, string channelId, string appId)
        {
            // The Java method is found by name and argument types at call time. The string name
            // and the argument order (activity, product id, channel id) must therefore match the
            // Java signature.
            normetiaAnalysisClass.CallStatic("init", currentActivity, productId, channelId);
        }

        public override string GetOpenId()
        {
            string openId = normetiaAnalysisClass.CallStatic<string>("getOpenId");

            return openId;
        }

        public override void SetCustomerId(string customerId)
        {
            normetiaAnalysisClass.CallStatic("setCustomerId", customerId);
        }


        public override void Log(string key)
        {
            normetiaAnalysisClass.CallStatic("log", key);
        }

        public override void Log(string key, string value)
        {
            normetiaAnalysisClass.CallStatic("log", key, value);
        }

        public override void Log(string key, Dictionary<string, string> dictionary)
        {
            normetiaAnalysisClass.CallStatic("log", key, DictionaryToMap(dictionary));
        }       

        public override void Count(string key)
        {
            normetiaAnalysisClass.CallStatic("count", key);
        }

        public override void GuestLogin(string playerId)
        {
            normetiaLoginClass.CallStatic("guestLogin", playerId);
        }

        public override void FacebookLogin(string playerId, string facebookId, string facebookToken)
        {
            normetiaLoginClass.CallStatic("facebookLogin", playerId, facebookId, facebookToken);
        }

        public override void TwitterLogin(string playerId, long twitterId, string twitterUserName, string twitterAuthToken)
        {
            normetiaLoginClass.CallStatic("twitterLogin", playerId, twitterId, twitterUserName, twitterAuthToken);
        }

        public override void PortalLogin(string playerId, string portalId)
        {
            normetiaLoginClass.CallStatic("portalLogin", playerId, portalId);
        }

        public override void LogPayment(string gameAccountId, string iabPurchaseOriginalJson, string iabPurchaseSignature)
        {
            // The generic form reads the Java method's boolean result, which this override
            // discards.
            normetiaPayClass.CallStatic<bool>("logPayment", gameAccountId, iabPurchaseOriginalJson, iabPurchaseSignature);
        }

        public override void LogPaymentWithServer(string gameAccountId, string gameAccountServer, string iabPurchaseOriginalJson, string iabPurchaseSignature)
        {
            normetiaPayClass.CallStatic<bool>("logPaymentWithServer", gameAccountId, gameAccountServer, iabPurchaseOriginalJson, iabPurchaseSignature);
        }

        /// <summary>
        /// A null dictionary gives null. Otherwise each pair is put into a new HashMap, so an empty
        /// dictionary gives an empty map, not null. Call&lt;string&gt; reads the return value of
        /// put, which is the key's previous value; it is always null here because Dictionary keys
        /// are unique.
        /// </summary>
        static private AndroidJavaObject DictionaryToMap(Dictionary<string, string> dictionary)
        {
            if (null == dictionary)
            {
                return null;
            }
            AndroidJavaObject javaMap = new AndroidJavaObject("java.util.HashMap");
            foreach (var kv in dictionary)
            {
                javaMap.Call<string>("put", kv.Key, kv.Value);
            }
            return javaMap;
        }
    }
}
