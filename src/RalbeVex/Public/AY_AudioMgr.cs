using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalbeVex.Private;

namespace RalbeVex.Public
{
    /// <summary>
    /// Music and sound through three AudioSources on one kept GameObject: music, sounds and a
    /// looping sound. Clips load from Resources/Audios/&lt;name&gt; and are cached. The mute
    /// switches are the player's settings, kept in the "sys" data; the music volume (1 to start)
    /// lasts for the session.
    /// </summary>
    public class AY_AudioMgr : MonoBehaviour
    {
        private const string logTag = "audio";
        private const string audioPathFormat = "Audios/{0}";
        private const string KEY_SOUND_MUTE = "ay_sound_mute";
        private const string KEY_MUSIC_MUTE = "ay_music_mute";

        private static AY_AudioMgr instance;
        private static float currentMusicVolume = 1f;
        private static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

        private AudioSource musicSource;
        private AudioSource soundSource;
        private AudioSource loopSource;
        private Coroutine fadeCoroutine;

        public static AudioSource SoundSource
        {
            get { return GetInstance().soundSource; }
        }

        public static bool soundMute
        {
            get { return AY_Data.GetBool("sys", KEY_SOUND_MUTE, false); }
            set { AY_Data.SetBool("sys", KEY_SOUND_MUTE, value, true); }
        }

        /// <summary>
        /// Muting silences the music, which plays on, so unmuting brings it back (AudioHelper does
        /// not restart the track already chosen).
        /// </summary>
        public static bool musicMute
        {
            get { return AY_Data.GetBool("sys", KEY_MUSIC_MUTE, false); }
            set
            {
                AY_Data.SetBool("sys", KEY_MUSIC_MUTE, value, true);
                GetInstance().musicSource.mute = value;
            }
        }

        public static float musicVolume
        {
            get { return currentMusicVolume; }
            set
            {
                currentMusicVolume = value;
                AY_AudioMgr mgr = GetInstance();
                if (mgr.fadeCoroutine == null)
                {
                    mgr.musicSource.volume = value;
                }
            }
        }

        /// <summary>
        /// A short sound; several may overlap.
        /// </summary>
        public static void PlaySound(string soundName)
        {
            if (soundMute)
            {
                return;
            }
            AudioClip clip = LoadClip(soundName);
            if (clip != null)
            {
                GetInstance().soundSource.PlayOneShot(clip);
            }
        }

        /// <summary>
        /// A longer sound that StopSound can cut off; it replaces the one playing.
        /// </summary>
        public static void PlayLongSound(string soundName)
        {
            if (soundMute)
            {
                return;
            }
            AudioClip clip = LoadClip(soundName);
            if (clip != null)
            {
                AudioSource source = GetInstance().soundSource;
                source.clip = clip;
                source.Play();
            }
        }

        /// <summary>
        /// A sound repeating until StopSound.
        /// </summary>
        public static void PlayLoopSound(string soundName)
        {
            if (soundMute)
            {
                return;
            }
            AudioClip clip = LoadClip(soundName);
            if (clip != null)
            {
                AudioSource source = GetInstance().loopSource;
                source.clip = clip;
                source.loop = true;
                source.Play();
            }
        }

        /// <summary>
        /// Android plays the sound through its native low-latency player; elsewhere as PlaySound.
        /// </summary>
        public static void PlaySoundByAndroid(string soundName)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (!soundMute)
                {
                    AY_Android.PlaySound(soundName);
                }
                return;
            }
            PlaySound(soundName);
        }

        public static void StopSound()
        {
            AY_AudioMgr mgr = GetInstance();
            mgr.soundSource.Stop();
            mgr.loopSource.Stop();
        }

        public static void PlayMusic(string musicName, bool loop)
        {
            PlayMusicClip(LoadClip(musicName), loop, 0f);
        }

        /// <summary>
        /// Starts the music silent and raises it to the music volume over fadeTime seconds.
        /// </summary>
        public static void PlayMusicFadein(string musicName, bool loop, float fadeTime)
        {
            PlayMusicClip(LoadClip(musicName), loop, fadeTime);
        }

        public static void PlayMusicFadein(AudioClip clip, bool loop, float fadeTime)
        {
            PlayMusicClip(clip, loop, fadeTime);
        }

        public static void PauseMusic()
        {
            GetInstance().musicSource.Pause();
        }

        public static void ResumeMusic()
        {
            GetInstance().musicSource.UnPause();
        }

        public static void StopMusic()
        {
            AY_AudioMgr mgr = GetInstance();
            mgr.StopFade();
            mgr.musicSource.Stop();
        }

        /// <summary>
        /// While music is muted the clip plays silently.
        /// </summary>
        private static void PlayMusicClip(AudioClip clip, bool loop, float fadeTime)
        {
            if (clip == null)
            {
                return;
            }
            AY_AudioMgr mgr = GetInstance();
            mgr.StopFade();
            mgr.musicSource.clip = clip;
            mgr.musicSource.loop = loop;
            if (fadeTime > 0f)
            {
                mgr.musicSource.volume = 0f;
                mgr.fadeCoroutine = mgr.StartCoroutine(mgr.FadeIn(fadeTime));
            }
            else
            {
                mgr.musicSource.volume = musicVolume;
            }
            mgr.musicSource.Play();
        }

        private static AudioClip LoadClip(string name)
        {
            AudioClip clip;
            if (!clips.TryGetValue(name, out clip) || clip == null)
            {
                clip = Resources.Load<AudioClip>(string.Format(audioPathFormat, name));
                if (clip == null)
                {
                    AY_DebugForAY.Log(logTag, "no audio clip: " + name);
                    return null;
                }
                clips[name] = clip;
            }
            return clip;
        }

        private static AY_AudioMgr GetInstance()
        {
            if (instance == null)
            {
                new GameObject("AY_AudioMgr", typeof(AY_AudioMgr));
            }
            return instance;
        }

        void Awake()
        {
            if (instance != null)
            {
                Destroy(this);
                return;
            }
            instance = this;
            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.mute = musicMute;
            soundSource = gameObject.AddComponent<AudioSource>();
            loopSource = gameObject.AddComponent<AudioSource>();
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Real time, so a paused game (timeScale 0) still fades in.
        /// </summary>
        private IEnumerator FadeIn(float fadeTime)
        {
            float startTime = Time.unscaledTime;
            float elapsed = 0f;
            while (elapsed < fadeTime)
            {
                musicSource.volume = musicVolume * elapsed / fadeTime;
                yield return null;
                elapsed = Time.unscaledTime - startTime;
            }
            musicSource.volume = musicVolume;
            fadeCoroutine = null;
        }

        private void StopFade()
        {
            if (fadeCoroutine != null)
            {
                StopCoroutine(fadeCoroutine);
                fadeCoroutine = null;
            }
        }
    }
}
