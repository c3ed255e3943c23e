/*
 * Declares the calls an analytics client must accept: setup with product, channel and app ids, the
 * player's open id and customer id, plain, valued or keyed event logs and counters, four kinds of
 * login, and purchase records.
 */
using System.Collections.Generic;

namespace GalmeDor
{
    /// <summary>
    /// What NormetiaAnalysis forwards to the platform client.
    /// </summary>
    internal interface INormetiaAnalysisClient
    {
        void Init(string productId, string channelId, string appId);
        string GetOpenId();
        void SetCustomerId(string customerId);
        void SetDebug();
        void Log(string key);
        void Log(string key, string value);
        void Log(string key, Dictionary<string, string> dictionary);
        void Count(string key);
        void GuestLogin(string playerId);
        void FacebookLogin(string playerId, string facebookId, string facebookToken);
        void TwitterLogin(string playerId, long twitterId, string twitterUserName, string twitterAuthToken);
        void PortalLogin(string playerId, string portalId);
        /// <summary>
        /// A purchase is passed as the store's original purchase JSON with its signature; the next
        /// overload also names the account's game server.
        /// </summary>
        void LogPayment(string gameAccountId, string iabPurchaseOriginalJson, string iabPurchaseSignature);
        void LogPaymentWithServer(string gameAccountId, string gameAccountServer, string iabPurchaseOriginalJson, string iabPurchaseSignature);
    }
}
