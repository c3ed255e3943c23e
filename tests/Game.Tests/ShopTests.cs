/*
 * Tests the shop through the shared GameFixture: each test goes home, fixes the coin balance, taps
 * controls by name with game.Do and checks the open dialogs and the balances that follow. The
 * store refuses every purchase unless Billing.Store.MarkPaid was called for that product before
 * the purchase reaches it, so the paid tests first see ShopFailedDialog and then retry. Because
 * all tests in the "Game" collection share one game, a test that changes saved records puts them
 * back in a finally block.
 */
using System;
using RalbeVex.Public;
using TMPro;
using Xunit;

/// <summary>
/// The shop. The store answers unpaid; a test's own Billing.Store.MarkPaid pays the next
/// purchase that reaches it.
/// </summary>
[Collection("Game")]
public class ShopTests
{
    /// <summary>
    /// One fixture is shared by every test class in the "Game" collection, so each test resets the
    /// screen first with Home, Level or Play.
    /// </summary>
    readonly GameFixture game;

    public ShopTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void CoinPackFailsUnpaidThenTheRetryPaidAddsItsCoins()
    {
        game.Home();
        // A known balance of 100 lets the failed purchase be shown to change nothing and the paid
        // retry to add exactly the pack's coins.
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 100);

        game.Do("tap btn_Shop");
        // Each pack shows its price and its coins, with a thousands separator.
        Assert.Equal("$0.99", game.View<ShopDialog>().PriceTag[0].text);
        // Index 4 is the fifth pack's coin label. It reads 9,000, not 9000.
        Assert.Equal("9,000", game.View<ShopDialog>().PriceBgTitle[4].text);
        game.Do("tap btn_Buy1");
        // An unpaid purchase opens ShopFailedDialog and grants no coins.
        Assert.Equal("ShopFailedDialog", game.Views.GetCurrDialogName());
        Assert.Equal(100, GoodsManager.coinCount);

        // MarkPaid pays only the next purchase that reaches the store, so it must come before the
        // retry tap.
        Billing.Store.MarkPaid("pkg_coin_1");
        game.Do("tap btn_StoreTryAgain");
        // 300 − 100 = 200 coins from pkg_coin_1. The paid retry also closes every dialog.
        Assert.Equal(300, GoodsManager.coinCount);
        Assert.Equal(0, game.Views.GetDialogCount());
    }

    [Fact]
    public void PaidNoAdsHidesTheHomeButtonStopsAdsAndIsRestoredOnceAfterItsDataIsLost()
    {
        game.Home();
        try
        {
            // The purchase is marked paid before the taps, so buying No Ads succeeds at once and
            // closes the shop.
            Billing.Store.MarkPaid("noads");
            game.Do("tap btn_Shop", "tap btn_NoAds");
            Assert.Equal(0, game.Views.GetDialogCount());
            Assert.True(AY_AdsUtils.IsRemoveAds());
            // With ads removed, the banner query answers "iap_remove" instead of showing the
            // default banner.
            Assert.Equal("iap_remove", AY_AdsUtils.AdBannerShouldShow("default"));
            Assert.False(game.Views.GetCurrScreen().transform.Find("btn_RemoveAds").gameObject.activeSelf);

            // Both the item count and the saved flag are cleared to act out lost data, so only
            // Restore can bring No Ads back.
            AY_ItemMgr.SetItemCount("noads", 0);
            AY_Data.SetInt("sys", "is_removeads", 0);
            game.Do("tap btn_Shop", "tap btn_Restore", "tap btn_OK");
            Assert.Equal(1, AY_ItemMgr.GetItemCount("noads"));
            Assert.True(AY_AdsUtils.IsRemoveAds());
            // A second restore leaves the count at 1, so restoring does not add the product again.
            game.Do("tap btn_Restore", "tap btn_OK");
            Assert.Equal(1, AY_ItemMgr.GetItemCount("noads"));
        }
        finally
        {
            // Resets the store's non-consumable products and the item, so later tests in the
            // shared game see ads again.
            AY_IAPMgr.RestAllUnConsumableProduct();
            AY_ItemMgr.SetItemCount("noads", 0);
        }
    }

    [Fact]
    public void LimitedSaleCountsDownOnPlayScreenAndOnceBoughtGivesWayToSaleB()
    {
        game.Level(1);
        AY_Data.SetInt("taskrecorder", "FlashSaleBuyTimes", 0);
        AY_Data.SetBool("taskrecorder", "OnBuyLimitSale", false);
        // 3630 seconds is 1 h 0 min 30 s. The play screen's label reads "01:00", and the spare 30
        // seconds keep it there while the test runs.
        AY_Data.SetString("taskrecorder", "LimitedSaleDisplayedEndTime", DateTime.Now.AddSeconds(3630).ToString());
        AY_Data.SetBool("eventrecorder", "ShowLimitedSale", true);
        TaskManager.Instance.InitLoginDate();
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 0);

        game.Do("tap btn_MainLevel");
        LimitSale sale = game.Views.GetCurrScreen().GetComponentInChildren<LimitSale>();
        Assert.Equal("01:00", GameFixture.GetField<TextMeshProUGUI>(sale, "m_TimeText").text);
        game.Do("tap btn_LimitSale", "tap btn_Buy");
        Assert.Equal("ShopFailedDialog", game.Views.GetCurrDialogName());
        Billing.Store.MarkPaid("pkg_welcome_1a");
        game.Do("tap btn_StoreTryAgain");
        // From a balance of 0, the paid welcome pack grants 1000 coins.
        Assert.Equal(1000, GoodsManager.coinCount);
        Assert.Equal(0, game.Views.GetDialogCount());
        // Once the sale is bought, its button on the play screen is hidden.
        Assert.False(GameFixture.GetField<SYVORIX.AY_Button>(sale, "m_BtnLimitedSale").gameObject.activeSelf);

        // With the limited sale switched off, finishing level 1 by its two words and tapping Next
        // offers sale B instead.
        AY_Data.SetBool("eventrecorder", "ShowLimitedSale", false);
        game.Do("swipe ACT", "swipe CAT", "tap btn_Next");
        Assert.Equal("LimitedSaleBDialog", game.Views.GetCurrDialogName());
    }

    /// <summary>
    /// A hint costs 120 coins: 120 buys it and leaves 0, while 119 buys nothing and keeps the
    /// balance and hint count unchanged.
    /// </summary>
    [Theory]
    [InlineData(120, true)]
    [InlineData(119, false)]
    public void HintIsExchangedForCoinsOnlyWhenTheyCoverItsPrice(int coins, bool bought)
    {
        game.Home();
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, coins);
        int hints = GoodsManager.GetItemCount("hint");
        // The result starts at −1, so a callback that never runs counts as a failed purchase. A
        // successful BuyItem reports 0.
        int result = -1;
        AY_ItemMgr.BuyItem("hint_1", r => result = r);
        Assert.Equal(bought, result == 0);
        Assert.Equal(bought ? 0 : coins, GoodsManager.coinCount);
        Assert.Equal(bought ? hints + 1 : hints, GoodsManager.GetItemCount("hint"));
    }
}
