using RalbeVex.Public;
using SYVORIX.UIFrame;
using Xunit;

/// <summary>
/// Job 12: the settings dialog (sound, music and notification toggles, support mail) and the cheat
/// entry's code gate.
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
        AY_AudioMgr.soundMute = false;
        AY_AudioMgr.musicMute = false;
        AY_Notification.SetEnableInternal(1);
        SettingDialog dialog = game.OpenDialog<SettingDialog>(null);
        try
        {
            Assert.True(dialog.SoundToggle.isOn && dialog.BGMToggle.isOn && dialog.NotificationToggle.isOn);
            SocialKit.Click(game, dialog.SoundToggle);
            SocialKit.Click(game, dialog.BGMToggle);
            SocialKit.Click(game, dialog.NotificationToggle);
            Assert.True(AY_AudioMgr.soundMute);
            Assert.True(AY_AudioMgr.musicMute);
            Assert.Equal(0, AY_Notification.GetEnable());
            Assert.Equal(0, AY_Data.GetInt("sys", "notification_enable", 1));

            SocialKit.Click(game, dialog.SoundToggle);
            SocialKit.Click(game, dialog.BGMToggle);
            Assert.False(AY_AudioMgr.soundMute);
            Assert.False(AY_AudioMgr.musicMute);

            // The system blocks notifications here: turning them on asks to open its settings first.
            SocialKit.Click(game, dialog.NotificationToggle);
            Assert.False(dialog.NotificationToggle.isOn);
            game.RunUntil(() => game.Views.GetDialog(AY_AlertDialog.VIEW_NAME) != null, 60);
            SocialKit.Click(game, game.Views.GetDialog(AY_AlertDialog.VIEW_NAME), "BtnOK");
            game.Frames(10);
            Assert.True(dialog.NotificationToggle.isOn && dialog.NotificationToggle.enabled);
            Assert.Equal(1, AY_Notification.GetEnable());
        }
        finally
        {
            SocialKit.Close(game, dialog);
            AY_Notification.SetEnableInternal(1);
        }
    }

    [Fact]
    public void MusicComesBackEachTimeItIsSwitchedOnAgain()
    {
        AY_AudioMgr.soundMute = false;
        AY_AudioMgr.musicMute = false;
        AudioHelper.StopMusic();
        AudioHelper.PlayResMusicFadein("Music");
        UnityEngine.AudioSource music = UnityEngine.GameObject.Find("AY_AudioMgr").GetComponents<UnityEngine.AudioSource>()[0];
        SettingDialog dialog = game.OpenDialog<SettingDialog>(null);
        try
        {
            for (int i = 0; i < 2; i++)
            {
                SocialKit.Click(game, dialog.BGMToggle);
                Assert.True(!music.isPlaying || music.mute);
                SocialKit.Click(game, dialog.BGMToggle);
                Assert.True(music.isPlaying && !music.mute);
            }
        }
        finally
        {
            SocialKit.Close(game, dialog);
            AY_AudioMgr.musicMute = false;
            AudioHelper.StopMusic();
        }
    }

    [Fact]
    public void SupportButtonOpensAMailToSupport()
    {
        SettingDialog dialog = game.OpenDialog<SettingDialog>(null, "BtnSupport");
        int from = game.Log.Count;
        SocialKit.Click(game, dialog, "BtnSupport");
        SocialKit.Close(game, dialog);
        Assert.True(SocialKit.Logged(game, from, "OpenURL: mailto:support@example.com?subject="));
    }

    [Fact]
    public void CheatEntryRunsCodesOnlyAfterTheAppCode()
    {
        GameFixture.SetField(typeof(CheatDialog), "cheatUnlocked", false);
        GameCheat.ExecuteCheatCode("gotolevel3");
        CheatDialog dialog = game.OpenDialog<CheatDialog>(null, "BtnDoCheat");
        int closedWith = -1;
        dialog.onClose.AddListener(detail => closedWith = detail);
        dialog.CheatInputField.text = "gotolevel9";
        SocialKit.Click(game, dialog, "BtnDoCheat");
        game.RunUntil(() => game.Views.GetDialog("CheatDialog") == null, 120);
        Assert.Equal(1, closedWith);
        Assert.Equal(3, GameApp.player.TopLevel);

        AY_Data.SetString("appparams", "bdcode", "open42");
        try
        {
            dialog = game.OpenDialog<CheatDialog>(null, "BtnDoCheat");
            foreach (string code in new[] { "open42", "gotolevel9" })
            {
                dialog.CheatInputField.text = code;
                SocialKit.Click(game, dialog, "BtnDoCheat");
                game.RunUntil(() => game.Views.GetDialog(AY_AlertDialog.VIEW_NAME) != null, 120);
                SocialKit.Click(game, game.Views.GetDialog(AY_AlertDialog.VIEW_NAME), "BtnOK");
                game.RunUntil(() => game.Views.GetDialog(AY_AlertDialog.VIEW_NAME) == null, 120);
            }
            Assert.Equal(9, GameApp.player.TopLevel);
        }
        finally
        {
            AY_Data.SetString("appparams", "bdcode", string.Empty);
            GameFixture.SetField(typeof(CheatDialog), "cheatUnlocked", false);
            SocialKit.Close(game, dialog);
        }
    }
}
