using System.Collections.Generic;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;
using Xunit;

/// <summary>
/// AudioHelper turns the game's sound names into the variants audioConfig sets, and
/// AY_AudioMgr plays them unless the player muted the sound.
/// </summary>
[Collection("Game")]
public class AudioTests
{
    readonly GameFixture game;

    public AudioTests(GameFixture game)
    {
        this.game = game;
    }

    /// <summary>
    /// The letters' sounds are "OnClickCB/N" (Multi: "OnClickCB/1/N"), a found word's "OnCBToHP/N",
    /// the win "AfterSub" (Single: "AfterSub/1"); AY_AudioMgr keeps each clip it played by name.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PlayingLevelOnePlaysTheConfiguredVariantsUnlessMuted(bool muted)
    {
        game.Level(1);
        Dictionary<string, AudioClip> played = GameFixture.GetField<Dictionary<string, AudioClip>>(typeof(AY_AudioMgr), "clips");
        played.Clear();
        AY_AudioMgr.SoundSource.clip = null;
        AY_AudioMgr.soundMute = muted;
        try
        {
            game.Do("tap btn_MainLevel", "swipe ACT", "swipe CAT");
            Assert.NotNull(game.View<WinLevelDialog>());
            string[] expected = { "OnClickCB/1/1", "OnClickCB/1/2", "OnClickCB/1/3", "OnCBToHP/1/2", "AfterSub/1" };
            foreach (string name in expected)
            {
                Assert.Equal(!muted, played.ContainsKey(name));
            }
            Assert.Same(muted ? null : Resources.Load<AudioClip>("Audios/AfterSub/1"), AY_AudioMgr.SoundSource.clip);
        }
        finally
        {
            AY_AudioMgr.soundMute = false;
            game.Home();
        }
    }
}
