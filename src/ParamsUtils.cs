/*
 * Defines string keys for game parameters and a static table giving each of them a default value
 * as a string. GetDefault returns one of these defaults converted to float or int, or as the raw
 * string. The table is filled once by the static constructor before any member is used, and each
 * key constant declared here has an entry.
 */
using RalbeVex.Public;
using System.Collections.Generic;

/// <summary>
/// Abstract with only static members, so it is never instantiated.
/// </summary>
public abstract class ParamsUtils {
  public const string LEVELUP_REWARD = "levelup_reward";
  public const string LEVELUP_REWARD_SPCL = "levelup_reward_spcl";
  public const string LEVELUP_REWARD_PER = "levelup_reward_per";

  public const string SA_GIFT_HINT = "sa_gift_hint";
  public const string SHARE_GIFT_HINT = "share_gift_hint";
  public const string DP_REWARD_HINT = "dp_reward_hint";
  public const string NT_GIFT_HINT = "nt_gift_hint";

  public const string NT_GIFT_COIN = "nt_gift_coin";

  public const string QU_ENABLE = "qu_enable";
  public const string QU_REWARD = "qu_reward";

  public const string DP_NT_T = "dp_nt_t";

  public const string DP_BEGIN = "dp_begin";

  public const string PROCESS_FIX_VER = "process_fix_ver";
  public const string NT_REQSHOWN_VER = "nt_reqshown_ver";

  public const string REQ_RATE_PACKS = "req_rate_packs";
  public const string REQ_RATE_PACK_FROM = "req_rate_pack_from";
  public const string REQ_RATEB_PACKS_ON_SUBLEVEL = "req_rateb_packs_on_sublevel";

  public const string REQ_NT_LEVEL = "req_nt_level";

  public const string LEVEL_SIZE_PROMPT = "level_size_prompt";

  public const string TUTORIAL_LEVELS = "tutorial_levels";

  public const string REQ_RATE_SHOPPACKS = "req_rate_shoppacks";

  public const string LEVEL_SHOWEXTRA = "level_showextra";
  public const string LEVEL_SHOWCONNECT = "level_showconnect";

  public const string REWARD_SUBLEVEL = "reward_sublevel";
  public const string REWARD_WATCHVIDEO = "reward_watchvideo";

  public const string SHOW_RATEA_LEVEL = "show_ratea_level";
  public const string SHOW_LIMITEDSCALE_LEVEL = "show_limitedscale_level";
  public const string TIME_LIMITEDREWARD_DAY = "time_limitedreward_day";
  
  public const string SHOW_CONNECT_LEVEL = "show_connect_level";

  private static Dictionary<string, string> defaultVal;

  /// <summary>
  /// Dictionary.Add throws on a repeated key, so each constant may appear only once; compound
  /// values such as lists and ranges stay as raw strings that GetDefault does not split.
  /// </summary>
  static ParamsUtils() {
    var tempDict = new Dictionary<string, string>();
    tempDict.Add(ParamsUtils.LEVELUP_REWARD, "3");
    tempDict.Add(ParamsUtils.LEVELUP_REWARD_PER, "1-1");
    tempDict.Add(ParamsUtils.LEVELUP_REWARD_SPCL, "1-2|20");
    tempDict.Add(ParamsUtils.SA_GIFT_HINT, "10");
    tempDict.Add(ParamsUtils.SHARE_GIFT_HINT, "3");
		tempDict.Add(ParamsUtils.DP_REWARD_HINT, "1");
    tempDict.Add(ParamsUtils.NT_GIFT_HINT, "1");
		tempDict.Add(ParamsUtils.NT_GIFT_COIN, "25");
    tempDict.Add(ParamsUtils.QU_ENABLE, "1");
    tempDict.Add(ParamsUtils.QU_REWARD, "100");
    // Must stay in yyyy-MM-dd form, because LevelMgr.Init parses this default with ParseExact as
    // its fallback and has no further catch.
    tempDict.Add(ParamsUtils.DP_BEGIN, "2016-02-24");
    tempDict.Add(ParamsUtils.DP_NT_T, "12:00|20:00");
    tempDict.Add(ParamsUtils.PROCESS_FIX_VER, "90");
    tempDict.Add(ParamsUtils.NT_REQSHOWN_VER, "90-90");
    tempDict.Add(ParamsUtils.REQ_RATE_PACKS, "5,6,9,12,18,25,30");
    tempDict.Add(ParamsUtils.REQ_RATE_PACK_FROM, "5");
    tempDict.Add(ParamsUtils.REQ_RATEB_PACKS_ON_SUBLEVEL, "3,5");
    tempDict.Add(ParamsUtils.REQ_NT_LEVEL, "5");
    tempDict.Add(ParamsUtils.LEVEL_SIZE_PROMPT, "4-5");
    tempDict.Add(ParamsUtils.TUTORIAL_LEVELS, "1");

    tempDict.Add(ParamsUtils.REQ_RATE_SHOPPACKS, "2");

    tempDict.Add(ParamsUtils.LEVEL_SHOWEXTRA, "11");
    tempDict.Add(ParamsUtils.LEVEL_SHOWCONNECT, "21");
    tempDict.Add(ParamsUtils.REWARD_SUBLEVEL, "2");
    tempDict.Add(ParamsUtils.REWARD_WATCHVIDEO, "60");

    tempDict.Add(ParamsUtils.SHOW_RATEA_LEVEL, "20");
    tempDict.Add(ParamsUtils.SHOW_CONNECT_LEVEL, "25");
		tempDict.Add(ParamsUtils.SHOW_LIMITEDSCALE_LEVEL, "40");
		tempDict.Add(ParamsUtils.TIME_LIMITEDREWARD_DAY, "2");

    defaultVal = tempDict;
  }

  /// <summary>
  /// The key must exist or the lookup throws KeyNotFoundException. For float and int, TryParse
  /// failure silently yields 0, e.g. GetDefault&lt;int&gt;(DP_NT_T) gives 0; float parsing follows
  /// the current culture. Any other T gets the string cast, which throws InvalidCastException
  /// unless T is string or a base of it.
  /// </summary>
  public static T GetDefault<T>(string key) {
    string val = defaultVal[key];
		// Boxing through object is needed because a generic T can't be converted directly from
		// float, int or string.
		if (typeof(T) == typeof(float)) {
      float f;
			float.TryParse(val, out f);
      return (T)(object)f;
		}
		else if (typeof(T) == typeof(int)) {
			int i;
			int.TryParse(val, out i);
			return (T)(object)i;
    }
		else
      return (T)(object)val;
	}
}
