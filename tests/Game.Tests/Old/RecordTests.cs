using RalbeVex.Public;
using UnityEngine;
using Xunit;

/// <summary>
/// The level data, the thesaurus and the per-level hint records, as the game reads them.
/// </summary>
[Collection("Game")]
public class RecordTests
{
    readonly GameFixture game;

    public RecordTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void LevelInfoReadsWordListAndCrosswordLevelsFromTheDataFiles()
    {
        LevelInfo list = new LevelInfo(GameApp.levelMgr.GetLevelInfo("levels", 13), 13);
        Assert.Equal(0, list.type);
        Assert.Equal(5, list.mapSize);
        Assert.Equal(new[] { "ART", "CAR", "FAR", "FACT", "CRAFT" }, list.words);
        Assert.Equal("C", list.goldenLetter);

        LevelInfo crossword = new LevelInfo(GameApp.levelMgr.GetLevelInfo("levels", 21), 21);
        Assert.Equal(1, crossword.type);
        Assert.Equal("TSEON", crossword.queue);
        Assert.Equal("STONE", crossword.starWord);
        SolutionInfo note = crossword.solutionInfo[1];
        Assert.Equal(new object[] { "NOTE", 0, 2, (int)LayoutDirection.right }, new object[] { note.word, note.col, note.row, note.direction });
        Assert.Equal(new object[] { 5, 4 }, new object[] { crossword.realMapsize.row, crossword.realMapsize.column });
        Assert.Equal(new[] { new Vector2(1, 4), new Vector2(3, 3) }, crossword.StarPos);
    }

    [Theory]
    [InlineData("STONE", true, true)]
    [InlineData("AT", true, true)]
    [InlineData("OWL", true, false)]
    [InlineData("TSEON", false, false)]
    public void AnswerWordsMgrAcceptsThesaurusWordsOnly(string word, bool answer, bool hint)
    {
        Assert.Equal(answer, GameApp.answerWordsMgr.IsValidAnswerWords(word));
        Assert.Equal(hint, GameApp.answerWordsMgr.IsValidHintWords(word));
    }

    [Theory]
    [InlineData("n", false, 0)]
    [InlineData("q_2_1_ACT_0_0_1", true, 3)]
    [InlineData("120011", true, 3)]
    [InlineData("v=2|t=0|h=1,2|r=0,CAT|c=ACT@3:2|s=01", true, 3)]
    [InlineData("v=2|t=0|h=0,1|r=ACT,0|c=ACT@3:2|s=00", false, 1)]
    public void HintRecordsOfEveryFormatGiveTheHintsUsed(string record, bool solved, int hints)
    {
        AY_Data.SetString("hintrecorder", "20", record, true);
        bool isSolved;
        int hintCount;
        GameApp.player.HintGetLevelUsedCount(4, 5, out isSolved, out hintCount);
        AY_Data.DeleteKey("hintrecorder", "20");
        Assert.Equal(solved, isSolved);
        Assert.Equal(hints, hintCount);
    }

    [Theory]
    [InlineData("n", "'ACT'")]
    [InlineData("q_0_0_ACT_0_0_0", "'CAT'")]
    [InlineData("v=2|t=0|h=0,0|r=ACT,0|c=ACT@3:2|s=00", "'CAT'")]
    [InlineData("v=2|t=0|h=0,0|r=0,ACT|c=ACT@3:2|s=00", "'CAT'")]
    public void CurrentLevelAnswerIsAWordNotFoundYet(string record, string answer)
    {
        GameCheat.ExecuteCheatCode("gotolevel1");
        AY_Data.SetString("hintrecorder", "1", record, true);
        string current = game.App.GetCurrentLevelAnswer();
        AY_Data.DeleteKey("hintrecorder", "1");
        Assert.Equal(answer, current);
    }
}
