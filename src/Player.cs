/*
 * Tracks the player's level progress in two PlayerRecoder copies: a local one stored through
 * AY_Data under "apprecorder", and a remote one mirrored to a server keyed by the Facebook user id
 * through AY_Api. The win handlers build a LevelWinInfo, grant coins, push the recorded top level
 * forward and post to the server when the remote copy lags behind the local one. InitData loads
 * the local record, and when asked it first fetches the remote Level and reconciles the two copies
 * by keeping the higher value. The selected level is kept as a pack and sublevel pair that
 * levelMgr converts to and from a flat level number. Hint-record parsing, typed get and set
 * helpers over AY_Data, remote key reads and run-once events in "eventrecorder" round out the
 * class.
 */
using System.Collections.Generic;
using UnityEngine;
using RalbeVex.Public;
using SimpleJSON;
using System;
using DG.Tweening;

public class Player
{
    public bool _win_main_panel_test = false;
    public bool _win_all_panel_test = false;
    public bool _rate_test = false;
    public bool _qu_test = false;
    public bool _non_invitable_friends_test = false;
    public bool _onekey_test = false;
    public bool _audio_test = false;
    public bool _collection_test = false;
    public bool _free_style = false;

    public int _pass_level_num = 1;

    /// <summary>
    /// Reads the id from AY_Facebook on every access, so it follows logins and logouts without any
    /// caching here.
    /// </summary>
    public string fbId{ get{ return AY_Facebook.GetUserId(); } }
    public bool IsFBConnected() { return AY_Facebook.IsConnected();}

    /// <summary>
    /// remoteRecoder holds what this session believes the server has, and localRecoder mirrors the
    /// "apprecorder" values. Most save methods compare a new value against each copy separately.
    /// </summary>
    PlayerRecoder remoteRecoder = new PlayerRecoder();
    PlayerRecoder localRecoder = new PlayerRecoder();
    /// <summary>
    /// Keyed by "category_key", the same key GetMeRemoteData sends to the server.
    /// </summary>
    Dictionary<string, DataEntity> remoteCache = new Dictionary<string,DataEntity>(); 
    LevelMgr levelMgr{ get { return GameApp.levelMgr; } }
    public int TopLevel
    {
        get
        {
            // PlayerRecoder starts Level at -1, which marks "not loaded yet". Until
            // GetLocalRecoder runs, the stored value is read instead, with 1 as the default.
            if (localRecoder.Level < 0) 
            {
                return AY_Data.GetInt("apprecorder", "Level", 1);
            }
            return localRecoder.Level; 
        } 
    }

    public int TopMasterLevel
    {
        get { return localRecoder.MasterLevel; }
    }
    /// <summary>
    /// TopMainLevel and TopSubLevel split the flat TopLevel into pack and sublevel through
    /// levelMgr.
    /// </summary>
    public int TopMainLevel
    {
        get { return levelMgr.ConvertToPack(TopLevel);}
    }
    public int TopSubLevel
    {
        get { return levelMgr.ConvertToSubLevel(TopLevel); }
    }

    public int DailyTopReachedLevel
    {
        // Takes the larger of the two copies, so progress known from either the device or the
        // server counts.
        get { return Mathf.Max(localRecoder.DailyTopReachedLevel, remoteRecoder.DailyTopReachedLevel); }
    }

    public int DailyTopFinishedLevel
    {
        get { return Mathf.Max(localRecoder.DailyTopFinishedLevel, remoteRecoder.DailyTopFinishedLevel); }
    }
    LevelWinInfo _lastLevelWinInfo;
    public LevelWinInfo lastLevelWinInfo { get { return _lastLevelWinInfo; } }
    int selectedMainLevel = 0;
    int selectedSubLevel = 0;
    /// <summary>
    /// Rebuilt from the pack and sublevel pair on every read, so assigning SelectedMainLevel or
    /// SelectedSubLevel changes the result.
    /// </summary>
    public int SelectedLevel { get { return levelMgr.ConvertToLevel(SelectedMainLevel,selectedSubLevel); } }
    void SetSelectedLevel(int level)
    {
        // Splits a flat level into the two selection fields. All selection changes in this class
        // except the public setters go through here.
        levelMgr.ConvertToPackAndSubLevel(level,out selectedMainLevel,out selectedSubLevel);
    }
    public void SetCheatSelectedLevel(int level) {
        SetSelectedLevel(level);
    }
    public int SelectedMainLevel { get { return selectedMainLevel; } set { selectedMainLevel = value; } }
    public int SelectedSubLevel { get { return selectedSubLevel; } set { selectedSubLevel = value; } }
    int gameScore = 0;
    /// <summary>
    /// The getter overwrites gameScore with the top level's score on each read, so a value assigned
    /// through the setter only lasts until the next get.
    /// </summary>
    public int GameScore { get { gameScore = levelMgr.ScoreGetByLevel(TopMainLevel,TopSubLevel);return gameScore; } set { gameScore = value; } }
    /// <summary>
    /// Starts from the local master level, so a positive count always moves it up and saves it.
    /// Example: local 4, remote 3, count 1 gives local 5, then remote 5, and both levels are
    /// posted.
    /// </summary>
    void IncreaseMasterLevel(int count = 1,bool saveNow = true)
    {
        int newMasterLevel = TopMasterLevel + count;
        if (newMasterLevel > localRecoder.MasterLevel) {
            localRecoder.MasterLevel = newMasterLevel;
            if (saveNow) { 
                SaveRecoderToLocal();
            }
        }

        if (remoteRecoder.MasterLevel < localRecoder.MasterLevel)
        {
            remoteRecoder.MasterLevel = localRecoder.MasterLevel;
            PostNormalMasterRecoderToRemote();
        }
    }
    /// <summary>
    /// Advances the selection, not the top level. The stored Level rises only when the new
    /// selection passes it. Example: selected 7, local 12 gives a selection of 8 and local stays
    /// 12. Only Level is posted to the server here.
    /// </summary>
    void IncreaseLevel(int count = 1,bool saveNow = true)
    {   
        SetSelectedLevel(SelectedLevel + count);
        if (SelectedLevel > localRecoder.Level)
        {
            localRecoder.Level = SelectedLevel;
            if (saveNow)
            {
                SaveRecoderToLocal();
            }
        }
        if (remoteRecoder.Level < localRecoder.Level) {
            remoteRecoder.Level = localRecoder.Level;
            PostNormalRecoderToRemote();
        }
    }
    /// <summary>
    /// Sends progress back to level 1 after the last level. The remote copy is reset in memory but
    /// nothing is posted. LevelFinished is set to levelCount, which makes IsReplaying true from
    /// then on.
    /// </summary>
    void ResetLevel()
    {
        SetSelectedLevel(1);
        localRecoder.Level = 1;
        SaveRecoderToLocal();
        remoteRecoder.Level = 1;
        AY_Data.SetInt("apprecorder", "LevelFinished", GameApp.levelMgr.levelCount, true);
    }

    public bool IsNewLevel()
    {
        // True when the selection is at or past the recorded top, which also covers a selection
        // pushed beyond it through the cheat path.
        return SelectedLevel >= TopLevel;
    }
    public bool IsFinishGame()
    {
        return TopLevel > levelMgr.levelCount;
    }
    public bool IsFinishMasterModeGame()
    {
        return TopMasterLevel > levelMgr.masterLevelCount;
    }

    public LevelInfo GetLevelInfo(GameMode gameMode, int level)
    { 
        LevelInfo levelInfo = new LevelInfo();
        if (gameMode == GameMode.Normal || gameMode == GameMode.Crossy)
        {
            levelInfo.FromJson(levelMgr.GetLevelInfo("levels", level));
        }
        return levelInfo;
    }
    #region Judge bool
    /// <summary>
    /// LevelFinished is -1 when it was never written. Example: LevelFinished 30 with levelCount 30
    /// returns true for every level. LevelFinished 12 returns true only for selections up to 12.
    /// </summary>
    public bool IsReplaying()
    {
        int LevelFinished = AY_Data.GetInt("apprecorder", "LevelFinished", -1);
        if (LevelFinished >= GameApp.levelMgr.levelCount)
            return true;
        if (SelectedLevel <= LevelFinished) return true;
        return false;
    }

    bool IsAllLevelFinished()
    {
        return SelectedLevel >= GameApp.levelMgr.levelCount;
    }

    bool IsMainLevelFinished()
    {
        // The first 20 levels close a pack every 5 levels, and later levels every 20. Example: 15
        // gives true, 25 gives false, 40 gives true.
        if (SelectedLevel <= 20) return SelectedLevel % 5 == 0;
        return SelectedLevel % 20 == 0;
    }

    bool IsBoardFinished()
    {
        return GameApp.levelMgr.IsLastPackOfBoard(selectedMainLevel);
    }

    /// <summary>
    /// Unreached means the current daily level is past the furthest one recorded locally. Strange
    /// is the reverse, where the record is ahead of the current daily level.
    /// </summary>
    public bool IsCurrentDailyLevelUnReached()
    {
        return levelMgr.CurrentDailyLevel > localRecoder.DailyTopReachedLevel;
    }

    public bool IsCurrentDailyLevelStrange()
    {
        return levelMgr.CurrentDailyLevel < localRecoder.DailyTopReachedLevel;
    }
    #endregion
    #region Save 

    /// <summary>
    /// Local and remote are checked on their own, so either one or both may update. The remote post
    /// sends only Level and MasterLevel, not the daily values.
    /// </summary>
    public void SaveDailyTopReachedLevel()
    {
        if (levelMgr.CurrentDailyLevel > localRecoder.DailyTopReachedLevel)
        {
            localRecoder.DailyTopReachedLevel = levelMgr.CurrentDailyLevel;
            SaveRecoderToLocal();
        }
        if (levelMgr.CurrentDailyLevel > remoteRecoder.DailyTopReachedLevel)
        {
            remoteRecoder.DailyTopReachedLevel = levelMgr.CurrentDailyLevel;
            PostNormalMasterRecoderToRemote();
        }
    }

    /// <summary>
    /// Coins are paid only when the daily level is past both copies. A daily level known as
    /// finished from the server therefore pays nothing on this device.
    /// </summary>
    bool isRewardDailyLevel(int dailyLevel)
    {
        return dailyLevel > localRecoder.DailyTopFinishedLevel && dailyLevel > remoteRecoder.DailyTopFinishedLevel;
    }

    /// <summary>
    /// The parameter hides the SelectedLevel property. The remote copy is raised in memory but not
    /// posted here. The post follows in IncreaseLevel once local passes remote.
    /// </summary>
    void SaveNormalTopFinishedLevel(int SelectedLevel)
    {
        if (SelectedLevel > TopLevel)
        {
            localRecoder.Level = SelectedLevel;
            SaveRecoderToLocal();
        }
        if (SelectedLevel > remoteRecoder.Level)
        {
            remoteRecoder.Level = SelectedLevel;
        }
    }

    /// <summary>
    /// Called with TopMasterLevel itself by HandleMasterLevelUp, so there the local branch is never
    /// taken and only the remote copy can change.
    /// </summary>
    void SaveMasterTopFInishedLevel(int SelectedLevel)
    {
        if (SelectedLevel > TopMasterLevel)
        {
            localRecoder.MasterLevel = SelectedLevel;
            SaveRecoderToLocal();
        }
        if (SelectedLevel > remoteRecoder.MasterLevel)
        {
            remoteRecoder.MasterLevel = SelectedLevel;
            PostNormalMasterRecoderToRemote();
        }
    }

    public void SaveCheatNomalLevel(int cheatLevel,bool isFinishGame = false)
    {
        // With isFinishGame the local Level is overwritten even if that lowers it. Otherwise it
        // only ever rises. The remote copy only ever rises.
        if (isFinishGame) {
            localRecoder.Level = cheatLevel;
            SaveRecoderToLocal();
        } else { 
            if (cheatLevel > TopLevel) { 
                localRecoder.Level = cheatLevel;
                SaveRecoderToLocal();
            }
        }

        if (cheatLevel > remoteRecoder.Level)
        {
            remoteRecoder.Level = cheatLevel;
            PostNormalMasterRecoderToRemote("cheat");
        }
    }


    /// <summary>
    /// Same pattern as the reached-level save: each copy is raised on its own, and a remote change
    /// triggers a post.
    /// </summary>
    public void SaveDailyTopFinishedLevel(int saveDailyLevel)
    {
        if (saveDailyLevel > localRecoder.DailyTopFinishedLevel)
        {
            localRecoder.DailyTopFinishedLevel = saveDailyLevel;
            SaveRecoderToLocal();
        }
        if (saveDailyLevel > remoteRecoder.DailyTopFinishedLevel)
        {
            remoteRecoder.DailyTopFinishedLevel = saveDailyLevel;
            PostNormalMasterRecoderToRemote();
        }
    }
    #endregion
    /// <summary>
    /// Holds the puzzle id as a base-32 string. fetchedPuzzleID_Base10 converts it on every read,
    /// and HandleFetchedLevelWin reports it when the puzzle is passed.
    /// </summary>
    string _fetchedPuzzleID;
    public string fetchedPuzzleID { get { return _fetchedPuzzleID; } set { _fetchedPuzzleID = value; } }
    public int fetchedPuzzleID_Base10{ get{ return GameUtils.Base32To10(_fetchedPuzzleID); } }
    LevelInfo _fetchedPuzzle;
    public LevelInfo fetchedPuzzle { get { return _fetchedPuzzle; } set { _fetchedPuzzle = value; } }

    /// <summary>
    /// The info fields are captured before IncreaseLevel or ResetLevel move the selection, so the
    /// result describes the level just won. Coins depend on the isNewlevel argument, not on
    /// IsNewLevel(). Example: selected 20 with top 20 leaves the stored top at 20, reports a stage
    /// unlock because 20 % 5 == 0, then IncreaseLevel moves both the selection and the top to 21.
    /// </summary>
    public LevelWinInfo HandleNormalLevelUp(int tryPressCount,int mapSize,int extraCount,float packRewardAlertDelay = 0.017f ,bool updateBtn = true, bool isNewlevel = true)
    {
        LevelWinInfo info = new LevelWinInfo();
        info.Mode = (int)GameMode.Normal;
        info.SelectedLevel = SelectedLevel;
        info.SelectedSubLevel = SelectedSubLevel;
        info.SelectedMainLevel = SelectedMainLevel;
        info.IsNewLevel = isNewlevel;
        info.IsMainLevelFinished = IsMainLevelFinished();
        info.ExtraCount = extraCount;

        info.IsAllLevelFinished = IsAllLevelFinished();
        // Fills both slots of info.Score for the won level through levelMgr.
        levelMgr.ScoreGetByLevel(SelectedMainLevel,SelectedSubLevel, out info.Score[0], out info.Score[1]);
        if (info.IsNewLevel)
        {
            
            int coinReward = GameApp.GetWinLevelReward(SelectedLevel);
            if (coinReward > 0)
            {
                info.HasSubLevelReward = true;
                info.Reward = coinReward;
                GoodsManager.IncreaseCoin(coinReward, 122, null, packRewardAlertDelay, updateBtn);
            }
        }
        // Runs before the level tracking and before IncreaseLevel, so the top level already
        // includes the won level when the unlock check below reads it.
        SaveNormalTopFinishedLevel(SelectedLevel);

        AY_GTA.TrackeventLevelEnd(1, mapSize, tryPressCount, SelectedLevel);
        // TopMainLevel is still the pack of the won level here, so the tracked unlock names the
        // next pack.
        if (IsNewLevel() && IsMainLevelFinished())
        {
            AY_GTA.TrackeventStageUnlock((TopMainLevel + 1).ToString() + "_" +AY_Localization.GetViewText("Others","MainLevelN"+(TopMainLevel+1),"FinishGame"), "0", "3");
        }
        // When the selection has reached levelCount, progress wraps to level 1 instead of
        // advancing.
        if (!info.IsAllLevelFinished)
        {
            IncreaseLevel();
        }
        else
        {
            ResetLevel();
        }
        _lastLevelWinInfo = info;
        return info;
    }

    /// <summary>
    /// Reports the current top master level as won. The remote copy is raised if it lags, then
    /// IncreaseMasterLevel moves the local level up by one and posts again if needed. Level
    /// tracking gets 0 for the level number.
    /// </summary>
    public LevelWinInfo HandleMasterLevelUp(int tryPressCount,int mapSize,int extraCount,float packRewardAlertDelay = 0.017f ,bool updateBtn = false)
    {
        LevelWinInfo info = new LevelWinInfo();
        info.Mode = (int)GameMode.Master;
        info.SelectedLevel = TopMasterLevel;
        info.SelectedSubLevel = 0;
        info.SelectedMainLevel = 0;
        info.IsNewLevel = true;
        info.IsMainLevelFinished = false;
        info.IsAllLevelFinished = false;
        info.ExtraCount = extraCount;
        SaveMasterTopFInishedLevel(TopMasterLevel);

        AY_GTA.TrackeventLevelEnd(1, mapSize, tryPressCount, 0);
        IncreaseMasterLevel();
        _lastLevelWinInfo = info;
        return info;
    }

    public LevelWinInfo HandleDailyLevelWin(int dailyLevel, int mapSize, int tryPressCount)
    {
        LevelWinInfo info = new LevelWinInfo();
        info.Mode = (int)GameMode.DailyLevel;
        info.SelectedLevel = dailyLevel;
        info.SelectedSubLevel = 0;
        info.SelectedMainLevel = 0;
        info.IsNewLevel = false;
        info.IsMainLevelFinished = false;
        info.IsAllLevelFinished = false;
        // Checked before SaveDailyTopFinishedLevel, which raises the finished mark. Checking
        // afterwards would never pay, because the level would no longer be past the mark.
        if (isRewardDailyLevel(dailyLevel))
        {
            // The amount comes from "appparams" "dp_reward_hint", with the default taken from
            // ParamsUtils.
            int reward = AY_Data.GetInt("appparams", "dp_reward_hint", ParamsUtils.GetDefault<int>("dp_reward_hint"));
            GoodsManager.IncreaseCoin(reward, 102, reward + "_" + "0", 0.017f, true);
        }
        SaveDailyTopFinishedLevel(dailyLevel);
        AY_GTA.TrackeventLevelEnd(1, mapSize, tryPressCount,  0);
        _lastLevelWinInfo = info;
        return info;
    }

    /// <summary>
    /// Changes no level records and grants no coins. It only tracks the end of the level and
    /// reports the fetched puzzle id as passed.
    /// </summary>
    public LevelWinInfo HandleFetchedLevelWin(int mapSize, int tryPressCount)
    {
        LevelWinInfo info = new LevelWinInfo();
        info.Mode = (int)GameMode.Fetched;
        info.SelectedLevel = 0;
        info.SelectedSubLevel = 0;
        info.SelectedMainLevel = 0;
        info.IsNewLevel = false;
        info.IsMainLevelFinished = false;
        info.IsAllLevelFinished = false;
        AY_GTA.TrackeventLevelEnd(1, mapSize, tryPressCount,  0);
        AY_Puzzle.PassPuzzle(fetchedPuzzleID, null);
        _lastLevelWinInfo = info;
        return info;
    }

    /// <summary>
    /// Returns a code: 3 means the daily level is not reasonable. For an effective daily level, 0
    /// means unreached and 1 means reached. Otherwise 4 means the record is ahead, 2 means the
    /// current level is finished, and 5 covers the rest. The strange check wins over finished.
    /// </summary>
    public int GetDailyLevelState(){
        int status = 0;
        if (!levelMgr.IsReasonableDailyLevel) {
            status = 3;
        } else if (levelMgr.IsEffectiveDailyLevel) {
            
            if (IsCurrentDailyLevelUnReached())
            {
                status = 0;
            }
            else
            {
                status = 1;
            }
        } else {
            status = 5;
            if (IsCurrentDailyLevelStrange()) {
                status = 4;
            } else if (levelMgr.IsCurrentLevelFinished) {
                status = 2;
            }
        }
        return status;
    }
    

    #region Use_Json
    /// <summary>
    /// Reads one level's hint record and returns whether it was solved and how many hints were used
    /// in total. The missing-record default "n" yields false and 0. Three layouts are read: "v="
    /// and "g=" records, records starting with 'q' or 'g', and a plain digit layout.
    /// </summary>
    public void HintGetLevelUsedCount(string levelCateg,int level,out bool isSolved,out int hintCount)
    {
        hintCount = 0;
        isSolved = false;
        // A missing record returns "n", which is the only value that skips all parsing and keeps
        // the false and 0 results.
        string record = AY_Data.GetString(levelCateg, level.ToString(), "n");
        bool isValidRecord = IsNewVersionRecord(record);
        if (!isValidRecord)
        {
            if (record != "n")
            {
                // In both old layouts the last character marks the level as solved when it is '1'.
                isSolved = record[record.Length - 1] == '1';
                hintCount = 0;
                if (record[0] == 'q' || record[0] == 'g')
                {
                    // Sums (parts − 3) / 2 numeric parts starting at index 1. Example: 7 parts
                    // sums parts 1 and 2. int.Parse throws on a part that is not a number.
                    string[] array = record.Split(new char[] { '_' });
                    for (int i = 0; i < (array.Length - 3) / 2; i++)
                    {
                        hintCount = hintCount + int.Parse(array[i + 1]);
                    }
                }
                else
                {
                    // Reads the first Length / 2 − 1 characters as single-digit counts. Example:
                    // "120001" has length 6, so it reads "12", giving 1 + 2 = 3 hints, and the
                    // last character '1' marks it solved.
                    string hintCountStr = record.Substring(0, (record.Length / 2 - 1));
                    for (int i = 0; i < hintCountStr.Length; i++)
                    {
                        hintCount = hintCount + int.Parse(hintCountStr[i].ToString());
                    }
                }
            }
        }
        else
        {     
            // "v=" (or "g=") layout. The hint counts are the comma-separated values between "h="
            // and "|r=". Entries that fail TryParse are skipped, so "h=1,2,,x|r=" sums to 3.
            // Substring throws if either marker is absent. A crossword record adds "@" and its
            // hinted cells, one a hint ("h=2,1,0@16,17" is 2 hints), since its words count a
            // crossing cell twice.
            int hStartIndex = record.IndexOf("h=");
            int hEndIndex = record.IndexOf("|r=");
            string[] hint = record.Substring(hStartIndex + 2, hEndIndex - hStartIndex - 2).Split('@');
            string[] counts = hint[0].Split(',');
            for (int i = 0; i < counts.Length; i++)
            {
                int c = 0;
                if (int.TryParse(counts[i], out c))
                {
                    hintCount += c;
                }
            }
            if (hint.Length > 1)
            {
                // The cell count replaces the per-word sum rather than adding to it. An empty list
                // after "@" gives 0.
                hintCount = hint[1].Length > 0 ? hint[1].Split(',').Length : 0;
            }
            isSolved = record[record.Length - 1] == '1';
        }
    }
    #endregion
    /// <summary>
    /// Converts the pack and sublevel to a flat level and reads that level's record from the
    /// "hintrecorder" category.
    /// </summary>
    public void HintGetLevelUsedCount(int mainLevel,int subLevel,out bool isSolved,out int hintCount)
    {
        int level = GameApp.levelMgr.ConvertToLevel(mainLevel, subLevel);
        HintGetLevelUsedCount("hintrecorder",level,out isSolved,out hintCount);
    }

    #region Init Data
    /// <summary>
    /// Writes the four keys that GetLocalRecoder and the TopLevel fallback read back. Every local
    /// save writes all four, whichever value changed.
    /// </summary>
    void SaveRecoderToLocal()
    {
        AY_Data.SetInt("apprecorder", "Level", localRecoder.Level, false);
        AY_Data.SetInt("apprecorder", "DailyTopReachedLevel", localRecoder.DailyTopReachedLevel, false);
        AY_Data.SetInt("apprecorder", "DailyTopFinishedLevel", localRecoder.DailyTopFinishedLevel, false);
        AY_Data.SetInt("apprecorder", "MasterLevel", localRecoder.MasterLevel, true);
    }

    public void GetLocalRecoder()
    {
        // Seeds default values once, guarded by the "FirstRun" flag. The GetInt defaults below
        // repeat these seeds for keys that are still absent.
        if (!AY_Data.GetBool("eventrecorder", "FirstRun", false))
        {
            AY_Data.SetBool("eventrecorder", "FirstRun", true, true);
            AY_Data.SetInt("apprecorder", "Level", 1, false);
            AY_Data.SetInt("apprecorder", "DailyTopReachedLevel", levelMgr.InitTopReachedLevel, false);
            AY_Data.SetInt("apprecorder", "DailyTopFinishedLevel", levelMgr.InitTopFinishedLevel, true);
            AY_Data.SetInt("apprecorder", "MasterLevel", 1, false);
        }
        localRecoder.Level = AY_Data.GetInt("apprecorder", "Level", 1);
        localRecoder.DailyTopReachedLevel = AY_Data.GetInt("apprecorder", "DailyTopReachedLevel", levelMgr.InitTopReachedLevel);
        localRecoder.DailyTopFinishedLevel = AY_Data.GetInt("apprecorder", "DailyTopFinishedLevel", levelMgr.InitTopFinishedLevel);
        localRecoder.MasterLevel = AY_Data.GetInt("apprecorder", "MasterLevel", 1);
        // Captures the loaded level as the start level for the rating prompt one time, then clears
        // the flag so later reloads keep it.
        if (GameApp.RateAWillShow)
        {
            GameApp.RateAStartLevel = localRecoder.Level;
            GameApp.RateAWillShow = false;
        }
    }
    /// <summary>
    /// Merges two 0/1 strings. Shared positions become '1' if either string has '1' there, and
    /// extra characters of record2 are appended. Example: "01" and "0110" give "0110". An empty or
    /// null record2 returns record1 unchanged.
    /// </summary>
    string GetCombineRecorder(string record1,string record2)
    {
        if (string.IsNullOrEmpty(record2))
        {
            return record1;
        }

        List<char> record1List = new List<char>(record1);
        int firstRecordLength = record1List.Count;

        for (int i = 0; i < record2.Length; i++)
        {
            if (i < firstRecordLength)
            {
                if (record1List[i] == '1' || record2[i] == '1')
                {
                    record1List[i] = '1';
                }else
                {
                    record1List[i] = '0';
                }
            }else
            {
                record1List.Add(record2[i]);
            }
        }

        string combineRecorder = new string(record1List.ToArray());
        return combineRecorder;
    }

    /// <summary>
    /// When the version before the update is below "process_fix_ver", the stored Level is raised by
    /// one (a missing key counts as 0) and the local record is reloaded so localRecoder picks it
    /// up.
    /// </summary>
    public void TryFixProcess()
    {
        int model_process_fix_ver = AY_Data.GetInt("gameparams", "process_fix_ver", ParamsUtils.GetDefault<int>("process_fix_ver"));
        if (AY_RalbeVex.GetVersionBeforeUpdate() < model_process_fix_ver)
        {
            AY_Data.SetInt("apprecorder", "Level", AY_Data.GetInt("apprecorder", "Level", 0) + 1, true);
            GetLocalRecoder();
        }
    }
    void PostNormalMasterRecoderToRemote(string tag = "levelend")
    {
        // Does nothing without a user id. The body carries the remote values, and the extra JSON
        // reports the local Level and MasterLevel under the given tag, which defaults to
        // "levelend".
        if (!string.IsNullOrEmpty(AY_Facebook.GetUserId()))
        { 
            Dictionary<string, int> level = new Dictionary<string, int>();
            level.Add("Level", remoteRecoder.Level);
            level.Add("MasterLevel", remoteRecoder.MasterLevel);
            AY_Api.SetLargeFBData(AY_Facebook.GetUserId(), level, tag, GetRecoardJson("local_level", localRecoder.Level,"local_Masterlevel", localRecoder.MasterLevel));
        }
    }

    /// <summary>
    /// Like the combined post, but sends and reports only Level.
    /// </summary>
    void PostNormalRecoderToRemote(string tag = "levelend")
    { 
        if (!string.IsNullOrEmpty(AY_Facebook.GetUserId()))
        {
            Dictionary<string, int> level = new Dictionary<string, int>();
            level.Add("Level", remoteRecoder.Level);
            AY_Api.SetLargeFBData(AY_Facebook.GetUserId(), level, tag,GetRecoardJson("local_level",localRecoder.Level));
        }
    }

    /// <summary>
    /// The cheat posts send string values through SetFBData under the "cheat" tag and leave both
    /// recoders untouched.
    /// </summary>
    public void PostCheatNormalRecoderToRemote(int level)
    {
        if (!string.IsNullOrEmpty(AY_Facebook.GetUserId()))
        {
            Dictionary<string, string> levelDic = new Dictionary<string, string>();
            levelDic.Add("Level", level.ToString());
            AY_Api.SetFBData(AY_Facebook.GetUserId(), levelDic, "cheat", GetRecoardJson("cheat_level", level));
        }
    }
    public void PostCheatMasterRecoderToRemote(int masterLevel)
    {
        if (!string.IsNullOrEmpty(AY_Facebook.GetUserId()))
        {
            Dictionary<string, string> levelDic = new Dictionary<string, string>();
            levelDic.Add("MasterLevel", masterLevel.ToString());
            AY_Api.SetFBData(AY_Facebook.GetUserId(), levelDic, "cheat", GetRecoardJson("cheat_master_level", masterLevel));
        }
    }
    /// <summary>
    /// Posts for any given user id without checking the current login, and logs the change.
    /// </summary>
    public void PostCheatNormalRecoderToRemote(string userID,int level){
        Dictionary<string, string> levelDic = new Dictionary<string, string>();
        levelDic.Add("Level", level.ToString());
        Debug.Log("SetFBLevel: set "+userID + " level = " + level);
        AY_Api.SetFBData(userID, levelDic, "cheat", GetUserRecoardJson(userID,"cheat_level", level));
    }
    public void SetCheatExtraWordCount(int count){
        GameApp.answerWordsMgr.SaveHiddenCheat (count);
        AnswerWordsMgr.SaveIsShowBtnState();
    }
    /// <summary>
    /// Starts the "CoinsLucky2" task before reading it, then clamps the level into 0..goal.
    /// Example: goal 5 and level 9 store 5. The task string is written under "taskrecorder".
    /// </summary>
    public void SetCheatLucky2Level(int level){
        TaskManager.Instance.BeginTask ("CoinsLucky2");
        TaskManager.TaskInfo taskInfo = TaskManager.Instance.GetTaskInfoByName("CoinsLucky2");
        int goal = taskInfo.goal;
        level = Mathf.Clamp(level,0,goal);
        taskInfo.curLevel = level;
        AY_Data.SetString("taskrecorder", taskInfo.name, taskInfo.ToString(), true);
    }
    public void PostCheatRecoder()
    {
        PostNormalMasterRecoderToRemote ();
    }
    /// <summary>
    /// The outer object maps the user id to a string holding the serialized inner object, not to a
    /// nested object. The server side has to parse the value a second time.
    /// </summary>
    public  static string GetUserRecoardJson(string userID,string title, int level)
    {
        JSONNode allRecoard = JSONNode.Parse("{}");
        JSONNode selfRecoard = JSONNode.Parse("{}");
        string id = userID;
        selfRecoard[title] = level.ToString();//非序列化string
        allRecoard[id] = selfRecoard.ToString();//序列化
        return allRecoard.ToString();
    }
    /// <summary>
    /// The master key is added only when masterTitle is non-empty. Example: ("local_level", 7)
    /// gives an object whose one key is the current user id, holding the serialized object with
    /// local_level set to "7".
    /// </summary>
    public  static string GetRecoardJson(string title, int level,string masterTitle = "",int masterLevel = 1)
    {
        JSONNode allRecoard = JSONNode.Parse("{}");
        JSONNode selfRecoard = JSONNode.Parse("{}");
        string id = AY_Facebook.GetUserId();
        selfRecoard[title] = level.ToString();//非序列化string
        if (!string.IsNullOrEmpty(masterTitle)) { 
            selfRecoard[masterTitle] = masterLevel.ToString();//非序列化string
        }
        allRecoard[id] = selfRecoard.ToString();//序列化
        return allRecoard.ToString();
    }
    public  static string GetRecoardJson(string title, string content)
    {
        JSONNode allRecoard = JSONNode.Parse("{}");
        JSONNode selfRecoard = JSONNode.Parse("{}");
        string id = AY_Facebook.GetUserId();
        selfRecoard[title] = content;
        allRecoard[id] = selfRecoard.ToString();//序列化
        return allRecoard.ToString();
    }

    public void GetSingleRemoteRecoder()
    {
    }
    /// <summary>
    /// Fetches one user's Level and only logs it. No recoder or stored value changes.
    /// </summary>
    public void GetNormalRecorderFromRemote(string userID)
    { 
        var userids = new List<string>() { userID };
        var keys = new List<string>() { "Level" };
        AY_Api.GetFBData(userids, keys, new System.Action<string>(
            (string JsnString) =>
            {
                if (string.IsNullOrEmpty(JsnString))
                {
                    Debug.Log("JsnStr is Null!");
                    return;
                }
                JSONNode appGetRecordInfo = JSONNode.Parse(JsnString);
                int level = appGetRecordInfo["response"][userID]["Level"].AsInt;
                
                Debug.Log ("GetFBLevel ===> GetUserID = " + userID + " ,level = " + level);
            }));
    }
    /// <summary>
    /// Without a user id the callback gets false right away and no request is sent. The Level is
    /// read at response → user id → Level.
    /// </summary>
    public void GetRemoteRecoder(Action<bool> callback = null)
    {
        if (!string.IsNullOrEmpty(AY_Facebook.GetUserId()))
        {
            var userids = new List<string>() { AY_Facebook.GetUserId() };
            var keys = new List<string>() { "Level" };
            AY_GTA.TrackeventSyncDownBegin("fb_login");
            AY_Api.GetFBData(userids, keys, new System.Action<string>(
            (string JsnString) =>
            {
                if (string.IsNullOrEmpty(JsnString))
                {
                    // An empty reply treats the server as being at level 1, leaves the local
                    // record alone and reports failure.
                    remoteRecoder.Level = 1;
                    AY_GTA.TrackeventSyncDownEnd("fb_login", string.Empty, 0, GetRecoardJson("local_level" ,localRecoder.Level), 0);
                    if (callback != null)
                    {
                        callback(false);
                    }
                    return;
                }
                JSONNode appGetRecordInfo = JSONNode.Parse(JsnString);
                Debug.Log(AY_Facebook.GetUserId() + "             " +appGetRecordInfo.ToString());
                remoteRecoder.Level = appGetRecordInfo["response"][AY_Facebook.GetUserId()]["Level"].AsInt;
                Debug.Log("1====> " + remoteRecoder.Level);
                // Example: local 5 and remote 9 make local 9, store it and select level 9. Local 9
                // and remote 5 raise remote to 9 and post it with the "fb_login" tag. Equal values
                // change nothing.
                if (localRecoder.Level < remoteRecoder.Level)
                {
                    AY_GTA.TrackeventSyncDownEnd("fb_login", GetRecoardJson("remote_level",remoteRecoder.Level), 1, GetRecoardJson("local_level",localRecoder.Level), 1);
                    localRecoder.Level = remoteRecoder.Level;
                    AY_Data.SetInt("apprecorder", "Level", localRecoder.Level, true);
                    SetSelectedLevel(localRecoder.Level);
                }
                else if(localRecoder.Level > remoteRecoder.Level)
                {
                    AY_GTA.TrackeventSyncDownEnd("fb_login", GetRecoardJson("remote_level",remoteRecoder.Level), 1, GetRecoardJson("local_level",localRecoder.Level), 0);
                    remoteRecoder.Level = localRecoder.Level;
                    PostNormalRecoderToRemote("fb_login");
                }
                if (callback!=null)
                {
                    callback(true);
                }
            }));
        }else
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }
    /// <summary>
    /// With requireRemote, GetLocalRecoder runs inside the reply callback and reloads the values
    /// GetRemoteRecoder may just have stored. UpdateMianLevel is called right after
    /// GetRemoteRecoder returns, so it works from whatever TopLevel gives at that point, including
    /// the stored fallback while Level is still -1.
    /// </summary>
    public void InitData(bool requireRemote = false,Action<bool> callback = null)
    {
        if (requireRemote)
        {
            GetRemoteRecoder(delegate(bool success)
                {
                    GetLocalRecoder();
                    if (callback!=null)
                    {
                        callback(success);
                    }
                });

        }else
        {
            GetLocalRecoder();
        }
        UpdateMianLevel();
    }
    #endregion
    #region remoteCache
    /// <summary>
    /// Inserts the entry or updates it in place, so the DataEntity object for a key is kept once it
    /// is created.
    /// </summary>
    void UpdateRemoteCache(string key, string value)
    {
        if (remoteCache.ContainsKey(key))
        {
            remoteCache[key].value = value;
        }else
        {
            remoteCache.Add(key, new DataEntity(value));
        }
    }
    #endregion
    #region MyMethod
    /// <summary>
    /// Dispatches on bool, int, float and string. For any other T nothing is written and no error
    /// is raised.
    /// </summary>
    public void SetMeData<T>(string category, string key, T value, bool saveNow = true)
    {
        if (typeof(T) == typeof(bool))
        {
            AY_Data.SetBool(category, key, (bool)(object)value, saveNow);
        }
        else if (typeof(T) == typeof(int))
        {
            AY_Data.SetInt(category, key, (int)(object)value, saveNow);
        }
        else if (typeof(T) == typeof(float))
        {
            AY_Data.SetFloat(category, key, (float)(object)value, saveNow);
        }
        else if (typeof(T) == typeof(string))
        {
            AY_Data.SetString(category, key, (string)(object)value, saveNow);
        }
    }

    /// <summary>
    /// For a T outside the four handled types, returns default(T) without reading storage.
    /// </summary>
    public T GetMeData<T>(string category, string key, T defaultValue = default(T))
    {
        if (typeof(T) == typeof(bool))
        {
            return (T)(object)AY_Data.GetBool(category, key, (bool)(object)defaultValue);
        }
        else if (typeof(T) == typeof(int))
        {
            return (T)(object)AY_Data.GetInt(category, key, (int)(object)defaultValue);
        }
        else if (typeof(T) == typeof(float))
        {
            return (T)(object)AY_Data.GetFloat(category, key, (float)(object)defaultValue);
        }
        else if (typeof(T) == typeof(string))
        {
            return (T)(object)AY_Data.GetString(category, key, (string)(object)defaultValue);
        }
        return default(T);
    }
    /// <summary>
    /// The server key is "category_key". Example: "shop" and "vip" with a bool default of false
    /// give the key "shop_vip", and a missing value is seeded as "0".
    /// </summary>
    public void GetMeRemoteData<T>(string category, string key, T defaultValue,Action<bool, T> callback)
    {
        string remoteKey = category + "_" + key;

        var userids = new List<string>() { AY_Facebook.GetUserId() };
        var keys = new List<string>() { remoteKey };
        AY_Api.GetFBData(userids, keys, delegate(string JsnString)
        {
            // Only a null reply reports failure. The callback then gets false and default(T).
            if (JsnString == null)
            {
                if (callback!=null)
                {
                    callback(false,default(T));
                }
                return;
            }
            JSONNode appGetRecordInfo = JSONNode.Parse(JsnString);
            T remote = default(T);

            // An empty response means the key is not on the server yet. The default is cached,
            // written to the server as a string (a bool as "1" or "0") and returned as a success.
            if (appGetRecordInfo["response"].Count == 0)
            {
                string cacheValue = string.Empty;
                if (typeof(T) == typeof(bool))
                {
                    cacheValue = (bool)(object)defaultValue ? "1" : "0"; 
                }
                else
                {
                    cacheValue = defaultValue.ToString();
                }
                UpdateRemoteCache(remoteKey,cacheValue);

                AY_Api.SetFBData(AY_Facebook.GetUserId(), new Dictionary<string, string>(){{remoteKey,cacheValue}}, "levelend",string.Empty);

                remote = defaultValue;
            }
            else
            {
                // The stored string is converted through DataEntity, so unparseable numbers become
                // 0 and unknown bool text becomes false.
                string strval = (string)appGetRecordInfo["response"][AY_Facebook.GetUserId()][remoteKey];
                if (typeof(T) == typeof(bool))
                {
                    remote = (T)(object)DataEntity.ToBool(strval);
                }
                else if (typeof(T) == typeof(int))
                {
                    remote = (T)(object)DataEntity.ToInt(strval);
                }
                else if (typeof(T) == typeof(float))
                {
                    remote = (T)(object)DataEntity.ToFloat(strval);
                }
                else if (typeof(T) == typeof(string))
                {
                    remote = (T)(object)strval;
                }
            }
            if (callback!=null)
            {
                callback(true,remote);
            }
        });
    }
    #endregion

    #region Event
    /// <summary>
    /// The flag is set after the action runs, so if the action throws, the flag stays unset and the
    /// action runs again on the next call.
    /// </summary>
    public void ConditionEvent(string eventName, Action conditionEvent)
    {
        if (!GetMeData("eventrecorder", eventName, false))
        {
            conditionEvent.Invoke();
            SetMeData("eventrecorder", eventName, true);
        }
    }

    /// <summary>
    /// The flag is set only when the predicate returns true, so the predicate is retried on every
    /// call until it succeeds.
    /// </summary>
    public void ConditionEvent(string eventName, Func<bool> conditionEvent, int isBoolcallback = 0)
    {
        if (!GetMeData("eventrecorder", eventName, false))
        {
            if (conditionEvent.Invoke())
            {
                SetMeData("eventrecorder", eventName, true);
            }
        }
    }
    #endregion
    /// <summary>
    /// Switches to normal mode, selects the top level and caches its score in gameScore.
    /// </summary>
    public void UpdateMianLevel()
    {
        GameApp.Mode = GameMode.Normal;
        SelectedMainLevel = TopMainLevel;
        SelectedSubLevel = TopSubLevel;
        gameScore = levelMgr.ScoreGetByLevel(TopMainLevel,TopSubLevel);
    }
    public void UpdateMasterLevel()
    {
        GameApp.Mode = GameMode.Master;
    }

    /// <summary>
    /// Works only on levels whose info has a non-empty "g_ltr". The first character of a "q…" or
    /// "v=…" record becomes 'g', giving "g…" or "g=…", which HintGetLevelUsedCount still parses in
    /// the same branch.
    /// </summary>
    public void ResetGoldLetterLevelRecord()
    {
        int level = TopLevel;
        JSONNode levelInfo = levelMgr.GetLevelInfo("levels", level);
        if (string.IsNullOrEmpty(levelInfo["g_ltr"].Value))
        {
            return;
        }
        string record = AY_Data.GetString("hintrecorder", level.ToString(), "n");
        if (record.StartsWith("q") || record.StartsWith("v="))
        {
            record = "g" + record.Substring(1);
            AY_Data.SetString("hintrecorder", level.ToString(), record, true);
        }
    }

    /// <summary>
    /// Marks the "v=" and "g=" layouts, which HintGetLevelUsedCount parses by their "h=" and "|r="
    /// markers.
    /// </summary>
    public static bool IsNewVersionRecord(string recordStr)
    {
        return recordStr.StartsWith("v=") || recordStr.StartsWith("g=");
    }


    /// <summary>
    /// Wraps a stored string value. The converters treat null as false, 0, 0f or null.
    /// </summary>
    public class DataEntity
    {
        public string value;

        public DataEntity(string value = null)
        {
            this.value = value;
        }

        public static bool ToBool(object data)
        {
            bool returnValue = false;
            if (data != null)
            {
                // True for "1" or any casing of "true". Every other value is false.
                if (data.ToString() == "1" || ((string)data).ToLower() == "true")
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }

        public static int ToInt(object data)
        {
            int returnValue = 0;
            if (data != null)
            {
                // TryParse sets returnValue to 0 on failure, so text that is not a number reads as
                // 0.
                int.TryParse((string)data, out returnValue);
            }
            return returnValue;
        }

        public static float ToFloat(object data)
        {
            float returnValue = 0;
            if (data != null)
            {
                float.TryParse((string)data, out returnValue);
            }
            return returnValue;
        }

        public static string ToString(object data)
        {
            string returnValue = null;
            if (data != null)
            {
                returnValue = (string)data;
            }
            return returnValue;
        }

        public int AsInt { get { return ToInt(value); } }
        public bool AsBool { get { return ToBool(value); } }
        public string AsString { get { return ToString(value); } }
        public float AsFloat { get { return ToFloat(value); } }
    }

    /// <summary>
    /// Level starts at -1 so TopLevel can tell that nothing has been loaded yet. The other fields
    /// start at the values used before any load.
    /// </summary>
    public class PlayerRecoder
    {
        public int DailyTopFinishedLevel = 0;
        public int Level = -1;
        public int DailyTopReachedLevel = 1;
        public int MasterLevel = 1;
        public int MainLevel { get { return GameApp.levelMgr.ConvertToPack(Level);} }
        public int SubLevel { get { return GameApp.levelMgr.ConvertToSubLevel(Level); } }
    }

    /// <summary>
    /// Mode holds a GameMode cast to int. Score has two slots, which HandleNormalLevelUp fills.
    /// </summary>
    public class LevelWinInfo
    {
        public int Mode;
        public int SelectedLevel;
        public int SelectedSubLevel;
        public int SelectedMainLevel;
        public bool IsNewLevel;
        public bool IsMainLevelFinished;
        public int Reward;
        public bool IsAllLevelFinished;
        public bool IsBoardFinished;
        public bool HasMainLevelReward;
        public bool HasSubLevelReward;
        public int ExtraCount;
        public int[] Score = new int[2];
    }
}
