/*
 * Tests TaskManager tasks read from Data/taskInfo. Each test resets a task's isComplete flag and
 * the coin balance, then drives progress by taps, swipes or cheat setters. It checks the payout,
 * that a second claim pays nothing, and the record saved under "taskrecorder". Date rules are
 * tested by writing the last date as DateTime.Now minus some days.
 */
using System;
using RalbeVex.Public;
using Xunit;

/// <summary>
/// Tasks read from Data/taskInfo, their progress, rewards and date rules.
/// </summary>
[Collection("Game")]
public class TaskTests
{
    readonly GameFixture game;

    public TaskTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void LikingThePageFromTheShopPaysItsTaskOnce()
    {
        game.Home();
        // Resetting isComplete makes the Like task payable again in the shared game.
        TaskManager.Instance.GetTaskInfoByName("CoinsFBLike").isComplete = false;
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 0);

        game.Do("tap btn_Shop", "tap btn_Like");
        // Liking pays 50 coins. The task is then recorded as "t_t", and a second Like pays
        // nothing.
        Assert.Equal(50, GoodsManager.coinCount);
        Assert.Equal("t_t", AY_Data.GetString("taskrecorder", "CoinsFBLike"));
        game.Do("tap btn_Like");
        Assert.Equal(50, GoodsManager.coinCount);
    }

    /// <summary>
    /// The last level ends the game: home offers the finish-game reward, which its claim pays once.
    /// </summary>
    [Fact]
    public void FinishingTheLastLevelOffersTheFinishGameRewardAtHome()
    {
        game.Play(40);
        TaskManager.Instance.GetTaskInfoByName("CoinsFinishGame").isComplete = false;
        // These eight words finish level 40, the last level.
        foreach (string word in new[] { "SUE", "USE", "CORE", "SURE", "USER", "SCORE", "COURSE", "SOURCE" })
        {
            game.Do("swipe " + word);
        }
        try
        {
            game.Do("tap btn_Next");
            Assert.Equal("FinishGameDialog", game.Views.GetCurrDialogName());
            int coins = GoodsManager.coinCount;
            game.Do("tap btn_Claim");
            // Claiming pays 200 coins once and closes FinishGameDialog.
            Assert.Equal(coins + 200, GoodsManager.coinCount);
            Assert.Null(game.Views.GetDialog("FinishGameDialog"));
        }
        finally
        {
            // The game starts over with every level counted as finished.
            AY_Data.DeleteKey("apprecorder", "LevelFinished");
        }
    }

    [Fact]
    public void LevelsOfATaskAreExpandedByTheirTimes()
    {
        game.Home();
        TaskManager.TaskInfo extra = TaskManager.Instance.GetTaskInfoByName("CoinsExtraWords");
        // Reward 50 appears at ids 1 and 2, one entry for each time a level is repeated, and the
        // ids count up over the expanded list.
        Assert.Equal(new[] { 25, 50, 50, 100 }, Array.ConvertAll(extra.rewardInfos, r => r.reward));
        Assert.Equal(new[] { 0, 1, 2, 3 }, Array.ConvertAll(extra.rewardInfos, r => r.levelId));
    }

    [Fact]
    public void SimpleTaskPaysItsRewardOnceItsProgressReachesTheGoal()
    {
        game.Home();
        TaskManager.TaskInfo lucky = TaskManager.Instance.GetTaskInfoByName("CoinsLucky2");
        lucky.isComplete = false;
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 0);
        // One short of the goal, the task can't complete. At the goal it can.
        GameApp.player.SetCheatLucky2Level(lucky.goal - 1);
        Assert.False(TaskManager.Instance.TaskCanComplete("CoinsLucky2"));

        GameApp.player.SetCheatLucky2Level(lucky.goal);
        Assert.True(TaskManager.Instance.TaskCanComplete("CoinsLucky2"));
        // The first completion pays 100. The second pays 0 and leaves the balance at 100.
        Assert.Equal(100, TaskManager.Instance.CompleteTaskAndGetReword("CoinsLucky2", true, false));
        Assert.Equal(0, TaskManager.Instance.CompleteTaskAndGetReword("CoinsLucky2", true, false));
        Assert.Equal(100, GoodsManager.coinCount);
        Assert.False(TaskManager.Instance.CheckTaskAvailable("CoinsLucky2"));
        // A completed task is no longer available, and its record starts with "t_t_".
        Assert.StartsWith("t_t_", AY_Data.GetString("taskrecorder", "CoinsLucky2"));
    }

    /// <summary>
    /// Seven days away makes the come-back task due. Six days, or no saved date (empty string),
    /// does not.
    /// </summary>
    [Theory]
    [InlineData(7, true)]
    [InlineData(6, false)]
    [InlineData(null, false)]
    public void ComeBackIsDueAfterSevenDaysAwayAndEveryCheckRestartsTheWait(int? daysAway, bool due)
    {
        game.Home();
        AY_Data.SetString("taskrecorder", TaskParams.LAST_COMEBACK_DATE, daysAway == null ? string.Empty : DateTime.Now.AddDays(-daysAway.Value).ToString());
        Assert.Equal(due, TaskManager.Instance.CheckTaskAvailable(TaskParams.COINS_COME_BACK));
        // The first check rewrites the date, so an immediate second check is never due.
        Assert.False(TaskManager.Instance.CheckTaskAvailable(TaskParams.COINS_COME_BACK));
    }

    /// <summary>
    /// A claim one day ago, or no claim at all, makes the daily reward due. A claim today does not.
    /// </summary>
    [Theory]
    [InlineData(1, true)]
    [InlineData(0, false)]
    [InlineData(null, true)]
    public void DailyRewardIsDueOnALaterDayThanTheLastClaim(int? daysSinceClaim, bool due)
    {
        game.Home();
        AY_Data.SetString("taskrecorder", TaskParams.LAST_DAILYREWARD_DATE, daysSinceClaim == null ? string.Empty : DateTime.Now.AddDays(-daysSinceClaim.Value).ToString());
        Assert.Equal(due, TaskManager.Instance.CheckTaskAvailable(TaskParams.COINS_FIRST_WEEK));
        TaskManager.Instance.InitLoginDate();
    }
}
