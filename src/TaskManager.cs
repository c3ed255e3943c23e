/*
 * Loads task definitions from the "taskInfo" JSON resource into a name-keyed dictionary and
 * overlays each task's saved state from the "taskrecorder" category of AY_Data. It then answers
 * availability and reward questions and advances tasks when they are claimed. InitTaskInfos must
 * run before any other lookup, since every query reads taskDic. Claiming goes through
 * CompleteTaskAndGetReword. That method moves progress forward, writes the task's compact "t_f_N"
 * record back, and pays coins through GoodsManager. The "CoinsFirstWeek" and "CoinsExtraWords"
 * tasks have their own rules that recur across several methods.
 */
using RalbeVex.Public;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskManager : MonoBehaviour
{
    /// <summary>
    /// Detail tasks keep a per-step reward table in rewardInfos and use curLevel as its index.
    /// Simple tasks use curLevel as a counter toward a single goal.
    /// </summary>
    public enum TaskDetailType
    {
        Simple,
        Detail
    }

    /// <summary>
    /// Mutable runtime state for one task. Only isComplete, started and, for levelled tasks,
    /// curLevel are saved, through ToString; everything else is rebuilt from JSON on each init.
    /// </summary>
    public class TaskInfo
    {
        public string name;
        //不同类型的任务不同的奖励
        public bool hasLevel;
        /// <summary>
        /// Read only for tasks without levels: a looping task is never marked complete, so it can
        /// be claimed again.
        /// </summary>
        public bool isLoop;
        public TaskDetailType type;
        /// <summary>
        /// For Detail tasks this is the index of the next reward entry; for Simple tasks it is the
        /// progress count compared against goal.
        /// </summary>
        public int curLevel;
        public int goal;
        public TaskDetails[] rewardInfos;
        public bool isComplete;
        public int reward = -1; //for SimpleTask
        /// <summary>
        /// InitTaskInfos overwrites this default from the JSON "started" flag, and LoadRecordInfo
        /// may then overwrite it again.
        /// </summary>
        public bool started = true;

        /// <summary>
        /// Produces the saved record that LoadRecordInfo splits on '_'. For example, a complete,
        /// started task at level 3 gives "t_t_3", and an unlevelled incomplete started task gives
        /// "f_t".
        /// </summary>
        public override string ToString()
        {
            if (hasLevel)
                return (isComplete ? "t" : "f") + "_" + (started ? "t" : "f") + "_" + curLevel.ToString();
            else return (isComplete ? "t" : "f") + "_" + (started ? "t" : "f");
        }
    }

    /// <summary>
    /// One expanded reward step. levelId runs across all expanded entries, and goal is -1 for a
    /// JSON level whose time is zero or less.
    /// </summary>
    public class TaskDetails
    {
        public int levelId = -1;
        public int goal = -1;
        public int reward = -1;
    }

    /// <summary>
    /// Filled by InitTaskInfos; Dictionary.Add throws if the JSON repeats a task name.
    /// </summary>
    Dictionary<string, TaskInfo> taskDic = new Dictionary<string, TaskInfo>();
    const string TASKINFO = "taskInfo";
    private static TaskManager m_Instance;

    /// <summary>
    /// Lazily finds a TaskManager already in the scene. If none exists, it creates one on a new
    /// GameObject that survives scene loads. The first instance found is cached.
    /// </summary>
    public static TaskManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<TaskManager>();
                if (m_Instance == null)
                {
                    m_Instance = new GameObject("[TaskManager]").AddComponent<TaskManager>();
                    DontDestroyOnLoad(m_Instance.gameObject);
                }
            }
            return m_Instance;
        }
    }

    public void InitDate()
    {
        string lastDate = AY_Data.GetString("taskrecorder", "LastDailyRewardDate", string.Empty);
    }

    /// <summary>
    /// The stored 10th-level repeat count is read once here, so InitExtraWordState only affects the
    /// expanded table if it runs before this method.
    /// </summary>
    public void InitTaskInfos()
    {
        level_10_time = AY_Data.GetInt("taskrecorder", "CoinsExtraLevel10", 0);
        //普通的任务在json文件里设置了
        AY_Data.AddResourceCategory(TASKINFO, "Data/taskInfo");
        var node = AY_Data.GetJsonNode(TASKINFO);
        foreach (var item in node.Childs)
        {
            TaskInfo tInfo = new TaskInfo();
            tInfo.name = item["name"];
            tInfo.hasLevel = item["hasLevel"].AsBool;
            tInfo.isLoop = item["loop"].AsBool;
            tInfo.started = item["started"].AsBool;

            if (tInfo.hasLevel)
            {
                // Case-insensitive; an unknown levelType string makes Enum.Parse throw.
                tInfo.type = (TaskDetailType)Enum.Parse(typeof(TaskDetailType), item["levelType"], true);

                if (tInfo.type == TaskDetailType.Detail)
                {
                    var levels = item["levels"];
                    List<TaskDetails> detailsList = new List<TaskDetails>();
                    int allLevelId = 0;

                    int level10 = 0;
                    // Each JSON level expands into "time" identical entries. For example, levels
                    // with time 2 and then 0 give entries 0 and 1 with the first goal, then entry
                    // 2 with goal -1.
                    foreach (var lel in levels.Childs)
                    {
                        level10++;
                        int time = lel["time"].AsInt;
                        // Only the tenth JSON level is stretched, and only when the stored count
                        // is larger. JSON time 5 with a stored 8 yields 8 entries.
                        if (level10 == 10 && level_10_time > time)
                        {
                            Debug.Log("Change " + time + " to " + level_10_time);
                            time = level_10_time;
                        }
                        if (time > 0)
                        {
                            for (int i = 0; i < time; i++)
                            {
                                TaskDetails detail = new TaskDetails();

                                detail.levelId = allLevelId++;
                                detail.goal = lel["goal"].AsInt;
                                detail.reward = lel["reward"].AsInt;

                                detailsList.Add(detail);
                            }
                        }
                        else
                        {
                            TaskDetails detail = new TaskDetails();
                            detail.levelId = allLevelId++;
                            detail.goal = -1;
                            detail.reward = lel["reward"].AsInt;
                            detailsList.Add(detail);
                        }
                    }
                    tInfo.rewardInfos = detailsList.ToArray();
                }
                else if (tInfo.type == TaskDetailType.Simple)
                {
                    tInfo.goal = item["goal"].AsInt;
                    tInfo.reward = item["reward"].AsInt;
                }
            }
            else
            {
                tInfo.reward = item["reward"].AsInt;
            }
            taskDic.Add(tInfo.name, tInfo);
        }
        // Runs after the JSON pass so saved state overrides the JSON "started" value.
        LoadRecordInfo();
        InitComeBackDate();
    }

    /// <summary>
    /// Used only by the formula in InitExtraWordState.
    /// </summary>
    const int EXTRA_LEVEL_10 = 39;
    const int FIX_LEVEL_NUM = 45;
    int level_10_time;

    /// <summary>
    /// Reads the third '_' field of the saved CoinsExtraWords record, which is the curLevel written
    /// by ToString. It stores a new 10th-level count only when that level is at least
    /// FIX_LEVEL_NUM; otherwise nothing changes.
    /// </summary>
    public void InitExtraWordState()
    {
        string extraFlag = AY_Data.GetString("taskrecorder", "CoinsExtraWords", string.Empty);
        if (string.IsNullOrEmpty(extraFlag) == false)
        {
            var vals = extraFlag.Split('_');

            int lastFinishNum = 0;
            if (vals.Length > 2 && int.TryParse(vals[2], out lastFinishNum))
            {
                Debug.Log(lastFinishNum);
                if (lastFinishNum >= FIX_LEVEL_NUM)
                {
                    // For example, 45 gives 45 - 45 + 39 - 32 + 1 = 8, and 50 gives 13.
                    level_10_time = lastFinishNum - FIX_LEVEL_NUM + EXTRA_LEVEL_10 - 32 + 1;

                    Debug.Log("Set 10 time " + level_10_time);
                    AY_Data.SetInt("taskrecorder", "CoinsExtraLevel10", level_10_time, true);
                }
            }
        }
    }

    /// <summary>
    /// When no date is stored, the current time is saved, so the seven-day comeback check in
    /// CheckTaskAvailable counts from the first launch.
    /// </summary>
    void InitComeBackDate()
    {
        string comeBackDateStr = AY_Data.GetString("taskrecorder", "LastComebackDate", string.Empty);
        //没有记录时设置为当前时间
        if (string.IsNullOrEmpty(comeBackDateStr))
        {
            AY_Data.SetString("taskrecorder", "LastComebackDate", DateTime.Now.ToString(), true);
        }
    }

    /// <summary>
    /// Tasks with no saved record keep their JSON defaults. The level field is parsed only when the
    /// record has a third part.
    /// </summary>
    void LoadRecordInfo()
    {
        foreach (var item in taskDic.Keys)
        {
            string data = AY_Data.GetString("taskrecorder", item, string.Empty);
            if (!string.IsNullOrEmpty(data))
            {
                string[] datas = data.Split('_');
                TaskInfo tInfo = taskDic[item];
                tInfo.isComplete = datas[0] == "t" ? true : false;
                tInfo.started = datas[1] == "t" ? true : false;
                if (datas.Length > 2)
                    tInfo.curLevel = int.Parse(datas[2]);
            }
        }
    }

    /// <summary>
    /// Unknown names count as complete, so CheckTaskAvailable's default branch returns false for
    /// them.
    /// </summary>
    bool IsTaskComplete(string name)
    {
        if (taskDic.ContainsKey(name))
            return taskDic[name].isComplete;
        return true;
    }

    bool IsTaskStarted(string name)
    {
        if (taskDic.ContainsKey(name))
            return taskDic[name].started;
        return false;
    }

    public void BeginTask(string name)
    {
        var taskInfo = GetTaskInfoByName(name);
        if (taskInfo == null) return;
        taskInfo.started = true;
        AY_Data.SetString("taskrecorder", taskInfo.name, taskInfo.ToString(), true);
    }

    public TaskInfo GetTaskInfoByName(string name)
    {
        if (taskDic.ContainsKey(name))
            return taskDic[name];
        return null;
    }

    /// <summary>
    /// Peeks at the reward the next claim would pay without changing state. CoinsFirstWeek wraps:
    /// curLevel 8 with 7 entries reads entry 1. An out-of-range CoinsExtraWords level falls back to
    /// the last entry; other tasks return 0.
    /// </summary>
    public int GetRewardByName(string name)
    {
        var taskInfo = GetTaskInfoByName(name);
        if (taskInfo == null) return 0;
        if (taskInfo.hasLevel)
        {
            if (taskInfo.type == TaskDetailType.Detail)
            {
                int idx = taskInfo.curLevel;
                if (taskInfo.name != "CoinsFirstWeek")
                {
                    if (idx < 0 || idx >= taskInfo.rewardInfos.Length)
                    {
                        Debug.LogError("Idx Error");

                        if (taskInfo.name == "CoinsExtraWords")
                        {
                            return taskInfo.rewardInfos[taskInfo.rewardInfos.Length - 1].reward;
                        }
                        return 0;
                    }
                    return taskInfo.rewardInfos[taskInfo.curLevel].reward;
                }
                else
                {
                    int cyidx = taskInfo.curLevel % taskInfo.rewardInfos.Length;
                    return taskInfo.rewardInfos[cyidx].reward;
                }
            }
            else if (taskInfo.type == TaskDetailType.Simple)
            {
                return taskInfo.reward;
            }
            return 0;
        }
        else
            return taskInfo.reward;
    }

    /// <summary>
    /// Detail tasks pay the entry at curLevel, clamped to the last entry, then advance. Simple
    /// tasks below their goal only count up and pay 0, then pay once the goal is reached. State is
    /// saved before coins are paid. With getRewardNow false, state still advances and the value is
    /// still returned. A multipleTime of 2 with reward 50 pays 50 under the task's id and 50 under
    /// REWARD_AD_DOUBLE, and returns 100.
    /// </summary>
    private int CompleteTaskAndGetReword(TaskInfo taskInfo, bool getRewardNow = true, bool updateBtn = true, bool autoComplete = true, int multipleTime = 1)
    {
        int reward = 0;
        if (taskInfo.hasLevel)
        {
            // Completed levelled tasks pay nothing, except these two, which are allowed to keep
            // claiming.
            if (taskInfo.isComplete && taskInfo.name != "CoinsExtraWords" && taskInfo.name != "CoinsFirstWeek")
            {
                return 0;
            }

            if (taskInfo.type == TaskDetailType.Detail)
            {
                if (taskInfo.name == "CoinsExtraWords")
                {
                    // Enough extra words must have been collected for the current step; see
                    // TaskCanComplete.
                    if (!TaskCanComplete(taskInfo.name))
                    {
                        return 0;
                    }
                }
                Debug.Log(taskInfo.name + "   " + taskInfo.curLevel);
                Debug.Log(taskInfo.rewardInfos.Length);
                if (taskInfo.name == "CoinsFirstWeek")
                {
                    // Wraps a stored level before it is used as an index; with 7 entries, curLevel
                    // 7 becomes 0.
                    taskInfo.curLevel = taskInfo.curLevel % taskInfo.rewardInfos.Length;
                }
                if (taskInfo.curLevel < taskInfo.rewardInfos.Length)
                {
                    reward = taskInfo.rewardInfos[taskInfo.curLevel].reward;
                }
                else
                {
                    reward = taskInfo.rewardInfos[taskInfo.rewardInfos.Length - 1].reward;
                }

                taskInfo.curLevel++;
                if (taskInfo.name == "CoinsFirstWeek")
                {
                    // 6 advances to 7 and wraps to 0, so the completion check below never fires
                    // for CoinsFirstWeek.
                    taskInfo.curLevel = taskInfo.curLevel % taskInfo.rewardInfos.Length;
                }
                Debug.Log("curLevel: " + taskInfo.curLevel);
                // CoinsExtraWords is never marked complete; past the table it keeps paying the
                // last entry's reward.
                if (taskInfo.curLevel >= taskInfo.rewardInfos.Length && taskInfo.name != "CoinsExtraWords")
                {
                    taskInfo.isComplete = true;
                }
            }
            else if (taskInfo.type == TaskDetailType.Simple)
            {
                if (taskInfo.curLevel < taskInfo.goal)
                {
                    taskInfo.curLevel++;
                    reward = 0;
                }
                else
                {
                    reward = taskInfo.reward;

                    // With autoComplete false, a Simple task at its goal pays on every call.
                    if (autoComplete)
                    {
                        taskInfo.isComplete = true;
                    }
                }
            }

            AY_Data.SetString("taskrecorder", taskInfo.name, taskInfo.ToString(), true);
            if (getRewardNow)
            {
                GoodsManager.IncreaseCoin(reward, TaskParams.GetDefault(taskInfo.name), null, 0.017f, updateBtn);
                if (multipleTime > 1)
                {
                    GoodsManager.IncreaseCoin(reward * (multipleTime - 1), TaskParams.GetDefault(TaskParams.REWARD_AD_DOUBLE), null, 0.017f, updateBtn);
                }
            }
            return reward * multipleTime;
        }
        else
        {
            reward = taskInfo.reward;

            if (!taskInfo.isLoop) taskInfo.isComplete = true;
            AY_Data.SetString("taskrecorder", taskInfo.name, taskInfo.ToString(), true);
            if (getRewardNow)
            {
                GoodsManager.IncreaseCoin(reward, TaskParams.GetDefault(taskInfo.name), null, 0.017f, updateBtn);
                if (multipleTime > 1)
                {
                    GoodsManager.IncreaseCoin(reward * (multipleTime - 1), TaskParams.GetDefault(TaskParams.REWARD_AD_DOUBLE), null, 0.017f, updateBtn);
                }
            }
            return reward * multipleTime;
        }
    }

    /// <summary>
    /// Discards the reward. Note that updateBtn defaults to false here but to true in
    /// CompleteTaskAndGetReword.
    /// </summary>
    public void CompleteTask(string name, bool getRewardNow = true, bool updateBtn = false, bool autoComplete = true, int multipleTime = 1)
    {
        CompleteTaskAndGetReword(name, getRewardNow, updateBtn, autoComplete, multipleTime);
    }

    /// <summary>
    /// An unknown name returns 0 with no saved or paid side effects.
    /// </summary>
    public int CompleteTaskAndGetReword(string name, bool getRewardNow = true, bool updateBtn = true, bool autoComplete = true, int multipleTime = 1)
    {
        if (taskDic.ContainsKey(name))
        {
            return CompleteTaskAndGetReword(taskDic[name], getRewardNow, updateBtn, autoComplete, multipleTime);
        }
        return 0;
    }

    public void InitLoginDate()
    {
        AY_Data.SetString("taskrecorder", TaskParams.LAST_DAILYREWARD_DATE, DateTime.Now.ToString(), true);
    }

    /// <summary>
    /// Comeback: available once at least 7 calendar days have passed since the stored date, and
    /// false when there is no date or it doesn't parse. With setTime, every call restarts that
    /// window. First week: available when no date is stored, or one calendar day has passed, and
    /// the task is started; this branch does not write the date, which InitLoginDate does.
    /// CoinsExtraWords needs only started, and other tasks need started and not complete.
    /// </summary>
    public bool CheckTaskAvailable(string name, bool setTime = true)
    {
        if (name == TaskParams.COINS_COME_BACK)
        {
            bool available = false;
            string ccLastTime = AY_Data.GetString("taskrecorder", TaskParams.LAST_COMEBACK_DATE, string.Empty);
            if (string.IsNullOrEmpty(ccLastTime))
                available = false;
            else
            {
                if (DateTime.TryParse(ccLastTime, out DateTime resultTime))
                {
                    // Comparing .Date values counts calendar days, so 23:59 to 00:01 the next day
                    // is 1 day.
                    var d = DateTime.Now.Date - resultTime.Date;
                    if (d.Days >= 7)
                    {
                        available = true;
                    }
                }
            }

            if (setTime)
            {
                AY_Data.SetString("taskrecorder", TaskParams.LAST_COMEBACK_DATE, DateTime.Now.ToString(), true);
            }

            return available;
        }
        else if (name == TaskParams.COINS_FIRST_WEEK)
        {
            bool available = false;
            string lastDateStr = AY_Data.GetString("taskrecorder", TaskParams.LAST_DAILYREWARD_DATE, string.Empty);
            if (string.IsNullOrEmpty(lastDateStr))
                available = true;
            else
            {
                if (DateTime.TryParse(lastDateStr, out DateTime resultTime))
                {
                    var d = DateTime.Now.Date - resultTime.Date;
                    if (d.Days >= 1)
                    {
                        available = true;
                    }
                }
            }

            return available && IsTaskStarted(name);
        }
        else if (name == "CoinsExtraWords")
        {
            return IsTaskStarted(name);
        }
        else
            return !IsTaskComplete(name) && IsTaskStarted(name);
    }

    /// <summary>
    /// Subtracts the goals of the curLevel steps already claimed from the total. Steps past the
    /// table repeat the last goal. currGoal is the goal of the next step. For goals [3,5], curLevel
    /// 3 and total 20: used = 3 + 5 + 5 = 13, remainder 7, currGoal 5.
    /// </summary>
    public int CalculateExtraWords(int allExtraCount, out int currGoal)
    {
        var extraInfo = GetTaskInfoByName("CoinsExtraWords");

        int calCount = 0;
        int len = extraInfo.rewardInfos.Length;
        for (int i = 0, to = extraInfo.curLevel; i < to; i++)
        {
            if (i < len)
                calCount += extraInfo.rewardInfos[i].goal;
            else
                calCount += extraInfo.rewardInfos[len - 1].goal;
        }
        if (extraInfo.curLevel >= len)
        {
            currGoal = extraInfo.rewardInfos[len - 1].goal;
        }
        else
        {
            currGoal = extraInfo.rewardInfos[extraInfo.curLevel].goal;
        }
        return allExtraCount - calCount;
    }



    /// <summary>
    /// Inclusive of curLevel, so it gives the running total needed to finish the current step; with
    /// the same goals, 3 + 5 + 5 + 5 = 18.
    /// </summary>
    public int CalculateAllExtraCountByFillCurLevel()
    {
        var extraInfo = GetTaskInfoByName("CoinsExtraWords");

        int calCount = 0;
        int len = extraInfo.rewardInfos.Length;
        for (int i = 0, to = extraInfo.curLevel; i <= to; i++)
        {
            if (i < len)
                calCount += extraInfo.rewardInfos[i].goal;
            else
                calCount += extraInfo.rewardInfos[len - 1].goal;
        }
        return calCount;
    }

    /// <summary>
    /// Same sum as above, but through the given level instead of curLevel.
    /// </summary>
    public int CalculateAllExtraCountByFillLevel(int level)
    {
        var extraInfo = GetTaskInfoByName("CoinsExtraWords");

        int calCount = 0;
        int len = extraInfo.rewardInfos.Length;
        for (int i = 0, to = level; i <= to; i++)
        {
            if (i < len)
                calCount += extraInfo.rewardInfos[i].goal;
            else
                calCount += extraInfo.rewardInfos[len - 1].goal;
        }
        return calCount;
    }

    public int GetProgress(string name)
    {
        TaskInfo taskInfo = GetTaskInfoByName(name);
        if (taskInfo == null) return 0;
        return taskInfo.curLevel;
    }

    /// <summary>
    /// For CoinsExtraWords, a remainder of 7 against a goal of 5 is true. Other tasks compare their
    /// curLevel with the goal field.
    /// </summary>
    public bool TaskCanComplete(string name)
    {
        if (name == "CoinsExtraWords")
        {
            int allExtraCount = AnswerWordsMgr.AllExtraWords;
            int goal;
            int remain = CalculateExtraWords(allExtraCount, out goal);

            return remain >= goal;
        }





        TaskInfo taskInfo = GetTaskInfoByName(name);
        if (taskInfo == null) return false;
        return taskInfo.curLevel >= taskInfo.goal;
    }

    /// <summary>
    /// Only bool, int, float and string are written; any other T is ignored. The cast through
    /// object lets the generic value unbox to the concrete type.
    /// </summary>
    public void SetTaskData<T>(string key, T value, bool saveNow = true)
    {
        if (typeof(T) == typeof(bool))
        {
            AY_Data.SetBool("taskrecorder", key, (bool)(object)value, saveNow);
        }
        else if (typeof(T) == typeof(int))
        {
            AY_Data.SetInt("taskrecorder", key, (int)(object)value, saveNow);
        }
        else if (typeof(T) == typeof(float))
        {
            AY_Data.SetFloat("taskrecorder", key, (float)(object)value, saveNow);
        }
        else if (typeof(T) == typeof(string))
        {
            AY_Data.SetString("taskrecorder", key, (string)(object)value, saveNow);
        }
    }

    /// <summary>
    /// Types other than the four handled return default(T) without reading storage.
    /// </summary>
    public T GetTaskData<T>(string key, T defaultValue)
    {
        if (typeof(T) == typeof(bool))
        {
            return (T)(object)AY_Data.GetBool("taskrecorder", key, (bool)(object)defaultValue);
        }
        else if (typeof(T) == typeof(int))
        {
            return (T)(object)AY_Data.GetInt("taskrecorder", key, (int)(object)defaultValue);
        }
        else if (typeof(T) == typeof(float))
        {
            return (T)(object)AY_Data.GetFloat("taskrecorder", key, (float)(object)defaultValue);
        }
        else if (typeof(T) == typeof(string))
        {
            return (T)(object)AY_Data.GetString("taskrecorder", key, (string)(object)defaultValue);
        }
        return default(T);
    }
}
