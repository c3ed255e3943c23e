using System;
using System.Collections.Generic;
using RalbeVex.Public;
using SYVORIX;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

[Collection("Game")]
public class ShopTests
{
    readonly GameFixture game;

    public ShopTests(GameFixture game)
    {
        this.game = game;
    }

    List<int[]> ListenBuyResults(out UnityAction<int, int, string, int> listener)
    {
        List<int[]> results = new List<int[]>();
        listener = (result, buyId, goodsId, coins) => results.Add(new[] { result, buyId, coins });
        GoodsManager.onBuyResult.AddListener(listener);
        return results;
    }

    [Fact]
    public void CoinPackIsUnpaidUntilTheStoreIsPaidThenAddsItsCoins()
    {
        EconomyKit.SetCoins(100);
        List<int[]> results = ListenBuyResults(out var listener);
        try
        {
            GoodsManager.BuyCoin("pkg_coin_1", true);
            game.RunUntil(() => results.Count == 1, 30);
            Assert.Equal((int)BuyCoinResult.Fail, results[0][0]);
            Assert.Equal(100, GoodsManager.coinCount);

            Billing.Store.MarkPaid("pkg_coin_1");
            GoodsManager.TryBuyAgain(results[0][1], GoodsManager.COIN);
            game.RunUntil(() => results.Count == 2, 30);
            Assert.Equal((int)BuyCoinResult.Success, results[1][0]);
            Assert.Equal(200, results[1][2]);
            Assert.Equal(300, GoodsManager.coinCount);
        }
        finally
        {
            GoodsManager.onBuyResult.RemoveListener(listener);
        }
    }

    [Theory]
    [InlineData(200, true)]
    [InlineData(80, false)]
    public void HintIsBoughtWithCoinsOnlyWhenTheyCoverItsPrice(int coins, bool bought)
    {
        EconomyKit.SetCoins(coins);
        int hints = GoodsManager.GetItemCount("hint");
        List<int[]> results = ListenBuyResults(out var listener);
        try
        {
            GoodsManager.BuyHint("hint_1", true);
            Assert.Single(results);
            Assert.Equal((int)(bought ? BuyCoinResult.Success : BuyCoinResult.Fail), results[0][0]);
            Assert.Equal(bought ? coins - 120 : coins, GoodsManager.coinCount);
            Assert.Equal(bought ? hints + 1 : hints, GoodsManager.GetItemCount("hint"));
        }
        finally
        {
            GoodsManager.onBuyResult.RemoveListener(listener);
        }
    }

    [Fact]
    public void RestoreFindsNothing()
    {
        AY_IAPMgr.RestAllUnConsumableProduct();
        EconomyKit.SetCoins(50);
        int result = -1;
        AY_ItemMgr.Restore(r => result = r);
        game.RunUntil(() => result != -1, 30);
        Assert.Equal(1, result);
        Assert.Equal(50, GoodsManager.coinCount);
        Assert.False(AY_AdsUtils.IsRemoveAds());
    }

    [Fact]
    public void CoinsAddedAndSpentSurviveAReload()
    {
        EconomyKit.SetCoins(0);
        int told = 0;
        UnityAction<int, string> listener = (count, item) => told += count;
        GoodsManager.onGoodsIncrease.AddListener(listener);
        GoodsManager.IncreaseCoin(150);
        GoodsManager.onGoodsIncrease.RemoveListener(listener);
        bool spent = false;
        AY_ItemMgr.ConsumeItem(GoodsManager.COIN, 40, ok => spent = ok);

        EconomyKit.ReloadCategory("ay_item_recorder");

        Assert.Equal(150, told);
        Assert.True(spent);
        Assert.Equal(110, GoodsManager.coinCount);
    }

    [Theory]
    [InlineData(false, 3600, true)]
    [InlineData(false, -60, false)]
    [InlineData(true, 3600, false)]
    public void LimitedSaleButtonShowsOnlyWhileAnUnboughtSaleRunsAndCountsDown(bool bought, int secondsLeft, bool shown)
    {
        AY_Data.SetBool("taskrecorder", "OnBuyLimitSale", bought);
        AY_Data.SetString("taskrecorder", "LimitedSaleDisplayedEndTime", DateTime.Now.AddSeconds(secondsLeft).ToString());
        GameObject prefab = GameFixture.BlankPrefab<LimitSale>();
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        go.SetActive(true);
        try
        {
            LimitSale sale = go.GetComponent<LimitSale>();
            sale.SetBtnLimitSaleState();
            game.Frames(2);
            Assert.Equal(shown, GameFixture.GetField<AY_Button>(sale, "m_BtnLimitedSale").gameObject.activeSelf);
            if (shown)
            {
                Assert.Contains(GameFixture.GetField<TextMeshProUGUI>(sale, "m_TimeText").text, new[] { "00:59", "01:00" });
            }
        }
        finally
        {
            UnityEngine.Object.Destroy(go);
            UnityEngine.Object.Destroy(prefab);
            AY_Data.DeleteKey("taskrecorder", "OnBuyLimitSale");
            AY_Data.SetString("taskrecorder", "LimitedSaleDisplayedEndTime", "n");
        }
    }
}
