/*
 * Exercises the reward side of GameApp and TaskManager: the daily reward shown after a level win,
 * the rewards opened by a come-back notification and after a version update, and the coin formulas
 * behind them. Most tests write dates, counters and the coin count straight into AY_Data before
 * acting. The formula tests call a randomized reward twenty times so that its spread stays inside
 * the expected range. Some tests reset the keys they change so later tests in the Game collection
 * are not affected.
 */
using System;
using RalbeVex.Public;
using UnityEngine;
using Xunit;

/// <summary>
/// The daily reward after a level's win, the come-back and new-version rewards, and the
/// coin formulas behind the rewards.
/// </summary>
[Collection("Game")]
public class RewardTests
{
    readonly GameFixture game;

    public RewardTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void DailyRewardQueuedByALevelWinTopsCoinsUpToAHintAndIsNotDueAgainToday()
    {
        game.Level(1);
        // Dating the last daily reward to yesterday makes it due, so the win queues
        // DailyRewardDialog.
        AY_Data.SetString("taskrecorder", "LastDailyRewardDate", DateTime.Now.AddDays(-1).ToString());
        AY_Data.SetBool("eventrecorder", "ShowLimitedSale", true);
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 0);

        game.Do("tap btn_MainLevel", "swipe ACT", "swipe CAT", "tap btn_Next");
        Assert.Equal("DailyRewardDialog", game.Views.GetCurrDialogName());
        // Starting from 0 coins, only the level's win reward has been paid before the box is
        // opened, and it stays below a hint's cost.
        Assert.InRange(GoodsManager.coinCount, 1, GameApp.UseHintCount - 1);
        game.Do("tap btn_RewardBox");
        // After the box is opened, the total lies between 2 and 10 coins above one hint's cost.
        Assert.InRange(GoodsManager.coinCount, GameApp.UseHintCount + 2, GameApp.UseHintCount + 10);
        Assert.Equal(0, game.Views.GetDialogCount());
        Assert.False(TaskManager.Instance.CheckTaskAvailable("CoinsFirstWeek"));
    }

    [Fact]
    public void ComeBackNotificationOpensTheRewardItCarries()
    {
        game.Home();
        TaskManager.Instance.InitLoginDate();
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 10);

        // The 10 coins held plus the notification's reward_count of 75 give 85 once the dialog is
        // closed.
        Assert.True(game.App.DealWithNotificationSource("{\"source\":\"back_reward\",\"reward_count\":75}", false));
        // The dialog opens on a later frame, so frames are run until it is current before input is
        // settled and the close tap is made.
        game.RunUntil(() => game.Views.GetCurrDialogName() == "ComeBackDialog");
        PlayerInput.Settle();
        game.Do("tap btn_CloseDialog");
        Assert.Equal(85, GoodsManager.coinCount);
        Assert.Equal(0, game.Views.GetDialogCount());
    }

    [Theory]
    [InlineData(95, true)]
    [InlineData(100, false)]
    public void NewVersionRewardIsOfferedOnReturningHomeOnlyAfterCrossingATenthVersion(int before, bool offered)
    {
        game.Home();
        int version = AY_Data.GetInt("appcfg", "ver", 0);
        // Clearing VersionRun for the current ver lets the update check run again; leaving the
        // settings dialog for home is what triggers that check.
        AY_Data.SetBool("apprecorder", "VersionRun" + version, false);
        AY_Data.SetInt("sys", "ay_ver_before_update", before);
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 10);
        try
        {
            game.Do("tap btn_Setting", "tap btn_OutSetting");
        }
        finally
        {
            // The saved pre-update version is deleted even if a tap throws, so no stale value
            // reaches later tests.
            AY_Data.DeleteKey("sys", "ay_ver_before_update");
        }
        Assert.Equal(offered, game.Views.GetCurrDialogName() == "NewVersionDialog");
        if (offered)
        {
            game.Do("tap btn_Go");
            // Starting from 10 coins, btn_Go leaves 210, a reward of 200.
            Assert.Equal(210, GoodsManager.coinCount);
        }
    }

    [Theory]
    [InlineData(20, 360)]
    [InlineData(40, 240)]
    [InlineData(60, 120)]
    [InlineData(61, 60)]
    public void TargetCoinsStepDownByLevelUnlessTargetDaysRemain(int level, int target)
    {
        game.Home();
        // With no target days left, the target steps down by level: 360 at 20, 240 at 40, 120 at
        // 60 and 60 at 61. Any remaining days, 2 here, hold it at 360.
        AY_Data.SetInt("taskrecorder", "TimeBuyTargetCoins", 0);
        Assert.Equal(target, GameApp.GetCruTatgetCoins(level));
        AY_Data.SetInt("taskrecorder", "TimeBuyTargetCoins", 2);
        Assert.Equal(360, GameApp.GetCruTatgetCoins(level));
        AY_Data.SetInt("taskrecorder", "TimeBuyTargetCoins", 0);
    }

    [Theory]
    [InlineData(1, 0, 85, 90)]
    [InlineData(1, 360, 2, 5)]
    [InlineData(61, 0, 18, 24)]
    public void WinRewardIsAShareOfTheGapToTheTarget(int level, int coins, int min, int max)
    {
        game.Home();
        // At level 1, 0 coins pays 85 to 90 but 360 coins pays only 2 to 5, so the reward shrinks
        // as the count nears the target.
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, coins);
        for (int i = 0; i < 20; i++)
        {
            Assert.InRange(GameApp.GetWinLevelReward(level), min, max);
        }
    }

    [Theory]
    [InlineData(0, 122, 130)]
    [InlineData(120, 72, 90)]
    [InlineData(1000, 15, 20)]
    public void DailyRewardTopsUpToAHintOrFollowsTheWinRewardAndIsAtLeastFifteen(int coins, int min, int max)
    {
        game.Home();
        // With the selected level at 1, the ranges are 122 to 130 from 0 coins, 72 to 90 from 120
        // coins, and 15 to 20 from 1000 coins.
        GameApp.player.SetCheatSelectedLevel(1);
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, coins);
        for (int i = 0; i < 20; i++)
        {
            Assert.InRange(GameApp.GetDailyReward(), min, max);
        }
    }

    [Fact]
    public void TargetCoinDaysCountDownOncePerDayWhenTheGameRegainsFocus()
    {
        game.Home();
        AY_Data.SetInt("taskrecorder", "TimeBuyTargetCoins", 3);
        AY_Data.SetString("sys", "LastJudgeTargetCoinsTime", DateTime.Now.AddDays(-1).ToString());
        // Two focus events on the same day count down only once, taking 3 to 2.
        EngineLoop.SetApplicationFocus(true);
        EngineLoop.SetApplicationFocus(true);
        Assert.Equal(2, AY_Data.GetInt("taskrecorder", "TimeBuyTargetCoins", 0));

        // A last-judge time set in the future makes the next focus event drop the count to 0.
        AY_Data.SetString("sys", "LastJudgeTargetCoinsTime", DateTime.Now.AddDays(1).ToString());
        EngineLoop.SetApplicationFocus(true);
        Assert.Equal(0, AY_Data.GetInt("taskrecorder", "TimeBuyTargetCoins", 0));
    }
}
