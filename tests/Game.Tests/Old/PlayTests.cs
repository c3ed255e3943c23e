using System;
using System.Reflection;
using RalbeVex.Public;
using SYVORIX;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 2 to 5 on PlayScreen, opened by name as the game opens it, with a blank prefab.
/// </summary>
[Collection("Game")]
public class PlayTests
{
    readonly GameFixture game;

    public PlayTests(GameFixture game)
    {
        this.game = game;
        if (game.Views.FindPrefabInPrePrabsArr("PlayScreen") == null)
        {
            game.RegisterPrefabs(PlayScreenPrefab(), GameFixture.BlankPrefab<CollectionDialog>(), GameFixture.BlankPrefab<WinLevelDialog>());
        }
    }

    /// <summary>
    /// PlayScreen with its core "Core" under it; every serialized engine reference is a blank
    /// object, the pools' prefabs are blank letter and answer boxes.
    /// </summary>
    static GameObject PlayScreenPrefab()
    {
        GameObject prefab = GameFixture.BlankPrefab<PlayScreen>("BtnHint");
        PlayScreen screen = prefab.GetComponent<PlayScreen>();
        UnityEngine.Object.DestroyImmediate(GameFixture.GetField<CoreController>(screen, "m_CoreController").gameObject);
        GameObject coreGo = GameFixture.BlankPrefab<CoreController>();
        coreGo.name = "Core";
        coreGo.transform.SetParent(prefab.transform, false);
        CoreController core = coreGo.GetComponent<CoreController>();
        GameFixture.SetField(screen, "m_CoreController", core);
        GameFixture.GetField<RendererSorting>(core, "m_MeshLineRenderer").gameObject.AddComponent<LineRenderer>();
        GameFixture.SetField(GameFixture.GetField<CharButtonPool>(core, "m_CharButtonPool"), "m_Prefab", GameFixture.BlankPrefab<CharButton>());
        foreach (string name in new[] { "m_normallayoutAnswerGroup", "m_crossylayoutAnswerGroup" })
        {
            LayoutAnswerGroupBase group = GameFixture.GetField<LayoutAnswerGroupBase>(core, name);
            GameFixture.SetField(group, "m_CoreController", core);
            GameFixture.SetField(group, "m_AnswerCharPrefab", GameFixture.BlankPrefab<AnswerBox>());
            GameFixture.FillBlank(group);
        }
        // The engine components the core reads from its objects.
        GameFixture.GetField<LayoutAnswerGroupBase>(core, "m_normallayoutAnswerGroup").answerContainer.AddComponent<HorizontalLayoutGroup>();
        GameFixture.GetField<GameObject>(core, "m_ShuffleBtn").AddComponent<Image>();
        // The crossword's boxes sit right under its group, which the core empties for each level.
        LayoutCrossyAnswerGroup crossy = GameFixture.GetField<LayoutCrossyAnswerGroup>(core, "m_crossylayoutAnswerGroup");
        UnityEngine.Object.DestroyImmediate(crossy.answerContainer);
        GameFixture.SetField(crossy, "m_AnswerContainer", crossy.gameObject);
        // Serialized arrays and padding hold one blank entry, as the serializer gives them.
        GameFixture.SetField(core, "clickShaders", new Sprite[1]);
        LayoutCrossyAnswerGroup.ArrayLayout array = GameFixture.GetField<LayoutCrossyAnswerGroup.ArrayLayout>(crossy, "m_ArrayLayout");
        array.padding = new RectOffset();
        array.segments = new[] { new LayoutCrossyAnswerGroup.ArrayLayoutSegment() };
        GameFixture.SetField(array.segments[0], "m_MapSize", "");
        GameFixture.GetField<LayoutAnswerGroupBase.AnswerCharStyle>(crossy, "m_AnswerCharStyle").segments = new[] { new LayoutAnswerGroupBase.AnsBoxStyleSegment() };
        return prefab;
    }

    /// <summary>
    /// Moves the player to `level` and opens it; `fresh` drops its saved record and bonus words.
    /// </summary>
    CoreController OpenLevel(int level, bool fresh = true, string record = null)
    {
        CloseDialogs();
        GameCheat.ExecuteCheatCode("gotolevel" + level);
        if (fresh)
        {
            AY_Data.DeleteKey("hintrecorder", level.ToString());
            AY_Data.DeleteKey("hidewords", level.ToString());
            AY_Data.DeleteKey("hidewordscur", level.ToString());
        }
        if (record != null)
        {
            AY_Data.SetString("hintrecorder", level.ToString(), record, true);
        }
        CoreController core = Play();
        Assert.Equal(level, core.Level);
        return core;
    }

    /// <summary>
    /// Opens PlayScreen by name on the selected level of `mode`, as a level button does.
    /// </summary>
    CoreController Play(GameMode mode = GameMode.Normal)
    {
        AY_Data.SetInt("apprecorder", "LevelFinished", -1, true);
        foreach (string seen in TutorialsSeen)
        {
            AY_Data.SetBool("eventrecorder", seen, true, true);
        }
        GameApp.Mode = mode;
        game.Views.GotoScreen("PlayScreen");
        CoreController core = GameFixture.GetField<CoreController>(game.Views.GetCurrScreen(), "m_CoreController");
        game.RunUntil(() => core.levelInfo != null && core.IsInteractable());
        return core;
    }

    /// <summary>
    /// The tutorials' records: the player has seen them all.
    /// </summary>
    static readonly string[] TutorialsSeen = { "FirstHTPEnd", "ShowHintShuffleTutorial", "ShowGoldLetterHandTutorialEnd",
        "ShowGoldenLetterTutorial", "ShowStarTutorial", "ShowSpecialLevelTutorial", "ShowCrossyTutorial", RecordKey.HideWordsShow };

    void CloseDialogs()
    {
        game.Frames(2);
        for (int i = 0; i < 10 && game.Views.GetDialogCount() > 0; i++)
        {
            game.Views.CloseAllDialog();
            game.Frames(3);
        }
    }

    /// <summary>
    /// Presses the word's letters on the wheel, first one down and the rest by passing over them,
    /// and lets go; then waits until the core takes input again unless the word ends the level.
    /// </summary>
    void Swipe(CoreController core, string word, bool wait = true)
    {
        string queue = core.levelInfo.queue;
        bool[] used = new bool[queue.Length];
        for (int i = 0; i < word.Length; i++)
        {
            int col = 0;
            while (used[col] || queue[col] != word[i])
            {
                col++;
            }
            used[col] = true;
            CharButton button = core.FindCharBtn(0, col);
            if (i == 0)
            {
                button.ClickArea.OnPointerDown(null);
            }
            else
            {
                button.HoverArea.OnPointerEnter(null);
            }
        }
        Assert.Equal(word, core.pressedString);
        core.OnFinishSelect(true);
        if (wait)
        {
            game.RunUntil(core.IsInteractable);
        }
    }

    [Fact]
    public void WordListLevelJudgesWordsAndKeepsRecord()
    {
        CoreController core = OpenLevel(11);
        Swipe(core, "LOW");
        Swipe(core, "LOW");
        Swipe(core, "OWL");
        Swipe(core, "BWO");
        Assert.Equal(new[] { true, false, false }, core.recordInfo.revealed);
        Assert.Equal(4, core.TryPressCount);
        Assert.Equal("v=2|t=0|h=0,0,0|r=LOW,0,0|c=BLOW@3:1,4:2|s=00", AY_Data.GetString("hintrecorder", "11"));
        Assert.Equal("OWL", AY_Data.GetString("hidewords", "11"));

        game.Views.GotoScreen("HomeScreen");
        core = OpenLevel(11, false);
        Assert.Equal(new[] { "LOW", "0", "0" }, core.recordInfo.revaealedWords);
        Assert.Equal(new[] { "OWL" }, core.CurLevelExtraList);
        Swipe(core, "OWL");
        Assert.Equal("OWL", AY_Data.GetString("hidewords", "11"));
    }

    [Fact]
    public void CrosswordLevelJudgesWordsAndKeepsRecord()
    {
        CoreController core = OpenLevel(21);
        Assert.Equal(GameMode.Crossy, core.gameMode);
        Swipe(core, "TEN");
        Swipe(core, "TEN");
        Swipe(core, "NET");
        Swipe(core, "SNT");
        Assert.Equal(new[] { "TEN", "0", "0" }, core.recordInfo.revaealedWords);
        Assert.Equal("NET", AY_Data.GetString("hidewords", "21"));
        Assert.Equal("v=2|t=1|h=0,0,0@|r=TEN,0,0@0_TEN|c=ENOST@--N--STONE--T---TEN-|s=00", AY_Data.GetString("hintrecorder", "21"));

        game.Views.GotoScreen("HomeScreen");
        core = OpenLevel(21, false);
        Assert.Equal(new[] { true, false, false }, core.recordInfo.revealed);
        Assert.Equal(new[] { 0 }, core.recordInfo.userStarIdx);
    }

    [Fact]
    public void EnteringEveryWordOfLevelOneLevelsUpSavesAndQueuesWinDialog()
    {
        CoreController core = OpenLevel(1);
        Player.LevelWinInfo before = GameApp.player.lastLevelWinInfo;
        int coins = GoodsManager.coinCount;
        Swipe(core, "ACT");
        Swipe(core, "CAT", false);
        game.RunUntil(() => GameApp.player.lastLevelWinInfo != before);
        Player.LevelWinInfo win = GameApp.player.lastLevelWinInfo;
        Assert.Equal(1, win.SelectedLevel);
        Assert.True(win.Reward > 0);
        Assert.Equal(coins + win.Reward, GoodsManager.coinCount);
        Assert.Equal(coins + win.Reward, AY_Data.GetInt("ay_item_recorder", GoodsManager.COIN));
        Assert.Equal(2, GameApp.player.TopLevel);
        Assert.Equal(2, AY_Data.GetInt("apprecorder", "Level"));
        Assert.EndsWith("|s=01", AY_Data.GetString("hintrecorder", "1"));
        game.RunUntil(() => game.Views.GetDialog("WinLevelDialog") != null);
        CloseDialogs();
    }

    [Theory]
    [InlineData(6, "SHOW", 20)]
    [InlineData(8, "NET NOT ONE", 10)]
    [InlineData(13, "ART CAR", 15)]
    [InlineData(21, "TEN", 10)]
    public void StarWordsAndGoldenLetterPayCoins(int level, string words, int reward)
    {
        CoreController core = OpenLevel(level);
        string[] list = words.Split(' ');
        int coins = 0;
        foreach (string word in list)
        {
            coins = GoodsManager.coinCount;
            Swipe(core, word);
        }
        Assert.Equal(coins + reward, GoodsManager.coinCount);
    }

    [Fact]
    public void BonusWordsFillTheExtraWordsTaskThatPaysItsReward()
    {
        CoreController core = OpenLevel(12);
        TaskManager tasks = TaskManager.Instance;
        while (tasks.TaskCanComplete("CoinsExtraWords"))
        {
            tasks.CompleteTaskAndGetReword("CoinsExtraWords");
        }
        int goal;
        int remain = tasks.CalculateExtraWords(AnswerWordsMgr.AllExtraWords, out goal);
        int missing = goal - 1 - remain;
        if (missing > 0)
        {
            GameCheat.ExecuteCheatCode("extraword" + missing);
        }
        Swipe(core, "RED");
        Swipe(core, "ERA");
        Assert.True(tasks.TaskCanComplete("CoinsExtraWords"));
        int coins = GoodsManager.coinCount;
        int reward = tasks.CompleteTaskAndGetReword("CoinsExtraWords");
        Assert.Equal(25, reward);
        Assert.Equal(coins + reward, GoodsManager.coinCount);
        Assert.False(tasks.TaskCanComplete("CoinsExtraWords"));
    }

    [Fact]
    public void HintCostsThePushDiscountedPriceAndRecordsItsLetter()
    {
        CoreController core = OpenLevel(2);
        GoodsManager.IncreaseCoin(200);
        game.App.DealWithNotificationSource("{\"source\":\"hint_discd\",\"discount\":0.5,\"time\":2}", false);
        Assert.Equal(60, GameApp.UseHintCount);
        int coins = GoodsManager.coinCount;
        game.Views.GetCurrScreen().transform.Find("BtnHint").GetComponent<AY_Button>().onClick.Invoke();
        Assert.Equal(coins - 60, GoodsManager.coinCount);
        Assert.Equal(new[] { 1, 0 }, core.recordInfo.hinted);
        Assert.Equal("E", core.GetAnswerBox(0, 0).Character.text);
        Assert.Equal("v=2|t=0|h=1,0|r=0,0|c=AET@3:2|s=00", AY_Data.GetString("hintrecorder", "2"));
        game.RunUntil(() => GameApp.UseHintCount == 120);
        CloseDialogs();
    }

    /// <summary>
    /// Level 2 (EAT, TEA) opened on a saved record: an old one, one that keeps the gold letter off
    /// ("g="), and one of an earlier version of the level, whose hints are spread over its words.
    /// A free hint then saves it in the new format.
    /// </summary>
    [Theory]
    [InlineData("q_1_0_0_TEA_0_0", "0,TEA", "v=2|t=0|h=2,0|r=0,TEA|c=AET@3:2|s=00", 2)]
    [InlineData("g=2|t=0|h=1,0|r=0,TEA|c=AET@3:2|s=00", "0,TEA", "g=2|t=0|h=2,0|r=0,TEA|c=AET@3:2|s=00", 2)]
    [InlineData("v=2|t=0|h=2,2|r=0,TEA|c=AEST@4:2|s=00", "EAT,0", "v=2|t=0|h=3,2|r=EAT,0|c=AET@3:2|s=00", 5)]
    public void SavedRecordsAreReadAndSavedAgainInTheNewFormat(string record, string found, string saved, int hints)
    {
        CoreController core = OpenLevel(2, true, record);
        Assert.Equal(found, string.Join(",", core.recordInfo.revaealedWords));
        core.UseHint(0, true);
        Assert.Equal(saved, AY_Data.GetString("hintrecorder", "2"));
        bool solved;
        int used;
        GameApp.player.HintGetLevelUsedCount("hintrecorder", 2, out solved, out used);
        Assert.Equal(hints, used);
    }

    [Fact]
    public void ReplayingASolvedLevelPaysNothing()
    {
        GameCheat.ExecuteCheatCode("gotolevel7");
        GameApp.player.SetCheatSelectedLevel(6);
        AY_Data.DeleteKey("hintrecorder", "6");
        CoreController core = Play();
        Player.LevelWinInfo before = GameApp.player.lastLevelWinInfo;
        int coins = GoodsManager.coinCount;
        Swipe(core, "HOW");
        Swipe(core, "WHO");
        Swipe(core, "SHOW", false);
        game.RunUntil(() => GameApp.player.lastLevelWinInfo != before);
        Assert.False(GameApp.player.lastLevelWinInfo.IsNewLevel);
        Assert.Equal(coins, GoodsManager.coinCount);
        Assert.Equal(7, GameApp.player.TopLevel);
        CloseDialogs();
    }

    [Fact]
    public void FinishingAMasterLevelRaisesTheMasterLevelAndPlaysTheNext()
    {
        CloseDialogs();
        int level = GameApp.player.TopMasterLevel;
        AY_Data.DeleteKey("masterrecorder", level.ToString());
        CoreController core = Play(GameMode.Master);
        Assert.Equal(level, core.Level);
        string[] words = core.levelInfo.words;
        for (int i = 0; i < words.Length; i++)
        {
            Swipe(core, words[i], i < words.Length - 1);
        }
        game.RunUntil(() => core.Level == level + 1 && core.IsInteractable());
        Assert.Equal(GameMode.Master, (GameMode)GameApp.player.lastLevelWinInfo.Mode);
        Assert.Equal(level + 1, GameApp.player.TopMasterLevel);
        Assert.Equal(level + 1, AY_Data.GetInt("apprecorder", "MasterLevel"));
    }

    [Fact]
    public void CrosswordHintsAreRecordedAndCountedByCell()
    {
        CoreController core = OpenLevel(21);
        core.UseHint(0, true);
        core.UseHint(0, true);
        Assert.Equal("v=2|t=1|h=2,1,0@16,17|r=0,0,0|c=ENOST@--N--STONE--T---TEN-|s=00", AY_Data.GetString("hintrecorder", "21"));
        bool solved;
        int hints;
        GameApp.player.HintGetLevelUsedCount("hintrecorder", 21, out solved, out hints);
        Assert.Equal(2, hints);
    }
}
