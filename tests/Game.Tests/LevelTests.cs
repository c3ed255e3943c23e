using System;
using RalbeVex.Public;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Choosing a level: packs, pack lists and levels with their thumbnails once the game is
/// finished, master levels and the daily puzzle, each from the home screen's buttons.
/// </summary>
[Collection("Game")]
public class LevelTests
{
    readonly GameFixture game;

    public LevelTests(GameFixture game)
    {
        this.game = game;
    }

    /// <summary>
    /// The home screen shown again, as it shows what the player's state has become.
    /// </summary>
    void ShowHome()
    {
        game.Views.GotoScreen("HomeScreen");
        game.Home();
    }

    /// <summary>
    /// Every level played: the play button opens the packs, a pack its levels, and back goes to
    /// the pack list. A level chosen there is replayed, and its win pays nothing.
    /// </summary>
    [Fact]
    public void APackAndALevelChosenThroughTheListsArePlayedAgainWithoutPay()
    {
        game.Home();
        GameCheat.ExecuteCheatCode("gotolevel41");
        AY_Data.DeleteKey("hintrecorder", "6");
        GameFixture.SeeTutorials(true);
        game.Do("tap btn_MainLevel");
        Assert.NotNull(game.View<PackScreen>());
        game.Do("tap Sprout");
        LevelItemView[] items = game.View<LevelScreen>().GetComponentsInChildren<LevelItemView>();
        Assert.Equal(new[] { "Level 6", "Level 7", "Level 8", "Level 9", "Level 10" }, Array.ConvertAll(items, item => item.data.caption));
        // Each thumbnail draws the level's four letters, two triangles (six vertices) a letter.
        Assert.Equal(6 * 4, GameFixture.GetField<ThumbnailGraphic>(items[0], "m_ThumbnailGraphic").drawnTriangles.Count);
        // The list shows the hint and coin counts, each its own, and follows a change.
        Text hints = GameFixture.GetField<Text>(game.View<LevelScreen>(), "m_HintText");
        Text coinText = GameFixture.GetField<Text>(game.View<LevelScreen>(), "m_CoinText");
        Assert.Equal(GoodsManager.GetItemCount("hint").ToString(), hints.text);
        GoodsManager.IncreaseCoin(5);
        Assert.Equal(GoodsManager.coinCount.ToString(), coinText.text);
        Assert.Equal(GoodsManager.GetItemCount("hint").ToString(), hints.text);
        game.Do("tap btn_Back");
        Assert.NotNull(game.View<MainLevelScreen>());
        game.Do("tap Sprout", "tap Level 6");

        CoreController core = game.Core();
        Assert.Equal(6, core.Level);
        Assert.False(core.isNewLevel);
        int coins = GoodsManager.coinCount;
        int top = GameApp.player.TopLevel;
        game.Do("swipe HOW", "swipe WHO", "swipe SHOW");
        Assert.False(GameApp.player.lastLevelWinInfo.IsNewLevel);
        Assert.Equal(6, GameApp.player.lastLevelWinInfo.SelectedLevel);
        Assert.Equal(coins, GoodsManager.coinCount);
        Assert.Equal(top, GameApp.player.TopLevel);
    }

    /// <summary>
    /// The win also shows the daily reward it queued, as the next master level opens.
    /// </summary>
    [Fact]
    public void MasterLevelWonPlaysTheNextShowsTheDailyRewardAndIsSaved()
    {
        game.Home();
        GameCheat.ExecuteCheatCode("gotolevel41");
        GameFixture.SeeTutorials(true);
        AY_Data.SetString("taskrecorder", "LastDailyRewardDate", DateTime.Now.AddDays(-1).ToString());
        AY_Data.SetBool("eventrecorder", "ShowLimitedSale", true);
        int level = GameApp.player.TopMasterLevel;
        AY_Data.DeleteKey("masterrecorder", level.ToString());
        ShowHome();
        game.Do("tap btn_MasterLevel");
        CoreController core = game.Core();
        Assert.Equal(GameMode.Master, core.gameMode);
        Assert.Equal(level, core.Level);
        foreach (string word in core.levelInfo.words)
        {
            game.Do("swipe " + word);
        }
        Assert.Equal(level + 1, game.Core().Level);
        Assert.Equal(level + 1, GameApp.player.TopMasterLevel);
        Assert.Equal(level + 1, AY_Data.GetInt("apprecorder", "MasterLevel"));
        Assert.Equal("DailyRewardDialog", game.Views.GetCurrDialogName());
    }

    /// <summary>
    /// The daily puzzle is the day count since dp_begin, here set so that today is the next daily
    /// level the player may play. Its win pays dp_reward_hint; then it is closed for the day.
    /// </summary>
    [Fact]
    public void DailyPuzzleOfTheDayPaysAndThenIsClosedForTheDay()
    {
        game.Home();
        GameFixture.SeeTutorials(true);
        LevelMgr levels = GameApp.levelMgr;
        DateTime begin = GameFixture.GetField<DateTime>(levels, "referenceTime");
        int day = levels.NextEffectiveDailyLevel;
        GameFixture.SetField(levels, "referenceTime", DateTime.Now.Date.AddDays(-day));
        try
        {
            ShowHome();
            int coins = GoodsManager.coinCount;
            game.Do("tap btn_DailyLevel");
            CoreController core = game.Core();
            Assert.Equal(GameMode.Daily, core.gameMode);
            Assert.Equal(day, core.Level);
            foreach (string word in core.levelInfo.words)
            {
                game.Do("swipe " + word);
            }
            Assert.NotNull(game.Views.GetDialog("FinishDailyDialog"));
            Assert.Equal(coins + AY_Data.GetInt("appparams", "dp_reward_hint"), GoodsManager.coinCount);
            Assert.Equal(day, GameApp.player.DailyTopFinishedLevel);

            game.Do("tap btn_AfterFinishDaily");
            Assert.Equal("HomeScreen", game.Views.GetCurrScreenName());
            game.Home();
            game.Do("tap btn_DailyLevel");
            Assert.NotNull(game.Views.GetDialog("DailyFailedDialog"));
        }
        finally
        {
            GameFixture.SetField(levels, "referenceTime", begin);
        }
    }
}
