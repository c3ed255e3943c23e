using System.Collections.Generic;
using RalbeVex.Private;
using SimpleJSON;

namespace GalmeDor
{
    /// <summary>
    /// The client off Android, where the platform library is missing: every log, count, login and
    /// payment becomes one event through AY_GTA_Uploader, tagged "normetia" with the ids given to
    /// Init. GetOpenId keeps the base's empty answer, as no account is opened.
    /// </summary>
    internal class NormetiaAnalysisClientLocal : NormetiaAnalysisClient
    {
        private string productId = string.Empty;
        private string channelId = string.Empty;
        private string appId = string.Empty;
        private string customerId = string.Empty;

        public override void Init(string productId, string channelId, string appId)
        {
            this.productId = productId;
            this.channelId = channelId;
            this.appId = appId;
            Upload("init", null);
        }

        public override void SetCustomerId(string customerId)
        {
            this.customerId = customerId;
        }

        public override void Log(string key)
        {
            Upload("log", new Dictionary<string, string> { { "key", key } });
        }

        public override void Log(string key, string value)
        {
            Upload("log", new Dictionary<string, string> { { "key", key }, { "value", value } });
        }

        public override void Log(string key, Dictionary<string, string> dictionary)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(dictionary);
            values["key"] = key;
            Upload("log", values);
        }

        public override void Count(string key)
        {
            Upload("count", new Dictionary<string, string> { { "key", key } });
        }

        public override void GuestLogin(string playerId)
        {
            Upload("guest_login", new Dictionary<string, string> { { "player_id", playerId } });
        }

        public override void FacebookLogin(string playerId, string facebookId, string facebookToken)
        {
            Upload("facebook_login", new Dictionary<string, string> { { "player_id", playerId }, { "facebook_id", facebookId } });
        }

        public override void TwitterLogin(string playerId, long twitterId, string twitterUserName, string twitterAuthToken)
        {
            Upload("twitter_login", new Dictionary<string, string> { { "player_id", playerId }, { "twitter_id", twitterId.ToString() }, { "twitter_user_name", twitterUserName } });
        }

        public override void PortalLogin(string playerId, string portalId)
        {
            Upload("portal_login", new Dictionary<string, string> { { "player_id", playerId }, { "portal_id", portalId } });
        }

        public override void LogPayment(string gameAccountId, string iabPurchaseOriginalJson, string iabPurchaseSignature)
        {
            Upload("payment", new Dictionary<string, string> { { "game_account_id", gameAccountId }, { "purchase", iabPurchaseOriginalJson }, { "signature", iabPurchaseSignature } });
        }

        public override void LogPaymentWithServer(string gameAccountId, string gameAccountServer, string iabPurchaseOriginalJson, string iabPurchaseSignature)
        {
            Upload("payment", new Dictionary<string, string> { { "game_account_id", gameAccountId }, { "game_account_server", gameAccountServer }, { "purchase", iabPurchaseOriginalJson }, { "signature", iabPurchaseSignature } });
        }

        private void Upload(string eventName, Dictionary<string, string> values)
        {
            JSONNode baseParams = JSONNode.Parse("{}");
            baseParams["sdk"] = "normetia";
            baseParams["product_id"] = productId;
            baseParams["channel_id"] = channelId;
            baseParams["app_id"] = appId;
            baseParams["customer_id"] = customerId;
            JSONNode eventParams = JSONNode.Parse("{}");
            eventParams["e"] = eventName;
            if (values != null)
            {
                foreach (KeyValuePair<string, string> value in values)
                {
                    eventParams[value.Key] = value.Value;
                }
            }
            AY_GTA_Uploader.UploadEvent(baseParams, eventParams);
        }
    }
}
