/*
 * Checks redeem codes entered in RedeemDialog from the settings dialog. The typed text is
 * normalized as it is entered, and btn_ExcuteRedeem applies the code and confirms it in an
 * AY_AlertDialog. The OK button on that alert returns control to RedeemDialog. The codes tested
 * pay coins, restore a level and turn on the remove-ads flag in AY_Data.
 */
using RalbeVex.Public;
using Xunit;

/// <summary>
/// Redeem codes typed in RedeemDialog, fetched from the share server and applied.
/// </summary>
[Collection("Game")]
public class RedeemTests
{
    readonly GameFixture game;

    public RedeemTests(GameFixture game)
    {
        this.game = game;
    }

    /// <summary>
    /// The coins are saved and reach the home screen's counter, shown again once the code's
    /// dialogs are closed.
    /// </summary>
    [Fact]
    public void CodeFromSettingsIsTypedInCapitalsAndPaysItsCoins()
    {
        game.Home();
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 0);
        // Re-entering HomeScreen after the count is zeroed makes its counter start from 0, so the
        // later check of 100 shows the redeemed coins reaching it.
        game.Views.GotoScreen("HomeScreen");
        game.Home();
        HomeScreen home = game.View<HomeScreen>();
        Assert.Equal("0", home.HintCount.text);

        game.Do("tap btn_Setting", "tap btn_Redeem", "type CodeInputField welcome-100");
        // welcome-100 becomes WELCOME100: the letters are capitalized and the hyphen is dropped,
        // while the digits are kept.
        Assert.Equal("WELCOME100", game.View<RedeemDialog>().CodeInputField.text);

        game.Do("tap btn_ExcuteRedeem");
        Assert.Equal("You got 100 coins!", game.View<AY_AlertDialog>().m_MessageText.text);
        Assert.Equal(100, GoodsManager.coinCount);
        game.Do("tap btn_OK");
        Assert.True(game.View<RedeemDialog>().interactable);
        game.Do("tap btn_CloseDialog", "tap btn_CloseDialog");
        Assert.Equal("100", home.HintCount.text);
    }

    [Fact]
    public void RestoreCodeMovesThePlayerToItsLevel()
    {
        game.Home();
        GameCheat.ExecuteCheatCode("gotolevel3");
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 0);

        game.Do("tap btn_Setting", "tap btn_Redeem", "type CodeInputField RESTORE20", "tap btn_ExcuteRedeem", "tap btn_OK");
        Assert.Equal(20, GameApp.player.TopLevel);
        Assert.Equal(20, AY_Data.GetInt("apprecorder", "Level"));
        // The count was set to 0 before redeeming, so RESTORE20 also grants 50 coins along with
        // the level.
        Assert.Equal(50, GoodsManager.coinCount);
    }

    [Theory]
    [InlineData("NOADS")]
    [InlineData("VIP")]
    public void NoAdsAndSuperCodesRemoveTheAds(string code)
    {
        game.Home();
        // The flag is cleared before and after the test, so each code must set it on its own, and
        // tests that follow start with ads on.
        AY_Data.SetInt("sys", "is_removeads", 0, true);
        try
        {
            game.Do("tap btn_Setting", "tap btn_Redeem", "type CodeInputField " + code, "tap btn_ExcuteRedeem", "tap btn_OK");
            Assert.Equal(1, AY_Data.GetInt("sys", "is_removeads", 0));
        }
        finally
        {
            AY_Data.SetInt("sys", "is_removeads", 0, true);
        }
    }
}
