/*
 * Checks the settings dialog's texts and the SDK alert raised by an unknown redeem code. It also
 * checks how lookups of missing keys fall back.
 */
using RalbeVex.Public;
using Xunit;

/// <summary>
/// The game's texts (AY_Localization) and the SDK's (AY_LocalizationForAY) as the views
/// show them.
/// </summary>
[Collection("Game")]
public class LocalizationTests
{
    readonly GameFixture game;

    public LocalizationTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void ViewsShowTheGameAndSdkTextsOfTheLanguage()
    {
        game.Home();
        // Sound is unmuted so that the toggle's text reads "SOUND ON".
        AY_AudioMgr.soundMute = false;
        // A known coin count, so the end of the test can show that the failed redeem paid nothing.
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 7);

        game.Do("tap btn_Setting");
        SettingDialog setting = game.View<SettingDialog>();
        Assert.Equal("Version 1.0.0", setting.VerText.text);
        Assert.Equal("SOUND ON", setting.SoundText.text);

        // An unknown redeem code: the SDK's title and button around the server's message.
        game.Do("tap btn_Redeem", "type CodeInputField NOSUCHCODE", "tap btn_ExcuteRedeem");
        AY_AlertDialog alert = game.View<AY_AlertDialog>();
        Assert.Equal("Error", alert.m_TitleText.text);
        Assert.Equal("This code is not valid.", alert.m_MessageText.text);
        Assert.Equal("OK", alert.m_OKText.text);
        game.Do("tap btn_OK");
        Assert.Equal(7, GoodsManager.coinCount);
    }

    [Fact]
    public void MissingTextFallsBackToItsKeyOrTheGivenDefault()
    {
        // A known view with a missing key returns the key itself.
        Assert.Equal("NoSuchText", AY_Localization.GetViewText("SettingDialog", "NoSuchText"));
        // An unknown view returns the default that is passed in.
        Assert.Equal("SOUND", AY_Localization.GetViewText("NoSuchView", "SettingSoundOn", "SOUND"));
        Assert.Equal("NoSuchText", AY_Localization.GetText("NoSuchText"));
        // A key that exists returns its text, trailing space included.
        Assert.Equal("Score: ", AY_Localization.GetText("WinSubLevel4"));
    }
}
