using RalbeVex.Public;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// Playing a level from HomeScreen's play button, finishing it, hints, and the coin
/// rewards of star words, the gold letter and bonus words.
/// </summary>
[Collection("Game")]
public class PlayTests
{
    readonly GameFixture game;

    public PlayTests(GameFixture game)
    {
        this.game = game;
    }

    /// <summary>
    /// Coins held set to `count` through the item store.
    /// </summary>
    internal static void SetCoins(int count)
    {
        AY_ItemMgr.ConsumeItem(GoodsManager.COIN, GoodsManager.coinCount, null, null, "test");
        GoodsManager.IncreaseCoin(count);
    }

    /// <summary>
    /// A right word, the same word again (already found), a bonus word and a non-word, on a
    /// word-list and on a crossword level; the record and bonus words are read back when the level
    /// is played again.
    /// </summary>
    [Theory]
    [InlineData(11, "LOW", "OWL", "BWO", "v=2|t=0|h=0,0,0|r=LOW,0,0|c=BLOW@3:1,4:2|s=00")]
    [InlineData(21, "TEN", "NET", "SNT", "v=2|t=1|h=0,0,0@|r=TEN,0,0@0_TEN|c=ENOST@--N--STONE--T---TEN-|s=00")]
    public void WordsAreJudgedAndTheRecordIsReadBack(int level, string right, string bonus, string wrong, string record)
    {
        CoreController core = game.Play(level);
        game.Do("swipe " + right);
        Assert.Equal(new[] { right, "0", "0" }, core.recordInfo.revaealedWords);
        game.Do("swipe " + right);
        Assert.Equal(1, GameFixture.GetField<int>(core, "pressRevealedAnsCount"));
        Assert.Empty(core.CurLevelExtraList);
        game.Do("swipe " + bonus);
        Assert.Equal(new[] { bonus }, core.CurLevelExtraList);
        Assert.Equal(bonus, AY_Data.GetString("hidewords", level.ToString()));
        game.Do("swipe " + wrong);
        Assert.Equal(0, GameFixture.GetField<int>(core, "pressRevealedAnsCount"));
        Assert.Equal(new[] { bonus }, core.CurLevelExtraList);
        Assert.Equal(new[] { right, "0", "0" }, core.recordInfo.revaealedWords);
        Assert.Equal(4, core.TryPressCount);
        Assert.Equal(record, AY_Data.GetString("hintrecorder", level.ToString()));

        game.Home();
        game.Do("tap btn_MainLevel");
        core = game.Core();
        Assert.Equal(new[] { right, "0", "0" }, core.recordInfo.revaealedWords);
        Assert.Equal(new[] { bonus }, core.CurLevelExtraList);
    }

    /// <summary>
    /// Records of earlier versions: the old "q_" format, one that keeps the gold letter off ("g="),
    /// and one of an earlier version of the level. A hint saves it in the current format.
    /// </summary>
    [Theory]
    [InlineData("q_1_0_0_TEA_0_0", "0,TEA", "v=2|t=0|h=2,0|r=0,TEA|c=AET@3:2|s=00")]
    [InlineData("g=2|t=0|h=1,0|r=0,TEA|c=AET@3:2|s=00", "0,TEA", "g=2|t=0|h=2,0|r=0,TEA|c=AET@3:2|s=00")]
    [InlineData("v=2|t=0|h=2,2|r=0,TEA|c=AEST@4:2|s=00", "EAT,0", "v=2|t=0|h=3,2|r=EAT,0|c=AET@3:2|s=00")]
    public void SavedRecordsOfEarlierVersionsAreReadAndSavedInTheCurrentFormat(string record, string found, string saved)
    {
        CoreController core = game.Play(2, record);
        Assert.Equal(found, string.Join(",", core.recordInfo.revaealedWords));
        SetCoins(500);
        game.Do("tap btn_Hint");
        Assert.Equal(saved, AY_Data.GetString("hintrecorder", "2"));
    }

    /// <summary>
    /// The last word of a level pays its reward and moves the player on; the last level of a pack
    /// (levels 5, 10, 15, 20 and 40) shows the pack's win dialog. Its next button plays
    /// the next level.
    /// </summary>
    [Theory]
    [InlineData(1, "ACT CAT", "WinLevelDialog")]
    [InlineData(5, "ADD DAD", "WinMainLevelDialog")]
    [InlineData(25, "HIT THE TIE WET WITH WHITE", "WinLevelDialog")]
    public void FinishingALevelSavesProgressAndCoinsAndNextPlaysTheNext(int level, string words, string dialog)
    {
        game.Play(level);
        int coins = GoodsManager.coinCount;
        foreach (string word in words.Split(' '))
        {
            game.Do("swipe " + word);
        }
        Player.LevelWinInfo win = GameApp.player.lastLevelWinInfo;
        Assert.Equal(level, win.SelectedLevel);
        Assert.True(win.Reward > 0);
        Assert.Equal(coins + win.Reward, AY_Data.GetInt("ay_item_recorder", GoodsManager.COIN));
        Assert.Equal(level + 1, GameApp.player.TopLevel);
        Assert.Equal(level + 1, AY_Data.GetInt("apprecorder", "Level"));
        Assert.EndsWith("|s=01", AY_Data.GetString("hintrecorder", level.ToString()));
        Assert.NotNull(game.Views.GetDialog(dialog));

        game.Do("tap btn_Next");
        Assert.Null(game.Views.GetDialog(dialog));
        Assert.Equal(level + 1, game.Core().Level);
    }

    /// <summary>
    /// Levels 15 and 20 end packs by Player's rule, and each win names the pack that ends there.
    /// </summary>
    [Fact]
    public void EachPackWinNamesThePackItsLevelEnds()
    {
        foreach (var (level, title) in new[] { (15, "Seedling"), (20, "Sapling") })
        {
            CoreController core = game.Play(level);
            foreach (string word in core.levelInfo.words)
            {
                game.Do("swipe " + word);
            }
            WinMainLevelDialog win = game.View<WinMainLevelDialog>();
            Assert.Equal(title + " complete!", GameFixture.GetField<UnityEngine.UI.Text>(win, "m_GradeTitleText").text);
        }
    }

    /// <summary>
    /// A hint costs hint_cost, or the pushed discount's price while it lasts, and is recorded; with
    /// too few coins it takes nothing and offers more hints.
    /// </summary>
    [Theory]
    [InlineData(null, 500, 120, "v=2|t=0|h=1,0|r=0,0|c=AET@3:2|s=00")]
    [InlineData("0.5", 500, 60, "v=2|t=0|h=1,0|r=0,0|c=AET@3:2|s=00")]
    [InlineData(null, 100, 0, null)]
    public void HintTakesItsPriceAndRecordsTheLetter(string discount, int coins, int price, string record)
    {
        game.Home();
        if (discount != null)
        {
            game.App.DealWithNotificationSource("{\"source\":\"hint_discd\",\"discount\":" + discount + ",\"time\":600}", false);
        }
        try
        {
            CoreController core = game.Play(2);
            SetCoins(coins);
            game.Do("tap btn_Hint");
            Assert.Equal(coins - price, GoodsManager.coinCount);
            Assert.Equal(coins - price, AY_Data.GetInt("ay_item_recorder", GoodsManager.COIN));
            Assert.Equal(record, AY_Data.GetString("hintrecorder", "2"));
            Assert.Equal(price > 0 ? "E" : "", core.GetAnswerBox(0, 0).Character.text);
            Assert.Equal(price == 0, game.Views.GetDialog("MoreHintDialog") != null);
        }
        finally
        {
            // The discount runs out.
            GameApp.SurplusDiscdTime = 0;
            game.Frames(1);
        }
    }

    /// <summary>
    /// The star word, the half-star word (through its task), the crossword's star and the first
    /// word holding the gold letter pay coins; the last word swiped pays `reward`.
    /// </summary>
    [Theory]
    [InlineData(6, "HOW SHOW", 20)]
    [InlineData(8, "NET NOT ONE", 10)]
    [InlineData(21, "TEN", 10)]
    [InlineData(13, "CAR", 15)]
    [InlineData(13, "CAR FACT", 0)]
    public void StarWordsAndTheGoldLetterPayCoins(int level, string words, int reward)
    {
        game.Play(level);
        int coins = 0;
        foreach (string word in words.Split(' '))
        {
            coins = GoodsManager.coinCount;
            game.Do("swipe " + word);
        }
        Assert.Equal(coins + reward, GoodsManager.coinCount);
    }

    /// <summary>
    /// A bonus word fills the bonus-words task to its goal; the bonus words button then opens the
    /// dialog that pays the goal's reward, told once to the coin counters, and the task goes on to
    /// its next goal.
    /// </summary>
    [Fact]
    public void BonusWordFillsTheBonusWordsTaskWhoseRewardTheBonusButtonPays()
    {
        game.Play(11);
        game.Do("swipe LOW");
        TaskManager tasks = TaskManager.Instance;
        while (tasks.TaskCanComplete("CoinsExtraWords"))
        {
            tasks.CompleteTaskAndGetReword("CoinsExtraWords");
        }
        int goal;
        int left = tasks.CalculateExtraWords(AnswerWordsMgr.AllExtraWords, out goal);
        GameCheat.ExecuteCheatCode("extraword" + (goal - 1 - left));
        Assert.False(tasks.TaskCanComplete("CoinsExtraWords"));
        game.Do("swipe OWL");
        Assert.True(tasks.TaskCanComplete("CoinsExtraWords"));

        int coins = GoodsManager.coinCount;
        int reward = tasks.GetRewardByName("CoinsExtraWords");
        int told = 0;
        UnityAction<int, string> count = (amount, item) => told++;
        GoodsManager.onGoodsIncrease.AddListener(count);
        game.Do("tap btn_Extra");
        GoodsManager.onGoodsIncrease.RemoveListener(count);
        Assert.NotNull(game.Views.GetDialog("ExtraProgressDialog"));
        Assert.Equal(coins + reward, GoodsManager.coinCount);
        Assert.Equal(1, told);
        Assert.False(tasks.TaskCanComplete("CoinsExtraWords"));
    }
}
