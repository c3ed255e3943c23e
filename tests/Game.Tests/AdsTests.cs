/*
 * Drives the game through the shared GameFixture to check when rewarded videos pay, when
 * interstitials and banners are held back, and what the shop does with no ad ready. Each test
 * first sets the stored values its outcome depends on: AY_Data keys, PolyADSDK.abtConfigs entries
 * or the SDK switches. It then acts with game.Do commands and reads the coins, the current
 * dialog's name or AY_AdsUtils results. One test instead calls GameFixture.RunHost with its own
 * data folder and an environment variable, and searches the text that call returns.
 */
using System;
using System.IO;
using Polymer;
using RalbeVex.Public;
using Xunit;

/// <summary>
/// Rewarded videos paid on completion, their daily limit, and the rules that hold
/// interstitials and banners back, on the configs the ad network serves. PolyADSDK's switches and
/// configs are put back after each test.
/// </summary>
[Collection("Game")]
public class AdsTests
{
    readonly GameFixture game;

    public AdsTests(GameFixture game)
    {
        this.game = game;
    }

    [Theory]
    [InlineData(true, 2)]
    [InlineData(false, 0)]
    public void TripleRewardOfferedOnOpeningTheWinBoxPaysOnlyAClickingPlayer(bool clicked, int rewards)
    {
        game.Level(1);
        TaskManager.Instance.InitLoginDate();
        AY_Data.SetBool("eventrecorder", "ShowLimitedSale", true);
        GameApp.isShowNextTripleReward = false;
        PolyADSDK.adsClicked = clicked;
        try
        {
            // Solving level one with its two words opens WinLevelDialog, whose Reward is read next
            // while that dialog is still current.
            game.Do("tap btn_MainLevel", "swipe ACT", "swipe CAT");
            int reward = game.View<WinLevelDialog>().winInfo.Reward;
            int coins = GoodsManager.coinCount;
            game.Do("tap btn_OpenBox");
            Assert.Equal("TripleRewardNextDialog", game.Views.GetCurrDialogName());
            game.Do("tap btn_OK");
            // Coins are compared with the count read before the box was opened. With a click, two
            // rewards are added (a reward of 10 gives +20). Without one, nothing is added, not
            // even for the box itself.
            Assert.Equal(coins + rewards * reward, GoodsManager.coinCount);
        }
        finally
        {
            PolyADSDK.adsClicked = false;
        }
    }

    /// <summary>
    /// A pack's win dialog offers its video, as the shipped appparams turn it on: the video pays the
    /// level's reward again, once.
    /// </summary>
    [Fact]
    public void PackWinVideoPaysTheLevelsRewardAgainOnce()
    {
        game.Play(5);
        game.Do("swipe ADD", "swipe DAD");
        int coins = GoodsManager.coinCount;
        game.Do("tap btn_Video");
        Assert.Equal(coins + GameApp.player.lastLevelWinInfo.Reward, GoodsManager.coinCount);
        // PlayerInput.Do is expected to return this text when no such control is on screen, so the
        // assert checks that the button is gone and the video can't be watched a second time.
        Assert.Equal("no control named btn_Video", PlayerInput.Do("tap btn_Video"));
    }

    [Fact]
    public void ShopVideoPaysItsCoinsUntilTheDailyLimitAndWithoutAnAdOpensTheError()
    {
        game.Home();
        string served = PolyADSDK.abtConfigs["RewardVideo_Shop"];
        // With rewardCoins 20 and maxTimes 2, starting from zero coins: the first view gives 20,
        // the tap with no ad ready gives nothing, and the second view gives 40, after which the
        // button is hidden.
        PolyADSDK.abtConfigs["RewardVideo_Shop"] = "{\"open\":1,\"maxTimes\":2,\"rewardCoins\":20}";
        // Zeroing the view count, under the key AY_AdsUtils derives for this tag, starts the daily
        // limit afresh whatever earlier tests did.
        AY_Data.SetInt("sys", AY_AdsUtils.GetTagRewardVideoCountKey("RewardVideo_Shop"), 0);
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 0);
        try
        {
            game.Do("tap btn_Shop", "tap btn_Video");
            Assert.Equal(20, GoodsManager.coinCount);

            // With adsReady off, the tap opens VideoWatchErrorDialog. The 40 asserted below shows
            // that this failed tap did not use up one of the two views.
            PolyADSDK.adsReady = false;
            game.Do("tap btn_Video");
            Assert.Equal("VideoWatchErrorDialog", game.Views.GetCurrDialogName());
            PolyADSDK.adsReady = true;
            game.Do("tap btn_CloseDialog", "tap btn_Video");
            Assert.Equal(40, GoodsManager.coinCount);
            Assert.False(game.View<ShopDialog>().transform.Find("btn_Video").gameObject.activeSelf);
        }
        finally
        {
            PolyADSDK.adsReady = true;
            PolyADSDK.abtConfigs["RewardVideo_Shop"] = served;
        }
    }

    [Fact]
    public void StartedWithNoAdReadyTheShopsServedVideoOpensTheWatchError()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-ads-" + Guid.NewGuid().ToString("N"));
        // Set before RunHost, so the game run there has no ad ready from its start. The variable
        // and the temporary data folder are removed in finally.
        Environment.SetEnvironmentVariable("POLY_ADS_READY", "0");
        try
        {
            string output = GameFixture.RunHost(data, "tap btn_Shop", "tap btn_Video");
            // Only the text after the echoed "> tap btn_Video" is searched, so the error dialog
            // must come after that tap. If the echo is absent, IndexOf gives -1 and Substring
            // throws.
            Assert.Contains("dialog VideoWatchErrorDialog", output.Substring(output.IndexOf("> tap btn_Video")));
        }
        finally
        {
            Environment.SetEnvironmentVariable("POLY_ADS_READY", null);
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void LevelPassInterstitialShowsAfterAWinThenWaitsOutItsCooldown()
    {
        game.Level(1);
        TaskManager.Instance.InitLoginDate();
        AY_Data.SetBool("eventrecorder", "ShowLimitedSale", true);
        AY_Data.DeleteKey("hintrecorder", "2");
        // Zeroing the last-show time under the tag's key lets the first win show an interstitial
        // despite the 600-second cooldown set below.
        AY_Data.SetInt("sys", AY_AdsUtils.GetTagInterstitialTimeKey("Interstitial_LevelPass"), 0);
        string served = PolyADSDK.abtConfigs["Interstitial_LevelPass"];
        PolyADSDK.abtConfigs["Interstitial_LevelPass"] = "{\"open\":1,\"cdSeconds\":600}";
        try
        {
            int shown = AY_AdsUtils.GetInterstitialShowCount();
            game.Do("tap btn_MainLevel", "swipe ACT", "swipe CAT");
            Assert.Equal(shown + 1, AY_AdsUtils.GetInterstitialShowCount());
            game.Do("tap btn_Next", "swipe EAT", "swipe TEA");
            Assert.Equal("WinLevelDialog", game.Views.GetCurrDialogName());
            // The next level is won well within the 600 s cooldown, so the count stays at shown +
            // 1 even though WinLevelDialog opened again.
            Assert.Equal(shown + 1, AY_AdsUtils.GetInterstitialShowCount());
        }
        finally
        {
            PolyADSDK.abtConfigs["Interstitial_LevelPass"] = served;
        }
    }

    /// <summary>
    /// Each row but the last sets just one cause and expects its reason. In the last row, the
    /// no-ads time is -1 and the reason is empty, meaning nothing holds the interstitial back.
    /// </summary>
    [Theory]
    [InlineData("{\"open\":0}", false, 0, "close")]
    [InlineData("{\"open\":1,\"minLevel\":999}", false, 0, "minLevellimited")]
    [InlineData("{\"open\":1}", true, 0, "iap_remove")]
    [InlineData("{\"open\":1}", false, 600, "noads_notify")]
    [InlineData("{\"open\":1}", false, -1, "")]
    public void InterstitialIsHeldBackByItsConfigRemovedAdsAndTheNoAdsWindow(string config, bool removeAds, int noAdsSeconds, string reason)
    {
        game.Home();
        string served = PolyADSDK.abtConfigs["Interstitial_LevelPass"];
        PolyADSDK.abtConfigs["Interstitial_LevelPass"] = config;
        AY_Data.SetInt("sys", "is_removeads", removeAds ? 1 : 0);
        AY_AdsUtils.SetNoAdsTime(noAdsSeconds);
        try
        {
            Assert.Equal(reason, AY_AdsUtils.AdInterstitialShoulShow("Interstitial_LevelPass"));
        }
        finally
        {
            PolyADSDK.abtConfigs["Interstitial_LevelPass"] = served;
            // is_removeads and no_ads_time_end are zeroed whichever row ran, so later tests start
            // with ads allowed and no no-ads window.
            AY_Data.SetInt("sys", "is_removeads", 0);
            AY_Data.SetInt("sys", "no_ads_time_end", 0);
        }
    }

    [Theory]
    [InlineData(3, 0, "110110")]
    [InlineData(1, 3, "9900")]
    [InlineData(0, 0, "8")]
    public void BannerShowsOnEveryNthAskOnceItsFirstAsksHavePassed(int perTime, int until, string expected)
    {
        game.Home();
        // The sys count of asks for this tag starts at 1 in every row, so each sequence depends
        // only on perTime and until.
        AY_Data.SetInt("sys", "ab_default_times", 1);
        AY_Data.SetInt("appparams", "ab_default", perTime);
        AY_Data.SetInt("appparams", "ab_default_until", until);
        try
        {
            string got = string.Empty;
            // Each ask's result is appended as text, one character per ask. For example, with
            // perTime 3 and until 0, the six asks give 1, 1, 0, 1, 1, 0.
            for (int i = 0; i < expected.Length; i++)
            {
                got += AY_AdsUtils.AdTagShouldShow("ab", "default");
            }
            Assert.Equal(expected, got);
        }
        finally
        {
            AY_Data.DeleteKey("appparams", "ab_default");
            AY_Data.DeleteKey("appparams", "ab_default_until");
        }
    }
}
