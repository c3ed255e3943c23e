/*
 * Checks the notifications scheduled when the game loses focus, read by reflection from the SDK's
 * internal notificationDatas. It also checks the deep links DealWithNotificationSource handles,
 * and the hint discount they set. Tests that swap shared static state (the notifyDatas table, the
 * remove-ads flag, Views.Inited and the discount record) restore it in finally. DailyRewardClaimed
 * sets level 2 and the last claim date, and most tests end by claiming today so that a daily
 * reward dialog does not appear in later tests. Discount tests store a window in elapsed seconds
 * and rerun GameApp's private UpdateUseHintCount to read the resulting hint price.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using RalbeVex.Public;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// The notifications scheduled when the player leaves (notify_datas and their conditions)
/// and the deep links GameApp.DealWithNotificationSource handles when one is tapped.
/// </summary>
[Collection("Game")]
public class NotificationTests
{
    /// <summary>
    /// The link that asks for the daily reward.
    /// </summary>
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
    static IDictionary Scheduled()
    {
        // Keys are notification ids; values are the SDK's internal notification objects.
        return GameFixture.GetField<IDictionary>(typeof(AY_Notification), "notificationDatas");
    }

    static string Text(int id, string property)
    {
        // The value's type is internal, so the property is read by reflection.
        object data = Scheduled()[id];
        return (string)data.GetType().GetProperty(property).GetValue(data);
    }

    static string Ids()
    {
        // Ids sorted ascending and joined with commas, for example "1,2".
        return string.Join(",", Scheduled().Keys.Cast<int>().OrderBy(k => k));
    }

    /// <summary>
    /// A player past level 1 whose daily reward was last claimed the given days ago (never: null).
    /// </summary>
    static void DailyRewardClaimed(int? daysAgo)
    {
        GameCheat.ExecuteCheatCode("gotolevel2");
        // A null argument stores an empty date, meaning the reward has never been claimed.
        AY_Data.SetString("taskrecorder", "LastDailyRewardDate", daysAgo == null ? string.Empty : DateTime.Now.AddDays(-daysAgo.Value).ToString());
    }

    [Fact]
    public void LeavingTheGameSchedulesTheDailyPuzzleNoticeWhichOpensTheDailyReward()
    {
        game.Home();
        DailyRewardClaimed(0);
        // Cleared first, so Ids lists only what this focus loss schedules.
        AY_Notification.RemoveAllNotifications();

        EngineLoop.SetApplicationFocus(false);
        EngineLoop.SetApplicationFocus(true);
        Assert.Equal("1,2", Ids());
        Assert.Equal("Word Puzzle", Text(1, "androidTitle"));
        Assert.Equal("Your daily puzzle is ready. Come and solve it!", Text(1, "androidMessage"));
        JSONNode click = JSONNode.Parse(Text(1, "notificationSource"));
        // The click source carries the id of the notification it came from.
        Assert.Equal(1, click["notify_id"].AsInt);

        // Claimed yesterday, so the reward is due when the link is handled; today's claim is
        // stored again afterwards.
        DailyRewardClaimed(1);
        Assert.True(game.App.DealWithNotificationSource(click.ToString(), true));
        game.RunUntil(() => game.Views.GetCurrDialogName() == "DailyRewardDialog");
        DailyRewardClaimed(0);
    }

    [Fact]
    public void ComeBackNotificationThePlayerOpensTheGameFromPaysItsCoins()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-notify-" + Guid.NewGuid().ToString("N"));
        // The host reads this variable at start as the notification that launched it.
        Environment.SetEnvironmentVariable("UNITY_NOTIFICATION_SOURCE", "{\"source\":\"back_reward\",\"reward_count\":50}");
        try
        {
            string output = GameFixture.RunHost(data, "tap btn_CloseDialog");
            // Output before the first "> tap" is the start screen, where ComeBackDialog is open;
            // the reward text "50" appears after the tap.
            Assert.Contains("dialog ComeBackDialog", output.Substring(0, output.IndexOf("> tap")));
            Assert.Contains("texts: \"50\"", output.Substring(output.IndexOf("> tap")));
        }
        finally
        {
            // Cleared so that later host runs start without a notification.
            Environment.SetEnvironmentVariable("UNITY_NOTIFICATION_SOURCE", null);
            Directory.Delete(data, true);
        }
    }

    [Theory]
    [InlineData(true, 0, 0, "1")]
    [InlineData(false, 0, 0, "2,5")]
    [InlineData(false, 1000, 2, "3,5")]
    [InlineData(false, 1000, 10, "4,5")]
    [InlineData(true, 1000, 0, "1,6")]
    public void NotificationsArePickedByTheirConditions(bool removeAds, int coins, int saleHoursAfterFire, string expected)
    {
        game.Home();
        // The shipped table is kept and put back in finally.
        object shipped = GameFixture.GetField<object>(typeof(AY_NotificationManager), "notifyDatas");
        GameFixture.SetField(typeof(AY_NotificationManager), "notifyDatas", JsonUtility.FromJson<NotifyDatas>(ConditionData));
        AY_Data.SetInt("sys", "is_removeads", removeAds ? 1 : 0);
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, coins);
        AY_Data.SetString("taskrecorder", "LastLimitedsaleShowTime", DateTime.Now.ToString());
        // The sale end is tomorrow's date plus the given hours; 0 stores "n" instead.
        AY_Data.SetString("taskrecorder", "LimitedSaleDisplayedEndTime", saleHoursAfterFire == 0 ? "n" : DateTime.Now.Date.AddDays(1).AddHours(saleHoursAfterFire).ToString());
        try
        {
            AY_Notification.RemoveAllNotifications();
            AY_NotificationManager.AddAllNotification();

            Assert.Equal(expected, Ids());
            if (saleHoursAfterFire == 2)
            {
                // The format fills "{0} {1} left" with the hours and the unit.
                Assert.Equal("2 hours left", Text(3, "androidMessage"));
            }
        }
        finally
        {
            GameFixture.SetField(typeof(AY_NotificationManager), "notifyDatas", shipped);
            AY_Notification.RemoveAllNotifications();
            AY_Data.SetInt("sys", "is_removeads", 0);
            AY_Data.SetString("taskrecorder", "LimitedSaleDisplayedEndTime", "n");
        }
    }

    // The daily check waits for level 2 or the first how-to-play.
    [Theory]
    [InlineData(1, false, false)]
    [InlineData(1, true, true)]
    [InlineData(2, false, true)]
    public void DailyBonusLinkOpensTheDailyRewardOncePastTheFirstLevelOrHowToPlay(int level, bool howToPlayDone, bool shown)
    {
        game.Home();
        bool howToPlayBefore = AY_Data.GetBool("eventrecorder", "FirstHTPEnd", false);
        // Never claimed, so only the level and the how-to-play record decide whether the dialog
        // opens.
        DailyRewardClaimed(null);
        GameApp.player.SaveCheatNomalLevel(level, true);
        AY_Data.SetBool("eventrecorder", "FirstHTPEnd", howToPlayDone);
        try
        {
            Assert.True(game.App.DealWithNotificationSource(DailyBonus, false));
            // Thirty frames give the link time to open the dialog if it is going to.
            game.Frames(30);
            Assert.Equal(shown, game.Views.GetCurrDialogName() == "DailyRewardDialog");
        }
        finally
        {
            AY_Data.SetBool("eventrecorder", "FirstHTPEnd", howToPlayBefore);
            DailyRewardClaimed(0);
        }
    }

    [Fact]
    public void LinkTappedBeforeTheViewsAreReadyIsHandledOnceTheyAre()
    {
        game.Home();
        DailyRewardClaimed(1);
        try
        {
            game.Views.Inited = false;
            // While the views are not ready the link is not handled, and no dialog opens during 30
            // frames.
            Assert.False(game.App.DealWithNotificationSource(DailyBonus, false));
            game.Frames(30);
            Assert.Equal(0, game.Views.GetDialogCount());
        }
        finally
        {
            game.Views.Inited = true;
        }
        // Once Inited is set again, the held link opens the daily reward without another call.
        game.RunUntil(() => game.Views.GetCurrDialogName() == "DailyRewardDialog");
        DailyRewardClaimed(0);
    }

    [Fact]
    public void UnparsableLinkIsLoggedAndNotHandled()
    {
        game.Home();
        DailyRewardClaimed(0);
        int logged = game.Log.Count;

        // An unquoted key and a missing closing brace fail to parse; the call returns false and
        // logs the error.
        Assert.False(game.App.DealWithNotificationSource("{source:daily_bonus", false));
        Assert.Contains("Log: DealWithNotificationSource parse json error!", game.Log.Skip(logged));
    }

    [Fact]
    public void DailyBonusMultiLinkPaysTheDailyRewardTimesItsMultiplierOnce()
    {
        game.Home();
        DailyRewardClaimed(1);
        // Starting from 0 coins, so the total after the tap is the multiplied reward.
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 0);

        Assert.True(game.App.DealWithNotificationSource("{\"source\":\"daily_bonus_multi\",\"multi\":2}", false));
        game.RunUntil(() => game.Views.GetCurrDialogName() == "DailyRewardDialog");
        PlayerInput.Settle();
        game.Do("tap btn_RewardBox");
        // With a multiplier of 2, the reward is twice a base between UseHintCount + 2 and
        // UseHintCount + 10.
        Assert.InRange(GoodsManager.coinCount, 2 * (GameApp.UseHintCount + 2), 2 * (GameApp.UseHintCount + 10));
        // The multiplier is back to 1 after paying, so it applies to one reward only.
        Assert.Equal(1, GameApp.dailyRewardMulti);
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void NoAdsLinkHoldsAdsBackAndGoesBeforeADailyRewardThatIsDroppedIfClaimedMeanwhile(bool claimedMeanwhile, bool dailyShown)
    {
        game.Home();
        DailyRewardClaimed(1);
        try
        {
            Assert.True(game.App.DealWithNotificationSource("{\"source\":\"noads\",\"time_in_hour\":2}", false));
            game.RunUntil(() => game.Views.GetCurrDialogName() == "NoAdsDialog");
            PlayerInput.Settle();
            // Two hours make 7200 s; the range allows for seconds passing before the check.
            Assert.InRange(AY_Data.GetInt("sys", "no_ads_time_end", 0) - AY_Utils.GetUtcDtSec(), 7190, 7200);
            Assert.Equal(10, AY_AdsUtils.AdTagShouldShow("ab", "default"));

            // A claim made while NoAdsDialog is open drops the queued daily reward.
            if (claimedMeanwhile)
            {
                DailyRewardClaimed(0);
            }
            game.Do("tap btn_CloseDialog");
            game.Frames(30);
            Assert.Equal(dailyShown, game.Views.GetCurrDialogName() == "DailyRewardDialog");
        }
        finally
        {
            // Ads are restored and the reward is claimed for today, whatever the assertions did.
            AY_Data.SetInt("sys", "no_ads_time_end", 0);
            DailyRewardClaimed(0);
        }
    }

    /// <summary>
    /// The discount window as GameApp keeps it ("start_end_discount" in elapsed seconds), read as at
    /// the game's wake-up.
    /// </summary>
    void StoreDiscount(string value)
    {
        // The record has the form start_end_discount in elapsed seconds; UseHintDiscd is set and
        // the private UpdateUseHintCount is invoked, as at wake-up.
        AY_Data.SetString("sys", "hint_discd_time", value, true);
        GameApp.UseHintDiscd = 1;
        typeof(GameApp).GetMethod("UpdateUseHintCount", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(game.App, null);
    }

    static string Window(int startOffset, int endOffset, string discount)
    {
        int now = AY_Utils.GetElapsedRealtime();
        // For example, with now = 1000, (-10, 100, "0.5") gives "990_1100_0.5".
        return (now + startOffset) + "_" + (now + endOffset) + "_" + discount;
    }

    [Fact]
    public void HintDiscountLinkCutsTheHintPriceUntilItsTimeRunsOut()
    {
        game.Home();
        DailyRewardClaimed(0);
        try
        {
            Assert.True(game.App.DealWithNotificationSource("{\"source\":\"hint_discd\",\"discount\":0.33,\"time\":2}", false));
            game.RunUntil(() => game.Views.GetCurrDialogName() == "HintDiscdDialog");
            // The discounted hint price is 40; after 150 frames it is back to the full 120, and
            // the record reads "0_0_1".
            Assert.Equal(40, GameApp.UseHintCount);
            game.Frames(150);
            Assert.Equal(120, GameApp.UseHintCount);
            Assert.Equal("0_0_1", AY_Data.GetString("sys", "hint_discd_time"));
        }
        finally
        {
            // Stores the same reset record that the ended discount leaves behind.
            StoreDiscount("0_0_1");
        }
    }

    [Theory]
    [InlineData(-10, 100, "0.33", 40)]
    [InlineData(-100, -10, "0.5", 120)]
    [InlineData(10, 100, "0.5", 120)]
    [InlineData(-10, 100, "bad", 120)]
    public void StoredDiscountAppliesAtWakeOnlyInsideItsWindow(int startOffset, int endOffset, string discount, int cost)
    {
        game.Home();
        try
        {
            StoreDiscount(Window(startOffset, endOffset, discount));
            Assert.Equal(cost, GameApp.UseHintCount);
        }
        finally
        {
            StoreDiscount("0_0_1");
        }
    }

    [Fact]
    public void LeavingRebasesTheDiscountStartAndReturningInsideTheWindowKeepsThePrice()
    {
        game.Home();
        try
        {
            int before = AY_Utils.GetElapsedRealtime();
            StoreDiscount(Window(-50, 100, "0.5"));
            string[] stored = AY_Data.GetString("sys", "hint_discd_time").Split('_');

            // Losing focus rewrites the start to the current elapsed time and keeps the end and
            // the discount unchanged.
            EngineLoop.SetApplicationFocus(false);
            string[] rebased = AY_Data.GetString("sys", "hint_discd_time").Split('_');
            Assert.InRange(int.Parse(rebased[0]), before, AY_Utils.GetElapsedRealtime());
            Assert.Equal(stored[1] + "_0.5", rebased[1] + "_" + rebased[2]);

            // Zeroed so that the value read after the return comes from this return alone: about
            // the 100 s left to the window's end.
            GameApp.SurplusDiscdTime = 0;
            EngineLoop.SetApplicationFocus(true);
            Assert.InRange(GameApp.SurplusDiscdTime, 98, 100);
            game.Frames(1);
            // The window is still open, so a hint costs half of 120.
            Assert.Equal(60, GameApp.UseHintCount);
        }
        finally
        {
            StoreDiscount("0_0_1");
        }
    }

    [Fact]
    public void ReturningAfterTheDiscountWindowRestoresTheFullPrice()
    {
        game.Home();
        StoreDiscount(Window(-10, 100, "0.5"));
        Assert.Equal(60, GameApp.UseHintCount);
        // The private end time is moved one second into the past, so the return finds the window
        // closed, restores 120 and resets the record.
        GameFixture.SetField(game.App, "discdEndTime", AY_Utils.GetElapsedRealtime() - 1);

        EngineLoop.SetApplicationFocus(true);
        game.Frames(1);
        Assert.Equal(120, GameApp.UseHintCount);
        Assert.Equal("0_0_1", AY_Data.GetString("sys", "hint_discd_time"));
    }
}
