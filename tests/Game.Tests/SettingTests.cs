/*
 * Tests the settings dialog opened from HomeScreen with scripted taps. The sound, music and
 * notification toggles are checked for what they write to AY_AudioMgr, AY_Notification and
 * AY_Data. Other tests cover naming the player, the rate, support and redeem buttons, Facebook
 * logout and the hidden cheat entry. Tests that change static flags or saved keys put them back in
 * finally blocks, because every class in the Game collection shares one GameFixture. One test runs
 * the host twice on its own data folder to check that a choice survives a restart.
 */
using System.IO;
using System.Linq;
using RalbeVex.Public;
using UnityEngine;
using Xunit;

/// <summary>
/// The settings dialog from the home screen (sound, music and notification toggles,
/// how-to-play, rating, support mail, redeem, logout) and its cheat entry.
/// </summary>
[Collection("Game")]
public class SettingTests
{
    readonly GameFixture game;

    public SettingTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void TogglesSwitchSoundMusicAndNotifications()
    {
        game.Home();
        // Sound, music and notifications all start on, so each toggle tap that follows turns its
        // setting off.
        AY_AudioMgr.soundMute = false;
        AY_AudioMgr.musicMute = false;
        AY_Notification.SetEnableInternal(1);
        // The first AudioSource on AY_AudioMgr is treated as the music player; its mute state,
        // clip and playback are checked below.
        AudioSource music = GameObject.Find("AY_AudioMgr").GetComponents<AudioSource>()[0];
        try
        {
            game.Do("tap btn_Setting", "tap SoundToggle", "tap BGMToggle", "tap NotificationToggle");
            SettingDialog dialog = game.View<SettingDialog>();
            Assert.True(AY_AudioMgr.soundMute);
            Assert.Equal("SOUND OFF", dialog.SoundText.text);
            Assert.True(AY_AudioMgr.musicMute && music.mute);
            Assert.Equal(0, AY_Notification.GetEnable());
            // The read default of 1 means this passes only if a 0 was actually saved under sys.
            Assert.Equal(0, AY_Data.GetInt("sys", "notification_enable", 1));

            // Music comes back as the game's music once sound is on too.
            game.Do("tap SoundToggle", "tap BGMToggle");
            Assert.False(AY_AudioMgr.soundMute);
            Assert.Equal("SOUND ON", dialog.SoundText.text);
            Assert.False(AY_AudioMgr.musicMute || music.mute);
            // Assert.Same requires the very clip object loaded from Resources, not just one with a
            // matching name.
            Assert.Same(Resources.Load<AudioClip>("Audios/MusicGame/1"), music.clip);
            Assert.True(music.isPlaying);
        }
        finally
        {
            AY_AudioMgr.soundMute = false;
            AY_AudioMgr.musicMute = false;
            AY_Notification.SetEnableInternal(1);
        }
    }

    /// <summary>
    /// The player's name from the settings: an empty one is not taken; a name is saved with a
    /// capital first letter and greets the player at home.
    /// </summary>
    [Fact]
    public void NameIsTakenOnlyWhenGivenAndGreetsThePlayerAtHome()
    {
        game.Home();
        AY_Data.DeleteKey("taskrecorder", "UserName");
        try
        {
            // An empty name is not saved; UserName is read with an empty default, and the flow
            // still moves on to LevelSceneTutorialDialog.
            game.Do("tap btn_Setting", "tap btn_Name", "type inputField ", "tap btn_OK");
            Assert.Equal("LevelSceneTutorialDialog", game.Views.GetCurrDialogName());
            Assert.Equal(string.Empty, AY_Data.GetString("taskrecorder", "UserName", string.Empty));

            game.Do("type inputField maRIA", "tap btn_OK", "tap btn_OK1", "tap btn_CloseDialog");
            // The mixed-case entry is saved with only its first letter capital, and HomeScreen
            // shows it wrapped in dashes with a possessive ending.
            Assert.Equal("Maria", AY_Data.GetString("taskrecorder", "UserName", string.Empty));
            Assert.Equal("-Maria's-", GameFixture.GetField<UnityEngine.UI.Text>(game.View<HomeScreen>(), "m_UserNameText").text);
        }
        finally
        {
            AY_Data.DeleteKey("taskrecorder", "UserName");
        }
    }

    [Fact]
    public void BlockedNotificationsComeOnOnlyWhenThePlayerAgreesToOpenTheSystemSettings()
    {
        game.Home();
        AY_Notification.SetEnableInternal(0);
        try
        {
            // With notifications blocked, turning the toggle on asks to open the system settings.
            // Cancel leaves the toggle off and the setting at 0.
            game.Do("tap btn_Setting", "tap NotificationToggle", "tap btn_Cancel");
            SettingDialog dialog = game.View<SettingDialog>();
            Assert.False(dialog.NotificationToggle.isOn);
            Assert.Equal(0, AY_Notification.GetEnable());

            // Agreeing with OK turns the toggle on, keeps it usable and sets the setting to 1.
            game.Do("tap NotificationToggle", "tap btn_OK");
            Assert.True(dialog.NotificationToggle.isOn && dialog.NotificationToggle.enabled);
            Assert.Equal(1, AY_Notification.GetEnable());
        }
        finally
        {
            AY_Notification.SetEnableInternal(1);
        }
    }

    [Fact]
    public void NotificationChoiceIsKeptAcrossARestart()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-tests-restart-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        try
        {
            // Each RunHost call is a separate run of the game on the same folder, so the second
            // output shows the state the first one saved.
            Assert.Contains("NotificationToggle(off)", GameFixture.RunHost(data, "tap btn_Setting", "tap NotificationToggle"));
            string restarted = GameFixture.RunHost(data, "tap btn_Setting");
            Assert.Contains("NotificationToggle(off)", restarted);
            // Checking that the on state is absent guards against output that lists both states.
            Assert.DoesNotContain("NotificationToggle(on)", restarted);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void ButtonsOpenHowToPlayTheStorePageTheSupportMailAndRedeem()
    {
        game.Home();
        // HaveClickRate is cleared so the rate tap's effect can be seen.
        AY_Data.SetBool("apprecorder", "HaveClickRate", false, true);
        // Log lines are counted from here, so OpenURL lines written by earlier tests are skipped.
        int from = game.Log.Count;
        try
        {
            game.Do("tap btn_Setting", "tap btn_HTPSetting");
            Assert.NotNull(game.View<HowToPlayDialog>());

            game.Do("tap btn_CloseDialog", "tap btn_ToAppConfig");
            Assert.Contains("Log: OpenURL: market://details?id=com.example.wordpuzzle", game.Log.Skip(from));
            // Once the store page has been opened, RequireShowRate(9) is false, so the rate prompt
            // is no longer asked for.
            Assert.False(RateHelper.RequireShowRate(9));

            game.Do("tap btn_Support", "tap btn_SendEmailConfig");
            // The support taps must log the support mail link exactly twice.
            Assert.Equal(2, game.Log.Skip(from).Count(l => l.StartsWith("Log: OpenURL: mailto:support@example.com?subject=Word%20Puzzle%20Support&body=")));

            game.Do("tap btn_Redeem");
            Assert.NotNull(game.View<RedeemDialog>());
        }
        finally
        {
            AY_Data.SetBool("apprecorder", "HaveClickRate", false, true);
        }
    }

    [Fact]
    public void LogoutSignsOutAndOffersDataSyncAgain()
    {
        game.Home();
        // The connection is made directly through FBHelper before the UI is used, so the dialog
        // opens in its connected state.
        FBHelper.ConnectFBAndDoStackedOperation(FBHelper.ConnectCallback);
        game.Home();
        Assert.True(AY_Facebook.IsConnected());

        game.Do("tap btn_Setting", "tap btn_Disconnect", "tap btn_LogoutFB");
        SettingDialog dialog = game.View<SettingDialog>();
        Assert.False(AY_Facebook.IsConnected());
        Assert.True(dialog.DataSyncBtn.activeSelf);
        Assert.False(dialog.DisconnectBtn.activeSelf);
    }

    [Fact]
    public void CheatEntryShowsAfterThirtyTapsAndOpensWithTheAppCode()
    {
        game.Home();
        // The cheat flags are static, so they are reset through reflection; bdcode holds the code
        // CheatDialog accepts.
        GameFixture.SetField(typeof(SettingDialog), "ifCheat", false);
        GameFixture.SetField(typeof(CheatDialog), "cheatUnlocked", false);
        AY_Data.SetString("appparams", "bdcode", "open42");
        try
        {
            game.Do("tap btn_Setting");
            SettingDialog dialog = game.View<SettingDialog>();
            // Twenty-nine taps leave the button hidden and the thirtieth shows it, pinning the
            // exact threshold.
            for (int i = 0; i < 29; i++)
            {
                game.Do("tap btn_Cheat");
            }
            Assert.False(dialog.CheatBtn.activeSelf);
            game.Do("tap btn_Cheat");
            Assert.True(dialog.CheatBtn.activeSelf);

            game.Do("tap btn_CheatDialog", "type CheatInputField open42", "tap btn_DoCheat");
            Assert.True(GameFixture.GetField<bool>(typeof(CheatDialog), "cheatUnlocked"));
        }
        finally
        {
            AY_Data.SetString("appparams", "bdcode", string.Empty);
            GameFixture.SetField(typeof(SettingDialog), "ifCheat", false);
            GameFixture.SetField(typeof(CheatDialog), "cheatUnlocked", false);
        }
    }

    [Fact]
    public void WrongCheatCodeClosesTheEntryHidesItsButtonAndRunsNothing()
    {
        game.Home();
        GameCheat.ExecuteCheatCode("gotolevel3");
        // ifCheat is preset so the entry is already shown. A code that differs from bdcode closes
        // CheatDialog and hides the button, and TopLevel staying at 3 shows gotolevel9 was not
        // run.
        GameFixture.SetField(typeof(SettingDialog), "ifCheat", true);
        GameFixture.SetField(typeof(CheatDialog), "cheatUnlocked", false);
        AY_Data.SetString("appparams", "bdcode", "open42");
        try
        {
            game.Do("tap btn_Setting", "tap btn_CheatDialog", "type CheatInputField gotolevel9", "tap btn_DoCheat");
            Assert.Null(game.View<CheatDialog>());
            Assert.False(game.View<SettingDialog>().CheatBtn.activeSelf);
            Assert.Equal(3, GameApp.player.TopLevel);
        }
        finally
        {
            AY_Data.SetString("appparams", "bdcode", string.Empty);
            GameFixture.SetField(typeof(SettingDialog), "ifCheat", false);
        }
    }
}
