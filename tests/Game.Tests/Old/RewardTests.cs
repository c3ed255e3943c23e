using System;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using Xunit;

[Collection("Game")]
public class RewardTests
{
    readonly GameFixture game;

    public RewardTests(GameFixture game)
    {
        this.game = game;
    }

    void ClaimAndClose<T>(object args, string button) where T : AY_DialogView
    {
        T dialog = game.OpenDialog<T>(args, button);
        EconomyKit.Click(dialog, button);
        game.RunUntil(() => game.Views.GetDialog(typeof(T).Name) == null, 300);
    }

    [Fact]
    public void DailyRewardPaysTheDailyAmountTimesTheMultiplierAndRecordsTheDate()
    {
        int hintCost = GameApp.UseHintCount;
        GameApp.UseHintCount = 120;
        GameApp.dailyRewardMulti = 2;
        AY_Data.SetString(SaveCategory.taskRecorder, "LastDailyRewardDate", DateTime.Now.AddDays(-1).ToString());
        EconomyKit.SetCoins(0);
        try
        {
            ClaimAndClose<DailyRewardDialog>(null, "BtnRewardBox");
        }
        finally
        {
            GameApp.UseHintCount = hintCost;
        }
        Assert.InRange(GoodsManager.coinCount, 2 * (120 + 2), 2 * (120 + 10));
        Assert.Equal(1, GameApp.dailyRewardMulti);
        Assert.Equal(DateTime.Now.Date, DateTime.Parse(AY_Data.GetString(SaveCategory.taskRecorder, "LastDailyRewardDate")).Date);
    }

    [Fact]
    public void ComeBackRewardPaysTheAmountItWasOpenedWith()
    {
        EconomyKit.SetCoins(10);
        ClaimAndClose<ComeBackDialog>(75, "BtnCloseDialog");
        Assert.Equal(85, GoodsManager.coinCount);
    }

    [Fact]
    public void NewVersionRewardPaysTwoHundredCoins()
    {
        EconomyKit.SetCoins(10);
        ClaimAndClose<NewVersionDialog>(null, "BtnGo");
        Assert.Equal(210, GoodsManager.coinCount);
    }

    [Fact]
    public void LuckyRewardPaysTheTargetCoinsOfTheLevel()
    {
        AY_Data.SetInt("taskrecorder", "TimeBuyTargetCoins", 0);
        EconomyKit.SetCoins(10);
        ClaimAndClose<LuckyDialog>(25, "BtnCloseDialog");
        Assert.Equal(10 + 240, GoodsManager.coinCount);
    }
}
