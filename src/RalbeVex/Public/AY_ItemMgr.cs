/*
 * Keeps the player's item counts, the goods catalog and the subscription validity records. The
 * static constructor parses the Data/goods resource into Goods records keyed by goods id and
 * collects each distinct dest item id. It then loads the saved subscription recorder. Item counts
 * live in the AY_Data section "ay_item_recorder", and every purchase, exchange, consume, receive
 * and restore path reads and writes them only through GetItemCount and SetItemCount. Consume and
 * receive also report to AY_GTA and EventTrackHelper. Init runs a one-time migration of the legacy
 * hint count first, and only then hands the current counts to AY_GTA, so AY_GTA sees the migrated
 * values.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using SimpleJSON;
using RalbeVex.Private;
using System.Linq;

namespace RalbeVex.Public
{
    public static class AY_ItemMgr
    {
        /// <summary>
        /// Parsed goods catalog: each key is a goods id whose object holds is_iap, source_item,
        /// dest_item, source_count, dest_count and day_period.
        /// </summary>
        private static JSONNode jsonNodeItem;
        private const string itemFilePath = "Data/goods";
        /// <summary>
        /// AY_Data section under which every item count is stored, keyed by item id.
        /// </summary>
        private const string ITEM_RECORDER = "ay_item_recorder";
        private const string SUBSCRIPTION_ITEM_RECORDER_FILE = "subscription_item_recorder";
        /// <summary>
        /// Map from item id to an object whose validity_periods array holds entries with
        /// purchase_time and expired_time in UTC seconds. The validity checks treat an expired_time
        /// of 0 as never expiring.
        /// </summary>
        private static JSONNode subscriptionItemRecorder;
        public const string KEY_VALIDITY_PERIODS = "validity_periods";
        public const string KEY_ITEM_EXPIRED_TIME = "expired_time";
        public const string KEY_PURCHASE_TIME = "purchase_time";
        const string SOURCE_ITEM = "source_item";
        const string DEST_ITEM = "dest_item";
        const string SOURCE_COUNT = "source_count";
        const string DEST_COUONT = "dest_count";
        const string DAY_PERIOD = "day_period";
        public const string EVENT_RECEIVE_ITEM = "event_receive_item";

	    /// <summary>
	    /// Source codes below go into ReceiveItem's source argument and on to AY_GTA and
	    /// EventTrackHelper. BuyItem also hands GET_ITEM_SOURCE_NEW_VERSION_107 to its callback
	    /// when the source item count is too low.
	    /// </summary>
	    public const int GET_ITEM_SOURCE_PURCHASE = 1;
	    public const int GET_ITEM_SOURCE_RESTORE = 2;
	    public const int GET_ITEM_SOURCE_GIVEN = 3;
	    public const int GET_ITEM_SOURCE_EXCHANGE = 4;
	    public const int GET_ITEM_SOURCE_REDEEM = 5;
		public const int GET_ITEM_REWARD_AD = 6;
		public const int GET_ITEM_SOURCE_MAIL_LOCAL = 7;
		public const int GET_ITEM_SOURCE_MAIL_REMOTE = 8;
		public const int GET_ITEM_SOURCE_MAIL_MONTH_CARD = 9;
		public const int GET_ITEM_SOURCE_FB_INVITE = 10;
		public const int GET_ITEM_SOURCE_NEW_VERSION_107 = 11;

        //system
        public const int GET_ITEM_SOURCE_PASS_LEVEL = 101;
        public const int GET_ITEM_SOURCE_DAILY_PUZZLE = 102;
        public const int GET_ITEM_SOURCE_QU_REWARD = 103;
        public const int GET_ITEM_SOURCE_COME_BACK = 104;
        public const int GET_ITEM_SOURCE_COINS_FIRST_WEEK = 105;
        public const int GET_ITEM_SOURCE_COINS_MULTI_STAR = 106;
        public const int GET_ITEM_SOURCE_COINS_SINGLE_STAR = 107;
        public const int GET_ITEM_SOURCE_COINS_SPECIAL_EACH = 108;
        public const int GET_ITEM_SOURCE_COINS_LUCKY1 = 109;
        public const int GET_ITEM_SOURCE_COINS_LUCKY2 = 110;
        public const int GET_ITEM_SOURCE_COINS_EXTRA_WORDS = 111;
        public const int GET_ITEM_SOURCE_FB_SYNC = 112;
        public const int GET_ITEM_SOURCE_FB_LIKE = 113;
        public const int GET_ITEM_SOURCE_FB_SHARE = 114;
        public const int GET_ITEM_SOURCE_NOTIFICATION = 115;
        public const int GET_ITEM_SOURCE_TUTORIAL_CMPL = 116;
        public const int GET_ITEM_SOURCE_INIT_FIXED = 117;
        public const int GET_ITEM_SOURCE_REWARD_AD_PL = 118;
        public const int GET_ITEM_SOURCE_GOLD_LETTER = 119;
        public const int GET_ITEM_SOURCE_REMOVE_AD = 120;
        public const int GET_ITEM_SOURCE_FINISH_GAME = 121;
        public const int GET_ITEM_SOURCE_PASS_SUBLEVEL = 122;
        public const int GET_ITEM_SOURCE_FREE_HINT = 123;
        public const int GET_ITEM_SOURCE_DAILY_TASK = 124;

		//user shop
        public const int GET_ITEM_SOURCE_NONE_SHOP = 1000;
        public const int GET_ITEM_SOURCE_PET_SHOP = 1001;
        public const int GET_ITEM_SOURCE_GROCERY_SHOP = 1002;
        public const int GET_ITEM_SOURCE_FURNITURE_SHOP = 1003;
        public const int GET_ITEM_SOURCE_TOY_SHOP = 1004;
        public const int GET_ITEM_SOURCE_HALLOWEEN_SHOP = 1005;


        /// <summary>
        /// AY_Data key in the "sys" section that ConsumeItem increments for each consumption tagged
        /// "hint".
        /// </summary>
        public const string ITEM_USE_HINT_COUNT = "item_use_hint_count";

        /// <summary>
        /// Built once in the static constructor. GetGoods, GetGoodCountByID, GetDestItemByID,
        /// BuyItem and ResoreItem all look goods up here.
        /// </summary>
        private static Dictionary<string, Goods> goodsDic;
        /// <summary>
        /// Distinct dest item ids in catalog order. InitItemCount and InitGTAWithItemInfo iterate
        /// it, so only items some goods can yield are seeded and reported.
        /// </summary>
        private static List<string> allItemIds = new List<string>();

        /// <summary>
        /// Runs before the first use of any member. is_iap goes through int.Parse, so a missing or
        /// non-numeric value throws here and the type fails to initialize. The count and period
        /// fields use TryParse instead.
        /// </summary>
        static AY_ItemMgr()
        {
            //get global config json file	
            jsonNodeItem = JSONNode.Parse(AY_File.ReadFromResources(itemFilePath));

            // refactor json data
            goodsDic = new Dictionary<string, Goods>();
            foreach (var goodsId in jsonNodeItem.Keys)
            {
                Goods goods = new Goods();
                goods.goodsId = goodsId;
                goods.isIAP = int.Parse(jsonNodeItem[goodsId]["is_iap"].Value);
                goods.sourceItem = jsonNodeItem[goodsId][SOURCE_ITEM].Value;
                goods.destItem = jsonNodeItem[goodsId][DEST_ITEM].Value;

                // Fields whose value is absent or non-numeric keep the int default of 0. A goods
                // with no source_count therefore costs nothing in BuyItem's exchange path.
                int number;
                if (int.TryParse(jsonNodeItem[goodsId][SOURCE_COUNT].Value, out number))
                    goods.sourceCount = number;

                if (int.TryParse(jsonNodeItem[goodsId][DEST_COUONT].Value, out number))
                    goods.destCount = number;

                if (int.TryParse(jsonNodeItem[goodsId][DAY_PERIOD].Value, out number))
                    goods.dayPeriod = number;

                // List Contains keeps each dest item once even when several goods yield the same
                // item.
                if (!allItemIds.Contains(goods.destItem))
                    allItemIds.Add(goods.destItem);

                goodsDic.Add(goodsId, goods);
            }

            // The subscription validity checks test this recorder for null before reading it.
            string strSubScriptionItemRecorder = AY_File.ReadFromFile(SUBSCRIPTION_ITEM_RECORDER_FILE);
            subscriptionItemRecorder = AY_Utils.GetJsonMap(strSubScriptionItemRecorder);
        }

        /// <summary>
        /// The "transfer_item_data_finished" flag is saved immediately, so the migration runs at
        /// most once per install. InitGTAWithItemInfo runs afterwards so AY_GTA receives the
        /// migrated counts.
        /// </summary>
        public static void Init()
		{
			if(AY_Data.GetInt("sys", "transfer_item_data_finished", 0) == 0)
			{
				// Copies the legacy "hint" count from the "apprecorder" section. This happens only
				// when ay_item_recorder has no hint value yet.
				TransferItemData("apprecorder", "hint");
				AY_Data.SetInt("sys", "transfer_item_data_finished", 1, true);
			}

			InitGTAWithItemInfo();
		}

        /// <summary>
        ///  去查询当前哪些订阅专属道具是购买状态
        /// </summary>
        public static bool GetSubScriptionItemValidity(string itemId)
        {
            // Checks against the current UTC second.
            return GetSubScriptionItemValidity(itemId, AY_Utils.GetUtcDtSec());
        }


        /// <param name="utcSeconds">Utc seconds.</param>
		public static bool GetSubScriptionItemValidity(string itemId, int utcSeconds)
        {
            if (subscriptionItemRecorder != null && subscriptionItemRecorder[itemId][KEY_VALIDITY_PERIODS] != null)
                foreach (var validityPeriodsNode in subscriptionItemRecorder[itemId][KEY_VALIDITY_PERIODS].Childs)
                {
                    if (validityPeriodsNode[KEY_PURCHASE_TIME] != null 
                        && validityPeriodsNode[KEY_ITEM_EXPIRED_TIME] != null
                        && validityPeriodsNode[KEY_PURCHASE_TIME].AsInt <= utcSeconds)
                    {
                        if (utcSeconds <= validityPeriodsNode[KEY_ITEM_EXPIRED_TIME].AsInt 
                            || validityPeriodsNode[KEY_ITEM_EXPIRED_TIME].AsInt == 0)
                        {
                            return true;
                        }
                    }
                }

            return false;
        }

        /// <summary>
        /// 去查询当前哪些订阅专属道具是购买过的
        /// </summary>
        public static bool GetSubScriptionItemExpiredValidity(string itemId)
        {
            // Passes AY_Utils.GetTodayFirstUtcSec() instead of the current second.
            return GetSubScriptionItemExpiredValidity(itemId, AY_Utils.GetTodayFirstUtcSec());
        }

        /// <summary>
        /// 去查询当前哪些订阅专属道具有效时间从当前时间算起
        /// </summary>
        /// <param name="utcSeconds">Utc seconds.</param>
        public static bool GetSubScriptionItemExpiredValidity(string itemId, int utcSeconds)
        {
            if (subscriptionItemRecorder != null && subscriptionItemRecorder[itemId][KEY_VALIDITY_PERIODS] != null)
                foreach (var validityPeriodsNode in subscriptionItemRecorder[itemId][KEY_VALIDITY_PERIODS].Childs)
                {
                    if (validityPeriodsNode[KEY_ITEM_EXPIRED_TIME] != null)
                    {
                        if (utcSeconds <= validityPeriodsNode[KEY_ITEM_EXPIRED_TIME].AsInt 
                            || validityPeriodsNode[KEY_ITEM_EXPIRED_TIME].AsInt == 0)
                        {
                            return true;
                        }
                    }
                }

            return false;
        }

        /// <summary>
        /// 返回subScriptionItemRecorder的内容以查看会员状态情况
        /// </summary>
        /// <returns>The expired validity string.</returns>
        public static string GetSubScriptionItemValidityString()
        {
            string ret = string.Empty;
            if (subscriptionItemRecorder != null)
            {
                ret += subscriptionItemRecorder.ToString();
                JSONNode timeJSON = JSONNode.Parse(subscriptionItemRecorder.ToString());
                foreach (string key in timeJSON.Keys)
                {
                    foreach (JSONNode child in timeJSON[key][KEY_VALIDITY_PERIODS].Childs)
                    {
                        if (child[KEY_PURCHASE_TIME] != null && child[KEY_ITEM_EXPIRED_TIME] != null)
                        {
                            if (child[KEY_PURCHASE_TIME].AsInt != 0)
                            {
                                child[KEY_PURCHASE_TIME] = AY_Utils.GetReadableTime(child[KEY_PURCHASE_TIME].AsInt).ToString("u");
                            }
                            if (child[KEY_ITEM_EXPIRED_TIME].AsInt != 0)
                            {
                                child[KEY_ITEM_EXPIRED_TIME] = AY_Utils.GetReadableTime(child[KEY_ITEM_EXPIRED_TIME].AsInt).ToString("u");
                            }
                        }
                    }
                }
                ret += '\n' + timeJSON.ToString();
            }
            return ret;
        }

        public static void RestoreSubScriptionItems(Action<int> callback)
        {
            AY_IAPMgr.RestoreSubScriptionItems(callback);
        }

		/// <summary>
		/// Replaces the item's whole validity_periods array. Passing saveNow false lets a caller
		/// set several items and write the file once.
		/// </summary>
		internal static void SetSubScriptionItemValidity(string itemId, JSONNode validityTime, bool saveNow = true)
        {
            subscriptionItemRecorder[itemId][KEY_VALIDITY_PERIODS] = validityTime;

            if (saveNow)
                SaveSubScriptionItemRecorder();
        }

        /// <summary>
        ///  如果用户购买了不同订阅期限的会员道具则把对应的会员期限添加到相应的订阅道具中
        /// </summary>
        /// <param name="itemId">Item identifier.</param>
        /// <param name="vailidityPeriod">Validity period.</param>
		internal static void AddSubScriptionItemValidity(string itemId, JSONNode vailidityPeriod)
        {
            if (subscriptionItemRecorder[itemId][KEY_VALIDITY_PERIODS] == null)
            {
                subscriptionItemRecorder[itemId][KEY_VALIDITY_PERIODS] = JSONNode.Parse("[]");
            }

            subscriptionItemRecorder[itemId][KEY_VALIDITY_PERIODS].Add(vailidityPeriod);
            SaveSubScriptionItemRecorder();
        }

        /// <summary>
        ///set the whole subcription items
        /// </summary>
        internal static void SetAllSubscriptionItem(JSONNode subScriptionItems)
        {
            // Replaces the whole recorder and writes it to file.
            subscriptionItemRecorder = subScriptionItems;
            SaveSubScriptionItemRecorder();
        }

        /// <summary>
        ///delete the subcription item
        /// </summary>
        internal static void DeleteAllSubScriptionItem()
        {
            // With an empty object, both validity checks return false for every item.
            subscriptionItemRecorder = JSONNode.Parse("{}");       // delete totally
            SaveSubScriptionItemRecorder();
        }

        /// <summary>
        /// Returns null for an unknown goods id.
        /// </summary>
        internal static Goods GetGoods(string iapKey)
        {
            if (goodsDic.ContainsKey(iapKey))
                return goodsDic[iapKey];
            return null;
        }

		///_ItemMgr自己初始化
		///#2768 _GTA也记录道具相关的信息，为了记录道具的信息放在_GTA的每个消息里面
		///所以把Item的信息传给_GTA并存起来
		///方便后续_GTA.TrackeventXxx直接把Item的信息上传
		public static void InitGTAWithItemInfo()
		{
			JSONNode itemsJson = JSONNode.Parse("{}");
			foreach (string itemID in allItemIds)
			{
				itemsJson["items"][itemID].AsInt = GetItemCount(itemID);
			}

			AY_GTA.Init(itemsJson);
		}

		/// <summary>
		/// A default of -1 marks "not stored". An item is copied only when the old value exists and
		/// is &gt;= 0 and the new recorder has nothing. Example: old 5 with new absent sets 5. Old
		/// 5 with new 3 leaves 3. An old value that is missing or negative is skipped. A stored -1
		/// in the new recorder counts as absent.
		/// </summary>
		public static void TransferItemData(string oldItemRecorder, params string[] itemIds)
		{
			int defaultValue = -1;
			foreach(string itemId in itemIds)
			{
				int oldItemValue = AY_Data.GetInt(oldItemRecorder, itemId, defaultValue);
				int newItemValue = AY_Data.GetInt(ITEM_RECORDER, itemId, defaultValue);
				if(oldItemValue != defaultValue && oldItemValue >= 0 && newItemValue == defaultValue)
				{
					SetItemCount(itemId, oldItemValue, true);
				}
			}
		}

        public static void InitItemCount()
        {
            foreach (var itemId in allItemIds)
            {
                //正常情况下这个函数内部会给_ItemMgr的itemRecorder赋初值，可能只有更新后才会出现GetItemCount返回默认值的情况
                //赋值时使用GetItemCount以保证记录文件之前没有初始化过的情况下会自动使用默认值
                SetItemCount(itemId, GetItemCount(itemId), false);
            }
            // Each SetItemCount above passes saveNow false, so this single save writes all seeded
            // counts together.
            SaveItemRecorder();
        }

        public static int GetItemCount(string itemId)
        {
			// Uses the stored count if present. Otherwise it falls back to the "appparams" value
			// "iap_vd_<itemId>", and if that is absent too, to 0.
			int count = AY_Data.GetInt(ITEM_RECORDER, itemId, AY_Data.GetInt("appparams", string.Format("iap_vd_{0}", itemId), 0));
            return count;
        }

        public static int GetGoodCountByID(string goodsId, int def = 0)
        {
            // Returns def when the goods id is unknown.
            if (goodsDic.ContainsKey(goodsId))
            {
                return goodsDic[goodsId].destCount;
            }
            return def;
        }

        public static string GetDestItemByID(string goodsId)
        {
            // Returns null when the goods id is unknown.
            if (goodsDic.ContainsKey(goodsId))
            {
                return goodsDic[goodsId].destItem;
            }
            return null;
        }

        public static void SetItemCount(string itemId, int count, bool saveNow = true)
        {
            // saveNow defaults to true, so each call writes the recorder unless a caller batches.
            AY_Data.SetInt(ITEM_RECORDER, itemId, count, saveNow);
        }

        private static void SaveItemRecorder()
        {
            AY_Data.Save(ITEM_RECORDER);
        }

        /// <summary>
        /// The callback receives 1 for an unknown goods id. When isIAP == 1 it receives
        /// AY_IAPMgr.Purchase's result. Any other isIAP value takes the exchange path: too few
        /// source items give GET_ITEM_SOURCE_NEW_VERSION_107, success gives 0. Example: a goods
        /// costing 100 coins for 1 hint, with 250 coins, leaves 150 coins, adds 1 hint and calls
        /// back 0.
        /// </summary>
        public static void BuyItem(string goodsId, Action<int> callback, string developerPayload = "")
        {
            AY_DebugForAY.Log("iap", "AY_ItemMgr BuyItem: goodsId " + goodsId);
            if (!goodsDic.ContainsKey(goodsId))
            {
                if (callback != null)
                    callback(1);
                return;
            }

            Goods goods = goodsDic[goodsId];
            if (goods.isIAP == 1)
            {
                AY_IAPMgr.Purchase(goods.goodsId, ret =>
                {
                    if (callback != null)
                        callback(ret);
                }, developerPayload);
            }
            else
            {
                int sourceCount = GetItemCount(goods.sourceItem);
                if (sourceCount < goods.sourceCount)
                {
                    if (callback != null)
                        callback(GET_ITEM_SOURCE_NEW_VERSION_107);
                }
                else
                {
                    // Consume runs before receive. When sourceCount is 0, ConsumeItem returns at
                    // once and only the dest item is granted.
                    ConsumeItem(goods.sourceItem, goods.sourceCount, null);
                    ReceiveItem(goods.destItem, goods.destCount, null, GET_ITEM_SOURCE_EXCHANGE);
                    if (callback != null)
                        callback(0);
                }
            }
        }

        /// <summary>
        /// A count &lt;= 0 returns without calling the callback at all. When the current count is
        /// short, nothing changes and the callback gets false. Otherwise the new count is saved at
        /// once, tracked through AY_GTA and EventTrackHelper (direction 1, tag as reason), and the
        /// callback gets true.
        /// </summary>
        public static void ConsumeItem(string itemId, int count, Action<bool> callback, string levelStatus = "", string itemUseTag = "")
        {
            if (count <= 0)
                return;
            int curCount = GetItemCount(itemId);
            if (curCount < count)
            {
                if (callback != null)
                    callback(false);
                return;
            }
			SetItemCount(itemId, curCount - count);
			AY_GTA.TrackeventItemUse(itemId, count, levelStatus,itemUseTag);

            //金额记录
            EventTrackHelper.LogMONEY_CHANGE(itemId, count, GetItemCount(itemId), 1, itemUseTag);

            // Only the exact tag "hint" bumps the hint-use counter, which is saved immediately.
            if (itemUseTag == "hint")
			    AY_Data.SetInt("sys", ITEM_USE_HINT_COUNT, AY_Data.GetInt("sys", ITEM_USE_HINT_COUNT) + 1, true);

            if (callback != null)
            {	
                callback(true);
            }
        }

        /// <summary>
        /// A count &lt;= 0 returns without calling the callback. Otherwise the count is added and
        /// saved, tracked (direction 0, source as reason), and EVENT_RECEIVE_ITEM is dispatched
        /// with item_id, item_count and item_source. Each attachMsg key is copied as a string, so
        /// an attach key with one of those three names overwrites it.
        /// </summary>
        public static void ReceiveItem(string itemId, int count, Action<bool> callback, int source = GET_ITEM_SOURCE_GIVEN, JSONNode attachMsg = null)
        {
            AY_DebugForAY.Log("iap", string.Format("AY_ItemMgr ReceiveItem itemId:{0} count{1}", itemId, count));
            if (count <= 0)
                return;
            int curCount = GetItemCount(itemId);
            SetItemCount(itemId, curCount + count);
			AY_GTA.TrackeventItemGot(itemId, count, source);
            //金额记录
            EventTrackHelper.LogMONEY_CHANGE(itemId, count, GetItemCount(itemId), 0, source.ToString());
            JSONNode eventData = JSONNode.Parse("{}");
            eventData["item_id"] = itemId;
            eventData["item_count"].AsInt = count;
            eventData["item_source"].AsInt = source;
            if (attachMsg != null)
            {
                foreach (var attachKey in attachMsg.Keys)
                {
                    eventData[attachKey] = attachMsg[attachKey].Value;
                }
            }
            AY_EventDispatcher.Instance.Dispatch(EVENT_RECEIVE_ITEM, eventData);
            if (callback != null)
                callback(true);
        }

        /// <summary>
        /// Returns false for an unknown goods id. For IAP goods (isIAP &gt; 0), "entitled" grants
        /// only when the dest count is &lt;= 0, so restoring twice does not stack, but it returns
        /// true either way. "consumable" grants again every time, tagged with iap_key. Any other
        /// IAP type returns false. Non-IAP goods always grant.
        /// </summary>
        internal static bool ResoreItem(string goodsId)
        {
            AY_DebugForAY.Log("iap", "AY_ItemMgr ResoreItem: goodsId " + goodsId);
            if (!goodsDic.ContainsKey(goodsId))
            {
                return false;
            }

            Goods goods = goodsDic[goodsId];
            if (goods.isIAP > 0)//对应的商品为IAP商品
            {
                string iapType = AY_IAPMgr.GetIapType(goodsId);
                if (iapType == "entitled")
                {
                    if (GetItemCount(goods.destItem) <= 0)
                    {
                        ReceiveItem(goods.destItem, goods.destCount, null, GET_ITEM_SOURCE_RESTORE);
                    }
                    return true;
                }
                else if (iapType == "consumable")
                {
                    //补发所有渠道为消耗性商品的道具
                    JSONNode jsonNode = JSONNode.Parse("{}");
                    jsonNode["iap_key"] = goodsId;
                    ReceiveItem(goods.destItem, goods.destCount, null, GET_ITEM_SOURCE_RESTORE, jsonNode);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else//和对应商品为非IAP商品
            {
                ReceiveItem(goods.destItem, goods.destCount, null, GET_ITEM_SOURCE_RESTORE);
                return true;
            }

        }
        public static void Restore(Action<int> callback)
        {
            AY_IAPMgr.Restore(callback);
        }
            
        /// <summary>
        /// Builds the same "iap_vd_&lt;itemId&gt;" key that GetItemCount formats inline.
        /// </summary>
        static string GetItemDefaultKey(string itemId)
        {
            return string.Format("iap_vd_{0}", itemId);
        }

        /// <summary>
        /// Logs the readable recorder dump, then overwrites the subscription file with the
        /// recorder's JSON text.
        /// </summary>
        static void SaveSubScriptionItemRecorder()
        {
            Debug.Log("SaveSubScriptionItemRecorder:\n" +GetSubScriptionItemValidityString());
			AY_File.WriteToFile(SUBSCRIPTION_ITEM_RECORDER_FILE, subscriptionItemRecorder.ToString());
        }
    }

    /// <summary>
    /// Catalog record built in AY_ItemMgr's static constructor. BuyItem treats isIAP 1 as an IAP
    /// purchase, and ResoreItem treats any isIAP &gt; 0 as IAP.
    /// </summary>
    public class Goods
    {
        public string goodsId;
        public int isIAP;
        public string sourceItem;
        public string destItem;
        public int sourceCount;
        public int destCount;
        public int dayPeriod;
    }
}
