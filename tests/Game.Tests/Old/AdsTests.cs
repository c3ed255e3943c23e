using Polymer;
using RalbeVex.Public;
using Xunit;

[Collection("Game")]
public class AdsTests
{
    readonly GameFixture game;

    public AdsTests(GameFixture game)
    {
        this.game = game;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RewardedVideoPaysOnlyWhenAnAdWasWatched(bool adsReady)
    {
        GameApp.player.SetCheatLucky2Level(0);
        EconomyKit.SetCoins(0);
        PolyADSDK.adsReady = adsReady;
        try
        {
            Lucky2Dialog dialog = game.OpenDialog<Lucky2Dialog>(null, "BtnWatchVideo");
            EconomyKit.Click(dialog, "BtnWatchVideo");
            if (adsReady)
            {
                game.RunUntil(() => GoodsManager.coinCount > 0, 60);
                Assert.Equal(TaskManager.Instance.GetTaskInfoByName("CoinsLucky2").reward, GoodsManager.coinCount);
            }
            else
            {
                EconomyKit.PressAlertOk(game);
                Assert.Equal(0, GoodsManager.coinCount);
                game.Views.CloseDialog("Lucky2Dialog");
            }
        }
        finally
        {
            PolyADSDK.adsReady = true;
        }
        game.Frames(5);
    }

    [Theory]
    [InlineData(3, 0, "110110")]
    [InlineData(1, 3, "9900")]
    [InlineData(0, 0, "8")]
    public void InterstitialShowsOnEveryNthCallOnceItsFirstCallsHavePassed(int perTime, int until, string expected)
    {
        AY_Data.SetInt("sys", "is_removeads", 0);
        AY_Data.SetInt("sys", "no_ads_time_end", 0);
        AY_Data.SetInt("sys", "as_levelend_times", 1);
        AY_Data.SetInt("appparams", "as_levelend", perTime);
        AY_Data.SetInt("appparams", "as_levelend_until", until);
        try
        {
            string got = string.Empty;
            for (int i = 0; i < expected.Length; i++)
            {
                got += AY_AdsUtils.AdTagShouldShow("as", "levelend");
            }
            Assert.Equal(expected, got);
        }
        finally
        {
            AY_Data.DeleteKey("appparams", "as_levelend");
            AY_Data.DeleteKey("appparams", "as_levelend_until");
        }
    }

    [Theory]
    [InlineData(true, 600, 2)]
    [InlineData(false, 600, 10)]
    [InlineData(false, -1, 0)]
    public void RemovedAdsAndTheNoAdsWindowHoldBackAds(bool removeAds, int noAdsSeconds, int expected)
    {
        AY_Data.SetInt("sys", "is_removeads", removeAds ? 1 : 0);
        AY_Data.SetInt("appparams", "as_levelend", 1);
        AY_AdsUtils.SetNoAdsTime(noAdsSeconds);
        try
        {
            Assert.Equal(expected, AY_AdsUtils.AdTagShouldShow("as", "levelend"));
        }
        finally
        {
            AY_Data.SetInt("sys", "is_removeads", 0);
            AY_Data.SetInt("sys", "no_ads_time_end", 0);
            AY_Data.DeleteKey("appparams", "as_levelend");
        }
    }
}
