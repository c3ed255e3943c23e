using RalbeVex.Public;
using Xunit;

/// <summary>
/// Job 18: looking up a level's word in the dictionary, as DicDialog does.
/// </summary>
[Collection("Game")]
public class DictionaryTests
{
    readonly GameFixture game;

    public DictionaryTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void QueryOfAnAnswerWordSucceedsAndOfANonWordFails()
    {
        string word = GameApp.levelMgr.GetLevelInfo(LevelMgr.LEVEL_CATEG_NORMAL, 1)["words"][0].Value;
        AY_Dictionary.PreloadWords(new[] { word });
        AY_QueryWordDetail known = null;
        AY_QueryWordDetail unknown = null;
        AY_Dictionary.QueryWord(word, detail => known = detail);
        AY_Dictionary.QueryWord("QZXV", detail => unknown = detail);
        game.RunUntil(() => known != null && unknown != null, 60);

        Assert.Equal(AY_QueryWordStatus.QuerySucceed, known.queryWordStatus);
        Assert.NotEmpty(known.queryWordDefinitions[0].wordDefinitions[0].wordDefinition);
        Assert.Equal(AY_QueryWordStatus.QueryWordEmpty, unknown.queryWordStatus);
    }
}
