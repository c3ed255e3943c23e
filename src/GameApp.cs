/*
 * Runs as the game's Unity app component. Awake sets up data, managers, the base hint cost and the
 * rating-prompt bookkeeping, and Start loads the player and the view manager. Update counts
 * distinct login days for the rating prompt and counts down a timed hint discount, stored in
 * "sys/hint_discd_time" as "start_end_multiplier". Notification payloads can set no-ads time, a
 * hint discount, a daily bonus multiplier or a comeback reward, and then queue dialogs that are
 * shown once the view manager is idle. Static helpers derive coin rewards from a target coin
 * amount that depends on the level.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SYVORIX.UIFrame;
using RalbeVex.Private;
using RalbeVex.Public;
using UnityEngine.Events;

public class GameApp : AY_BaseGameApp
{
    /// <summary>
    /// Assigned in Awake, so it is only valid after this component has awakened.
    /// </summary>
    public static GameApp Instance;

    public System.DateTime AppStartTime;

    //game settings
    public int TargetFPS = 60;

    public static GameMode Mode;

    private bool appAwakened;
    /// <summary>
    /// Set by CheckQuDialogShow and makes Update count login days; cleared once the count reaches 2
    /// and FirstShowRateA is already recorded.
    /// </summary>
    private bool CheckRateAData;

    //global data
    public static LevelMgr levelMgr = new LevelMgr();
    public static AnswerWordsMgr answerWordsMgr = new AnswerWordsMgr();
    public static Player player = new Player();

    /// <summary>
    /// Holds the player's top level at the moment the login-day count reaches 2.
    /// </summary>
    public static int RateAStartLevel = 0;

    public static bool RateAWillShow = false;


    /// <summary>
    /// Discounted hint price, ceil(useHintCountStart * UseHintDiscd); e.g. 120 * 0.5 gives 60.
    /// </summary>
    public static int UseHintCount = 0;
    /// <summary>
    /// Price multiplier where 1 means no discount; Update and OnApplicationFocus touch the discount
    /// timer only when it differs from 1.
    /// </summary>
    public static float UseHintDiscd=1;
    /// <summary>
    /// Seconds of discount left, reduced by Time.deltaTime each frame.
    /// </summary>
    public static float SurplusDiscdTime = 0;
    public const string EVENT_HINT_DISCD_CHANGE = "hint_discd_change";
    /// <summary>
    /// Base hint price read in Awake from appparams/hint_cost, default 120.
    /// </summary>
    private int useHintCountStart;
    /// <summary>
    /// Discount window bounds, in AY_Utils.GetElapsedRealtime units, restored from storage or set
    /// by a notification.
    /// </summary>
    private int discdStartTime;
    private int discdEndTime;

    /// <summary>
    /// Overwritten by a "daily_bonus_multi" notification.
    /// </summary>
    public static int dailyRewardMulti = 1;
    public static bool isShowNextTripleReward = false;


    /// <summary>
    /// True on the first run after an app update, as reported by AY_RalbeVex.IsJustUpdated.
    /// </summary>
    public static bool NewVersionFirstRun { get { return AY_RalbeVex.IsJustUpdated(); } }

    protected override void OnVersionUpdate()
    {

    }

    /// <summary>
    /// The instance is assigned right after base.Awake, and the "gameparams" category is registered
    /// ahead of the manager inits below.
    /// </summary>
    private void Awake()
    {
        base.Awake();
        Instance = this;

        Input.multiTouchEnabled = false;
        Application.targetFrameRate = TargetFPS;

        AppStartTime = System.DateTime.Now;

        AY_Data.AddResourceCategory("gameparams", "Data/gameparams");
        AY_RalbeVex.Init();

        GoodsManager.Init();
        ResourcesManager.Instance.Init();
        AY_Localization.InitLanguage();
        ADHelper.Init();

        //lv mgr
        levelMgr.Init();
        answerWordsMgr.Init();

        AY_NotificationManager.Init();

        DevelopEngine.MonoSingleton<CoinGroupManager>.Instance.Init();

        //audio
        AudioHelper.Init();

        // task
        TaskManager.Instance.InitTaskInfos();

        TutorialManager.Instance.InitConditionInfos();

        appAwakened = true;

        CheckQuDialogShow();

        //use hint
        useHintCountStart = AY_Data.GetInt("appparams", "hint_cost", 120);
        // The base cost must be loaded first, because SetUseHintCount multiplies it by the
        // restored discount.
        UpdateUseHintCount();

        isShowNextTripleReward = false;
    }
    /// <summary>
    /// Restores a saved discount only when no field holds its default ("0", "0", "1") and the
    /// current time lies inside [start, end]. For "1000_1600_0.5" at time 1200 it gives 400 s left
    /// and a multiplier of 0.5, so the cost is 60 on a base of 120. In every other case the
    /// multiplier is left as it is, and the cost is always recomputed at the end.
    /// </summary>
    private void UpdateUseHintCount()
    {
        string discd = AY_Data.GetString("sys", "hint_discd_time", "0_0_1");
        string[] discdSplit=discd.Split('_');
        if (!discdSplit[0].Equals("0") && !discdSplit[1].Equals("0") && !discdSplit[2].Equals("1"))
        {
            int curr = AY_Utils.GetElapsedRealtime();
            if (int.Parse(discdSplit[0])<= curr && int.Parse(discdSplit[1])>=curr)
            {
                discdStartTime = int.Parse(discdSplit[0]);
                discdEndTime = int.Parse(discdSplit[1]);
                SurplusDiscdTime = discdEndTime-curr;
                float multiplier;
                // Invariant culture makes "0.5" parse the same way under any device locale; if
                // parsing fails, the window is still restored but the multiplier is kept.
                if (float.TryParse(discdSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out multiplier))
                {
                    UseHintDiscd = multiplier;
                }
                else
                {
                    Debug.Log("discd value does not change");
                }
            }
        }
        SetUseHintCount();
    }

    private void SetUseHintCount()
    {
        // Rounds up, so 120 * 0.33 = 39.6 becomes 40.
        UseHintCount = Mathf.CeilToInt(useHintCountStart * UseHintDiscd);
    }

    /// <summary>
    /// With fewer than 2 recorded login days, it loads the last login date and turns on day
    /// counting. Otherwise it turns on counting and flags RateAWillShow only while FirstShowRateA
    /// has not been recorded.
    /// </summary>
    private void CheckQuDialogShow()
    {
        int showrateadays = AY_Data.GetInt("dailyrecorder", "showrateadays", 1);

        if (showrateadays < 2)
        {
            lastdate = AY_Data.GetString("taskrecorder", "LastLoginDate", string.Empty);
            CheckRateAData = true;
        }
        else
        {
            bool FirstShowRateA = AY_Data.GetBool("eventrecorder", "FirstShowRateA", false);

            if (!FirstShowRateA)
            {
                CheckRateAData = true;
                RateAWillShow = true;
            }
        }
    }
    string lastdate = string.Empty;

    bool isPopuped = true;
    bool isComeBackPopuped = true;

    [HideInInspector]
    public bool canDoCheck = true;
    /// <summary>
    /// When counting is on, a login day is added if no date is stored yet, or if the stored date
    /// parses and falls on an earlier calendar day. Each added day increments
    /// dailyrecorder/showrateadays. If the stored date fails to parse, no day is ever added.
    /// </summary>
    private void Update()
    {
        if (CheckRateAData)
        {
            bool AddOne = false;
            if (string.IsNullOrEmpty(lastdate))
            {
                AY_Data.SetString("taskrecorder", "LastLoginDate", System.DateTime.Now.ToString(), true);
                AddOne = true;
                lastdate = System.DateTime.Now.ToString();
            }
            else
            {
                System.DateTime lastPopDate;
                bool getDateRes = System.DateTime.TryParse(lastdate, out lastPopDate);
                if (getDateRes)
                {
                    // Comparing .Date values counts calendar days, so 23:50 yesterday to 00:10
                    // today is already 1 day.
                    System.TimeSpan onejour5 = System.DateTime.Now.Date - lastPopDate.Date;

                    if (onejour5.Days >= 1)
                    {
                        AY_Data.SetString("taskrecorder", "LastLoginDate", System.DateTime.Now.ToString(), true);
                        AddOne = true;
                        lastdate = System.DateTime.Now.ToString();
                    }
                }
            }


            if (AddOne)
            {
                int loginTimes = AY_Data.GetInt("dailyrecorder", "showrateadays", 0);

                loginTimes++;
                AY_Data.SetInt("dailyrecorder", "showrateadays", loginTimes, true);

                // From the second counted day on, the start level is refreshed each new day until
                // FirstShowRateA stops the counting.
                if (loginTimes >= 2)
                {
                    bool FirstShowRateA = AY_Data.GetBool("eventrecorder", "FirstShowRateA", false);
                    if (FirstShowRateA)
                    {
                        CheckRateAData = false;
                    }
                    RateAStartLevel = player.TopLevel;
                }
            }
        }

        // When the countdown ends, the stored record goes back to the default "0_0_1" and the
        // multiplier to 1. UpdateUseHintCount then resets the price to the base, and
        // EVENT_HINT_DISCD_CHANGE lets listeners refresh.
        if(UseHintDiscd!=1)
        {
            SurplusDiscdTime -= Time.deltaTime;
            if (SurplusDiscdTime <= 0)
            {
                SurplusDiscdTime = 0;
                AY_Data.SetString("sys", "hint_discd_time", "0_0_1", true);
                UseHintDiscd = 1;
                UpdateUseHintCount();
                AY_EventDispatcher.Instance.Dispatch(EVENT_HINT_DISCD_CHANGE, "hintdiscd");
            }
        }
    }

    /// <summary>
    /// Blocks the update dialog while any dialog is open, the view manager is not interactable, or
    /// a tutorial dialog exists.
    /// </summary>
    public override bool IsUpdateDialogCannotShow()
    {
        return AY_ViewManager.main.GetDialogCount() > 0
                || !AY_ViewManager.main.interactable
                || TutorialManager.Instance.dlgView != null;
    }


    /// <summary>
    /// Unity calls Start after Awake, so the managers initialised there are ready here.
    /// </summary>
    void Start()
    {
        AudioHelper.PlayInitMusic();
        InitGameForMobile();
    }

    /// <summary>
    /// Player data is loaded before the view manager is initialised. Each "levelUp" event runs the
    /// daily reward check, and PlayScreen is opened only when no default view is configured.
    /// </summary>
    void InitGameForMobile()
    {
        //init login
        AY_Facebook.Init();

        //load player data
        player.InitData(false);
        AY_ViewManager mgr = AY_ViewManager.main;
        mgr.Init();

        //add listeners
        mgr.AddListener("levelUp", delegate (AY_Event evt)
        {
            DoCheck(1, false);
        });

        if (string.IsNullOrEmpty(mgr.defaultViewName))
        {
            mgr.GotoScreen("PlayScreen");
        }
    }


    /// <summary>
    /// Goes to HomeScreen when the top level is above 1, or on level 1 when the last '_' field of
    /// its hint record is "1" (e.g. "x_y_1"); otherwise it goes to PlayScreen.
    /// </summary>
    public void DoChangeScreen()
    {
        AY_ViewManager mgr = AY_ViewManager.main;
        bool ShowHomeScreen = false;
        if (player.TopLevel > 1)
        {
            ShowHomeScreen = true;
        }
        else
        {
            string FirstLvHintRecord = AY_Data.GetString("hintrecorder", "1", "n");
            if (!FirstLvHintRecord.Equals("n"))
            {
                string[] firstWords = FirstLvHintRecord.Split('_');
                if (firstWords[firstWords.Length - 1] == "1")
                {
                    ShowHomeScreen = true;
                }
            }
        }

        // Reaching level 2 marks the daily feature as begun, once.
        if (player.TopLevel == 2)
        {
            bool dalyBegin = AY_Data.GetBool("taskrecorder", "DailyHasBegan", false);
            if (!dalyBegin)
            {
                AY_Data.SetBool("taskrecorder", "DailyHasBegan", true, true);
            }
        }

        if (ShowHomeScreen)
        {
            mgr.GotoScreen("HomeScreen", mgr.GetEffectParam("HomeScreen"));
        }
        else
        {
            mgr.GotoScreen("PlayScreen");
        }
        // DoCheck and DealWithNotificationSource wait for this flag before they act.
        mgr.Inited = true;
    }



    /// <summary>
    /// Handles only "restore_level", by running the cheat "gotolevel" plus the value with its
    /// quotes trimmed. For example, "\"35\"" becomes "gotolevel35". Every other action is passed to
    /// the base class.
    /// </summary>
    protected override bool DealRedeemAction(SimpleJSON.JSONNode actionJson)
    {
        bool ret = false;
        if (actionJson != null && actionJson["action"] != null)
        {
            string action = actionJson["action"].Value;
            if (action == "restore_level" && actionJson["value"] != null)
            {
                string level = actionJson["value"].Value.Trim('"');
                GameCheat.ExecuteCheatCode("gotolevel" + level);
                ret = true;
            }
        }
        if (!ret)
        {
            return base.DealRedeemAction(actionJson);
        }
        return ret;
    }

    /// <summary>
    /// Builds the top level's LevelInfo and picks a hint word from its hint record. A "new version"
    /// record keeps the per-word entries between "r=" and "|c=" as a comma list. An old record is
    /// '_' separated, and the record "n" leaves the first word as the answer. The word is returned
    /// wrapped in single quotes.
    /// </summary>
    public override string GetCurrentLevelAnswer()
    {
        SimpleJSON.JSONNode data = new SimpleJSON.JSONNode();
        data = levelMgr.GetLevelInfo("levels", player.TopLevel);


        LevelInfo levelInfo = new LevelInfo(data, player.TopLevel);
        string levelAnswer = string.Join("_", levelInfo.words);
        string lvHintRecord = AY_Data.GetString("hintrecorder", player.TopLevel.ToString(), "n");

        int wordsCount = levelInfo.words.Length;

        bool newVersion = Player.IsNewVersionRecord(lvHintRecord);
        string[] splitWords = null;
        string hintWord = levelInfo.words[0];
        int hintWordIndex = 0;
        List<string> revealedWords = new List<string>();

        if (newVersion)
        {
            int revealedIndex = lvHintRecord.IndexOf("r=");
            int hintRecIndex = lvHintRecord.IndexOf("|c=");
            // For "r=1abc,0def|c=..." the indices are 0 and 11, and Substring(2, 9) yields
            // "1abc,0def".
            string victoryRevealRecord = lvHintRecord.Substring(revealedIndex + 2, hintRecIndex - revealedIndex - 2);
            hintWordIndex = GetNewVerHintWordIndex(ref revealedWords, victoryRevealRecord.Split(','), wordsCount);
            hintWord = GetHintWord(levelInfo, revealedWords, hintWordIndex);
        }
        else
        {
            splitWords = lvHintRecord.Split('_');
            if (lvHintRecord != "n")
            {
                hintWordIndex = GetHintWordIndex(revealedWords, splitWords, wordsCount);
                hintWord = GetHintWord(levelInfo, revealedWords, hintWordIndex);
            }
        }

        string cheatMethod = "'" + hintWord + "'";
        return cheatMethod;
    }
    /// <summary>
    /// Copies the first wordsCount entries into revealedWords and returns the index of the first
    /// entry that starts with '0', or 0 if none does. For example, ["1abc","0def"] returns 1.
    /// </summary>
    public static int GetNewVerHintWordIndex(ref List<string> revealedWords, string[] splitInfo, int wordsCount)
    {
        int rstIndex = 0;
        bool firstHiddenIndexRecord = false;
        for (int i = 0; i < wordsCount; i++)
        {
            revealedWords.Add(splitInfo[i]);
            if (splitInfo[i][0].ToString().Equals("0"))
            {
                if (!firstHiddenIndexRecord)
                {
                    rstIndex = i;
                }
                firstHiddenIndexRecord = true;
            }
        }
        return rstIndex;
    }
    /// <summary>
    /// Returns the first level word that has the same length as the word at hintWordIndex and
    /// equals no entry of revealedWords, or null when no word qualifies. The inner loop reads
    /// revealedWords up to words.Length, so it needs at least that many entries.
    /// </summary>
    static string GetHintWord(LevelInfo _levelInfo, List<string> revealedWords,int hintWordIndex)
    {
        for (int i = 0; i < _levelInfo.words.Length; i++)
        {
            if (_levelInfo.words[i].Length == _levelInfo.words[hintWordIndex].Length)
            {
                bool canHint = true;
                for (int j = 0; j < _levelInfo.words.Length; j++)
                {
                    if (_levelInfo.words[i].Equals(revealedWords[j]))
                    {
                        canHint = false;
                        break;
                    }
                }
                if (canHint)
                {
                    return _levelInfo.words[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// In an old record, the per-word flags sit after the first wordsCount + 1 fields, so the split
    /// needs at least 2 * wordsCount + 1 fields. For wordsCount 2 and "w1_w2_x_1_0" the flags are
    /// "1" and "0", and the index returned is 1.
    /// </summary>
    static int GetHintWordIndex(List<string> revealedWords, string[] splitInfo, int wordsCount)
    {
        int rstIndex = 0;
        bool firstHiddenIndexRecord = false;
        for (int i = 0; i < wordsCount; i++)
        {
            revealedWords.Add(splitInfo[wordsCount + 1 + i]);
            if (splitInfo[wordsCount + 1 + i] == "0")
            {
                if (!firstHiddenIndexRecord)
                {
                    rstIndex = i;
                }
                firstHiddenIndexRecord = true;
            }
        }
        return rstIndex;
    }
    /// <summary>
    /// Returns 0 when either key is unset. Otherwise it returns the whole seconds until the stored
    /// end time, clamped at 0.
    /// </summary>
    public override int GetFlashSaleLeftTime()
    {
        string lastShowTime = AY_Data.GetString("taskrecorder", "LastLimitedsaleShowTime", "n");
        string endTimeStr = AY_Data.GetString("taskrecorder", "LimitedSaleDisplayedEndTime", "n");
        if (lastShowTime == "n" || endTimeStr == "n")
        {
            return 0;
        }
        int timestamp = (int)(System.DateTime.Parse(endTimeStr) - System.DateTime.Now).TotalSeconds;
        if (timestamp > 0)
        {
            return timestamp;
        }
        return 0;
    }

    /// <summary>
    /// If the view manager is not ready yet, the payload is replayed by a coroutine and false is
    /// returned. Unparsable JSON is logged and treated as having no source. Each recognised source
    /// queues its dialog, runs the daily check, schedules the dialog display and returns true.
    /// Empty or unrecognised payloads still run the daily check and return false.
    /// </summary>
    public override bool DealWithNotificationSource(string notificationSource, bool isResume)
    {
        if (!AY_ViewManager.main.Inited)
        {
            StartCoroutine(DelayInitNotification(notificationSource, isResume));
        }
        else
        {
            AY_DebugForAY.Log("notify", "DealWithNotificationSource: " + notificationSource);
            if (!string.IsNullOrEmpty(notificationSource))
            {
                SimpleJSON.JSONNode source = null;
                try
                {
                    source = SimpleJSON.JSONNode.Parse(notificationSource, true);
                }
                catch
                {
                    Debug.Log("DealWithNotificationSource parse json error!");
                }

                if(source!=null)
                    AY_GTA.TrackeventOpenViaNotify(source);

                if (source != null && source["source"] != null)
                {
                    if (source["source"].Value == "noads" && source["time_in_hour"] != null)
                    {
                        // Hours become seconds, so 2 hours is 7200.
                        AY_AdsUtils.SetNoAdsTime(source["time_in_hour"].AsInt * 3600);
                        AY_ViewManager.main.AddDialog("NoAdsDialog", DialogPriority.First);
                        CheckDailyDialogIsShow(1, false);
                        StartCoroutine(CheckBackShowDialog());
                        return true;
                    }
                    else if (source["source"].Value == "hint_discd" && source["discount"] != null && source["time"] != null)
                    {
                        discdStartTime = AY_Utils.GetElapsedRealtime();
                        discdEndTime = discdStartTime + source["time"].AsInt;
                        // Written in the same start_end_multiplier shape that UpdateUseHintCount
                        // reads. A time of 600 at 5000 with a discount of 0.5 gives
                        // "5000_5600_0.5".
                        AY_Data.SetString("sys", "hint_discd_time", discdStartTime + "_" + discdEndTime + "_" + source["discount"].AsFloat, true);
                        UseHintDiscd = source["discount"].AsFloat;
                        SurplusDiscdTime = source["time"].AsInt;
                        // The dialog receives the undiscounted base price; the discounted price is
                        // recomputed just below.
                        AY_ViewManager.main.AddDialog("HintDiscdDialog", DialogPriority.First, useHintCountStart);
                        CheckDailyDialogIsShow(1, false);
                        StartCoroutine(CheckBackShowDialog());
                        SetUseHintCount();
                        return true;
                    }
                    else if (source["source"].Value == "daily_bonus")
                    {
                        CheckDailyDialogIsShow(1, true);
                        StartCoroutine(CheckBackShowDialog());
                        return true;
                    }
                    else if (source["source"].Value == "daily_bonus_multi" && source["multi"] != null)
                    {
                        int multi = source["multi"].AsInt;
                        dailyRewardMulti = multi;
                        AY_Data.SetString("taskrecorder", "LastDailyRewardMultipleDate", System.DateTime.Now.ToString(), true);
                        CheckDailyDialogIsShow(multi, true);
                        StartCoroutine(CheckBackShowDialog());
                        return true;
                    }
                    else if (source["source"].Value == "back_reward" && source["reward_count"] != null)
                    {
                        AY_ViewManager.main.AddDialog("ComeBackDialog", DialogPriority.First, source["reward_count"].AsInt);
                        CheckDailyDialogIsShow(1, false);
                        StartCoroutine(CheckBackShowDialog());
                        return true;
                    }
                }
            }
            CheckDailyDialogIsShow(1, false);
            StartCoroutine(CheckBackShowDialog());
        }
        return false;
    }

    private void CheckDailyDialogIsShow(int BonusMulti, bool isNotification)
    {
        DoCheck(BonusMulti,isNotification);
    }
    /// <summary>
    /// Waits until there is no transition and no open dialog and the screen mask animation has
    /// completed, then two more frames, before showing the queued dialogs.
    /// </summary>
    IEnumerator CheckBackShowDialog()
    {
        while (AY_ViewManager.main.IsTransiting()
              || AY_ViewManager.main.GetDialogCount() > 0
              || !AY_ViewManager.main.IsScreenMaskAnimCompl()
          )
        {
            yield return null;
        }
        yield return null;
        yield return null;
        AY_ViewManager.main.ShowSequenceDialogs();
    }

    /// <summary>
    /// Polls once per frame until the view manager is initialised, then re-enters the handler with
    /// the same arguments.
    /// </summary>
    IEnumerator DelayInitNotification(string notificationSource, bool isResume)
    {
        while (!AY_ViewManager.main.Inited)
        {
            yield return null;
        }
        DealWithNotificationSource(notificationSource, isResume);
    }

    public string GetItemNameStr()
    {
        return "coin";
    }

    /// <summary>
    /// On losing focus, the stored window start is moved to the current time. On regaining focus,
    /// the remaining time is rebuilt from the window and the target-coin day counter is checked.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (UseHintDiscd != 1)
            {
                float curr = AY_Utils.GetElapsedRealtime();
                // On regaining focus the remaining discount time is rebuilt from the stored
                // window; if the clock is now outside it, no time is left and the next Update
                // drops the discount.
                if (discdEndTime >= curr && discdStartTime <=curr)
                {
                    SurplusDiscdTime = discdEndTime - curr;
                }
                else
                {
                    SurplusDiscdTime = 0;
                }
            }

            // The counter drops by one when a calendar day has passed since the last check. It is
            // zeroed when the stored check date lies in the future, and it is left alone when no
            // check date is stored.
            int timeBuyTargetCoins = AY_Data.GetInt("taskrecorder", "TimeBuyTargetCoins", 0);
            if (timeBuyTargetCoins > 0)
            {
                string lastJudgeDayStr = AY_Data.GetString("sys", "LastJudgeTargetCoinsTime", string.Empty);
                System.DateTime lastJudgeDay;

                if (!string.IsNullOrEmpty(lastJudgeDayStr) && System.DateTime.TryParse(lastJudgeDayStr, out lastJudgeDay))
                {
                    System.TimeSpan quest_day = System.DateTime.Now.Date - lastJudgeDay.Date;
                    if (quest_day.Days >= 1) 
                    {
                        AY_Data.SetInt("taskrecorder", "TimeBuyTargetCoins", timeBuyTargetCoins - 1, true);
                        AY_Data.SetString("sys", "LastJudgeTargetCoinsTime", System.DateTime.Now.ToString(), true);
                    }
                    else if (quest_day.Days < 0) 
                    {
                        AY_Data.SetInt("taskrecorder", "TimeBuyTargetCoins", 0, true);
                    }
                }   //不处理2个if的else，保证每天只顶多执行一次
            }
           
        }
        else
        {
            // Keeps the end time and the multiplier and replaces only the start time. At time
            // 1300, "1000_1600_0.5" becomes "1300_1600_0.5", because Substring skips the old start
            // field.
            if (UseHintDiscd != 1)
            {
                string discd = AY_Data.GetString("sys", "hint_discd_time", "0_0_1");
                string[] discdSplit = discd.Split('_');
                if (!discdSplit[0].Equals("0") && !discdSplit[1].Equals("0") && !discdSplit[2].Equals("1"))
                {
                    int curr = AY_Utils.GetElapsedRealtime();
                    string discdNew = curr + discd.Substring(discdSplit[0].Length);
                    AY_Data.SetString("sys", "hint_discd_time", discdNew,true);
                }
            }

        }
    }

    /// <summary>
    /// Waits out any screen transition before the daily dialog check.
    /// </summary>
    IEnumerator CheckDailyCor(int BonusMulti, bool isNotification)
    {
        while (AY_ViewManager.main.IsTransiting())
        {
            yield return null;
        }
        CheckDailyDlg(BonusMulti, isNotification);
    }

    Coroutine dailyCheckCoroutine;
    /// <summary>
    /// Stops any pending check, so only the latest request and its multiplier reach CheckDailyDlg.
    /// </summary>
    void DoCheck(int BonusMulti = 1, bool isNotification = false)
    {
        bool FirstHTPEnd = AY_Data.GetBool("eventrecorder", "FirstHTPEnd", false);

        // Nothing happens before the view manager is initialised, or while the player is below
        // level 2 and FirstHTPEnd has not been recorded.
        if (player == null || (player.TopLevel < 2 && !FirstHTPEnd) || !AY_ViewManager.main.Inited)
        {
            // 还没有进入游戏
            return;
        }

        if (dailyCheckCoroutine != null)
        {
            StopCoroutine(dailyCheckCoroutine);
            dailyCheckCoroutine = null;
        }
        dailyCheckCoroutine = StartCoroutine(CheckDailyCor(BonusMulti, isNotification));
    }

    /// <summary>
    /// If the CoinsFirstWeek task is available, it queues DailyRewardDialog with BonusMulti, at
    /// First priority for notifications and Second otherwise. At level 2 or above with no
    /// LastDailyRewardDate stored, it marks the daily feature as begun and retries next frame
    /// through SetDialyBonusShow. This repeats every frame while both conditions hold.
    /// </summary>
    private void CheckDailyDlg(int BonusMulti, bool isNotification)
    {
        bool canDoTaskCheck = TaskManager.Instance.CheckTaskAvailable("CoinsFirstWeek", true);

        if (canDoTaskCheck)
        {
            DialogPriority priorty = DialogPriority.Second;
            if (isNotification)
            {
                priorty = DialogPriority.First;
            }
            AY_ViewManager.main.AddDialog("DailyRewardDialog", priorty, BonusMulti);
        }
        else if (player.TopLevel >= 2)
        {
            string getLastDailyRewardDayStr = AY_Data.GetString("taskrecorder", "LastDailyRewardDate", string.Empty);
            if (string.IsNullOrEmpty(getLastDailyRewardDayStr))
            {
                AY_Data.SetBool("taskrecorder", "DailyHasBegan", true, true);
                StartCoroutine(SetDialyBonusShow(BonusMulti, isNotification));
            }
        }
    }

    IEnumerator SetDialyBonusShow(int BonusMulti, bool isNotification)
    {
        yield return null;
        CheckDailyDlg(BonusMulti, isNotification);
    }

    bool isComeBackPopuping = false;
    Coroutine limitSalePopCor;

    /////////获取金币的计算公式
    /// <summary>
    /// 胜利获取道具:(目标金币 - 持有金币数) * 30%~40%
    /// </summary>
    /// <param name="level">关卡</param>
    /// <returns></returns>
    public static int GetWinLevelReward(int level)
    {
        // Random.Range on ints excludes the maximum, so the percentage is 30 to 40.
        int coinCount = GoodsManager.coinCount;
        int targetCount = GetCruTatgetCoins(level);
        int randomCoinNum = UnityEngine.Random.Range(30, 41);
        // With target 360, 300 coins and 30, the result is 60 * 0.3 = 18, which rounds up to 18.
        // With 100 coins and 35, 91 is over 90 and is replaced by 85 to 90. Holding more coins
        // than the target gives a negative value, which falls into the 2 to 5 range.
        float reward = (targetCount - coinCount) * randomCoinNum*0.01f;
        if (reward < 5)
        {
            return UnityEngine.Random.Range(2, 6);
        }
        else if (reward > 90)
        {
            return UnityEngine.Random.Range(85, 91);
        }
        return Mathf.CeilToInt(reward);
    }

    /// <summary>
    /// Gets the daily reward.
    /// 每日登录获取道具: 如果持有金币不足一次提示花费，获取道具 = (一次提示花费 - 持有金币数) + 奖励的道具 (奖励道具的数目在2-10个之间 随机产生)，否则规则和胜利一致；结果少于20时在15-20之间随机产生
    /// </summary>
    /// <returns>The daily reward.</returns>
    public static int GetDailyReward()
    {
        int rst = 0;
        int coinCount = GoodsManager.coinCount;
        // Uses the current, possibly discounted, hint price. With a price of 120 and 50 coins, the
        // result is 70 plus 2 to 10; any result under 20 is replaced by 15 to 20.
        if (UseHintCount > coinCount)
        {
            rst = UseHintCount - coinCount + UnityEngine.Random.Range(2, 11);
        }
        else
        {
            rst = GetWinLevelReward(player.SelectedLevel);
        }
        if (rst < 20)
        {
            rst = UnityEngine.Random.Range(15, 21);
        }
        return rst;
    }

    /// <summary>
    /// 获取当前目标金币阶段
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static int GetCruTatgetCoins(int level = 0)
    {
        var cointInter = 0;

        // The level tiers are up to 20 → 360, 21–40 → 240, 41–60 → 120, and above 60 → 60; the
        // default level 0 falls in the first tier.
        if (level <= 20)
        {
            cointInter = 360;
        }
        else if (level <= 40)
        {
            cointInter = 240;
        }
        else if (level <= 60)
        {
            cointInter = 120;
        }
        else
        {
            cointInter = 60;
        }

        int timeBuyTargetCoins = AY_Data.GetInt("taskrecorder", "TimeBuyTargetCoins", 0);
        // While the day counter decremented in OnApplicationFocus is positive, the target is 360
        // at every level.
        if (timeBuyTargetCoins > 0)
        {
            cointInter = 360;
        }

        return cointInter;
    }
}
