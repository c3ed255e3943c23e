using System.Linq;
using RalbeVex.Public;
using SimpleJSON;
using Xunit;

[Collection("Game")]
public class PuzzleTests
{
    readonly GameFixture game;

    public PuzzleTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void CreatedPuzzleIsFetchedBackByItsIdAndPassed()
    {
        string[] words = { "CAT", "TEA" };
        JSONNode grid = LevelFactory.GenerateMap(4, words);
        Assert.Equal(16, grid["queue"].Value.Length);
        Assert.Equal("AACETT", new string(grid["queue"].Value.Where(c => c != LevelInfo.NULL_CHAR).OrderBy(c => c).ToArray()));

        bool created = false;
        string id = null;
        AY_Puzzle.CreatePuzzle(grid.ToString(), r => { created = true; id = r; });
        game.RunUntil(() => created);
        Assert.False(string.IsNullOrEmpty(id));

        int ret = -1;
        string fetched = null;
        AY_Puzzle.FetchPuzzle(id, (r, p) => { ret = r; fetched = p; });
        game.RunUntil(() => ret >= 0);
        Assert.Equal(0, ret);
        LevelInfo puzzle = new LevelInfo(JSONNode.Parse(fetched), 0);
        Assert.Equal(grid["queue"].Value, puzzle.queue);
        Assert.Equal(new[] { "TEA", "CAT" }, puzzle.words);

        bool? passed = null;
        AY_Puzzle.PassPuzzle(id, ok => passed = ok);
        game.RunUntil(() => passed != null);
        Assert.True(passed);
    }

    [Fact]
    public void UnknownPuzzleIdFailsToFetchAndPass()
    {
        int ret = -1;
        string fetched = "x";
        AY_Puzzle.FetchPuzzle("zz", (r, p) => { ret = r; fetched = p; });
        game.RunUntil(() => ret >= 0);
        Assert.Equal(1, ret);
        Assert.Null(fetched);

        bool? passed = null;
        AY_Puzzle.PassPuzzle("zz", ok => passed = ok);
        game.RunUntil(() => passed != null);
        Assert.False(passed);
    }
}
