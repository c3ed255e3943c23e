/*
 * Loads pack definitions and three level categories (normal, daily, master) from JSON resources
 * through AY_Data, then maps between global level numbers, 1-based pack numbers and 1-based
 * sub-levels within a pack. Init must run first: it fills _packs in file order, groups the same
 * PackInfo objects by board value into _packSizes, and caches each category's root node in
 * levelDict, which every lookup and count reads. Daily-level properties count from a reference
 * date read from game parameters and compare it with GameApp.player progress, while the score
 * methods sum pack scores up to a given pack and sub-level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RalbeVex;
using RalbeVex.Public;
using SimpleJSON;
using UnityEngine;

public class LevelMgr {
  public const string LEVEL_CATEG_NORMAL = "levels";
  public const string LEVEL_CATEG_DAILY = "levels_daily";
  public const string LEVEL_CATEG_MASTER = "levels_master";

  public const string PACKS = "packs";

  private PackSizeInfo[] _packSizes;
  private PackInfo[] _packs;
  /// <summary>
  /// Keyed by the category constants; each value is a category's root node, whose children are
  /// keyed by level number as a string.
  /// </summary>
  private Dictionary<string, JSONNode> levelDict = new Dictionary<string, JSONNode>();

  // 日推关的参考时间
  private DateTime referenceTime = new DateTime(2016, 2, 24);

  public LevelMgr() {}

  public void Init() {
    // 每日试玩的起始时间
    String s = AY_Data.GetString("gameparams", "dp_begin", ParamsUtils.GetDefault<String>(ParamsUtils.DP_BEGIN));
    string[] formats = {"yyyy-MM-dd"};
    try {
      referenceTime = DateTime.ParseExact(s, formats, CultureInfo.InvariantCulture, DateTimeStyles.None);
    }
    catch (Exception) {
      referenceTime = DateTime.ParseExact(ParamsUtils.GetDefault<String>(ParamsUtils.DP_BEGIN),
        formats, CultureInfo.InvariantCulture, DateTimeStyles.None);
    }

    // Categories must be registered before GetJsonNode reads them below.
    AY_Data.AddResourceCategory(PACKS, "Data/packs");
    AY_Data.AddResourceCategory(LEVEL_CATEG_NORMAL, "Data/levels");
    AY_Data.AddResourceCategory(LEVEL_CATEG_DAILY, "Data/levels_daily");
    AY_Data.AddResourceCategory(LEVEL_CATEG_MASTER, "Data/levels_master");

    JSONNode packsNode = AY_Data.GetJsonNode(PACKS);
    List<PackInfo> tempPacks = new List<PackInfo>();
    List<PackSizeInfo> tempSizes = new List<PackSizeInfo>();
    // Each child becomes one pack, and its position in _packs is its pack number minus one.
    foreach (JSONNode node in packsNode.Childs) {
      PackInfo info = new PackInfo();
      // The levels value is a "begin-end" pair; with fewer than two parts the pack keeps
      // levelBegin and levelEnd at 1.
      string[] levelArr = node[LEVEL_CATEG_NORMAL].Value.Split(new char[] {'-'}, StringSplitOptions.RemoveEmptyEntries);
      // size must hold at least two comma-separated integers, otherwise the indexing or int.Parse
      // below throws and Init stops.
      string[] sizeArr = node["size"].Value.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
      info.title = node["title"].Value;
      info.desc = node["desc"].Value;
      info.score = node["score"].AsInt;
      info.board = node["board"].AsInt;
      info.size = new Vector2(int.Parse(sizeArr[0]), int.Parse(sizeArr[1]));

      // Keys such as "title_x" store the text after the six-character prefix as a tag in
      // specTitles, which GetSpecialMainLevelTitle reads.
      foreach (var key in node.Keys) {
        if (key.StartsWith("title_")) {
          info.specTitles.Add(key.Substring(6), node[key].Value);
        }
      }

      // Finds or creates the group for this board, so _packSizes lists boards in order of first
      // appearance, not sorted.
      PackSizeInfo sizeInfo = null;
      foreach (PackSizeInfo info1 in tempSizes) {
        if (info1.value == info.board) {
          sizeInfo = info1;
          break;
        }
      }

      if (sizeInfo == null) {
        sizeInfo = new PackSizeInfo();
        sizeInfo.value = info.board;
        tempSizes.Add(sizeInfo);
      }

      // Arrays can't grow, so the group's array is copied, extended and replaced.
      List<PackInfo> packList = new List<PackInfo>(sizeInfo.packs);
      packList.Add(info);
      sizeInfo.packs = packList.ToArray();

      if (levelArr.Length > 1) {
        info.levelBegin = int.Parse(levelArr[0]);
        info.levelEnd = int.Parse(levelArr[1]);
      }

      tempPacks.Add(info);
    }

    _packs = tempPacks.ToArray();
    _packSizes = tempSizes.ToArray();

    levelDict[LEVEL_CATEG_NORMAL] = AY_Data.GetJsonNode(LEVEL_CATEG_NORMAL);
    levelDict[LEVEL_CATEG_DAILY] = AY_Data.GetJsonNode(LEVEL_CATEG_DAILY);
    levelDict[LEVEL_CATEG_MASTER] = AY_Data.GetJsonNode(LEVEL_CATEG_MASTER);
  }

  public PackSizeInfo[] packSizes {
    get { return _packSizes; }
  }

  public int packSizeCount {
    get { return _packSizes.Length; }
  }

  /// <summary>
  /// Compares by reference and returns the 0-based index of the group holding info, or -1 if no
  /// group does.
  /// </summary>
  public int GetPackSizeIndex(PackInfo info) {
    int result = -1;
    for (int i = 0; i < _packSizes.Length; i++) {
      PackInfo[] infos = _packSizes[i].packs;
      for (int j = 0; j < infos.Length; j++) {
        if (infos[j] == info) {
          result = i;
          break;
        }

        if (result > -1) {
          break;
        }
      }
    }

    return result;
  }

  /// <summary>
  /// Returns the 1-based group position of the level's pack, e.g. 2 when that pack sits in the
  /// second group.
  /// </summary>
  public int GetPackSizeUnlocked(int level) {
    int pack = ConvertToPack(level);
    var packInfo = _packs[pack - 1];
    var r = GetPackSizeIndex(packInfo) + 1;
    return r;
  }

  public int GetBoardIndex(int level) {
    int pack = ConvertToPack(level);
    var packInfo = _packs[pack - 1];
    var r = packInfo.board;
    return r;
  }

  public PackInfo[] packs {
    get { return _packs; }
  }

  public int packCount {
    get { return _packs.Length; }
  }

  public int GetPackUnlocked(int level) {
    int pack = ConvertToPack(level);
    return pack;
  }

  public int GetPackIndex(PackInfo info) {
    int result = -1;
    for (int i = 0; i < _packs.Length; i++) {
      if (_packs[i] == info) {
        result = i;
        break;
      }
    }

    return result;
  }

  /// <summary>
  /// Counts packs sharing info's board up to and including the first pack with the same title, so
  /// starting at -1 yields a 0-based position; with boards 1,1,2,2 the fourth pack gives 1.
  /// </summary>
  public int GetPackIndexInBoard(PackInfo info) {
    int result = -1;
    for (int i = 0; i < _packs.Length; i++) {
      if (_packs[i].board == info.board)
        result++;
      if (_packs[i].title == info.title)
        break;
    }

    return result;
  }

  /// <summary>
  /// 返回大关中已通过的关卡数
  /// </summary>
  public int GetPackProcess(int pack, int level) {
    // Returns sl - 1 when level lies in pack, e.g. level 25 in a pack starting at 21 gives 4; -2
    // when level is past the normal count or pack precedes the level's pack; -1 when pack comes
    // after it.
    if (level > GetLevelCount(LEVEL_CATEG_NORMAL))
      return -2;
    int p, sl;
    ConvertToPackAndSubLevel(level, out p, out sl);

    if (pack == p) {
      return sl - 1;
    }
    else {
      if (pack < p) {
        return -2;
      }
      else {
        return -1;
      }
    }
  }

  /// <summary>
  /// Throws KeyNotFoundException for a category not loaded in Init.
  /// </summary>
  int GetLevelCount(string categ = LEVEL_CATEG_NORMAL) {
    return levelDict[categ].Count;
  }

  public int levelCount {
    get { return GetLevelCount(LEVEL_CATEG_NORMAL); }
  }

  public int masterLevelCount {
    get { return GetLevelCount(LEVEL_CATEG_MASTER); }
  }

  public int dailyLevelCount {
    get { return GetLevelCount(LEVEL_CATEG_DAILY); }
  }

  public String GetMainLevelTitle(int mainLevel) {
    // mainLevel is 1-based.
    return packs[mainLevel - 1].title;
  }

  public String GetSpecialMainLevelTitle(string tag, int mainLevel) {
    // Throws KeyNotFoundException when the pack has no title for tag.
    return packs[mainLevel - 1].specTitles[tag];
  }

  /// <summary>
  /// 获取关卡数据
  /// </summary>
  /// <param name="level">实际关卡</param>
  public JSONNode GetLevelInfo(String categ = LEVEL_CATEG_NORMAL, int level = 1) {
    // Levels are keyed by their number as a string, e.g. level 7 reads child "7".
    return levelDict[categ][level.ToString()];
  }

  /// <summary>
  /// 是否是大关的结束关
  /// </summary>
  public bool IsLastLevelOfPack(int level) {
    int pack = ConvertToPack(level);
    return level == _packs[pack - 1].levelEnd;
  }

  /// <summary>
  /// 判定关卡所属的大关是否是板块的最后一关
  /// </summary>
  public bool IsLastPackOfBoard(int pack) {
    // Walks groups in _packSizes order, summing their pack counts, and is true when pack equals a
    // running sum; with group sizes 3 and 4, packs 3 and 7 give true and 5 gives false. This
    // matches pack numbers only when packs are listed contiguously by board in that order.
    int sum = 0;
    for (int i = 0; i < _packSizes.Length; i++) {
      sum += _packSizes[i].packs.Length;

      if (pack > sum) {
        continue;
      }
      else if (pack == sum) {
        return true;
      }
      else {
        return false;
      }
    }

    return false;
  }

  /// <summary>
  /// 转换为大关
  /// </summary>
  public int ConvertToPack(int level) {
    // Returns the 1-based number of the first pack whose inclusive range holds level; a level
    // outside all ranges maps to the last pack, and with no packs the result is 0.
    int pack = 0;
    for (int i = 0; i < _packs.Length; i++) {
      if (level >= _packs[i].levelBegin && level <= _packs[i].levelEnd) {
        pack = i + 1;
        break;
      }
    }

    if (pack == 0) {
      pack = _packs.Length;
    }

    return pack;
  }
  /// <summary>
  /// 转换为小关
  /// </summary>
  public int ConvertToSubLevel(int level) {
    int pack = ConvertToPack(level);
    // E.g. level 25 in a pack beginning at 21 gives sub-level 5.
    return level - _packs[pack - 1].levelBegin + 1;
  }

  /// <summary>
  /// 转换为大关、小关
  /// </summary>
  public void ConvertToPackAndSubLevel(int level, out int pack, out int subLevel) {
    pack = ConvertToPack(level);
    subLevel = ConvertToSubLevel(level);
  }

  public int ConvertToLevel(int pack, int subLevel) {
    // Inverse of ConvertToPackAndSubLevel: a pack beginning at 21 with sub-level 5 gives 25.
    int result = _packs[pack - 1].levelBegin;
    result += subLevel - 1;
    return result;
  }

  /// <summary>
  /// 根据关卡得到通关的概率
  /// </summary>
  public float SolvePercentGet(int level) {
    // Piecewise estimate clamped to 0..100: level 1 gives about 100.28, clamped to 100; level 340
    // about 10.05; level 480 about 1.06; levels above 580 get 0.
    float result = 0.0f;
    if (level > 0 && level <= 340) {
      result = 100.42f - level * 0.14f - level * level * 0.00037f;
    }
    else if (level < 480) {
      result = 21.43f - 0.039f * level;
    }
    else if (level <= 580) {
      result = 6.05f - 0.0104f * level;
    }

    if (result > 100)
      result = 100;
    if (result < 0)
      result = 0;

    return result;
  }

  /// <summary>
  /// 预测每一小关通过的可获得的分数
  /// </summary>
  public int ScoreGetByLevel(int mainLevel, int subLevel) {
    // Sums the scores of earlier packs, then adds an integer per-level share times the completed
    // sub-levels; with 300 earlier points and a 100-point pack of 20 levels, sub-level 4 gives 300
    // + 5 × 3 = 315.
    int result = 0;

    for (int i = 0; i < mainLevel - 1; i++) {
      result += packs[i].score;
    }

    int scorePer = packs[mainLevel - 1].score / (packs[mainLevel - 1].levelEnd - packs[mainLevel - 1].levelBegin + 1);
    result += scorePer * (subLevel - 1);
    return result;
  }
  /// <summary>
  /// 预测每一小关通过后的分数范围
  /// </summary>
  public void ScoreGetByLevel(int mainLevel, int subLevel, out int from, out int to) {
    // from counts the shares of sub-levels before subLevel and to adds one more share, each share
    // being score / levelCount with integer division.
    int sum = 0;
    for (int i = 0; i < mainLevel - 1; i++) {
      sum += packs[i].score;
    }

    for (int i = 0; i < subLevel - 1; i++) {
      sum += packs[mainLevel - 1].score / packs[mainLevel - 1].levelCount;
    }

    from = sum;
    to = sum + packs[mainLevel - 1].score / packs[mainLevel - 1].levelCount;
  }

  /// <summary>
  /// Reads the GameApp.levelMgr instance rather than this one; pack 31 is treated as pack 30, and a
  /// pack beyond packCount logs an error and yields 0.
  /// </summary>
  public void ScoreGetByLevel(int finishedLevel, out int now) {
    if (finishedLevel <= 0) {
      now = 0;
      return;
    }

    int sum = 0;

    int mainLevel = 0;
    int subLevel = 0;
    ConvertToPackAndSubLevel(finishedLevel, out mainLevel, out subLevel);

    if (mainLevel == 31)
      mainLevel = 30;

    for (int i = 0; i < mainLevel - 1; i++) {
      if (i < GameApp.levelMgr.packCount)
        sum += GameApp.levelMgr.packs[i].score;
      else {
        Debug.Log("Error: 没有第 " + mainLevel + " 大关的分数!");
        now = 0;
        return;
      }
    }

    // Adds subLevel shares, counting the finished level itself: a fixed tenth of the pack score
    // for packs 1 and 2, a twentieth after.
    for (int i = 0; i < subLevel; i++) {
      if (mainLevel <= 2)
        sum += GameApp.levelMgr.packs[mainLevel - 1].score / 10;
      else
        sum += GameApp.levelMgr.packs[mainLevel - 1].score / 20;
    }

    now = sum;
  }

  /// <summary>
  /// 得到每日开始推送的时间
  /// </summary>
  public String GetDpBeginString() {
    // The format follows the current culture.
    return referenceTime.ToShortDateString();
  }

  /// <summary>
  /// 根据当前的日期推荐日推初始值
  /// </summary>
  public int InitTopReachedLevel {
    get {
      // Starts daily progress just below today's level when today is in range: reached at one less
      // here, finished at two less below.
      if (IsReasonableDailyLevel) {
        return CurrentDailyLevel - 1;
      }

      return 1;
    }
  }

  public int InitTopFinishedLevel {
    get {
      if (IsReasonableDailyLevel) {
        return CurrentDailyLevel - 2;
      }

      return 0;
    }
  }

  /// <summary>
  /// 当前日推的日期关
  /// </summary>
  public int CurrentDailyLevel {
    get {
      // Recomputed through GameUtils.DateDiff from DateTime.Now on every read.
      return GameUtils.DateDiff(referenceTime, DateTime.Now);
    }
  }

  /// <summary>
  /// 今日的日推关是否合理（在日推关有效范围内）
  /// </summary>
  public bool IsReasonableDailyLevel {
    // Valid only from 1 up to the number of loaded daily levels.
    get { return CurrentDailyLevel > 0 && CurrentDailyLevel <= dailyLevelCount; }
  }

  /// <summary>
  /// 当前的日推关次数是否有效
  /// </summary>
  public bool IsEffectiveDailyLevel {
    get {
      // Requires today's level in range, not yet finished, and not below the player's top reached
      // daily level.
      return IsReasonableDailyLevel &&
             !IsCurrentLevelFinished &&
             CurrentDailyLevel >= GameApp.player.DailyTopReachedLevel;
    }
  }
  /// <summary>
  /// 下一个有效的日推关是什么
  /// </summary>
  public int NextEffectiveDailyLevel {
    get {
      // E.g. reached 5 and finished 6 give 7.
      return Mathf.Max(GameApp.player.DailyTopReachedLevel, GameApp.player.DailyTopFinishedLevel + 1);
    }
  }

  public bool IsCurrentLevelFinished {
    get { return CurrentDailyLevel <= GameApp.player.DailyTopFinishedLevel; }
  }
}
