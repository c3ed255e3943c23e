using RalbeVex.Public;
using Xunit;

[Collection("Game")]
public class RedeemTests
{
    readonly GameFixture game;

    public RedeemTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void CodeFromTheShareServerGivesItsItemsAndRestoresTheLevel()
    {
        GameCheat.ExecuteCheatCode("gotolevel3");
        EconomyKit.SetCoins(0);
        RedeemDialog dialog = game.OpenDialog<RedeemDialog>(null, "BtnExcuteRedeem");
        dialog.CodeInputField.text = "restore20";

        EconomyKit.Click(dialog, "BtnExcuteRedeem");
        string message = EconomyKit.PressAlertOk(game);

        Assert.StartsWith("Your progress is back", message);
        Assert.Equal(50, GoodsManager.coinCount);
        Assert.Equal(20, GameApp.player.TopLevel);
        game.Views.CloseDialog(dialog);
        game.Frames(2);
    }

    [Theory]
    [InlineData("", 1)]
    [InlineData("NOSUCHCODE", 4)]
    public void EmptyOrUnknownCodeIsRefusedAndGivesNothing(string code, int expected)
    {
        EconomyKit.SetCoins(7);
        int result = -1;
        AY_Redeem.FetchRedeem(code, r => result = r);
        EconomyKit.PressAlertOk(game);
        Assert.Equal(expected, result);
        Assert.Equal(7, GoodsManager.coinCount);
    }

    [Theory]
    [InlineData("restore-20", "RESTORE20")]
    [InlineData("a b_c!9", "ABC9")]
    [InlineData("WELCOME100", "WELCOME100")]
    public void RedeemInputKeepsOnlyUppercaseLettersAndDigits(string typed, string kept)
    {
        RedeemDialog dialog = game.OpenDialog<RedeemDialog>(null);
        dialog.CodeInputField.text = typed;
        Assert.Equal(kept, dialog.CodeInputField.text);
        game.Views.CloseDialog(dialog);
        game.Frames(2);
    }
}
