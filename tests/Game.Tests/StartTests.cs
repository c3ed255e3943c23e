using SYVORIX.UIFrame;
using Xunit;

/// <summary>
/// Job 1: the start.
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
        Assert.IsType<HomeScreen>(game.Views.GetCurrScreen());
        Assert.DoesNotContain(game.Log, line => line.StartsWith("Exception"));
    }
}
