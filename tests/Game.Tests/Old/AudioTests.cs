using RalbeVex.Public;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 22: AudioHelper picks the clip variant from Data/audioConfig and AY_AudioMgr plays it
/// through its AudioSources, minding the mute settings.
/// </summary>
[Collection("Game")]
public class AudioTests
{
    readonly GameFixture game;

    public AudioTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void MusicAndSoundsPlayTheConfiguredVariantUnlessMuted()
    {
        AY_AudioMgr.soundMute = false;
        AY_AudioMgr.musicMute = false;
        AudioHelper.StopMusic();
        try
        {
            AudioHelper.PlayResMusicFadein("MusicGame");
            AudioSource music = GameObject.Find("AY_AudioMgr").GetComponents<AudioSource>()[0];
            Assert.Same(Resources.Load<AudioClip>("Audios/MusicGame/1"), music.clip);
            Assert.True(music.isPlaying && music.loop);
            Assert.Equal(0f, music.volume);
            game.RunUntil(() => music.volume == AY_AudioMgr.musicVolume, 90);

            AudioHelper.PlayLongSound("AfterSub");
            Assert.Same(Resources.Load<AudioClip>("Audios/AfterSub/1"), AY_AudioMgr.SoundSource.clip);
            AudioHelper.PlayLongSound("OnCBToHP/3");
            Assert.Same(Resources.Load<AudioClip>("Audios/OnCBToHP/1/3"), AY_AudioMgr.SoundSource.clip);

            AY_AudioMgr.soundMute = true;
            AY_AudioMgr.StopSound();
            AudioHelper.PlayLongSound("AfterMain");
            Assert.Same(Resources.Load<AudioClip>("Audios/OnCBToHP/1/3"), AY_AudioMgr.SoundSource.clip);
            AY_AudioMgr.musicMute = true;
            Assert.True(music.isPlaying && music.mute);
        }
        finally
        {
            AY_AudioMgr.soundMute = false;
            AY_AudioMgr.musicMute = false;
            AudioHelper.StopMusic();
        }
    }
}
