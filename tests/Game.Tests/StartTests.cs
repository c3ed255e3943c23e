/*
 * Checks that the shared fixture has started: views inited, levels loaded and a player present. It
 * also runs the game as a separate host on a new, empty data directory, and that run must open
 * HomeScreen as its first screen and log no exception.
 */
using System;
using System.IO;
using Xunit;

/// <summary>
/// The start.
/// </summary>
[Collection("Game")]
public class StartTests
{
    readonly GameFixture game;

    public StartTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void StartInitialisesEveryManagerAndEntersHomeWithoutAnError()
    {
        Assert.True(game.Views.Inited);
        Assert.True(GameApp.levelMgr.levelCount > 0);
        Assert.NotNull(GameApp.player);

        // A unique temp directory gives the host no saved data. It is deleted recursively
        // afterwards.
        string dataPath = Path.Combine(Path.GetTempPath(), "game-start-" + Guid.NewGuid().ToString("N"));
        try
        {
            string output = GameFixture.RunHost(dataPath);
            // Output before the first "screen " line is skipped, so the first screen entered must
            // be HomeScreen.
            Assert.StartsWith("screen HomeScreen", output.Substring(output.IndexOf("screen ")));
            Assert.DoesNotContain("[Exception]", output);
        }
        finally
        {
            Directory.Delete(dataPath, true);
        }
    }
}
