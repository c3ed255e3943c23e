/*
 * Loads a word table from a resources CSV into a dictionary of word to flag, and keeps per-level
 * records of found extra words in AY_Data as underscore-joined strings, where the default "1"
 * means nothing recorded. The "hidewords" section holds the lasting per-level records plus the
 * running total under "extracount", and "hidewordscur" holds a separate per-level record that can
 * be reset. The total and the answer-button flag live in static fields shared by all instances,
 * while the word dictionary and loaded list are per instance. Init must run before the validity
 * checks, since the dictionary is filled only there.
 */
using System.Collections.Generic;
using UnityEngine;
using RalbeVex.Public;

public class AnswerWordsMgr
{
    private static int allExtraWords = 0;
    private static int loadAnswerWordsCount;
    private static bool isShowAnswerBtn;

    public string ANSWERWORDS = "thesaurus";
    Dictionary<string, int> wordDic = new Dictionary<string, int>();
    private List<string> loadanswerWordsList = new List<string>();

    private static bool paramInited = false;

    public static int AllExtraWords
    {
        get
        {
            return allExtraWords;
        }
    }


    public static int LoadAnswerWordsCount
    {
        get
        {
            return loadAnswerWordsCount;
        }
    }

    public static bool IsShowAnswerBtn
    {
        get
        {
            return isShowAnswerBtn;
        }
    }

    public void Init()
    {
        string str = AY_File.ReadFromResources("Data/" + ANSWERWORDS);
        // Splitting on both CR and LF with empty entries removed gives one entry per line for CRLF
        // and LF files alike; the loop starts at 1, so the first line is skipped.
        string[] keys = str.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < keys.Length; i++)
        {
            // Each row reads "word,flag"; the first row for a word wins, and the flag must parse
            // as an int.
            string[] parts = keys[i].Split(',');
            if (!wordDic.ContainsKey(parts[0]))
            {
                wordDic.Add(parts[0], int.Parse(parts[1]));
            }
        }

        // An unset state reads as "1" and hides the button; any other stored value, such as the
        // "true" written by SaveIsShowBtnState, shows it.
        string str1 = AY_Data.GetString("hidewords", "state", "1");
        if (str1.Equals("1"))
        {
            isShowAnswerBtn = false;
        }
        else
        {
            isShowAnswerBtn = true;
        }

        // The default "-1" marks a count never saved, which counts as zero.
        string str2 = AY_Data.GetString("hidewords", "extracount", "-1");
        if (str2.Equals("-1"))
        {
            allExtraWords = 0;
        }
        else
        {
            allExtraWords = int.Parse(str2);
        }

        // Once any extra word exists, the shown state is persisted so the button stays visible on
        // later runs.
        if (allExtraWords > 0 && str1.Equals("1"))
        {
            SaveIsShowBtnState();
        }
    }



    /// <summary>
    /// Rebuilds the list from storage, for example "cat_dog" gives count 2 and list [cat, dog];
    /// with no record, both end empty.
    /// </summary>
    public void LoadHiddenWord(string level)
    {
        loadAnswerWordsCount = 0;
        loadanswerWordsList.Clear();
        string str = AY_Data.GetString("hidewords", level, "1");

        if (str.Equals("1"))
        {
            return;
        }
        else
        {
            string[] strs = str.Split('_');
            loadAnswerWordsCount += strs.Length;
            for (int i = 0; i < strs.Length; i++)
            {
                loadanswerWordsList.Add(strs[i]);
            }
        }
    }

    public int IsValidHideWords(string str, string level)
    {
        // Reloads the level record on every call, replacing whatever list was cached; the result
        // is 1 for a match and 0 otherwise.
        LoadHiddenWord(level);

        if (loadanswerWordsList != null)
        {
            for (int i = 0; i < loadanswerWordsList.Count; i++)
            {
                if (str.Equals(loadanswerWordsList[i]))
                {
                    return 1;
                }
            }

        }

        return 0;
    }

    public bool IsValidAnswerWords(string str ) {
        return wordDic.ContainsKey(str);
    }

    /// <summary>
    /// A word is a hint word only when its table flag equals 1.
    /// </summary>
    public bool IsValidHintWords( string str) {
        bool flag = wordDic.ContainsKey(str);
        if (flag) {
            return wordDic[str] == 1;
        } else {
            return false;
        }
    }

    /// <summary>
    /// The "1" sentinel is replaced by the first word, later words are appended: record "cat" plus
    /// "dog" becomes "cat_dog". Duplicates are not checked, so saving a word twice stores it twice
    /// and raises the total twice.
    /// </summary>
    public void SaveHiddenWords(string str, string level)
    {
        string s1 = AY_Data.GetString("hidewords", level, "1");
        if (s1.Equals("1"))
        {
            s1 = str;
        }
        else
        {
            s1 = s1 + "_" + str;
        }

        AY_Data.SetString("hidewords", level, s1, true);


        allExtraWords++;
        AY_Data.SetString("hidewords", "extracount", allExtraWords.ToString(), true);
        loadanswerWordsList.Add(str);
        loadAnswerWordsCount++;
    }


    /// <summary>
    /// Same format as SaveHiddenWords but in "hidewordscur", and it leaves the counts untouched.
    /// </summary>
    public void SaveCurHiddenWords(string str,string level)
    {
        string s1 = AY_Data.GetString("hidewordscur", level, "1");
        if (s1.Equals("1"))
        {
            s1 = str;
        }
        else
        {
            s1 = s1 + "_" + str;
        }

        AY_Data.SetString("hidewordscur", level, s1, true);
    }

    // 每次步进 默认为1 
    public void SaveHiddenCheat(int step = 1)
    {
        // Raises the total and level count by step without recording any word.
        allExtraWords += step;
        AY_Data.SetString("hidewords", "extracount", allExtraWords.ToString(), true);
        loadAnswerWordsCount += step;
    }

    public void RestoreHiddenCount(int count)
    {
        // Only raises the total: with a total of 5, a count of 3 leaves 5 in place.
        if (count > allExtraWords)
        {
            allExtraWords = count;
            AY_Data.SetString("hidewords", "extracount", allExtraWords.ToString(), true);
        }
    }

    public static void SaveIsShowBtnState()
    {
        AY_Data.SetString("hidewords", "state", "true", true);
        isShowAnswerBtn = true;
    }

    public List<string> LevelExtraWordsCur(string level)
    {
        List<string> outList = new List<string>();

        string s1 = AY_Data.GetString("hidewordscur", level, "1");
        if (!s1.Equals("1"))
        {
            string[] strs = s1.Split('_');
            for (int i = 0; i < strs.Length; i++)
            {
                outList.Add(strs[i]);

            }
        }

        return outList;
    }

    /// <summary>
    /// Resets the current record to the "1" sentinel, so LevelExtraWordsCur returns an empty list;
    /// the "hidewords" record for the level is kept.
    /// </summary>
    public void ClealLevelExtraRecorder(int level)
    {
        AY_Data.SetString("hidewordscur", level.ToString(), "1", true);
    }
}
