/*
 * Drives cheat codes both through the settings screen's cheat dialog and by direct calls. It then
 * checks the text of the AY_AlertDialog on top, the player's levels, the sandbox value kept under
 * sys, or the sound test's rows. The dialog is made reachable by setting two flags through
 * GameFixture.SetField. Tests that set these flags or the sandbox value put them back, in finally
 * or at their end, as all tests share one game.
 */
using RalbeVex.Public;
using Xunit;

/// <summary>
/// Codes typed in the unlocked cheat dialog (GameCheat.ExecuteCheatCode), and the SDK's
/// back door (AY_Backdoor.DealCommand) that takes the codes the game doesn't know.
/// </summary>
[Collection("Game")]
public class CheatTests
{
    readonly GameFixture game;

    public CheatTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void CheatDialogRunsGameCodesThenBackDoorCommandsAndNamesUnknownOnes()
    {
        game.Home();
        GameFixture.SetField(typeof(SettingDialog), "ifCheat", true);
        GameFixture.SetField(typeof(CheatDialog), "cheatUnlocked", true);
        // Sandbox starts at 0, so the 7 read after the back-door command can only come from that
        // command.
        AY_Data.SetInt("sys", "sandbox", 0);
        try
        {
            game.Do("tap btn_Setting", "tap btn_CheatDialog", "type CheatInputField gotolevel9", "tap btn_DoCheat");
            Assert.Equal("Level 9", ((AY_AlertDialog)PlayerInput.Top()).m_MessageText.text);
            Assert.Equal(9, GameApp.player.TopLevel);
            Assert.Equal(9, GameApp.player.SelectedLevel);

            game.Do("tap btn_OK", "type CheatInputField sandbox 7", "tap btn_DoCheat");
            Assert.Equal("Back door: sandbox 7", ((AY_AlertDialog)PlayerInput.Top()).m_MessageText.text);
            Assert.Equal(7, AY_Data.GetInt("sys", "sandbox", 0));

            game.Do("tap btn_OK", "tap btn_Cancel", "type CheatInputField nosuch", "tap btn_DoCheat");
            Assert.Equal("Unknown code: nosuch", ((AY_AlertDialog)PlayerInput.Top()).m_MessageText.text);
        }
        finally
        {
            GameFixture.SetField(typeof(SettingDialog), "ifCheat", false);
            GameFixture.SetField(typeof(CheatDialog), "cheatUnlocked", false);
            AY_Data.SetInt("sys", "sandbox", 0);
        }
    }

    /// <summary>
    /// The sound test opens on its own, and after the audio code it lists each sound's variants
    /// from audioDefault.
    /// </summary>
    [Fact]
    public void SoundTestOpensAloneAndListsTheVariantsAfterTheAudioCode()
    {
        game.Home();
        try
        {
            GameCheat.ExecuteCheatCode("testaudio");
            // Two frames are run so the sound test has opened before its rows are read.
            game.Frames(2);
            Assert.Empty(Options("OnClickCB"));
            game.Home();
            GameCheat.ExecuteCheatCode("audio");
            GameCheat.ExecuteCheatCode("testaudio");
            game.Frames(2);
            Assert.Equal(new[] { "1" }, Options("OnClickCB"));
        }
        finally
        {
            GameCheat.ExecuteCheatCode("audio");
            game.Home();
        }
    }

    /// <summary>
    /// Finds, among the sound test's AudioItems, the row named after the sound, and returns the
    /// texts of the options in the Dropdown held in that row's m_Dropdown field.
    /// </summary>
    string[] Options(string sound)
    {
        AudioItem item = System.Array.Find(game.View<TestAudioDialog>().GetComponentsInChildren<AudioItem>(), row => row.name == sound);
        return GameFixture.GetField<UnityEngine.UI.Dropdown>(item, "m_Dropdown").options.ConvertAll(option => option.text).ToArray();
    }

    /// <summary>
    /// The rows fix how the argument text is read. With no number, the value is 1. Leading digits
    /// and upper case still match the command. A number after a comma counts, and "9-4" gives 4.
    /// </summary>
    [Theory]
    [InlineData("sandbox", 1)]
    [InlineData("123SANDBOX 7!!", 7)]
    [InlineData("sandbox x,8", 8)]
    [InlineData("sandbox 9-4", 4)]
    public void BackDoorTakesTheFirstNumberOfItsArguments(string command, int value)
    {
        game.Home();
        AY_Data.SetInt("sys", "sandbox", 0);
        Assert.True(AY_Backdoor.DealCommand(command));
        Assert.Equal(value, AY_Data.GetInt("sys", "sandbox", 0));
        AY_Data.SetInt("sys", "sandbox", 0);
        game.Home();
    }
}
