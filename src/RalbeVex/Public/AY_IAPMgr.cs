using System;
using System.Collections.Generic;
using Billing;
using RalbeVex.Private;
using SimpleJSON;

namespace RalbeVex.Public
{
    /// <summary>
    /// In-app purchases through the platform store. Product details (prices, titles, what a product
    /// gives) come from the store's product list. A paid purchase is delivered through AY_ItemMgr's
    /// goods (coins, no-ads) or AY_MonthCard (month cards) before the caller hears 0; any other
    /// answer is a failure and delivers nothing. Store answers come one frame after the request.
    /// </summary>
    public static class AY_IAPMgr
    {
        private const string logTag = "iap";

        private const int RESULT_SUCCESS = 0;
        private const int RESULT_FAILED = 1;
        private const int RESULT_BUSY = 3;

        /// <summary>
        /// Set by the back door's buyfree, cleared by buyfreeclose; Purchase notes it in its log.
        /// </summary>
        public static bool isTestMode = false;

        private static bool purchaseBusying = false;
        private static bool restoreBusying = false;

        /// <summary>
        /// Product details by product id: iap_type, iap_price (USD), localized_price, local_title,
        /// local_desc, var_name, var_value and effect_period (days).
        /// </summary>
        private static JSONNode iapDatas;

        static AY_IAPMgr()
        {
            iapDatas = JSONNode.Parse("{}");
            foreach (StoreProduct product in Store.products)
            {
                JSONNode data = JSONNode.Parse("{}");
                data["iap_key"] = product.productId;
                data["iap_type"] = product.type;
                data["iap_price"].AsDouble = product.price;
                data["currency"] = product.currency;
                data["localized_price"] = product.localizedPrice;
                data["local_title"] = product.title;
                data["local_desc"] = product.description;
                data["var_name"] = product.varName;
                data["var_value"].AsInt = product.varValue;
                data["effect_period"].AsInt = product.periodDays;
                iapDatas[product.productId] = data;
            }
            foreach (StorePurchase owned in Store.Restore())
            {
                if (GetIapData(owned.productId, "var_name") == "noads")
                {
                    AY_Data.SetInt("sys", "is_removeads", 1, true);
                }
            }
        }

        /// <summary>
        /// One detail of a product as text, or empty for an unknown product or key.
        /// </summary>
        public static string GetIapData(string iapKey, string key)
        {
            if (string.IsNullOrEmpty(iapKey) || iapDatas[iapKey] == null || iapDatas[iapKey][key] == null)
            {
                return string.Empty;
            }
            return iapDatas[iapKey][key].Value;
        }

        /// <summary>
        /// "consumable", "entitled", "monthcard" or "subscription"; empty for an unknown product.
        /// </summary>
        public static string GetIapType(string iapKey)
        {
            return GetIapData(iapKey, "iap_type");
        }

        public static bool IsPurchaseBusying()
        {
            return purchaseBusying || restoreBusying;
        }

        /// <summary>
        /// Buys the product. The callback gets 0 once it is paid and delivered, 3 while another
        /// purchase is pending, and 1 for an unknown product or when the store does not take the
        /// payment.
        /// </summary>
        public static void Purchase(string iapKey, Action<int> callback, string developerPayload = "")
        {
            AY_DebugForAY.Log(logTag, "Purchase: " + iapKey + (isTestMode ? " (test mode)" : string.Empty));
            if (purchaseBusying)
            {
                if (callback != null)
                    callback(RESULT_BUSY);
                return;
            }
            if (iapDatas[iapKey] == null)
            {
                if (callback != null)
                    callback(RESULT_FAILED);
                return;
            }
            purchaseBusying = true;
            AY_GTA.TrackeventIapBegin(iapKey, iapDatas[iapKey], "purchase", developerPayload);
            AY_Helper.PerformWithDelayFrame(1, () =>
            {
                string error;
                StorePurchase purchase = Store.Purchase(iapKey, developerPayload, out error);
                purchaseBusying = false;
                if (purchase == null)
                {
                    AY_DebugForAY.Log(logTag, "Purchase failed: " + iapKey + " " + error);
                    AY_GTA.TrackeventIapEnd(iapKey, iapDatas[iapKey], 0, "purchase", string.Empty, error, developerPayload);
                    if (callback != null)
                        callback(RESULT_FAILED);
                    return;
                }
                DeliverPurchase(purchase);
                AY_GTA.TrackeventIapEnd(iapKey, iapDatas[iapKey], 1, "purchase", GetPurchaseDetail(purchase), string.Empty, developerPayload);
                if (callback != null)
                    callback(RESULT_SUCCESS);
            });
        }

        /// <summary>
        /// Gives back the entitlements the store account owns, through AY_ItemMgr (which grants an
        /// entitlement only while none is held). The callback gets 0 when something was restored and
        /// 1 when the store found nothing.
        /// </summary>
        public static void Restore(Action<int> callback)
        {
            restoreBusying = true;
            AY_GTA.TrackeventIapRestoreBegin();
            AY_Helper.PerformWithDelayFrame(1, () =>
            {
                int restored = 0;
                foreach (StorePurchase purchase in Store.Restore())
                {
                    string iapType = GetIapType(purchase.productId);
                    if (iapType == "subscription")
                    {
                        continue;
                    }
                    if (AY_ItemMgr.ResoreItem(purchase.productId))
                    {
                        restored++;
                        if (GetIapData(purchase.productId, "var_name") == "noads")
                        {
                            AY_Data.SetInt("sys", "is_removeads", 1, true);
                        }
                        AY_GTA.TrackeventIapRestoreDone(purchase.productId, false, iapType == "consumable", GetPurchaseDetail(purchase));
                    }
                }
                restoreBusying = false;
                AY_DebugForAY.Log(logTag, "Restore: " + restored + " restored");
                AY_GTA.TrackeventIapRestoreEnd(restored > 0, restored > 0 ? string.Empty : "nothing to restore");
                if (callback != null)
                    callback(restored > 0 ? RESULT_SUCCESS : RESULT_FAILED);
            });
        }

        /// <summary>
        /// Replaces the subscription items' validity periods with the subscriptions the store account
        /// owns. The callback gets 0 when any was found and 1 otherwise.
        /// </summary>
        public static void RestoreSubScriptionItems(Action<int> callback)
        {
            restoreBusying = true;
            AY_Helper.PerformWithDelayFrame(1, () =>
            {
                Dictionary<string, JSONNode> periods = new Dictionary<string, JSONNode>();
                foreach (StorePurchase purchase in Store.Restore())
                {
                    Goods goods = AY_ItemMgr.GetGoods(purchase.productId);
                    if (GetIapType(purchase.productId) != "subscription" || goods == null)
                    {
                        continue;
                    }
                    if (!periods.ContainsKey(goods.destItem))
                    {
                        periods[goods.destItem] = JSONNode.Parse("[]");
                    }
                    periods[goods.destItem].Add(GetValidityPeriod(purchase));
                }
                foreach (KeyValuePair<string, JSONNode> item in periods)
                {
                    AY_ItemMgr.SetSubScriptionItemValidity(item.Key, item.Value);
                }
                restoreBusying = false;
                if (callback != null)
                    callback(periods.Count > 0 ? RESULT_SUCCESS : RESULT_FAILED);
            });
        }

        /// <summary>
        /// Has the store forget the owned entitlements, so they can be bought again (a test reset).
        /// </summary>
        public static void RestAllUnConsumableProduct()
        {
            Store.ResetNonConsumables();
            AY_Data.SetInt("sys", "is_removeads", 0, true);
        }

        /// <summary>
        /// Month cards go to AY_MonthCard, subscriptions get a validity period, and the other
        /// products' goods are received as a purchase, tagged with the product id.
        /// </summary>
        private static void DeliverPurchase(StorePurchase purchase)
        {
            string iapKey = purchase.productId;
            string iapType = GetIapType(iapKey);
            if (iapType == "monthcard")
            {
                AY_MonthCard.DeliverMonthCardPurchase(iapKey, purchase.purchaseTime.ToString(), GetIapData(iapKey, "var_name"),
                    iapDatas[iapKey]["var_value"].AsInt, iapDatas[iapKey]["effect_period"].AsInt);
                return;
            }
            Goods goods = AY_ItemMgr.GetGoods(iapKey);
            if (goods == null)
            {
                AY_DebugForAY.Log(logTag, "DeliverPurchase: no goods for " + iapKey);
                return;
            }
            if (iapType == "subscription")
            {
                AY_ItemMgr.AddSubScriptionItemValidity(goods.destItem, GetValidityPeriod(purchase));
                return;
            }
            JSONNode attachMsg = JSONNode.Parse("{}");
            attachMsg["iap_key"] = iapKey;
            AY_ItemMgr.ReceiveItem(goods.destItem, goods.destCount, null, AY_ItemMgr.GET_ITEM_SOURCE_PURCHASE, attachMsg);
            if (GetIapData(iapKey, "var_name") == "noads")
            {
                AY_Data.SetInt("sys", "is_removeads", 1, true);
            }
        }

        private static JSONNode GetValidityPeriod(StorePurchase purchase)
        {
            JSONNode period = JSONNode.Parse("{}");
            period[AY_ItemMgr.KEY_PURCHASE_TIME].AsInt = (int)purchase.purchaseTime;
            period[AY_ItemMgr.KEY_ITEM_EXPIRED_TIME].AsInt = (int)purchase.purchaseTime + iapDatas[purchase.productId]["effect_period"].AsInt * 86400;
            return period;
        }

        private static string GetPurchaseDetail(StorePurchase purchase)
        {
            JSONNode detail = JSONNode.Parse("{}");
            detail["order_id"] = purchase.orderId;
            detail["product_id"] = purchase.productId;
            detail["purchase_time"] = purchase.purchaseTime.ToString();
            detail["developer_payload"] = purchase.developerPayload;
            return detail.ToString();
        }
    }
}
