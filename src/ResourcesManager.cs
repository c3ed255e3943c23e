/*
 * Caches game assets by path and serves them. Dictionaries memoize Resources.Load and
 * streamed-texture loads, storing null results as well, so each path is loaded only once. The
 * sprite dictionary is shared by LoadResource and LoadStreamResource, so whichever caches a path
 * first answers later calls from both. Pack icons, letters and music live in serialized arrays
 * filled by the editor ContextMenu commands; Init fills the collection sprites at runtime.
 * ScreenUtils.isPad chooses between the normal and HD pack icons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DevelopEngine;
using SYVORIX.UIFrame;
using DG.Tweening;
using UnityEngine.Events;

public class ResourcesManager : MonoBehaviour
{
    /// <summary>
    /// Used by the editor loader, and as the prefix for non-streamed icon paths in GetPackIconPath.
    /// </summary>
    [SerializeField]
    private string packIconPathS1 = "GameSprite/BoardImg";
    [SerializeField]
    private string packIconHDPathS1 = "GameSprite/LevelIconPad/";
    [SerializeField]
    private Sprite[] packIcons;
    [SerializeField]
    private Sprite[] packHDIcons;
    [SerializeField]
    private string letterPath = "GameSprite/Letters/";
    [SerializeField]
    private Sprite[] letters;
    private string goldLetterPath = "GameSprite/GoldLetters/";
    [SerializeField]
    private Sprite[] goldLetters;
    [SerializeField]
    private Sprite[] m_EncourageSprites;
    [SerializeField]
    private Sprite[] m_CollectionSprites;

    [SerializeField]
    private string musicPath = "Audios/Music/";
    [SerializeField]
    private AudioClip[] musicClips;

    [SerializeField]
    private string musicGamePath = "Audios/MusicGame/";
    [SerializeField]
    private AudioClip[] musicGameClips;

    /// <summary>
    /// Prefix for streamed pack icons; GetPackIconPath appends a one-based, zero-padded index.
    /// </summary>
    private string packIconPathS2 = "GameSprite/BoardImg/0";
    private string packIconHDPathS2 = "GameSprite/LevelIconLargePad/MainLevel_";

    private static ResourcesManager m_Instance;

    private Dictionary<string, AudioClip> audioDic = new Dictionary<string, AudioClip>();
    private Dictionary<string, Sprite> uiSpriteDic = new Dictionary<string, Sprite>();
    private Dictionary<string, TextAsset> textAssetDic = new Dictionary<string, TextAsset>();

    private Dictionary<string, Texture2D> textureDic = new Dictionary<string, Texture2D>();

    public Sprite[] EncourageSprites
    {
        get
        {
            return m_EncourageSprites;
        }
    }

    public Sprite[] CollectionSprites
    {
        get
        {
            return m_CollectionSprites;
        }
    }

    public Sprite[] Letters
    {
        get
        {
            return letters;
        }
    }

    public Sprite[] GoldLetters
    {
        get
        {
            return goldLetters;
        }
    }

    public Sprite[] PackIcons
    {
        get
        {
            if (ScreenUtils.isPad())
            {
                return packHDIcons;
            }
            return packIcons;
        }
    }

    /// <summary>
    /// Uses a scene instance if one exists. Otherwise it creates a new object, and only that
    /// created object is kept across scene loads.
    /// </summary>
    public static ResourcesManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<ResourcesManager>();
                if(m_Instance == null)
                {
                    m_Instance = new GameObject("[ResourceManager]").AddComponent<ResourcesManager>();
                    DontDestroyOnLoad(m_Instance.gameObject);
                }
            }
            return m_Instance;
        }
    }

    public void Init()
    {
        // Replaces any collection sprites that were set in the inspector.
        m_CollectionSprites = CollectionManager.Instance.LoadAllCollectionSprites().ToArray();

    }

    /// <summary>
    /// packIdx is zero-based and the asset names are one-based. For packIdx 4 the size-2 path is
    /// "GameSprite/BoardImg/0" + "0" + "5" = "GameSprite/BoardImg/005"; for packIdx 11 it is
    /// "GameSprite/BoardImg/012".
    /// </summary>
    private string GetPackIconPath(int packIdx, int size = 2)
    {
        if (size == 2)
        {
            int idx = packIdx + 1;
            return packIconPathS2 + (idx <= 9?"0":string.Empty) + idx;
        }
        else
        {
            int idx = packIdx + 1;
            return packIconPathS1 + (idx <= 9 ? "0" : string.Empty) + idx;
        }
    }

    /// <summary>
    /// Only Texture2D and Sprite are handled; any other type returns null.
    /// </summary>
    public T LoadStreamResource<T>(string path) where T : class
    {
        Type type = typeof(T);
        if (type == typeof(Texture2D))
        {
            if (textureDic.ContainsKey(path))
            {
                return textureDic[path] as T;
            }
            Texture2D tex = StreamTextureLoader.FetchTexture(path);
            // A null fetch result is cached as well, so the same path isn't fetched again.
            textureDic.Add(path, tex);
            return tex as T;
        }
        else if (type == typeof(Sprite))
        {
            if (uiSpriteDic.ContainsKey(path))
            {
                return uiSpriteDic[path] as T;
            }

            // Sprites reuse the texture cache, and each sprite is built once per path over the
            // full texture, centered, at 100 pixels per unit.
            var t2d = LoadStreamResource<Texture2D>(path);
            if (t2d == null)
            {
                // If no texture comes back, a default texture is filled by LoadTexture through the
                // ref argument before the sprite is built.
                t2d = StreamTextureLoader.GetTextureDefault();
                StreamTextureLoader.LoadTexture(path, ref t2d, true, true);
            }
            var s = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0.5f, 0.5f), 100);
            uiSpriteDic.Add(path, s);
            return s as T;
        }
        return null;
    }

    public T LoadResource<T>(string path = "", string tag = "") where T : class
    {
        // path and tag are joined with no separator, so the caller must include any slash.
        string fullPath = path + tag;
        Type type = typeof(T);
        if (type == typeof(AudioClip))
        {
            return GetAudioFromDic(fullPath) as T;
        }
        else if (type == typeof(Sprite))
        {
            return GetSpriteFromDic(fullPath) as T;
        }
        else if (type == typeof(TextAsset))
        {
            return GetTextAssetFromDic(fullPath) as T;
        }
        else
        {
            return null;
        }
    }

    public Sprite LoadPackIcon(int packIdx, int size = 2)
    {
        if (size == 2)
        {
            var s = LoadStreamResource<Sprite>(GetPackIconPath(packIdx, size));
            return s;
        }
        else
        {
            // The range is checked against packIcons, and the same index is then used for the HD
            // array.
            if (packIdx < 0 || packIdx > packIcons.Length - 1)
            {
                Debug.LogError("packIdx OutOfRange.");
                return null;
            }
            if (ScreenUtils.isPad())
            {
                return packHDIcons[packIdx];
            }

            return packIcons[packIdx];
        }
    }

    private AudioClip GetAudioFromDic(string fullPath)
    {
        if (audioDic.ContainsKey(fullPath))
        {
            return audioDic[fullPath];
        }
        AudioClip clip = Resources.Load<AudioClip>(fullPath);
        // The result is stored even when Resources.Load finds nothing. The ContainsKey check above
        // keeps Add from throwing on a repeat path.
        audioDic.Add(fullPath, clip);
        return clip;
    }

    /// <summary>
    /// Expects "Music/N" or "MusicGame/N" with N one-based: "Music/3" returns musicClips[2]. Fewer
    /// than two segments, a non-numeric N, an N past the array or any other prefix all return null.
    /// </summary>
    public AudioClip LoadAudioClip(string name)
    {
        var names = name.Split('/');
        if (names.Length < 2)
        {
            return null;
        }


        if (names[0] == "Music")
        {
            int idx;
            if (int.TryParse(names[1], out idx))
            {
                if (idx > musicClips.Length)
                {
                    return null;
                }
                return musicClips[idx - 1];
            }
            else
            {
                return null;
            }
        }

        if (names[0] == "MusicGame")
        {
            int idx;
            if (int.TryParse(names[1], out idx))
            {
                if (idx > musicGameClips.Length)
                {
                    return null;
                }
                return musicGameClips[idx - 1];
            }
            else
            {
                return null;
            }
        }

        return null;
    }

    private Sprite GetSpriteFromDic(string fullPath)
    {
        if (uiSpriteDic.ContainsKey(fullPath))
        {
            return uiSpriteDic[fullPath];
        }
        Sprite sprite = null;

        sprite = Resources.Load<Sprite>(fullPath);

        uiSpriteDic.Add(fullPath, sprite);
        return sprite;
    }

    private TextAsset GetTextAssetFromDic(string fullPath)
    {
        if (textAssetDic.ContainsKey(fullPath))
        {
            return textAssetDic[fullPath];
        }
        TextAsset textAsset = Resources.Load<TextAsset>(fullPath);
        textAssetDic.Add(fullPath, textAsset);
        return textAsset;
    }

    /// <summary>
    /// Editor-only inspector command that fills the serialized icon and letter arrays from
    /// Resources.
    /// </summary>
    [ContextMenu("LoadIconSprite")]
    private void LoadIconSprite()
    {
        Debug.Log(packIconPathS1);
        if (!string.IsNullOrEmpty(packIconPathS1))
        {
            packIcons = Resources.LoadAll<Sprite>(packIconPathS1);
        }
        if (!string.IsNullOrEmpty(packIconHDPathS1))
        {
            packHDIcons = Resources.LoadAll<Sprite>(packIconHDPathS1);
        }
        // If no sprites are found, the array gets one null slot for each TextAsset at that path.
        if (packIcons == null || packIcons.Length == 0)
        {
            var textures = Resources.LoadAll<TextAsset>(packIconPathS1);
            packIcons = new Sprite[textures.Length];
        }
        if (packHDIcons == null || packHDIcons.Length == 0)
        {
            var textures = Resources.LoadAll<TextAsset>(packIconHDPathS1);
            packHDIcons = new Sprite[textures.Length];
        }
        if (!string.IsNullOrEmpty(letterPath))
        {
            letters = Resources.LoadAll<Sprite>(letterPath);
        }

        if (!string.IsNullOrEmpty(goldLetterPath))
        {
            goldLetters = Resources.LoadAll<Sprite>(goldLetterPath);
        }
    }

    [ContextMenu("LoadAudioClip")]
    private void LoadAudioClip()
    {
        if (!string.IsNullOrEmpty(musicGamePath))
        {
            musicGameClips = Resources.LoadAll<AudioClip>(musicGamePath);
        }

        if (!string.IsNullOrEmpty(musicPath))
        {
            musicClips = Resources.LoadAll<AudioClip>(musicPath);
        }
    }

    /// <summary>
    /// 使用 1 * 1 图，替代报错的粉色图
    /// </summary>
    /// <returns></returns>
    public Texture2D GetTextureDefault()
    {
        // A 1×1 RGBA32 texture with no mipmaps, in linear color space, clamped and
        // bilinear-filtered.
        Texture2D tex2D = new Texture2D(1, 1, TextureFormat.RGBA32, false, true);
        tex2D.filterMode = FilterMode.Bilinear;
        tex2D.wrapMode = TextureWrapMode.Clamp;
        tex2D.anisoLevel = 0;
        return tex2D;
    }


    /// <summary>
    /// Editor command that probes encourage images 1 to 20 as .bytes files under the project's
    /// Resources folder. Missing numbers are skipped, so if any are missing, array positions no
    /// longer match file numbers.
    /// </summary>
    [ContextMenu("loadEncourageSprites")]
    private void LoadAllEncourageSprites()
    {
        List<Sprite> spList = new List<Sprite>();
        int count = 20;
        for (int i = 0; i < count; i++)
        {
            // The Resources-relative path without extension is what StreamTextureLoader takes;
            // pathStr below is used only for the file-existence check.
            string path = System.IO.Path.Combine("GameSprite/EncourageImg", ((i+1)).ToString());

            string bundlePath = Application.dataPath;
            string pathStr = bundlePath + "/AAGame/Resources/GameSprite/EncourageImg/" + ((i + 1)).ToString() + ".bytes";
            if (!System.IO.File.Exists(pathStr))
            {
                continue;
            }

            Texture2D tex2D = StreamTextureLoader.GetTextureDefault();
            StreamTextureLoader.LoadTexture(path, ref tex2D, true, true);

            Sprite sp = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), new Vector2(0.5f, 0.5f), 100);
            spList.Add(sp);
        }
        Debug.LogError("spList count = " + spList.Count);
        m_EncourageSprites = spList.ToArray();
    }
}
