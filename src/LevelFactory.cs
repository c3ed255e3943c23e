/*
 * Builds and analyses letter grids for a word puzzle in which each column's letters rest at the
 * low end (first index 0) and drop down when a word's cells are removed. GenerateMap fills a blank
 * grid word by word. For each word it picks a random start and a chain of neighbouring cells,
 * inserts the letters by pushing existing ones up, and restarts from scratch until every word
 * fits, then serialises the grid to JSON. CheckBadAnswerEntrance copies that grid, traces words,
 * removes each found word with RemoveWord and repeats on the rest, flagging removal orders that
 * dead-end. The simple-level solver and ifMapStuck read only the bottom row, enumerating letter
 * paths with backtracking. mapSize, words and both grids are static and shared, so GenerateMap
 * must run before the checker.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class LevelFactory : MonoBehaviour
{
    /// <summary>
    /// This is the shared word list; each GenerateMap call replaces it, and CheckBadAnswerEntrance
    /// and MapInfoToJson read it.
    /// </summary>
    private static string[] words = new string[] { "Hi", "Studio", "Games" };
    /// <summary>
    /// Copy of words used by the checker. CheckStage compares the size of its remaining list with
    /// this count to tell the first stage from later ones.
    /// </summary>
    private static List<string> wordList = new List<string>();
    private static int mapSize = 4;
    private static System.Random randomInt = new System.Random();
    /// <summary>
    /// Cells chosen so far for the word being placed. It is cleared after each successful
    /// placement, and backtracking reads it to recompute highestPosInLines.
    /// </summary>
    private static List<CharVector2> curWordPos = new List<CharVector2>();
    /// <summary>
    /// Marks an empty cell and is set to '-' in the static constructor. Every emptiness test and
    /// RemoveWord compare against it.
    /// </summary>
    private static char nullChar;
    /// <summary>
    /// Grids are indexed [height, column]: the first index counts up a column from 0, and the
    /// second picks the column. PrintMap shows the highest first index at the top.
    /// </summary>
    private static char[,] MapForGen, MapForCheck;
    /// <summary>
    /// fillCountInLines[c] is the number of letters in column c, including cells tentatively chosen
    /// for the word being placed. highestPosInLines[c] is the highest height the current word
    /// already uses in column c, or -1 if it uses none.
    /// </summary>
    private static int[] fillCountInLines, highestPosInLines;
    /// <summary>
    /// Head of the Child-linked chain of cells for the current word; FillNewWord walks this chain
    /// to write the letters.
    /// </summary>
    private static CharVector2 curWordStartPos;
    /// <summary>
    /// Labels CheckStage console output only; GenerateMap resets it.
    /// </summary>
    private static int CheckStageID = 0;
    #region init
    static LevelFactory()
    {
        nullChar = '-';
    }
    #endregion

    #region [MapGen]
    public static SimpleJSON.JSONNode GenerateMap(int mapSize, string[] words)
    {
        CheckStageID = 0;
        LevelFactory.mapSize = mapSize;
        LevelFactory.words = words;

        bool suc = false;
        // Each pass starts from a blank grid via InitiateMap and places the words in list order.
        // The loop ends only when a pass places every word, and there is no cap on passes.
        while (suc == false)
        {
            InitiateMap();
            suc = true;
            for (int i = 0; i < LevelFactory.words.Length; i++)
            {
                if (FillNewWord(LevelFactory.words[i]) == false)
                {
                    suc = false;
                    break;
                }
            }
        }
        return MapInfoToJson();
    }
    public static void InitiateMap()
    {
        // Allocates a fresh grid and zeroes the column counts. highestPosInLines is reset per word
        // instead, in FillNewWord.
        MapForGen = new char[mapSize, mapSize];
        fillCountInLines = new int[mapSize];
        for (int i = 0; i < mapSize; i++)
        {
            for (int j = 0; j < mapSize; j++)
            {
                MapForGen[i, j] = nullChar;
            }
        }
    }
    public static bool FillNewWord(string word)
    {
        curWordStartPos = null;
        List<CharVector2> RootList = GetRootList();
        highestPosInLines = new int[mapSize];
        for(int i=0; i<mapSize; i++)
        {
            highestPosInLines[i] = -1;
        }
        int wordLength = word.Length;
        // Random start cells are tried until one admits a full chain. A failed start has its marks
        // and counts restored and is dropped from the list, so each start is tried at most once.
        while(RootList.Count != 0)
        {
            CharVector2 newRoot = RootList[GetRandomInt(RootList.Count)];
            //add new root
            curWordPos.Add(newRoot);
            highestPosInLines[newRoot.y] = newRoot.x;
            fillCountInLines[newRoot.y] += 1;
            curWordStartPos = newRoot;
            //try to find next char
            if (FillWordRecursion(0, newRoot, wordLength))
            {
                //success
                break;
            }
            else
            {
                //pop root
                curWordPos.Remove(newRoot);
                curWordStartPos = null;
                highestPosInLines[newRoot.y] = -1;
                fillCountInLines[newRoot.y] -= 1;
                RootList.Remove(newRoot);
            }
        }
        // Every start failed, so false tells GenerateMap to restart the whole grid. On success the
        // loop breaks with the chosen start still in the list.
        if(RootList.Count == 0)
        {
            return false;
        }
        // Half of the placements write the word backwards along the chain.
        bool reverse = GetRandomInt(2) == 0 ? true : false;
        for(int i=0; i< wordLength; i++)
        {
            // An occupied target cell is opened by moving that column's letters up one cell.
            // fillCountInLines already counts this word's cells, so index fillCountInLines[c] is
            // the new top slot. Example, mapSize 4: a column holds A at 0 and B at 1, and a letter
            // goes to height 0, so the count becomes 3. j=3 is skipped because height 2 is empty,
            // j=2 copies B up, j=1 copies A up, and then the letter is written at 0.
            if(MapForGen[curWordStartPos.x, curWordStartPos.y] != nullChar)
            {
                for(int j = fillCountInLines[curWordStartPos.y]; j > curWordStartPos.x; j--)
                {
                    if (MapForGen[j-1, curWordStartPos.y]!=nullChar)
                    {
                        MapForGen[j, curWordStartPos.y] = MapForGen[j - 1, curWordStartPos.y];
                    }
                }
            }
            if(reverse)
            {
                MapForGen[curWordStartPos.x, curWordStartPos.y] = word[(wordLength - 1) - i];
            }
            else
            {
                MapForGen[curWordStartPos.x, curWordStartPos.y] = word[i];
            }
            // Follow the Child link chosen during the search to the next cell of the word.
            curWordStartPos = curWordStartPos.Child;
        }
        curWordPos.Clear();
        return true;
    }
    /// <summary>
    /// Depth-first search that extends the chain from ParentPos until wordLength cells are chosen.
    /// It links each accepted cell as ParentPos.Child and keeps the counts and heights updated. It
    /// returns true once the cell for index wordLength-1 is reached, so a one-letter word needs
    /// only its start.
    /// </summary>
    private static bool FillWordRecursion(int ParentCharIndex, CharVector2 ParentPos, int wordLength)
    {
        if (ParentCharIndex == wordLength - 1)
        {
            return true;
        }
        List<CharVector2> aroundList = new List<CharVector2>();
        for (int XRange = -1; XRange <= 1; XRange++)
        {
            for (int YRange = -1; YRange <= 1; YRange++)
            {
                if (ParentPos.x + XRange >= 0 && ParentPos.x + XRange < mapSize && ParentPos.y + YRange >= 0 && ParentPos.y + YRange < mapSize)
                {
                    // A neighbour qualifies when its column is neither full nor blocked by
                    // WillCutMap. Its height must not exceed the column's letter count, so it
                    // lands on or inside the stack and never floats. It must also be above every
                    // cell this word already uses in that column, which rules out the parent cell
                    // itself.
                    if (!LineIsFull(ParentPos.y + YRange) && !WillCutMap(ParentPos.y + YRange) && ParentPos.x + XRange <= fillCountInLines[ParentPos.y+ YRange] && ParentPos.x + XRange > highestPosInLines[ParentPos.y + YRange])
                    {
                        aroundList.Add(new CharVector2(ParentPos.x + XRange, ParentPos.y + YRange));
                    }
                }
            }
        }
        if (aroundList.Count == 0)
        {
            return false;
        }
        while (aroundList.Count != 0)
        {
            CharVector2 newRoot = aroundList[GetRandomInt(aroundList.Count)];
            curWordPos.Add(newRoot);
            highestPosInLines[newRoot.y] = newRoot.x;
            fillCountInLines[newRoot.y] += 1;
            ParentPos.Child = newRoot;
            
            if (FillWordRecursion(ParentCharIndex + 1, newRoot, wordLength))
            {
                //success
                break;
            }
            else
            {
                //pop root
                curWordPos.Remove(newRoot);
                // To backtrack, unlink the child and recompute the column's highest height from
                // the cells still in curWordPos. An earlier cell of the word may share that
                // column; the result is -1 if none does.
                ParentPos.Child = null;
                int XHigh = -1;
                for(int i=0; i< curWordPos.Count; i++)
                {
                    if(curWordPos[i].y == newRoot.y)
                    {
                        if(curWordPos[i].x > XHigh)
                        {
                            XHigh = curWordPos[i].x;
                        }
                    }
                }
                highestPosInLines[newRoot.y] = XHigh;
                fillCountInLines[newRoot.y] -= 1;
                aroundList.Remove(newRoot);
            }
        }
        // Reached only when every candidate failed, because success breaks out with the list
        // non-empty.
        if (aroundList.Count == 0)
        {
            return false;
        }
        return true;
    }
    public static void PrintMap()
    {
        // Rows print from the highest first index down, so each column's stack reads bottom-up on
        // screen.
        for(int i= mapSize - 1; i >=0 ; i--)
        {
            for(int j=0; j<mapSize; j++)
            {
                Console.Write(MapForGen[i, j] + "  ");
            }
            Console.WriteLine();
        }
        Console.WriteLine();
        Console.WriteLine();
    }
    /// <summary>
    /// A start cell is any cell at height 0 or directly above an occupied cell, in a column that is
    /// neither full nor blocked by WillCutMap. Occupied cells qualify too, and writing there pushes
    /// the column up. Example: a column holding two letters offers heights 0, 1 and 2.
    /// </summary>
    public static List<CharVector2> GetRootList()
    {
        List<CharVector2> RootList = new List<CharVector2>();
        for (int XIndex = 0; XIndex < mapSize; XIndex++)
        {
            for (int YIndex = 0; YIndex < mapSize; YIndex++)
            {
                if (!LineIsFull(YIndex) && !WillCutMap(YIndex))
                {
                    if(XIndex == 0)
                    {
                        RootList.Add(new CharVector2(XIndex, YIndex));
                    }
                    else
                    {
                        if (MapForGen[XIndex-1, YIndex] != nullChar)
                        {
                            RootList.Add(new CharVector2(XIndex, YIndex));
                        }
                    }
                }
            }
        }
        return RootList;
    }
    public static bool LineIsFull(int VerticalIndex)
    {
        return fillCountInLines[VerticalIndex] == mapSize;
    }
    /// <summary>
    /// Returns true only for an interior column one letter short of full while neither neighbouring
    /// column is full. Example, mapSize 4: column 1 holds 3 letters and columns 0 and 2 hold fewer
    /// than 4, so it returns true and no new cell is chosen there. Columns 0 and 3 never return
    /// true.
    /// </summary>
    public static bool WillCutMap(int VerticalIndex)
    {
        if(fillCountInLines[VerticalIndex] == mapSize-1)
        {
            if(VerticalIndex == 0 || VerticalIndex == mapSize-1)
            {
                return false;
            }
            if(fillCountInLines[VerticalIndex-1] == mapSize || fillCountInLines[VerticalIndex + 1] == mapSize)
            {
                return false;
            }
            return true;
        }
        return false;
    }
    public static int GetRandomInt(int y)
    {
        // Returns a value from 0 to y-1 drawn from the one shared System.Random.
        return randomInt.Next(y);
    }
    #endregion

    public static bool GetSolution(char[,] map, int mapSize, List<string> words, List<CharVector2>[] solutionLists)
    {
        solutionLists = new List<CharVector2>[words.Count];
        List<string> targets = new List<string>();
        for(int i=0; i<words.Count; i++)
        {
            solutionLists[i] = new List<CharVector2>();
            targets.Add(words[i]);
        }

        bool get = false;
        while (targets.Count > 0)
        {
            if(get)
            {
                return false;
            }
        }
        return true;
    }
    public static void GetSolutionRecursion(char[,] map,int size,string word, List<CharVector2> wordPosList, int BeforeCharIndex, CharVector2 ParentPos)
    {
    }
    public static void FindWordInMap(char[,] map, int mapSize, string word)
    {

    }

    #region [BadEntrance]
    public static bool CheckBadAnswerEntrance()
    {
        Console.WriteLine("CheckBadAnswerEntrance");
        wordList.Clear();
        for(int i=0; i < words.Length; i++)
        {
            wordList.Add(words[i]);
        }
        bool use = false;
        bool localBad = false;
        // MapForCheck is the working copy that RemoveWord changes; MapForGen is left as generated.
        MapForCheck = new char[mapSize, mapSize];
        ReplaceMap(MapForGen, ref MapForCheck);
        return CheckStage(ref use, wordList, ref localBad);
    }
    /// <summary>
    /// One stage of the removal search. For each remaining word, FindWordRecursion traces it from
    /// each cell holding its first letter. Each full trace removes the word and starts a nested
    /// stage on the other words. mapThisStep snapshots MapForCheck on entry and is copied back
    /// before every attempt, so each start sees the same grid.
    /// </summary>
    static bool CheckStage(ref bool useFirstWord, List<string> LastWordList, ref bool BadMap)
    {
        int stage = CheckStageID++;
        Console.WriteLine("\nNewCheckStage ID: " + stage);
        Console.WriteLine("WordListCount: " + LastWordList.Count);

        // No words remain, so this removal order cleared every word.
        if (LastWordList.Count == 0)
        {
            return true;
        }
        bool badAnswer = false;
        char[,] mapThisStep = new char[mapSize, mapSize];
        ReplaceMap(MapForCheck, ref mapThisStep);

        List<string> LocalWordList = new List<string>();
        // LocalWordList holds the remaining words minus the one being traced. The target is
        // removed before its search and appended back afterwards, so nested stages receive every
        // other word.
        for(int i=0; i<LastWordList.Count; i++)
        {
            LocalWordList.Add(LastWordList[i]);
        }

        List<CharVector2> OnePosList = new List<CharVector2>();
        for(int i=0; i<LastWordList.Count; i++)
        {
            ReplaceMap(mapThisStep, ref MapForCheck);
            List<CharVector2> TraceWord = new List<CharVector2>();
            string TargetWord = LastWordList[i];
            LocalWordList.Remove(TargetWord);
            FindCharFromMap(TraceWord, TargetWord[0]);
            while (TraceWord.Count != 0)
            {
                ReplaceMap(mapThisStep, ref MapForCheck);
                OnePosList.Clear();

                // useFirstWord becomes true in any stage below the first, which shows as a
                // remaining list shorter than the full word list.
                if(LastWordList.Count < wordList.Count)
                {
                    useFirstWord = true;
                }
                else
                {
                    useFirstWord = false;
                }
                CharVector2 nextStep = TraceWord[0];
                OnePosList.Add(nextStep);
                Console.WriteLine("\nCheckStage ID:  " + stage);
                Console.WriteLine("Find:  " + TargetWord);
                // Arguments bind by position. This stage's badAnswer becomes FindWordRecursion's
                // useWordInThisStep, set when a word is fully traced, and BadMap becomes its
                // badAnswer. A false result means a deeper stage set BadMap, and with useFirstWord
                // set this stage returns false at once.
                if (FindWordRecursion(mapThisStep, OnePosList, TargetWord, 0, nextStep, TargetWord.Length, ref useFirstWord, ref badAnswer, ref BadMap, LocalWordList) == false)
                {
                    if(useFirstWord)
                    {
                        if(BadMap)
                        {
                            return false;
                        }
                    }
                }
                TraceWord.Remove(nextStep);
            }
            LocalWordList.Add(TargetWord);
        }
        // A stage below the first that completed no word sets BadMap, and the caller sees it
        // through its ref argument.
        if(badAnswer == false)
        {
            if(useFirstWord)
            {
                BadMap = true;
            }
        }
        return true;
    }
    /// <summary>
    /// Depth-first trace of Word in MapForCheck from ParentPos, with WordPosList holding the cells
    /// used so far. A branch with no matching neighbour returns true, so an incomplete trace is not
    /// a failure. False comes only after a nested stage sets the shared bad flag.
    /// </summary>
    public static bool FindWordRecursion(char[,] thisStepMap, List<CharVector2> WordPosList, string Word, int BeforeCharIndex, CharVector2 ParentPos, int wordLength, ref bool useFirstWord, ref bool useWordInThisStep, ref bool badAnswer, List<string> LastWordList)
    {
        List<CharVector2> Around = new List<CharVector2>();
        FindCharAround(WordPosList, Around, ParentPos, Word[BeforeCharIndex + 1]);
        Console.WriteLine(Around.Count + "  " + Word[BeforeCharIndex + 1] + "  Around  " + Word[BeforeCharIndex]);
        if (Around.Count == 0)
        {
            return true;
        }
        while (Around.Count != 0)
        {
            CharVector2 nextStep = Around[0];
            WordPosList.Add(nextStep);

            //final list
            if (BeforeCharIndex == wordLength - 2)
            {
                useWordInThisStep = true;
                Console.WriteLine("Delete:  " + Word);
                RemoveWord(WordPosList, ref MapForCheck, mapSize);
                PrintCheckAnswerMap();
                CheckStage(ref useFirstWord, LastWordList, ref badAnswer);
                ReplaceMap(thisStepMap, ref MapForCheck);
                if(badAnswer)
                {
                    return false;
                }
            }
            else if (FindWordRecursion(thisStepMap, WordPosList, Word, BeforeCharIndex + 1, nextStep, wordLength, ref useFirstWord, ref useWordInThisStep, ref badAnswer, LastWordList) == false)
            {
                return false;
            }
            WordPosList.Remove(nextStep);
            Around.Remove(nextStep);
        }
        return true;
    }



    /// <summary>
    /// Appends the up to eight neighbours of centerPos in MapForCheck that hold findChar. It skips
    /// centerPos and any cell already in WordPosList, so a trace never reuses a cell. saveList is
    /// appended to, not cleared.
    /// </summary>
    public static bool FindCharAround(List<CharVector2> WordPosList, List<CharVector2> saveList, CharVector2 centerPos, char findChar)
    {
        for (int u = -1; u <= 1; u++)
        {
            for (int v = -1; v <= 1; v++)
            {
                if (centerPos.x + u >= 0 && centerPos.x + u < mapSize
                    && centerPos.y + v >= 0 && centerPos.y + v < mapSize)
                {
                    if (u != 0 || v != 0)
                    {
                        if (MapForCheck[centerPos.x + u, centerPos.y + v] == findChar)
                        {
                            bool isNew = true;
                            for (int i = 0; i < WordPosList.Count; i++)
                            {
                                if (WordPosList[i].x == centerPos.x + u && WordPosList[i].y == centerPos.y + v)
                                {
                                    isNew = false;
                                    break;
                                }
                            }
                            if (isNew)
                            {
                                saveList.Add(new CharVector2(centerPos.x + u, centerPos.y + v));
                            }
                        }
                    }
                }
            }
        }
        return saveList.Count > 0;
    }
    /// <summary>
    /// Appends every MapForCheck cell holding findChar, scanning height by height.
    /// </summary>
    public static bool FindCharFromMap(List<CharVector2> saveList, char findChar)
    {
        for (int u = 0; u < mapSize; u++)
        {
            for (int v = 0; v < mapSize; v++)
            {
                if (MapForCheck[u, v] == findChar)
                {
                    saveList.Add(new CharVector2(u, v));
                }
            }
        }
        return saveList.Count > 0;
    }
    public static void PrintCheckAnswerMap()
    {
        for (int i = mapSize - 1; i >= 0; i--)
        {
            for (int j = 0; j < mapSize; j++)
            {
                Console.Write(MapForCheck[i, j] + "  ");
            }
            Console.WriteLine();
        }
        Console.WriteLine();
        Console.WriteLine();
    }
    #endregion
    
    #region testfunc
    public void SetMap()
    {
        // Test loader that reads the grid row by row from a 25-character string. It needs
        // MapForGen already allocated and mapSize of at most 5.
        words = new string[] { "KINDOM", "TIGER", "DRAGON", "PHALANX" };
        string data = "HPLKNTAAAOGINDGEXROI-RDMN";
        for (int i = 0; i < mapSize; i++)
        {
            for (int j = 0; j < mapSize; j++)
            {
                MapForGen[i, j] = data[i * mapSize + j];
            }
        }
    }
    public void MapInfo()
    {
        string info = string.Empty;
        for (int i = 0; i < mapSize; i++)
        {
            for (int j = 0; j < mapSize; j++)
            {
                // Same height-by-height order as the JSON "queue" string.
                info += MapForGen[i, j];
            }
        }
        print("MapInfo : " + info);
    }
    public static SimpleJSON.JSONNode MapInfoToJson()
    {
        SimpleJSON.JSONNode json = SimpleJSON.JSONNode.Parse("{}");
        string info = string.Empty;
        for (int i = 0; i < mapSize; i++)
        {
            for (int j = 0; j < mapSize; j++)
            {
                info += MapForGen[i, j];
            }
        }
        // Cells are concatenated height by height, each height listing columns 0 to mapSize-1, so
        // the string has mapSize*mapSize characters with '-' for empty cells.
        json["queue"] = info;
        // Words are stored in reverse. Example: {"A","B","C"} starts at i=2 and puts "C" at index
        // 0, then "B" at 1 and "A" at 2.
        for (int i = words.Length - 1; i >= 0; i--)
        {
            json["words"][(words.Length - 1 - i)] = words[i];
        }
        return json;
    }

    #endregion

    #region TestWordFind
    /// <summary>
    /// Returns false as soon as any word can be traced in full from any of its start cells, and
    /// true only when none can. Starts and steps come from GetCharFromMap and the six-argument
    /// GetCharAround, which read only the bottom row (first index 0).
    /// </summary>
    public static bool ifMapStuck(char[,] map, int size, List<string> words)
    {
        List<CharVector2> rootList = new List<CharVector2>();
        List<CharVector2> saveList = new List<CharVector2>();
        CharVector2 root = null;
        for (int wordIndex = 0; wordIndex < words.Count; wordIndex++)
        {
            GetCharFromMap(ref rootList, words[wordIndex][0],map,size);
            while(rootList.Count > 0)
            {
                saveList.Clear();
                root = rootList[0];
                saveList.Add(root);
                if(FindSingleWord(map,size,words[wordIndex], saveList, 0, root))
                {
                    return false;
                }
                saveList.Remove(root);
                rootList.Remove(root);
            }
        }
        return true;
    }
    /// <summary>
    /// Backtracking search that appends cells to wordPosList. On true the full path is left in the
    /// list, and a cell is removed only after every continuation from it fails.
    /// </summary>
    public static bool FindSingleWord(char[,] map, int size, string word, List<CharVector2> wordPosList, int BeforeCharIndex, CharVector2 ParentPos)
    {
        List<CharVector2> allValidPosList = new List<CharVector2>();
        GetCharAround(ref allValidPosList, ref wordPosList, ParentPos, word[BeforeCharIndex + 1],map,size);
        if (allValidPosList.Count == 0)
        {
            return false;
        }
        while (allValidPosList.Count > 0)
        {
            CharVector2 nextStep = allValidPosList[0];
            wordPosList.Add(nextStep);

            //final step
            if (BeforeCharIndex == word.Length - 2)
            {
                return true;
            }
            if (FindSingleWord(map, size, word, wordPosList, BeforeCharIndex + 1, nextStep))
            {
                return true;
            }
            wordPosList.Remove(nextStep);
            allValidPosList.Remove(nextStep);
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Get simplelevel solution
    /// </summary>
    public static bool GetSimpleLevelSolutionEntrance(ref List<List<CharVector2>> result ,string[] words, char[,] map, int size)
    {
        result = new List<List<CharVector2>>();
        //allocate words list fo temp usage
        List<string> localWords = new List<string>();
        // The words are copied so backtracking can remove and reinsert them without touching the
        // caller's array.
        for(int i=0; i<words.Length; i++)
        {
            localWords.Add(words[i]);
        }
        if(GetSimpleLevelSolution(ref result, ref localWords, map, size))
        {
            return true;
        }
        Debug.Log("Can't Find Solution.");
        return false;
    }
    /// <summary>
    /// Solves the words in list order. Each path for restWords[0] is tried in turn: the word is
    /// taken off the front and the rest are solved recursively. On failure the word goes back to
    /// the front and the path leaves result, so after false both lists are as they were. On true,
    /// result holds one path per word in word order.
    /// </summary>
    public static bool GetSimpleLevelSolution(ref List<List<CharVector2>> result, ref List<string> restWords, char[,] map, int size)
    {
        List<List<CharVector2>> thisStepSolutions = new List<List<CharVector2>>();
        GetWordSolutionEntrance(ref thisStepSolutions, restWords[0], map, size);
        if (thisStepSolutions.Count == 0)
        {
            return false;
        }
        while(thisStepSolutions.Count > 0)
        {
            List<CharVector2> stepUsedList = thisStepSolutions[0];
            result.Add(stepUsedList);
            string usedWord = restWords[0];
            restWords.RemoveAt(0);
            if (restWords.Count == 0)
            {
                return true;
            }
            // CopyMap keeps only the bottom row, which is all this search reads.
            char[,] thisMap = CopyMap(map,size);
            if (GetSimpleLevelSolution(ref result, ref restWords, thisMap, size))
            {
                return true;
            }
            else
            {
                restWords.Insert(0, usedWord);
                result.Remove(stepUsedList);
                thisStepSolutions.Remove(stepUsedList);
            }
        }
        return false;
    }
    /// <summary>
    /// Collects every complete path for target from every bottom-row cell holding its first letter.
    /// results is replaced, so it ends empty when that letter is absent.
    /// </summary>
    public static void GetWordSolutionEntrance(ref List<List<CharVector2>> results, string target, char[,] map, int size)
    {
        results = new List<List<CharVector2>>();
        List<CharVector2> allRoots = new List<CharVector2>();
        if (!GetCharFromMap(ref allRoots, target[0], map, size))
        {
            return;
        }
        while (allRoots.Count > 0)
        {

            List<List<CharVector2>> thisRootSolutions = new List<List<CharVector2>>();
            List<CharVector2> tempResult = new List<CharVector2>();
            CharVector2 root = allRoots[0];
            GetWordSolutionFromRoot(root, target, 0, map, size, ref tempResult, ref thisRootSolutions);
            for(int i=0; i<thisRootSolutions.Count; i++)
            {
                results.Add(thisRootSolutions[i]);
            }
            allRoots.Remove(root);
        }
    }
    /// <summary>
    /// At index 0 this starts a new path list holding root and replaces the caller's list through
    /// ref; deeper calls extend and trim that same list. Example: for a target of length 3, a copy
    /// of the path is saved at index 1, once the third cell has been appended.
    /// </summary>
    public static void GetWordSolutionFromRoot(CharVector2 root, string target, int index, char[,] map, int size, ref List<CharVector2> solutionResult, ref List<List<CharVector2>> solutionResults)
    {
        if (index == 0)
        {
            //first root
            solutionResult = new List<CharVector2>();
            solutionResult.Add(root);
        }
        List<CharVector2> aroundList = new List<CharVector2>();
        GetCharAround(ref aroundList, ref solutionResult, root, target[(index+1)],map,size);
        if(aroundList.Count == 0)
        {
            return;
        }
        while (aroundList.Count > 0)
        {
            CharVector2 nextWord = aroundList[0];
            solutionResult.Add(nextWord);
            if (index == target.Length - 2)
            {
                //last on list == nextWord, deepcopy
                solutionResults.Add(new List<CharVector2>(solutionResult));
            }
            else
            {
                GetWordSolutionFromRoot(nextWord, target, index + 1, map, size, ref solutionResult, ref solutionResults);
            }
            solutionResult.Remove(nextWord);
            aroundList.Remove(nextWord);
        }
    }

    #region removeWords
    /// <summary>
    /// Blanks the word's cells, then compacts each column toward height 0 by swapping each gap with
    /// the next letter above it. Example, size 4: A,-,B,- becomes A,B,-,- after the gap at 1 swaps
    /// with B. At the gap at 2, height 3 is empty and last, so i=size ends that column.
    /// </summary>
    public static void RemoveWord(List<CharVector2> removeList, ref char[,] map, int size)
    {
        for (int i = 0; i < removeList.Count; i++)
        {
            map[removeList[i].x, removeList[i].y] = nullChar;
        }
        for (int j = 0; j < size; j++)
        {
            for (int i = 0; i < size - 1; i++)
            {
                if (map[i, j] == nullChar)
                {
                    for (int nextI = i + 1; nextI < size; nextI++)
                    {
                        if (map[nextI, j] != nullChar)
                        {
                            char temp = map[nextI, j];
                            map[nextI, j] = map[i, j];
                            map[i, j] = temp;
                            break;
                        }
                        else if (nextI == size - 1)
                        {
                            i = size;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Copies mapSize by mapSize cells into the existing duplicate array, so both arrays must be at
    /// least that size.
    /// </summary>
    public static void ReplaceMap(char[,] template, ref char[,] duplicate)
    {
        for (int i = 0; i < mapSize; i++)
        {
            for (int j = 0; j < mapSize; j++)
            {
                duplicate[i, j] = template[i, j];
            }
        }
    }
    /// <summary>
    /// Returns a 1-by-size array holding only the bottom row (first index 0) of template.
    /// </summary>
    public static char[,] CopyMap(char[,] template, int size)
    {
        char[,] clone = new char[1,size];
        for (int i = 0; i < size; i++)
        {
            clone[0,i] = template[0,i];
        }
        return clone;
    }
    #endregion

    #region getcharfunc
    /// <summary>
    /// Appends bottom-row cells holding target whose column differs from center's and from the
    /// column of every cell in ignoreList. Distance from center is not checked, and result is
    /// appended to, not cleared.
    /// </summary>
    public static bool GetCharAround(ref List<CharVector2> result, ref List<CharVector2> ignoreList, CharVector2 center, char target, char[,] map, int size)
    {
        for (int y = 0; y < size; y++)
        {
            if (map[0, y] == target && y != center.y)
            {
                bool valid = true;
                for (int i = 0; i < ignoreList.Count; i++)
                {
                    if (ignoreList[i].y == y)
                    {
                        valid = false;
                        break;
                    }
                }
                if (valid)
                {
                    result.Add(new CharVector2(0, y));
                }
            }
        }
        return result.Count > 0;
    }
    /// <summary>
    /// Appends the up to eight neighbours of center that hold target, without excluding cells
    /// already used.
    /// </summary>
    public static bool GetCharAround(ref List<CharVector2> result, CharVector2 center, char target, char[,] map, int size)
    {
        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                if (center.x + x >= 0 && center.x + x < size
                    && center.y + y >= 0 && center.y + y < size)
                {
                    if ((x != 0 || y != 0))
                    {
                        if (map[center.x + x, center.y + y] == target)
                        {
                            result.Add(new CharVector2(center.x + x, center.y + y));
                        }
                    }
                }
            }
        }
        return result.Count > 0;
    }
    public static bool GetCharFromMap(ref List<CharVector2> result,char target, char[,] map, int size)
    {
        // result is replaced by a new list of the bottom-row cells holding target.
        result = new List<CharVector2>();
        for (int i = 0; i < size; i++)
        {
            if (map[0,i] == target)
            {
                result.Add(new CharVector2(0, i));
            }
        }
        return result.Count > 0;
    }
    #endregion
}
