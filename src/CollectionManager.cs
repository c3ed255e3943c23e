using System;
using System.Collections.Generic;
using DevelopEngine;
using RalbeVex.Public;
using UnityEngine;

/// <summary>
/// Collection words: each picture in Resources/GameSprite/CollectionImg is named after its word
/// (singular). Finding the word, or its plural, in a level collects the picture once; the names
/// collected so far are saved in taskrecorder/CollectionInfos joined by '_' ("n" while empty).
/// </summary>
public class CollectionManager : MonoSingleton<CollectionManager>
{
    private const string COLLECTION_IMG_PATH = "GameSprite/CollectionImg";
    private const string NONE = "n";
    private const char SEPARATOR = '_';

    /// <summary>
    /// Picture index (the order Resources.LoadAll gives, by name) to collection word, filled by
    /// LoadAllCollectionSprites.
    /// </summary>
    public static Dictionary<int, string> CollectionIdxDic = new Dictionary<int, string>();

    /// <summary>
    /// Set when a word has just been collected, cleared once its dialog has closed.
    /// </summary>
    public static bool IsCollectionWord1 = false;

    /// <summary>
    /// The last word revealed by a hint, checked when no swiped word is at hand.
    /// </summary>
    [NonSerialized]
    public string PressWord = string.Empty;

    private string m_CurrentWord = string.Empty;

    public List<Sprite> LoadAllCollectionSprites()
    {
        List<Sprite> sprites = new List<Sprite>(Resources.LoadAll<Sprite>(COLLECTION_IMG_PATH));
        CollectionIdxDic.Clear();
        for (int i = 0; i < sprites.Count; i++)
        {
            CollectionIdxDic[i] = sprites[i].name.ToLower();
        }
        return sprites;
    }

    /// <summary>
    /// The picture of the word collected last.
    /// </summary>
    public Sprite LoadCurrentCollectionSprite()
    {
        foreach (KeyValuePair<int, string> pair in CollectionIdxDic)
        {
            if (pair.Value == m_CurrentWord)
            {
                return ResourcesManager.Instance.CollectionSprites[pair.Key];
            }
        }
        return null;
    }

    /// <summary>
    /// The word collected last, in the singular its picture is named by.
    /// </summary>
    public string GetWordSingular()
    {
        return m_CurrentWord;
    }

    public List<string> ParseCollectionInfo()
    {
        List<string> names = new List<string>();
        string value = AY_Data.GetString("taskrecorder", TaskParams.COLLECTION_INFOS, NONE);
        if (value != NONE)
        {
            names.AddRange(value.Split(new char[] { SEPARATOR }, StringSplitOptions.RemoveEmptyEntries));
        }
        return names;
    }

    /// <summary>
    /// Collects `word` if it is a collection word not collected yet, and says whether it was.
    /// </summary>
    public bool IsCollectionWord(string word)
    {
        string name = GetCollectionName(word.ToLower());
        if (name == null)
        {
            return false;
        }
        List<string> names = ParseCollectionInfo();
        if (names.Contains(name))
        {
            return false;
        }
        names.Add(name);
        AY_Data.SetString("taskrecorder", TaskParams.COLLECTION_INFOS, string.Join(SEPARATOR.ToString(), names.ToArray()), true);
        m_CurrentWord = name;
        IsCollectionWord1 = true;
        AY_GTA.TrackeventCollectItem(name, names.Count);
        return true;
    }

    /// <summary>
    /// Whether a word has just been collected; `reset` clears that once its dialog is done.
    /// </summary>
    public bool IsCollectionWord(bool reset)
    {
        bool collected = IsCollectionWord1;
        if (reset)
        {
            IsCollectionWord1 = false;
        }
        return collected;
    }

    /// <summary>
    /// The collection word `word` stands for: itself, or the singular of a plural ending in -s,
    /// -es or -ies.
    /// </summary>
    private string GetCollectionName(string word)
    {
        List<string> forms = new List<string>();
        forms.Add(word);
        if (word.EndsWith("ies"))
        {
            forms.Add(word.Substring(0, word.Length - 3) + "y");
        }
        if (word.EndsWith("es"))
        {
            forms.Add(word.Substring(0, word.Length - 2));
        }
        if (word.EndsWith("s"))
        {
            forms.Add(word.Substring(0, word.Length - 1));
        }
        foreach (string form in forms)
        {
            if (CollectionIdxDic.ContainsValue(form))
            {
                return form;
            }
        }
        return null;
    }
}
