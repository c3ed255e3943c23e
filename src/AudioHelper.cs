/*
 * Maps logical sound keys to concrete clip names and passes playback on to AY_AudioMgr. Init loads
 * the audioConfig JSON into a static dictionary that holds one AudioInfo per key. When the
 * player's _audio_test flag is set, Init then overlays variant data, first from the audioDefault
 * resource and then from saved audioRecord entries. Each play call rewrites its key through
 * GetRealSoundName, which adds the variant number taken from selectIdx. AudioInfo.ToString and
 * SetAudioInfo share one pipe-and-comma layout, and keys pass through unchanged until Init has
 * filled the dictionary.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using RalbeVex.Public;
using System.IO;
using SimpleJSON;

public class AudioHelper
{
    public enum AudioType
    {
        Multi,
        Single
    }

    /// <summary>
    /// Per-key sound settings. count is the number of variants, and banList holds one-based variant
    /// numbers hidden from selection. countList holds per-variant values for Multi entries, and
    /// selectIdx is the zero-based chosen variant.
    /// </summary>
    public class AudioInfo
    {
        public string name;
        public AudioType type = AudioType.Single;
        public string audioNameFmt;

        public int selectIdx;

        public List<string> banList = new List<string>();

        public List<string> countList = new List<string>();

        public string displayName;

        public bool isBanned;
		public int count;

        /// <summary>
        /// Serializes as count|bans for Single and count|counts|bans for Multi. For example, count
        /// 3 with ban 2 gives "3|2", and a Multi entry adds its countList to give "3|1,2,1|2".
        /// SetAudioInfo parses exactly this layout.
        /// </summary>
        public override string ToString()
        {
            if (type == AudioType.Single)
            {
                return count + "|" + string.Join(",", banList.ToArray());
            }
            else
            {
                return count + "|" + string.Join(",", countList.ToArray()) + "|" + string.Join(",", banList.ToArray());
            }
        }
    }
    /// <summary>
    /// Category names used with AY_Data: the parsed config, the saved per-key records, and the
    /// bundled default records.
    /// </summary>
    public const string AUDIO_CONFIG = "audioConfig";
    public const string AUDIO_RECORD = "audioRecord";
    public const string AUDIO_DEFAULT = "audioDefault";

    public static bool inited = false;

    /// <summary>
    /// Last name passed to PlayResMusicFadein, used to skip restarting the same track. StopMusic
    /// sets it to null so the next call plays again.
    /// </summary>
    static string curMusicName = string.Empty;
    private static Dictionary<string, AudioInfo> audioInfoDic = new Dictionary<string, AudioInfo>();
    /// <summary>
    /// Display names keyed by sound key; GetDefault returns an empty string for any key not listed
    /// here.
    /// </summary>
    private static Dictionary<string, string> defaultVal;
    static AudioHelper()
    {
        defaultVal = new Dictionary<string, string>();
        defaultVal.Add("OnClickCB", "单音划词");
        defaultVal.Add("OnButtonClick", "按钮点击音效");
        defaultVal.Add("OnCBToHP", "划词正确音效");
        defaultVal.Add("Error", "划词错误音效");
        defaultVal.Add("Usehints", "使用hint音效");
        defaultVal.Add("Gethints", "金币增加");
        defaultVal.Add("Shuffle", "Shuffle音效");
        defaultVal.Add("Highlight", "重复划词");
        defaultVal.Add("AfterSub", "小过关音效");
        defaultVal.Add("Hidden", "划出hiddenwords");
        defaultVal.Add("AfterMain", "大过关音效");
        defaultVal.Add("FinishGame", "通关音效");
        defaultVal.Add("MusicGame", "GameBGM");
        defaultVal.Add("CoinFly1", "单金币移动");
        defaultVal.Add("CoinFly5", "多金币移动");
    }

    public static string GetDefault(string key)
    {
        if (defaultVal.ContainsKey(key))
        {
            return defaultVal[key];
        }

        return string.Empty;
    }
    public static bool IsPlaying()
    {
        return AY_AudioMgr.SoundSource.isPlaying;
    }

    /// <summary>
    /// Runs once; a second call returns early until inited is cleared, as the audio cheat does.
    /// </summary>
    public static void Init()
    {
        if(inited)
        {
            return;
        }
        
        // Clearing first lets a rerun, after inited is reset, rebuild from scratch. Add below
        // throws on a duplicate name within the config.
        audioInfoDic.Clear();
        AY_Data.AddOrReplaceResourceCategory(AUDIO_CONFIG, "Data/audioConfig");

        JSONNode j = AY_Data.GetJsonNode(AUDIO_CONFIG);
        foreach (JSONNode item in j.Childs)
        {
            AudioInfo info = new AudioInfo();
            info.name = item["name"];
            info.displayName = GetDefault(info.name);
            // Enum.Parse throws unless the config type is exactly Multi or Single, which aborts
            // Init with inited still false.
            info.type = (AudioType)Enum.Parse(typeof(AudioType), item["type"]); ;
            if (info.type == AudioType.Single)
            {
                // The format arguments are the key and the one-based variant, plus, for Multi, the
                // sub-name after the slash.
                info.audioNameFmt = "{0}/{1}";
            }
            else if (info.type == AudioType.Multi)
            {
                info.audioNameFmt = "{0}/{1}/{2}";
            }
            info.isBanned = item["isBanned"].AsBool;
            audioInfoDic.Add(info.name, info);
        }

		// Variant data is only loaded in audio test mode. Otherwise selectIdx stays 0, so each
		// configured key resolves to variant 1.
		if(GameApp.player._audio_test)
		{
			LoadRecordInfo();
		}

        inited = true;
    }

    public static void PlayInitMusic()
    {
    }

    public static void SaveAudioInfo(string key)
    {
        AudioInfo info = GetAudioInfo(key);
        // GetAudioInfo returns null for an unknown key, so key must be one that Init loaded.
        AY_Data.SetString(AUDIO_RECORD, key, info.ToString(), true);
    }

    public static void SaveAudioSelect(string key, int value)
    {
        // The selection is stored under the key plus "Sel", in the same category as the serialized
        // AudioInfo.
        AY_Data.SetInt(AUDIO_RECORD, key + "Sel", value, true);
    }

    public static int GetAudioSelect(string key)
    {
        return AY_Data.GetInt(AUDIO_RECORD, key + "Sel", 0);
    }

    public static void SaveAllAudioInfo()
    {
        foreach (var item in audioInfoDic.Keys)
        {
            SaveAudioInfo(item);
        }
    }

    public static List<string> GetAllKeys()
    {
        // Returns a new list, so callers can change it without touching the dictionary.
        return new List<string>(audioInfoDic.Keys);
    }


    public static AudioInfo GetAudioInfo(string key)
    {
        if (audioInfoDic.ContainsKey(key))
        {
            return audioInfoDic[key];
        }

        return null;
    }

    public static AudioType GetAudioType(string key)
    {
        if (audioInfoDic.ContainsKey(key))
        {
            return audioInfoDic[key].type;
        }

        return AudioType.Single;
    }

    private static void LoadRecordInfo()
    {
        // Defaults are applied first with first=true, which replaces the lists. Saved records then
        // merge on top with first=false, so saved bans add to the default bans and never remove
        // them, while count is overwritten.
        ReadDefault();

        foreach (var key in audioInfoDic.Keys)
        {
            var value = AY_Data.GetString(AUDIO_RECORD, key, string.Empty);
            if (string.IsNullOrEmpty(value))
            {
                continue;
            }

            var audioInfo = audioInfoDic[key];
            SetAudioInfo(audioInfo, value, false);
        }
    }

    private static void SetAudioInfo(AudioInfo audioInfo, string value, bool first = true)
    {
        // int.Parse throws if the first field is not an integer; fields beyond those expected are
        // ignored.
        string[] kv = value.Split('|');

        audioInfo.count = int.Parse(kv[0]);
        if (audioInfo.type == AudioType.Single)
        {
            var sele = GetAudioSelect(audioInfo.name);
            if (kv.Length > 1)
            {
                string[] banList = kv[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (first)
                {
                    // Single records carry no counts, so one "1" is appended per variant, added to
                    // any existing list rather than replacing it.
                    for (int i = 0; i < audioInfo.count; i++)
                    {
                        audioInfo.countList.Add((1).ToString());
                    }
                }

                if (first)
                {
                    audioInfo.banList = new List<string>(banList);
                }
                else
                {
                    for (int i = 0; i < banList.Length; i++)
                    {
                        if (audioInfo.banList.IndexOf(banList[i]) < 0)
                        {
                            audioInfo.banList.Add(banList[i]);
                        }
                    }
                }
            }
        }
        else if (audioInfo.type == AudioType.Multi)
        {
            int sele = GetAudioSelect(audioInfo.name);
            // A Multi record with fewer than three fields only updates count; countList, bans and
            // selectIdx keep their values.
            if (kv.Length > 2)
            {
                string[] countList = kv[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] banList = kv[2].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (first)
                {
                    // Only the defaults pass replaces countList; saved records never change it.
                    audioInfo.countList = new List<string>(countList);
                }
                if (first)
                {
                    audioInfo.banList = new List<string>(banList);
                }
                else
                {
                    for (int i = 0; i < banList.Length; i++)
                    {
                        if (audioInfo.banList.IndexOf(banList[i]) < 0)
                        {
                            audioInfo.banList.Add(banList[i]);
                        }
                    }
                }

                // selectIdx comes from the separately saved Sel value, not from this record, and
                // is set only for Multi entries.
                audioInfo.selectIdx = sele;
            }
        }
    }

    private static void ReadDefault()
    {
        // Values in audioDefault use the ToString layout; keys missing from it are left untouched.
        AY_Data.AddResourceCategory(AUDIO_DEFAULT, "Data/audioDefault");

        JSONNode j = AY_Data.GetJsonNode(AUDIO_DEFAULT);
        foreach (var key in audioInfoDic.Keys)
        {
            string value = j[key];
            AudioInfo info = audioInfoDic[key];
            if (!string.IsNullOrEmpty(value))
            {
                SetAudioInfo(info, value);
            }
        }
    }

    public static void PlayMusic(string soundName, string soundTag = "", bool loop = true)
    {
        soundName = GetRealSoundName(soundName, soundTag);
        AY_AudioMgr.PlayMusic(soundName, loop);
    }
    public static void StopMusic()
    {
		curMusicName = null;
        AY_AudioMgr.StopMusic();
    }

    public static void SetMusicVolume(float value)
    {
        AY_AudioMgr.musicVolume = value;
    }

	public static void PauseMusic()
	{
        AY_AudioMgr.PauseMusic();
	}

	public static void ResumeMusic()
	{
        AY_AudioMgr.ResumeMusic();
	}

    public static void PlayMusicFadein(string musicName, string soundTag = "", bool loop = true, float delayTime = 0.7f)
    {
        musicName = GetRealSoundName(musicName, soundTag);
        AY_AudioMgr.PlayMusicFadein(musicName, loop, delayTime);
    }

    public static void PlayResMusicFadein(string musicName, string soundTag = "", bool loop = true, float delayTime = 0.7f)
    {
        musicName = GetRealSoundName(musicName, soundTag);
        // The comparison uses the resolved name, so choosing another variant of the same key
        // starts the new clip.
        if (musicName == curMusicName)
        {
            return;
        }

        curMusicName = musicName;
        // Falls back to playing by name when ResourcesManager returns no clip.
        AudioClip clip = ResourcesManager.Instance.LoadAudioClip(musicName);
        if (clip != null)
        {
            AY_AudioMgr.PlayMusicFadein(clip, loop, delayTime);
        }
        else
        {
            AY_AudioMgr.PlayMusicFadein(musicName, loop, delayTime);
        }
    }

    public static void PlaySoundByAndroid(string soundName, string soundTag = "")
    {
        soundName = GetRealSoundName(soundName, soundTag);
        AY_AudioMgr.PlaySoundByAndroid(soundName);
    }

    private static string GetRealSoundName(string soundName, string soundTag = "")
    {
        // The part before the first slash is the lookup key. For example, "OnClickCB/3" with Multi
        // type and selectIdx 1 becomes "OnClickCB/2/3". A Single key "Error" with selectIdx 0
        // becomes "Error/1", dropping any suffix after the slash. Unknown keys are kept as given
        // before the tag is appended.
        var rawName = soundName;
        if (soundName.Contains("/"))
        {
            rawName = soundName.Substring(0, soundName.IndexOf('/'));
        }

        if (audioInfoDic.ContainsKey(rawName))
        {
            AudioInfo info = audioInfoDic[rawName];
            int idx = info.selectIdx + 1;

            if (info.type == AudioType.Single)
            {
                soundName = string.Format(info.audioNameFmt, rawName, idx);
            }
            else if (info.type == AudioType.Multi)
            {
                soundName = string.Format(info.audioNameFmt, rawName, idx, soundName.Substring(soundName.IndexOf('/') + 1));
            }
        }

        soundName = soundName + soundTag;
        return soundName;
    }

    /// <summary>
    /// Maps a position among non-banned variants to a zero-based variant index by skipping banned
    /// one-based numbers. For example, with count 4 and banList ["2"], detail 1 skips variant 2 and
    /// returns 2, which GetRealSoundName turns into variant 3. A detail at or beyond the number of
    /// allowed variants returns 1.
    /// </summary>
    public static int GetRealIdx(AudioInfo info, int detail)
    {
        int realIdx = detail;
        int curIdx = 0;
        for (int i = 0; i < info.count; i++)
        {
            if (info.banList.IndexOf((i + 1).ToString()) >= 0)
            {
                continue;
            }

            if (curIdx == realIdx)
            {
                return i;
            }
            curIdx++;
        }
        return 1;
    }

	public static void PlayLongSound(string soundName, string soundTag = "")
	{
        soundName = GetRealSoundName(soundName, soundTag);
        AY_AudioMgr.PlayLongSound(soundName);
	}
    
	public static void PlaySound(string soundName, string soundTag = "")
	{
        soundName = GetRealSoundName(soundName, soundTag);
        AY_AudioMgr.PlaySound(soundName);
	}

    public static void PlayLoopSound(string soundName, string soundTag = "")
    {
        soundName = GetRealSoundName(soundName, soundTag);
        AY_AudioMgr.PlayLoopSound(soundName);
    }

    /// <summary>
    /// Writes every entry's ToString under its key into audioDefault.txt beneath
    /// Application.dataPath, in the layout ReadDefault parses. File.WriteAllText overwrites any
    /// existing file.
    /// </summary>
    public static void CreateRecordDefault()
    {
        JSONNode j = JSONNode.Parse("{}");
        foreach (var key in audioInfoDic.Keys)
        {
            j[key] = audioInfoDic[key].ToString();
        }

        string path = "AAGame/Resources/Data/audioDefault.txt";

        File.WriteAllText(Path.Combine(Application.dataPath, path), j.ToString());
    }

    internal static void StopSound()
    {
        AY_AudioMgr.StopSound();
    }
}
