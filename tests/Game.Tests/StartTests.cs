using SYVORIX.UIFrame;
using Xunit;

[Collection("Game")]
public class StartTests
{
    readonly GameFixture game;

    public StartTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void StartInitialisesManagersLoadsPlayerAndShowsFirstScreen()
    {
        Assert.Same(game.App, GameApp.Instance);
        Assert.True(GameApp.levelMgr.levelCount > 0);
        Assert.True(game.Views.Inited);
        Assert.Equal("HomeScreen", game.Views.GetCurrScreenName());
    }
}
