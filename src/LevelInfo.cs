using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// One level as read from a level node of Data/levels, levels_daily or levels_master.
/// <para>Word list (type 0): {"queue":"TCA","words":["ACT","CAT"]}, with "star_word",
/// "half_star_word" and "g_ltr" (golden letter) where the level has them.</para>
/// <para>Crossword (type 1) adds the grid: {"type":1,"queue":..,"words":[..],
/// "solution":[{"word":"TEN","col":3,"row":1,"direction":0},..],"layout":"--N--STONE..",
/// "star_pos":[[1,4],..]}. solution[i] places words[i]; layout holds the grid cell (col, row) at
/// col * realMapsize.row + row, '-' for an empty cell.</para>
/// </summary>
public class LevelInfo
{
    /// <summary>
    /// An empty cell of a grid.
    /// </summary>
    public const char NULL_CHAR = '-';
    /// <summary>
    /// A cell that is kept but shows no letter.
    /// </summary>
    public const char HOLD_CHAR = '*';

    public int levelId;
    /// <summary>
    /// 0 is a word list, 1 a crossword.
    /// </summary>
    public int type;
    /// <summary>
    /// The letters on the wheel, in wheel order.
    /// </summary>
    public string queue = string.Empty;
    /// <summary>
    /// Number of letters on the wheel (3..7).
    /// </summary>
    public int mapSize;
    /// <summary>
    /// The answers; a word list has them shortest first, in the order the answer rows show.
    /// </summary>
    public string[] words = new string[0];
    /// <summary>
    /// One entry per answer, in the order of words. A word list carries no placement, so its
    /// entries hold only the word.
    /// </summary>
    public SolutionInfo[] solutionInfo = new SolutionInfo[0];
    public string layout = string.Empty;
    /// <summary>
    /// The crossword grid size, worked out from the solution.
    /// </summary>
    public MapSize realMapsize;
    public string starWord = string.Empty;
    public string halfStarWord = string.Empty;
    public string goldenLetter = string.Empty;
    /// <summary>
    /// Crossword cells (col, row) that carry a star.
    /// </summary>
    public List<Vector2> StarPos = new List<Vector2>();

    public LevelInfo()
    {
    }

    public LevelInfo(JSONNode node, int level)
    {
        FromJson(node);
        levelId = level;
    }

    public void FromJson(JSONNode node)
    {
        type = node["type"].AsInt;
        queue = node["queue"].Value;
        mapSize = queue.Length;

        JSONNode wordsNode = node["words"];
        words = new string[wordsNode.Count];
        for (int i = 0; i < words.Length; i++)
        {
            words[i] = wordsNode[i].Value;
        }

        JSONNode solutionNode = node["solution"];
        if (solutionNode.Count > 0)
        {
            solutionInfo = new SolutionInfo[solutionNode.Count];
            for (int i = 0; i < solutionInfo.Length; i++)
            {
                JSONNode item = solutionNode[i];
                SolutionInfo info = new SolutionInfo();
                info.word = item["word"].Value;
                info.col = item["col"].AsInt;
                info.row = item["row"].AsInt;
                info.direction = item["direction"].AsInt;
                solutionInfo[i] = info;
            }
            realMapsize = CalcMapSize(solutionInfo);
        }
        else
        {
            // The extra-word check compares lengths with solutionInfo in both modes.
            solutionInfo = new SolutionInfo[words.Length];
            for (int i = 0; i < words.Length; i++)
            {
                solutionInfo[i] = new SolutionInfo();
                solutionInfo[i].word = words[i];
            }
            realMapsize = new MapSize(0, 0);
        }

        layout = node["layout"].Value;
        starWord = node["star_word"].Value;
        halfStarWord = node["half_star_word"].Value;
        goldenLetter = node["g_ltr"].Value;

        StarPos = new List<Vector2>();
        JSONNode starNode = node["star_pos"];
        for (int i = 0; i < starNode.Count; i++)
        {
            StarPos.Add(new Vector2(starNode[i][0].AsInt, starNode[i][1].AsInt));
        }
    }

    /// <summary>
    /// The smallest grid from (0, 0) that holds every placed word.
    /// </summary>
    private static MapSize CalcMapSize(SolutionInfo[] solutions)
    {
        MapSize size = new MapSize(0, 0);
        foreach (SolutionInfo info in solutions)
        {
            int lastCol = info.col;
            int lastRow = info.row;
            if (info.direction == (int)LayoutDirection.right)
            {
                lastCol += info.word.Length - 1;
            }
            else
            {
                lastRow += info.word.Length - 1;
            }
            size.column = Mathf.Max(size.column, lastCol + 1);
            size.row = Mathf.Max(size.row, lastRow + 1);
        }
        return size;
    }
}
