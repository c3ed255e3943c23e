using System;
using RalbeVex.Public;
using SimpleJSON;
using Xunit;

[Collection("Game")]
public class TaskTests
{
    readonly GameFixture game;

    public TaskTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void EveryTaskOfTheDataIsReadWithItsLevelsExpanded()
    {
        JSONNode data = JSONNode.Parse(AY_File.ReadFromResources("Data/taskInfo"));
        foreach (JSONNode item in data.Childs)
        {
            Assert.NotNull(TaskManager.Instance.GetTaskInfoByName(item["name"]));
        }
        Assert.Equal(4, TaskManager.Instance.GetTaskInfoByName("CoinsExtraWords").rewardInfos.Length);
        Assert.Equal(100, TaskManager.Instance.GetRewardByName("CoinsLucky2"));
    }

    [Fact]
    public void TaskProgressAtItsGoalPaysItsRewardOnce()
    {
        TaskManager.TaskInfo lucky = TaskManager.Instance.GetTaskInfoByName("CoinsLucky2");
        lucky.isComplete = false;
        GameApp.player.SetCheatLucky2Level(lucky.goal);
        EconomyKit.SetCoins(0);

        Assert.True(TaskManager.Instance.TaskCanComplete("CoinsLucky2"));
        Assert.Equal(100, TaskManager.Instance.CompleteTaskAndGetReword("CoinsLucky2", true, false));
        Assert.Equal(0, TaskManager.Instance.CompleteTaskAndGetReword("CoinsLucky2", true, false));
        Assert.Equal(100, GoodsManager.coinCount);
        Assert.False(TaskManager.Instance.CheckTaskAvailable("CoinsLucky2"));
        Assert.StartsWith("t_t_", AY_Data.GetString("taskrecorder", "CoinsLucky2"));
    }

    [Theory]
    [InlineData(7, true)]
    [InlineData(6, false)]
    [InlineData(null, false)]
    public void ComeBackRewardIsDueAfterSevenDaysAwayAndTheCheckRestartsTheWait(int? daysAway, bool due)
    {
        AY_Data.SetString("taskrecorder", TaskParams.LAST_COMEBACK_DATE, daysAway == null ? string.Empty : DateTime.Now.AddDays(-daysAway.Value).ToString());
        Assert.Equal(due, TaskManager.Instance.CheckTaskAvailable(TaskParams.COINS_COME_BACK));
        Assert.False(TaskManager.Instance.CheckTaskAvailable(TaskParams.COINS_COME_BACK));
    }

    [Theory]
    [InlineData(1, true)]
    [InlineData(0, false)]
    [InlineData(null, true)]
    public void DailyRewardIsDueOnceADay(int? daysSinceClaim, bool due)
    {
        AY_Data.SetString("taskrecorder", TaskParams.LAST_DAILYREWARD_DATE, daysSinceClaim == null ? string.Empty : DateTime.Now.AddDays(-daysSinceClaim.Value).ToString());
        Assert.Equal(due, TaskManager.Instance.CheckTaskAvailable(TaskParams.COINS_FIRST_WEEK));
    }
}
