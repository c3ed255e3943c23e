using System;
using System.Collections.Generic;
using System.Linq;
using RalbeVex.Public;
using SimpleJSON;
using SYVORIX.UIFrame;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class NotificationTests
{
    const string DailyBonus = "{\"source\":\"daily_bonus\"}";

    // Group A: purchased, coins below hint_cost, flash sale ending within 5 h of firing, else 4.
    // Group B: unpurchased, coins at least hint_cost, else nothing.
    const string ConditionData = @"{""maxNotifyId"":6,""notifyDataGroups"":[
{""groupId"":""A"",""notifyDataSubGroups"":[
 {""sortingOrder"":3,""notifyDatas"":[{""notifyId"":4,""notifyMessage"":""any""}]},
 {""sortingOrder"":0,""checkPurchased"":true,""notifyDatas"":[{""notifyId"":1,""notifyMessage"":""purchased""}]},
 {""sortingOrder"":1,""checkRestItemLess"":true,""notifyDatas"":[{""notifyId"":2,""notifyMessage"":""coins""}]},
 {""sortingOrder"":2,""checkFlashSaleLeftTimeLess"":true,""checkFlashscaleLeftTimeLessValue"":5,""notifyDatas"":[
  {""notifyId"":3,""notifyMessage"":""{0} {1} left"",""notifyMessageFormat"":2,""afterDays"":1}]}]},
{""groupId"":""B"",""notifyDataSubGroups"":[
 {""sortingOrder"":0,""checkUnpurchased"":true,""notifyDatas"":[{""notifyId"":5,""notifyMessage"":""unpurchased""}]},
 {""sortingOrder"":1,""checkRestItemGreaterEqual"":true,""notifyDatas"":[{""notifyId"":6,""notifyMessage"":""rich""}]}]}]}";

    readonly GameFixture game;

    public NotificationTests(GameFixture game)
    {
        this.game = game;
    }

    // The scheduled notifications by id (AY_NotificationData is internal to the SDK).
    static System.Collections.IDictionary Scheduled()
    {
        return GameFixture.GetField<System.Collections.IDictionary>(typeof(AY_Notification), "notificationDatas");
    }

    static string Text(System.Collections.IDictionary scheduled, int id, string property)
    {
        object data = scheduled[id];
        return (string)data.GetType().GetProperty(property).GetValue(data);
    }

    static string Ids(System.Collections.IDictionary scheduled)
    {
        return string.Join(",", scheduled.Keys.Cast<int>().OrderBy(k => k));
    }

    List<DialogInfo> Queue()
    {
        return GameFixture.GetField<List<DialogInfo>>(game.Views, "DialogSequence");
    }

    [Fact]
    public void GoingToBackgroundSchedulesTheNotifyDatas()
    {
        TaskManager.Instance.InitLoginDate();
        AY_Notification.RemoveAllNotifications();

        EngineLoop.SetApplicationFocus(false);
        EngineLoop.SetApplicationFocus(true);
        game.Frames(3);

        System.Collections.IDictionary scheduled = Scheduled();
        Assert.Equal("1,2", Ids(scheduled));
        Assert.Equal("Word Puzzle", Text(scheduled, 1, "androidTitle"));
        Assert.Equal("Your daily puzzle is ready. Come and solve it!", Text(scheduled, 1, "androidMessage"));
        JSONNode click = JSONNode.Parse(Text(scheduled, 1, "notificationSource"));
        Assert.Equal("daily_bonus", click["source"].Value);
        Assert.Equal(1, click["notify_id"].AsInt);
    }

    [Theory]
    [InlineData(true, 0, 0, "1")]
    [InlineData(false, 0, 0, "2,5")]
    [InlineData(false, 1000, 2, "3,5")]
    [InlineData(false, 1000, 10, "4,5")]
    [InlineData(true, 1000, 0, "1,6")]
    public void NotificationsArePickedByTheirConditions(bool removeAds, int coins, int saleHoursAfterFire, string expected)
    {
        object shipped = GameFixture.GetField<object>(typeof(AY_NotificationManager), "notifyDatas");
        int coinsBefore = AY_ItemMgr.GetItemCount("coin");
        GameFixture.SetField(typeof(AY_NotificationManager), "notifyDatas", JsonUtility.FromJson<NotifyDatas>(ConditionData));
        AY_Data.SetInt("sys", "is_removeads", removeAds ? 1 : 0);
        AY_ItemMgr.SetItemCount("coin", coins);
        if (saleHoursAfterFire > 0)
        {
            AY_Data.SetString("taskrecorder", "LastLimitedsaleShowTime", DateTime.Now.ToString());
            AY_Data.SetString("taskrecorder", "LimitedSaleDisplayedEndTime", DateTime.Now.Date.AddDays(1).AddHours(saleHoursAfterFire).ToString());
        }
        try
        {
            AY_Notification.RemoveAllNotifications();
            AY_NotificationManager.AddAllNotification();

            System.Collections.IDictionary scheduled = Scheduled();
            Assert.Equal(expected, Ids(scheduled));
            if (scheduled.Contains(3))
            {
                Assert.Equal(saleHoursAfterFire + " hours left", Text(scheduled, 3, "androidMessage"));
            }
        }
        finally
        {
            GameFixture.SetField(typeof(AY_NotificationManager), "notifyDatas", shipped);
            AY_Notification.RemoveAllNotifications();
            AY_Data.DeleteKey("sys", "is_removeads");
            AY_ItemMgr.SetItemCount("coin", coinsBefore);
            AY_Data.DeleteKey("taskrecorder", "LastLimitedsaleShowTime");
            AY_Data.DeleteKey("taskrecorder", "LimitedSaleDisplayedEndTime");
        }
    }

    /// <summary>
    /// A player past the how-to-play with the daily reward due, and nothing on screen.
    /// </summary>
    void DailyRewardDue()
    {
        ViewSetup.Settle(game);
        game.Prefab<DailyRewardDialog>();
        AY_Data.SetBool("eventrecorder", "FirstHTPEnd", true);
        AY_Data.DeleteKey("taskrecorder", "LastDailyRewardDate");
        TaskManager.Instance.BeginTask("CoinsFirstWeek");
    }

    void DailyRewardClaimed()
    {
        AY_Data.DeleteKey("eventrecorder", "FirstHTPEnd");
        TaskManager.Instance.InitLoginDate();
        ViewSetup.Settle(game);
    }

    [Fact]
    public void DailyBonusNotificationShowsTheDailyRewardDialog()
    {
        DailyRewardDue();
        try
        {
            Assert.True(game.App.DealWithNotificationSource(DailyBonus, false));
            game.RunUntil(() => game.Views.GetCurrDialogName() == "DailyRewardDialog");
        }
        finally
        {
            DailyRewardClaimed();
        }
    }

    [Fact]
    public void NotificationBeforeTheViewsAreReadyIsHandledOnceTheyAre()
    {
        DailyRewardDue();
        try
        {
            game.Views.Inited = false;
            Assert.False(game.App.DealWithNotificationSource(DailyBonus, false));
            game.Frames(2);
            Assert.Empty(Queue());
            game.Views.Inited = true;
            game.RunUntil(() => game.Views.GetCurrDialogName() == "DailyRewardDialog");
        }
        finally
        {
            game.Views.Inited = true;
            DailyRewardClaimed();
        }
    }

    [Fact]
    public void QueuedDailyRewardIsSkippedWhenClaimedBeforeItsTurn()
    {
        ViewSetup.Settle(game);
        game.Prefab<DailyRewardDialog>();
        game.Prefab<FreeHintDialog>("BtnOK");
        game.Views.AddDialog("DailyRewardDialog", DialogPriority.First);
        game.Views.AddDialog("FreeHintDialog", DialogPriority.Second);
        TaskManager.Instance.InitLoginDate();

        game.Views.ShowSequenceDialogs();
        game.RunUntil(() => game.Views.GetDialogCount() > 0);

        Assert.Equal("FreeHintDialog", game.Views.GetCurrDialogName());
        Assert.Empty(Queue());
        ViewSetup.Settle(game);
    }

    // DoCheck waits for level 2 or the first how-to-play; CoinsFirstWeek for a later day than
    // the last daily reward.
    [Theory]
    [InlineData(1, false, null, false)]
    [InlineData(1, true, null, true)]
    [InlineData(2, false, null, true)]
    [InlineData(2, false, 0, false)]
    [InlineData(2, false, -1, true)]
    public void DailyBonusQueuesTheDailyRewardByLevelAndLastRewardDay(int level, bool howToPlayDone, int? lastRewardDay, bool queued)
    {
        ViewSetup.Settle(game);
        int levelBefore = GameApp.player.TopLevel;
        GameApp.player.SaveCheatNomalLevel(level, true);
        AY_Data.SetBool("eventrecorder", "FirstHTPEnd", howToPlayDone);
        AY_Data.DeleteKey("taskrecorder", "LastDailyRewardDate");
        if (lastRewardDay.HasValue)
        {
            AY_Data.SetString("taskrecorder", "LastDailyRewardDate", DateTime.Now.AddDays(lastRewardDay.Value).ToString());
        }
        TaskManager.Instance.BeginTask("CoinsFirstWeek");
        try
        {
            Assert.True(game.App.DealWithNotificationSource(DailyBonus, false));

            DialogInfo daily = Queue().FirstOrDefault(d => d.name == "DailyRewardDialog");
            Assert.Equal(queued, daily != null);
            if (queued)
            {
                Assert.Equal(DialogPriority.First, daily.priorityIndex);
            }
        }
        finally
        {
            GameApp.player.SaveCheatNomalLevel(levelBefore, true);
            DailyRewardClaimed();
        }
    }

    [Fact]
    public void UnparsableNotificationSourceIsLoggedAndNotHandled()
    {
        ViewSetup.Settle(game);
        TaskManager.Instance.InitLoginDate();
        int logged = game.Log.Count;

        Assert.False(game.App.DealWithNotificationSource("{source:daily_bonus", false));

        Assert.Contains("Log: DealWithNotificationSource parse json error!", game.Log.Skip(logged));
        Assert.Empty(Queue());
    }
}
