using System;
using System.Reflection;
using RalbeVex.Public;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class RewardFormulaTests : IDisposable
{
    readonly GameFixture game;

    public RewardFormulaTests(GameFixture game)
    {
        this.game = game;
        AY_Data.SetInt("taskrecorder", "TimeBuyTargetCoins", 0);
        StoreDiscount("0_0_1");
    }

    public void Dispose()
    {
        EngineLoop.SetApplicationFocus(true);
        StoreDiscount("0_0_1");
    }

    // The stored discount window as GameApp reads it at wake-up.
    void StoreDiscount(string value)
    {
        AY_Data.SetString("sys", "hint_discd_time", value, true);
        GameApp.UseHintDiscd = 1;
        typeof(GameApp).GetMethod("UpdateUseHintCount", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(game.App, null);
    }

    static string Window(int startOffset, int endOffset, string discount)
    {
        int now = AY_Utils.GetElapsedRealtime();
        return (now + startOffset) + "_" + (now + endOffset) + "_" + discount;
    }

    [Theory]
    [InlineData(20, 360)]
    [InlineData(21, 240)]
    [InlineData(40, 240)]
    [InlineData(41, 120)]
    [InlineData(60, 120)]
    [InlineData(61, 60)]
    public void TargetCoinsStepDownByLevel(int level, int target)
    {
        Assert.Equal(target, GameApp.GetCruTatgetCoins(level));
        AY_Data.SetInt("taskrecorder", "TimeBuyTargetCoins", 2);
        Assert.Equal(360, GameApp.GetCruTatgetCoins(level));
    }

    [Theory]
    [InlineData(1, 0, 85, 90)]
    [InlineData(1, 360, 2, 5)]
    [InlineData(61, 0, 18, 24)]
    [InlineData(50, 0, 36, 48)]
    public void WinRewardIsAShareOfTheGapToTheTarget(int level, int coins, int min, int max)
    {
        AY_ItemMgr.SetItemCount("coin", coins);
        for (int i = 0; i < 20; i++)
        {
            Assert.InRange(GameApp.GetWinLevelReward(level), min, max);
        }
    }

    [Theory]
    [InlineData(0, 122, 130)]
    [InlineData(115, 15, 20)]
    [InlineData(120, 72, 90)]
    [InlineData(1000, 15, 20)]
    public void DailyRewardTopsUpToAHintOrFollowsTheWinReward(int coins, int min, int max)
    {
        Assert.Equal(120, GameApp.UseHintCount);
        GameApp.player.SetCheatSelectedLevel(1);
        AY_ItemMgr.SetItemCount("coin", coins);
        for (int i = 0; i < 20; i++)
        {
            Assert.InRange(GameApp.GetDailyReward(), min, max);
        }
    }

    [Theory]
    [InlineData(-10, 100, "0.5", 60)]
    [InlineData(-10, 100, "0.33", 40)]
    [InlineData(-100, -10, "0.5", 120)]
    [InlineData(10, 100, "0.5", 120)]
    [InlineData(-10, 100, "bad", 120)]
    public void StoredDiscountAppliesOnlyInsideItsWindow(int startOffset, int endOffset, string discount, int cost)
    {
        StoreDiscount(Window(startOffset, endOffset, discount));
        Assert.Equal(cost, GameApp.UseHintCount);
    }

    [Fact]
    public void LosingFocusRebasesTheDiscountStart()
    {
        int before = AY_Utils.GetElapsedRealtime();
        StoreDiscount(Window(-50, 100, "0.5"));
        string[] stored = AY_Data.GetString("sys", "hint_discd_time").Split('_');

        EngineLoop.SetApplicationFocus(false);
        string[] rebased = AY_Data.GetString("sys", "hint_discd_time").Split('_');
        Assert.InRange(int.Parse(rebased[0]), before, AY_Utils.GetElapsedRealtime());
        Assert.Equal(stored[1], rebased[1]);
        Assert.Equal("0.5", rebased[2]);
    }

    [Fact]
    public void RegainingFocusInsideTheWindowKeepsTheDiscount()
    {
        StoreDiscount(Window(-10, 100, "0.5"));
        GameApp.SurplusDiscdTime = 0;
        EngineLoop.SetApplicationFocus(true);
        Assert.InRange(GameApp.SurplusDiscdTime, 98, 100);
        Assert.Equal(60, GameApp.UseHintCount);
    }

    [Fact]
    public void RegainingFocusAfterTheWindowRestoresTheFullPrice()
    {
        StoreDiscount(Window(-10, 0, "0.5"));
        Assert.Equal(60, GameApp.UseHintCount);
        int end = int.Parse(AY_Data.GetString("sys", "hint_discd_time").Split('_')[1]);
        while (AY_Utils.GetElapsedRealtime() <= end)
        {
            System.Threading.Thread.Sleep(50);
        }

        EngineLoop.SetApplicationFocus(true);
        game.Frames(1);
        Assert.Equal(120, GameApp.UseHintCount);
        Assert.Equal("0_0_1", AY_Data.GetString("sys", "hint_discd_time"));
    }

    [Fact]
    public void TargetCoinDaysCountDownOncePerDayOnFocus()
    {
        AY_Data.SetInt("taskrecorder", "TimeBuyTargetCoins", 3);
        AY_Data.SetString("sys", "LastJudgeTargetCoinsTime", DateTime.Now.AddDays(-1).ToString());
        EngineLoop.SetApplicationFocus(true);
        EngineLoop.SetApplicationFocus(true);
        Assert.Equal(2, AY_Data.GetInt("taskrecorder", "TimeBuyTargetCoins", 0));

        AY_Data.SetString("sys", "LastJudgeTargetCoinsTime", DateTime.Now.AddDays(1).ToString());
        EngineLoop.SetApplicationFocus(true);
        Assert.Equal(0, AY_Data.GetInt("taskrecorder", "TimeBuyTargetCoins", 0));
    }
}
