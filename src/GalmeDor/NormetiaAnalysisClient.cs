/*
 * Base client and factory in one class. Every operation is a virtual no-op, and GetOpenId returns
 * an empty string, so a subclass overrides only what its platform supports and any other call does
 * nothing. The static constructor fills Instance once, before first use, through CreateInstance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalmeDor
{
    internal class NormetiaAnalysisClient : INormetiaAnalysisClient
    {
        /// <summary>
        /// Every facade method reads this field. Because it is readonly, the chosen client stays
        /// the same for the life of the process.
        /// </summary>
        public static readonly INormetiaAnalysisClient Instance;

        static NormetiaAnalysisClient()
        {
            Instance = CreateInstance();
        }

        public virtual void Init(string productId, string channelId, string appId)
        {
        }

        public virtual string GetOpenId()
        {
            return string.Empty;
        }

        public virtual void SetCustomerId(string customerId)
        {
        }

        /// <summary>
        /// The Android client does not override this method, so a call through Instance has no
        /// effect.
        /// </summary>
        public virtual void SetDebug()
        {
        }

        public virtual void GAPLog()
        {
        }

        public virtual void Log(string key)
        {
        }

        public virtual void Log(string key, string value)
        {
        }

        public virtual void Log(string key, Dictionary<string, string> dictionary)
        {
        }

        public virtual void Count(string key)
        {
        }

        public virtual void GuestLogin(string playerId)
        { 
        }

        public virtual void FacebookLogin(string playerId, string facebookId, string facebookToken)
        {
        }

        public virtual void TwitterLogin(string playerId, long twitterId, string twitterUserName, string twitterAuthToken)
        {
        }

        public virtual void PortalLogin(string playerId, string portalId)
        {
        }

        public virtual void LogPayment(string gameAccountId, string iabPurchaseOriginalJson, string iabPurchaseSignature)
        {
        }

        public virtual void LogPaymentWithServer(string gameAccountId, string gameAccountServer, string iabPurchaseOriginalJson, string iabPurchaseSignature)
        {
        }

        /// <summary>
        /// Always returns the Android client. Constructing it runs that class's static field setup,
        /// which reaches into the Java runtime.
        /// </summary>
        private static INormetiaAnalysisClient CreateInstance()
        {
            return new NormetiaAnalysisClientAndroid();
        }
    }
}
