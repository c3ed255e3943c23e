using System;
using System.IO;
using System.Text.RegularExpressions;
using RalbeVex.Public;
using Xunit;

/// <summary>
/// The player's state kept in AY_Data's categories survives a restart of the program, and
/// saved records are read back.
/// </summary>
[Collection("Game")]
public class PersistenceTests
{
    readonly GameFixture game;

    public PersistenceTests(GameFixture game)
    {
        this.game = game;
    }

    /// <summary>
    /// The first run wins level 1 and finds EAT in level 2; the second, on the same data folder,
    /// shows the coins won and plays level 2 with EAT found.
    /// </summary>
    [Fact]
    public void ProgressCoinsAndTheLevelRecordSurviveARestart()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-restart-" + Guid.NewGuid().ToString("N"));
        try
        {
            string first = GameFixture.RunHost(data, "tap btn_MainLevel", "swipe ACT", "swipe CAT", "tap btn_Next",
                "tap btn_CloseDialog", "tap btn_CloseDialog", "swipe EAT");
            string coins = Regex.Match(first, "\"× (\\d+)\"").Groups[1].Value;
            Assert.NotEmpty(coins);

            string second = GameFixture.RunHost(data, "tap btn_CloseDialog", "tap btn_MainLevel");
            Assert.StartsWith("screen HomeScreen", second.Substring(second.IndexOf("screen ")));
            Assert.Contains("texts: \"" + coins + "\"", second);
            string level = second.Substring(second.IndexOf("> tap btn_MainLevel"));
            Assert.Contains("texts: \"E\" \"A\" \"T\" \"" + coins + "\"", level);
            Assert.Contains("wheel: E T A", level);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    /// <summary>
    /// The answer a notification suggests is a word of the top level not found yet, by its saved
    /// record in the old or the current format.
    /// </summary>
    [Theory]
    [InlineData("n", "'ACT'")]
    [InlineData("q_0_0_ACT_0_0_0", "'CAT'")]
    [InlineData("v=2|t=0|h=0,0|r=0,ACT|c=ACT@3:2|s=00", "'CAT'")]
    public void NotificationAnswerIsAWordNotFoundYet(string record, string answer)
    {
        game.Home();
        GameCheat.ExecuteCheatCode("gotolevel1");
        AY_Data.SetString("hintrecorder", "1", record, true);
        Assert.Equal(answer, game.App.GetCurrentLevelAnswer());
    }
}
