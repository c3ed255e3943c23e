using System.Collections.Generic;
using RalbeVex.Public;
using SimpleJSON;
using UnityEngine.Events;

/// <summary>
/// The game's coins and purchases. Coins are AY_ItemMgr's "coin" item, so their count is saved
/// in the item recorder. Goods are bought through AY_ItemMgr.BuyItem: store goods go to the store,
/// exchanges spend their source item; nothing is granted here. Listeners hear coin changes through
/// onGoodsIncrease / onGoodsDecrease (amount, item id) and purchase outcomes through onBuyResult
/// (BuyCoinResult as int, buy id, goods id, coins gained). Items received elsewhere (a redeem
/// code, a mail, a restore, an ad's reward) reach onGoodsIncrease through AY_ItemMgr's receive event.
/// </summary>
public static class GoodsManager
{
    public class GoodsEvent : UnityEvent<int, string> { }
    public class BuyResultEvent : UnityEvent<int, int, string, int> { }

    public const string COIN = "coin";

    public static GoodsEvent onGoodsIncrease = new GoodsEvent();
    public static GoodsEvent onGoodsDecrease = new GoodsEvent();
    public static BuyResultEvent onBuyResult = new BuyResultEvent();

    /// <summary>
    /// A purchase kept until it succeeds or is cancelled, so a failed one can be tried again.
    /// </summary>
    private class PendingBuy
    {
        public string goodsId;
        public bool updateBtn;
        public string developerPayload;
    }

    private static Dictionary<int, PendingBuy> pendingBuys = new Dictionary<int, PendingBuy>();
    private static int lastBuyId = 0;
    // Set while IncreaseCoin receives its coins, which it reports itself.
    private static bool increasing;

    public static int coinCount
    {
        get { return GetItemCount(COIN); }
    }

    /// <summary>
    /// Saves every item's count, so the starting counts (appparams iap_vd_&lt;item&gt;) are kept
    /// from the first run on. The item store itself is started by AY_RalbeVex.Init.
    /// </summary>
    public static void Init()
    {
        AY_ItemMgr.InitItemCount();
        AY_EventDispatcher.Instance.AddListener(AY_ItemMgr.EVENT_RECEIVE_ITEM, OnReceiveItem);
    }

    /// <summary>
    /// IncreaseCoin and Buy (purchases and exchanges) tell their own listeners; other receives are
    /// told here.
    /// </summary>
    private static void OnReceiveItem(AY_Event evt)
    {
        JSONNode item = (JSONNode)evt.data;
        int source = item["item_source"].AsInt;
        if (!increasing && source != AY_ItemMgr.GET_ITEM_SOURCE_PURCHASE && source != AY_ItemMgr.GET_ITEM_SOURCE_EXCHANGE)
        {
            onGoodsIncrease.Invoke(item["item_count"].AsInt, item["item_id"].Value);
        }
    }

    public static int GetItemCount(string itemId)
    {
        return AY_ItemMgr.GetItemCount(itemId);
    }

    public static void IncreaseCoin(int count)
    {
        IncreaseCoin(count, AY_ItemMgr.GET_ITEM_SOURCE_GIVEN);
    }

    public static void IncreaseCoin(int count, TrackEventGoldSrc source)
    {
        IncreaseCoin(count, (int)source);
    }

    /// <summary>
    /// Adds coins at once, tracked under `source` (an AY_ItemMgr GET_ITEM_SOURCE code) with
    /// `otherTitle` attached to the receive event. Listeners are told `delay` seconds later; with
    /// updateBtn off they are not, and the coins wait in HintAnim for a coin animation to show.
    /// </summary>
    public static void IncreaseCoin(int count, int source, string otherTitle = null, float delay = 0f, bool updateBtn = true)
    {
        JSONNode attachMsg = null;
        if (!string.IsNullOrEmpty(otherTitle))
        {
            attachMsg = JSONNode.Parse("{}");
            attachMsg["other_title"] = otherTitle;
        }
        increasing = true;
        AY_ItemMgr.ReceiveItem(COIN, count, null, source, attachMsg);
        increasing = false;
        if (!updateBtn)
        {
            HintAnim.Instance.IncreaseHint(count);
            return;
        }
        if (delay > 0f)
        {
            GameUtils.WaitForSecondsDo(delay, () => onGoodsIncrease.Invoke(count, COIN));
        }
        else
        {
            onGoodsIncrease.Invoke(count, COIN);
        }
    }

    /// <summary>
    /// Buys a goods (coin pack, "noads", sale pack). With updateBtn the coin listeners are told of
    /// the change; without it the buyer plays a coin animation that updates the counter.
    /// </summary>
    public static void BuyCoin(string goodsId, bool updateBtn, string developerPayload = "")
    {
        Buy(NewBuy(goodsId, updateBtn, developerPayload), COIN);
    }

    /// <summary>
    /// Buys a hint goods ("hint_N"), an exchange paid in coins.
    /// </summary>
    public static void BuyHint(string goodsId, bool updateBtn)
    {
        Buy(NewBuy(goodsId, updateBtn, string.Empty), COIN);
    }

    /// <summary>
    /// Tries a failed purchase again; the coins gained are counted on `itemId`.
    /// </summary>
    public static void TryBuyAgain(int buyId, string itemId)
    {
        Buy(buyId, itemId);
    }

    /// <summary>
    /// Drops a failed purchase; one that already went through has nothing left to cancel.
    /// </summary>
    public static void CancelBuy(int buyId)
    {
        PendingBuy buy;
        if (!pendingBuys.TryGetValue(buyId, out buy))
        {
            return;
        }
        pendingBuys.Remove(buyId);
        onBuyResult.Invoke((int)BuyCoinResult.Cancel, buyId, buy.goodsId, 0);
    }

    private static int NewBuy(string goodsId, bool updateBtn, string developerPayload)
    {
        PendingBuy buy = new PendingBuy();
        buy.goodsId = goodsId;
        buy.updateBtn = updateBtn;
        buy.developerPayload = developerPayload;
        lastBuyId++;
        pendingBuys.Add(lastBuyId, buy);
        return lastBuyId;
    }

    /// <summary>
    /// BuyItem answers 0 on success; any other answer is a failure that may be retried.
    /// </summary>
    private static void Buy(int buyId, string itemId)
    {
        PendingBuy buy = pendingBuys[buyId];
        int before = GetItemCount(itemId);
        AY_ItemMgr.BuyItem(buy.goodsId, ret =>
        {
            if (ret != 0)
            {
                onBuyResult.Invoke((int)BuyCoinResult.Fail, buyId, buy.goodsId, 0);
                return;
            }
            pendingBuys.Remove(buyId);
            int change = GetItemCount(itemId) - before;
            if (buy.updateBtn)
            {
                if (change > 0)
                {
                    onGoodsIncrease.Invoke(change, itemId);
                }
                else if (change < 0)
                {
                    onGoodsDecrease.Invoke(-change, itemId);
                }
            }
            onBuyResult.Invoke((int)BuyCoinResult.Success, buyId, buy.goodsId, change > 0 ? change : 0);
        }, buy.developerPayload);
    }
}
