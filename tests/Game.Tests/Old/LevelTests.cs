using System;
using System.Globalization;
using System.Reflection;
using RalbeVex.Public;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class LevelTests
{
    readonly GameFixture game;

    public LevelTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void ChosenLevelIsThePlayersPackAndSubLevel()
    {
        Player player = GameApp.player;
        LevelMgr levels = GameApp.levelMgr;
        player.SaveCheatNomalLevel(23, true);
        player.UpdateMianLevel();

        Assert.Equal(GameMode.Normal, GameApp.Mode);
        Assert.Equal(5, player.SelectedMainLevel);
        Assert.Equal(3, player.SelectedSubLevel);
        Assert.Equal(23, player.SelectedLevel);
        Assert.Equal(2, levels.GetPackProcess(5, player.TopLevel));
        Assert.Equal(-2, levels.GetPackProcess(4, player.TopLevel));
        Assert.Equal(-1, levels.GetPackProcess(6, player.TopLevel));
        LevelInfo info = player.GetLevelInfo(GameMode.Normal, player.SelectedLevel);
        Assert.NotEmpty(info.words);

        player.HandleNormalLevelUp(1, info.mapSize, 0, 0f, true, false);
        Assert.Equal(24, player.TopLevel);
        Assert.Equal(3, levels.GetPackProcess(5, player.TopLevel));
    }

    [Theory]
    [InlineData(5, 1, 5, true, 1)]
    [InlineData(6, 2, 1, false, 1)]
    [InlineData(10, 2, 5, true, 1)]
    [InlineData(11, 3, 1, false, 1)]
    [InlineData(20, 4, 5, true, 1)]
    [InlineData(21, 5, 1, false, 2)]
    [InlineData(40, 5, 20, true, 2)]
    [InlineData(41, 6, 1, false, 2)]
    [InlineData(60, 6, 20, true, 2)]
    public void PackEdgesConvertBothWays(int level, int pack, int subLevel, bool lastOfPack, int boardGroup)
    {
        LevelMgr levels = GameApp.levelMgr;
        int p, s;
        levels.ConvertToPackAndSubLevel(level, out p, out s);
        Assert.Equal(pack, p);
        Assert.Equal(subLevel, s);
        Assert.Equal(level, levels.ConvertToLevel(pack, subLevel));
        Assert.Equal(lastOfPack, levels.IsLastLevelOfPack(level));
        Assert.Equal(boardGroup, levels.GetPackSizeUnlocked(level));
        Assert.Equal(pack == 4 || pack == 6, levels.IsLastPackOfBoard(pack));

        // Player's hard-coded pack ends (5, 10, 15, 20, then every 20) must agree with the packs file.
        GameApp.player.SetCheatSelectedLevel(level);
        MethodInfo mainFinished = typeof(Player).GetMethod("IsMainLevelFinished", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.Equal(lastOfPack, (bool)mainFinished.Invoke(GameApp.player, null));
    }

    [Fact]
    public void LevelPastTheLastCountsAsFinishedInTheLastPack()
    {
        LevelMgr levels = GameApp.levelMgr;
        Assert.Equal(60, levels.levelCount);
        Assert.Equal(levels.packCount, levels.ConvertToPack(61));
        Assert.Equal(-2, levels.GetPackProcess(levels.packCount, 61));
    }

    [Fact]
    public void DailyLevelIsTheDayCountSinceDpBeginAndPaysOnce()
    {
        LevelMgr levels = GameApp.levelMgr;
        Player player = GameApp.player;
        DateTime begin = DateTime.ParseExact(AY_Data.GetString("gameparams", "dp_begin"), "yyyy-MM-dd", CultureInfo.InvariantCulture);
        int today = (DateTime.Now.Date - begin).Days;
        Assert.Equal(today, levels.CurrentDailyLevel);
        Assert.InRange(today, 1, levels.dailyLevelCount);
        Assert.True(levels.GetLevelInfo(LevelMgr.LEVEL_CATEG_DAILY, today)["words"].Count > 0);

        bool wasFinished = levels.IsCurrentLevelFinished;
        player.SaveDailyTopReachedLevel();
        Assert.Equal(!wasFinished, levels.IsEffectiveDailyLevel);

        int coins = GoodsManager.coinCount;
        player.HandleDailyLevelWin(today, 4, 1);
        int reward = AY_Data.GetInt("appparams", "dp_reward_hint", 0);
        Assert.Equal(coins + (wasFinished ? 0 : reward), GoodsManager.coinCount);
        Assert.False(levels.IsEffectiveDailyLevel);
        Assert.Equal(2, player.GetDailyLevelState());

        player.HandleDailyLevelWin(today, 4, 1);
        Assert.Equal(coins + (wasFinished ? 0 : reward), GoodsManager.coinCount);
    }

    [Fact]
    public void MasterLevelsPlayInOrderFromTheMasterData()
    {
        Player player = GameApp.player;
        player.UpdateMasterLevel();
        Assert.Equal(GameMode.Master, GameApp.Mode);
        int level = player.TopMasterLevel;
        Assert.True(GameApp.levelMgr.GetLevelInfo(LevelMgr.LEVEL_CATEG_MASTER, level)["words"].Count > 0);

        Player.LevelWinInfo win = player.HandleMasterLevelUp(1, 7, 0);
        Assert.Equal(level, win.SelectedLevel);
        Assert.Equal(level + 1, player.TopMasterLevel);
        Assert.Equal(level + 1, AY_Data.GetInt("apprecorder", "MasterLevel", 0));
        Assert.Equal(level + 1 > GameApp.levelMgr.masterLevelCount, player.IsFinishMasterModeGame());
    }

    [Fact]
    public void ThumbnailOfALevelIsCapturedOnceAndCached()
    {
        LevelThumbnailCreater creater = LevelThumbnailCreater.instance;
        if (creater == null)
        {
            creater = new GameObject("LevelThumbnailCreater", typeof(RectTransform)).AddComponent<LevelThumbnailCreater>();
            GameFixture.SetField(creater, "m_CharItemPrefab", GameFixture.BlankPrefab<ThumbnailCharItem>());
            Sprite bg = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            GameFixture.SetField(creater, "m_LevelBg", new Sprite[] { bg, bg, bg, bg, bg });
            creater.CreateLevelGrids();
        }
        creater.ClearCache();
        LevelInfo info = GameApp.player.GetLevelInfo(GameMode.Normal, 6);

        Sprite first = null;
        creater.FetchThumbnail(info.queue, info.mapSize, true, s => first = s);
        game.RunUntil(() => first != null, 10);
        Assert.Equal((int)creater.gridSize.x, first.texture.width);

        Sprite second = null;
        creater.FetchThumbnail(info.queue, info.mapSize, true, s => second = s);
        Assert.Same(first, second);
    }
}
