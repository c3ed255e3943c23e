/*
 * Records gameplay, purchase, ad, social and app-lifecycle analytics events and hands each one to
 * AY_GTA_Uploader. Init loads the saved JSON state from gta_params.jsn into paramsJson, merges the
 * caller's values and fills device and version fields. BindSysEvent then sends install or update
 * and open events, and registers a pause handler that sends close on pause and open on resume.
 * Each public Trackevent method builds a node with event_name and v1..v8 or vt fields, may run a
 * private EventDo step that updates counters, inventory or timers and saves paramsJson, and then
 * calls TrackEvent. TrackEvent adds shared runtime fields, a sequence number and an MD5 signature,
 * uploads the result with base identity fields, and passes the event to the Facebook extension.
 * Most methods index paramsJson without a null check, so Init, or another call that creates it,
 * has to run before them.
 */
using System;
using UnityEngine;
using System.Text;
using SimpleJSON;
using RalbeVex.Private;

namespace RalbeVex.Public
{
	/// <summary>
	/// Game event tracking.
	/// version is gta algo version, not apk version.
	/// support contents:
	/// track level begin/end, use resource, item getted, item used, item num, playing time today, all play time, play today times, coin got (iap/ads/free), stage begin/end/unlocked, iap begined/succeeded/restored, app installed/share, ad video, etc.
	/// support format & algo sign for statistic.
	/// support debug method, like mark_test, debug ads, etc.
	/// 
	/// </summary>
	public class AY_GTA
	{
		/// <summary>
		/// Key under which BindSysEvent registers pauseHandler with AY_Helper.AddOnSystem.
		/// </summary>
		public const string logTag = "gta";

		/// <summary>
		/// InitSysParams writes this to paramsJson as gta_ver. When the stored gta_ver differs, the
		/// old value moves to gta_last_ver, and uploads report the stored gta_ver as gv.
		/// </summary>
		public const int version = 214;

		////////////////////////////////////////////////////////////////////
		/////// 持久化存储
		private const string paramsName = "gta_params.jsn";
		/// <summary>
		/// Persisted state: levels, counters, dates, inventory, device fields and the ad name
		/// tables all live here, and WriteParamsInfo serializes the whole node to gta_params.jsn. A
		/// missing SimpleJSON key compares equal to null and is created when assigned. The code
		/// relies on this for nested paths such as paramsJson["event_info"][name]["total_count"].
		/// </summary>
		private static JSONNode paramsJson = null;
		///list of events params description table
		private static JSONNode paramsTrans = null;
		///current and previous scene
		private static JSONNode runtimeParams = null;
		///current and previous event source
		private static JSONNode gtaIAPFrom = null;
		
		////////////////////////////////////////////////////////////////////

		private static JSONNode currentLevelInfo = null;

		/// <summary>
		/// In-memory timer for the running challenge. TrackeventChallengeBegin sets begin_time, and
		/// play_seconds builds up across pauses. It is not persisted and TrackeventChallengeEnd
		/// does not clear it.
		/// </summary>
		private static JSONNode currentChallengeInfo = null;
		
		///custom track level end event must be called again after level_begin, so we reserve the items custom used in a level
		//ex.{  "items":{"hint":2,"book":1},  "coin":10   }
		private static JSONNode useItems = null;
		//ex.{ "items":{"hint":2,"book":1}, "coin":10 }
		private static JSONNode gotItems = null;

		///seriously,this needs to be called after level_finish/fail
		private static bool reserveUseItems = false;

		/********custom event******/

		private static int currPlaySeconds = -1;

		/// <summary>
		/// Part of the current session already added to curr_time_session_total. GetCurrPlaySeconds
		/// adds only the difference, and SetCurrPlaySeconds resets this to 0 when a new session
		/// starts.
		/// </summary>
		private static int addedPlaySeconds = 0;

		/// <summary>
		/// Set at the end of Init. A second Init call returns at once, so infoParams passed later
		/// are ignored and SetInfo has to be used instead.
		/// </summary>
		private static bool initialized = false;

		/// <summary>
		/// Holds "install", "update" or empty. InitSysParams chooses it from the stored app_ver,
		/// and BindSysEvent reads it to decide which install event to send.
		/// </summary>
		private static string appInstallInfo = string.Empty;

		/// <summary>
		/// Pause and resume callback built in BindSysEvent and handed to AY_Helper.AddOnSystem.
		/// </summary>
		private static Action<bool> pauseHandler;

		/// <summary>
		/// set event description table.
		/// </summary>
		/// <param name="eventName">String</param>
		/// <param name="paramsDesc">json params description</param>
		public static void TrackeventSetDescTable(string eventName, JSONNode paramsDesc)
		{
			// The first description wins: an event name already in the table stays unchanged,
			// including the built-in ones from InitTrackeventDescTable.
			if (null != TrackeventGetDescTable(eventName))
			{
				return;
			}
			// Parsing the serialized text stores a separate copy, so later edits to the caller's
			// paramsDesc do not reach the table.
			paramsTrans[eventName] = JSONNode.Parse(paramsDesc.ToString());
		}

		/// <summary>
		/// get event desc.
		/// </summary>
		/// <param name="eventName">String</param>
		public static JSONNode TrackeventGetDescTable(string eventName)
		{
			if (paramsTrans == null)
			{
				// Created lazily so the lookup works before Init fills the table.
				paramsTrans = JSONNode.Parse("{}");
			}
			JSONNode desc = paramsTrans[eventName];
			// A missing key yields SimpleJSON's placeholder node, which compares equal to null, so
			// an unknown event falls through to return null.
			if (desc != null)
			{
				// Returns a copy, so changing the result does not alter the stored description.
				return JSONNode.Parse(desc.ToString());
			}

			return null;
		}

		/// <summary>
		/// set curr scene.
		/// </summary>
		/// <param name="sceneName">String</param>
		public static void TrackeventSetCurrScene(string sceneName)
		{
			if (runtimeParams == null)
			{
				runtimeParams = JSONNode.Parse("{}");
			}
			// The old current scene becomes the previous one before it is overwritten. For
			// example, entering "home" then "shop" leaves cur_scene "shop" and pre_scene "home".
			// On the first call there is nothing to shift, so pre_scene stays absent.
			if (runtimeParams["cur_scene"] != null)
			{
				runtimeParams["pre_scene"] = runtimeParams["cur_scene"].Value;
			}
			// A null name is stored as an empty string.
			runtimeParams["cur_scene"] = sceneName == null ? string.Empty : sceneName;
		}

		private static string getCurrentSceneName()
		{
			// Empty string when no scene has been set yet.
			if (runtimeParams != null && runtimeParams["cur_scene"] != null)
			{
				return runtimeParams["cur_scene"].Value;
			}

			return string.Empty;
		}

		private static string getPreviousSceneName()
		{
			// Empty until at least two scenes have been entered.
			if (runtimeParams != null && runtimeParams["pre_scene"] != null)
			{
				return runtimeParams["pre_scene"].Value;
			}
			
			return string.Empty;
		}

		/// <summary>
		/// set close tag.
		/// </summary>
		/// <param name="tag">String</param>
		public static void TrackeventSetCloseTag(string tag)
		{
			// Stored in paramsJson, so it is saved with the next WriteParamsInfo. TrackeventClose
			// and TrackeventOpen both report it as v7.
			paramsJson["close_tag"] = tag == null ? string.Empty : tag;
		}
		/// <summary>
		/// clear close tag.
		/// </summary>
		public static void TrackeventClearCloseTag()
		{
			// TrackeventOpen calls this on a cold start, after the tag has been reported in that
			// open event.
			paramsJson["close_tag"] = string.Empty;
		}
		/// <summary>
		/// get close tag.
		/// </summary>
		public static string TrackeventGetCloseTag()
		{
			// Empty when no tag has been set.
			return paramsJson["close_tag"] == null ? string.Empty : paramsJson["close_tag"].Value;
		}

		/// <summary>
		/// set event fired from.
		/// </summary>
		/// <param name="eventFromName">String name to describe where user go</param>
		/// <param name="viewName">String name of current view </param>
		public static void TrackeventSetEventFrom(string eventFromName, string viewName)
		{
			string pn = viewName;
			string from = string.Empty;
			
			if (gtaIAPFrom == null)
			{
				gtaIAPFrom = JSONNode.Parse("{}");
			}
			// Builds "view.event": viewName "shop" and eventFromName "buy" give "shop.buy". A null
			// viewName leaves the text starting with the dot.
			from = string.Format("{0}.{1}", pn, eventFromName);
			// The old current source shifts to previous before the new one is stored, so the pair
			// describes the last two calls.
			gtaIAPFrom["prev_event_from"] = gtaIAPFrom["curr_event_from"];
			gtaIAPFrom["curr_event_from"] = from;
		}

		/// <summary>
		/// set curr level.
		/// </summary>
		/// <param name="levelNum">int level num</param>
		public static void TrackeventSetCurrLevel(int levelNum)
		{
			if (paramsJson == null)
			{
				paramsJson = JSONNode.Parse("{}");
			}
			// Used as the stored maximum when max_level does not exist yet.
			int maxLevel = 1;
			if (paramsJson["max_level"] != null)
			{
				maxLevel = paramsJson["max_level"].AsInt;
			}
			// cur_level is stored for any levelNum, including negative or very large ones.
			paramsJson["cur_level"].AsInt = levelNum;

			int MAX_LEVEL = 10000;
			// max_level moves only for levels in 0..10000. It rises when levelNum is above the
			// stored max, and it is replaced outright when the stored max is above 10000. For
			// example, stored 12000 then level 5 gives max 5, while stored 8 then level 5 keeps 8.
			if (levelNum >= 0 && levelNum <= MAX_LEVEL)
			{
				if (maxLevel > MAX_LEVEL || levelNum > maxLevel)
				{
					paramsJson["max_level"].AsInt = levelNum;
				}
			}
		}

		/// <summary>
		/// get event fired from.
		/// </summary>
		public static string TrackeventGetEventFrom()
		{
			string iap_from = string.Empty;

			// Created here as well so the getter works before any source has been set.
			if (gtaIAPFrom == null)
			{
				gtaIAPFrom = JSONNode.Parse("{}");
			}
			if (gtaIAPFrom["curr_event_from"] != null)
			{
				iap_from += gtaIAPFrom["curr_event_from"].Value;
			}
			if (gtaIAPFrom["prev_event_from"] != null)
			{
				iap_from += "@" + gtaIAPFrom["prev_event_from"].Value;
			}

			return iap_from;
		}

		/// <summary>
		/// 初始化或升级.
		/// </summary>
		public static void TrackeventInstall(int is_update)
		{
			// BindSysEvent passes is_update 0 for a fresh install and 1 for a version change. v6
			// carries the previous app version only in the update case.
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "install";
			json["v1"].AsInt = is_update;
			json["v2"] = GetModel();
			json["v3"] = GetSysVer();
			// First two characters of the SystemLanguage name: English gives "En".
			json["v4"] = Application.systemLanguage.ToString().Substring(0,2);
			json["v5"] = GetTimezone();
			json["v6"] = is_update == 1 ? GetLastVer() : string.Empty;
			json["v7"] = GetLocaleCountry();
			// EventDoInstall runs first, so install_seconds, install_count and install_local_date
			// are stored before this event is uploaded. The level-41 engagement check in
			// EventDoLevelBegin reads them later.
			EventDoInstall(json);
			TrackEvent(json);
		}
		/// <summary>
		/// 关闭退出app时调用.
		/// 统计:每日累计游戏时长、每日关闭次数、本次游戏时长.
		/// </summary>
		public static void TrackeventClose()
		{
			// Sent on pause and by the end-of-day check in BindSysEvent.
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "close";
			/* 拥有道具 */
			json["v1"] = GetItems();
			/* 拥有金币 */
			json["v2"].AsInt = GetCoins();
			/* 本次游戏时长SESSION TIME */
			json["v3"].AsInt = GetCurrPlaySeconds();
			/* 当天时长 */
			json["v4"].AsInt = GetTodayPlaySeconds();
			/* 事件来源 */
			json["v5"] = TrackeventGetEventFrom();
			/* 系统版本 */
			json["v6"] = GetSysVer();
			/* 关闭标签 */
			json["v7"] = TrackeventGetCloseTag();
			/* 首次游戏至现在的总时常 */
			json["v8"].AsInt = (int)RalbeVex.Private.AY_Helper.GetPlaySeconds();
			
			// v3 is computed before v4 because GetCurrPlaySeconds adds this session's uncounted
			// seconds to the daily total that v4 reads. EventDoClose stamps close_time, which the
			// next TrackeventOpen turns into its v8 gap.
			EventDoClose(json);
			TrackEvent(json);
			// Saves close_time and the updated daily total, which until now were changed only in
			// memory.
			WriteParamsInfo();
			// GetCurrPlaySeconds is called again here, so any seconds that passed since v3 are
			// also added to the daily total before the session length goes to EventTrackHelper.
			EventTrackHelper.LogDuration(GetCurrPlaySeconds());
		}
		/// <summary>
		/// 唤醒、回到前台、启动时调用.
		/// 统计内容:每日累计游戏时长、启动次数.
		/// </summary>
		public static void TrackeventOpen(int isResume)
		{
			// The open is counted before the event is built, so v4 and v6 include it. AddOpenCount
			// keeps two daily counters, one by UTC date and one by local date.
			AddOpenCount();

			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "open";
			/* 拥有道具 */
			json["v1"] = GetItems();
			/* 拥有金币 */
			json["v2"].AsInt = GetCoins();
			/* 是否是切换到后台再切换回来(1)还是首次启动(0) */
			json["v3"].AsInt = isResume;
			/* 启动次数 */
			json["v4"].AsInt = GetTodayOpenTimes();
			/* 距离上次启动时间 */
			json["v5"].AsInt = GetLastOpenTime();
			/* 本地次数 */
			json["v6"].AsInt = GetLocalTodayOpenTimes();
			/* 关闭标签 */
			json["v7"] = TrackeventGetCloseTag();
			// Only a cold start clears the close tag. A resume keeps it, so it is reported again
			// until the next cold start.
			if (isResume == 0)
			{
				TrackeventClearCloseTag();
			}
			/* 上次关闭时间 */
			json["v8"].AsInt= paramsJson["close_time"] == null ? 0 : AY_Utils.GetUtcDtSec() - paramsJson["close_time"].AsInt;

			// v5 was read from last_open_time before EventDoOpen overwrites it with now, so it is
			// the previous open's timestamp. v8 is the gap since close_time: closed at 1000 and
			// reopened at 1600 gives 600, or 0 when no close was recorded. EventDoOpen also bumps
			// open_count, so the uploaded "o" includes this open.
			EventDoOpen(json);
			TrackEvent(json);
		}
		/// <summary>
		/// get curr level.
		/// </summary>
		public static int TrackeventGetCurLevel()
		{
			if (paramsJson == null)
			{
				paramsJson = JSONNode.Parse("{}");
			}
			// Defaults to level 1 when none has been set.
			if (paramsJson["cur_level"] != null)
			{
				return paramsJson["cur_level"].AsInt;
			}
			return 1;
		}
		/// <summary>
		/// set max level.
		/// </summary>
		public static void TrackeventSetMaxLevel(int levelId)
		{
			if (paramsJson == null)
			{
				paramsJson = JSONNode.Parse("{}");
			}
			// Only raises the stored maximum. Unlike TrackeventSetCurrLevel, there is no 0..10000
			// range check.
			if (paramsJson["max_level"] == null || paramsJson["max_level"].AsInt < levelId)
			{
				paramsJson["max_level"].AsInt = levelId;
			}
		}
		/// <summary>
		/// get max level.
		/// </summary>
		public static int TrackeventGetMaxLevel()
		{
			if (paramsJson == null)
			{
				paramsJson = JSONNode.Parse("{}");
			}
			if (paramsJson["max_level"] != null)
			{
				return paramsJson["max_level"].AsInt;
			}
			// Without a stored maximum, the current level is used.
			return TrackeventGetCurLevel();
		}
		/// <summary>
		/// 关卡开始.
		/// 统计内容:关卡启动次数【此时的关卡次数是开始的游戏关卡，和完成的关卡不是同一数据】.
		/// </summary>
		public static void TrackeventLevelBegin(int levelNum, int levelDifficulty = 0, string levelAnswer = "")
		{
			
			// cur_level is updated first, so the level record, counters and the uploaded "c" field
			// refer to the new level.
			TrackeventSetCurrLevel(levelNum);

			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "level_begin";
			int curr_level = TrackeventGetCurLevel();
			// Per-level record "levelid_N" in paramsJson, created empty when missing.
			JSONNode lv_info = GetEventLevelInfo(curr_level);
			/* 拥有道具 */
			json["v1"] = GetItems();
			/* 拥有金币 */
			json["v2"].AsInt = GetCoins();
			/* 关卡难度 */
			json["v3"].AsInt = levelDifficulty;
			/* 关卡已经游玩次数 */
			json["v4"].AsInt = lv_info["num_played"].AsInt;
			/* 正确答案 */
			json["v5"] = levelAnswer == null ? string.Empty : levelAnswer;

			// v4 was read before EventDoLevelBegin increments num_played, so it counts earlier
			// plays only: 0 on the first play, because a missing value reads as 0, and 1 on the
			// second. EventDoLevelBegin also starts the level timer and clears the per-level item
			// tallies.
			EventDoLevelBegin(json);
			TrackEvent(json);
			EventTrackHelper.LogMAIN_2(levelNum.ToString());
		}
		/// <summary>
		/// 关卡完成【无论该关卡过关没有】(需要在关卡玩法调用开始之前调用).
		/// 统计【玩关卡时间】
		/// </summary>
		public static void TrackeventLevelEnd(int levelPassed = 0, int levelDifficulty = 0, int levelTrynum = 0, int levelScore = 0)
		{

			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "level_end";
			// Refers to the level set by the last TrackeventLevelBegin or TrackeventSetCurrLevel.
			int lv = TrackeventGetCurLevel();
			/* 游戏及玩法合并时长 */
			int lv_time = 0;
			// The duration counts only when the running timer belongs to this level: seconds since
			// level_begin_time plus time saved before a pause. Otherwise lv_time stays 0.
			if (currentLevelInfo != null
				&& currentLevelInfo["level_id"].AsInt == lv)
			{
				int pTime = 0;
				if (currentLevelInfo["play_seconds"] != null)
				{
					pTime = currentLevelInfo["play_seconds"].AsInt;
				}
				lv_time = AY_Utils.GetUtcDtSec() - currentLevelInfo["level_begin_time"].AsInt + pTime;
			}
			// The timer is cleared, so a second level end for the same play reports 0 seconds.
			currentLevelInfo = null;
			JSONNode lv_info = GetEventLevelInfo(lv);

			/* 是否通过本关 */
			json["v1"].AsInt = levelPassed;
			/* 本次使用的道具 */
			json["v2"] = GetItemsUsed();
			/* 关卡难度 */
			json["v3"].AsInt = levelDifficulty;
			/* 本关游戏成功之前累计成功次数 */
			json["v4"].AsInt = lv_info["num_succ"].AsInt;
			/* 本关游戏成功之前累计失败次数 */
			json["v5"].AsInt = lv_info["num_fail"].AsInt;
			/* 关卡用时 */
			json["v6"].AsInt = lv_time;
			/* 本关游戏尝试次数 */
			json["v7"].AsInt = levelTrynum;
			/* 得分 */
			json["v8"].AsInt = levelScore;

			// v4 and v5 were read before EventDoLevelEnd updates them, so they are the counts
			// before this result. levelPassed 0 adds a failure, 1 adds a success, and any other
			// value changes neither.
			EventDoLevelEnd(json);
			TrackEvent(json);
			// The coin figures come from the used and got tallies, which stay in place until the
			// next TrackeventLevelBegin clears them.
			EventTrackHelper.LogMAIN_3(lv.ToString(), levelPassed==1?1:0, lv_time, GetItemsGotCoin(), GetItemsUsedCoin());
		}
		/// <summary>
		/// 挑战模式开始.
		/// </summary>
		public static void TrackeventChallengeBegin()
		{
			string event_name = "challenge_begin";
			// Total and today's starts are counted under "challenge_begin" before being read into
			// v1 and v2, so the first start reports 1.
			AddEventCount(event_name);
					
			// Starting a challenge replaces any running challenge timer.
			currentChallengeInfo = JSONNode.Parse("{}");
			currentChallengeInfo["begin_time"].AsInt = AY_Utils.GetUtcDtSec();

			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = event_name;
			/* 事件启动次数 */
			json["v1"].AsInt = GetEventCount(event_name);
			/* 事件日启动次数 */
			json["v2"].AsInt = GetEventTodayCount(event_name);
			TrackEvent(json);
		}
		/// <summary>
		/// 挑战模式结束.
		/// 统计:挑战玩玩, 玩法合并时长.
		/// </summary>
		public static void TrackeventChallengeEnd(int challengeRet, int levelCount)
		{
			string event_name = "challenge_end";
			AddEventCount(event_name);
			
			// v4 is the time since begin plus time saved before pauses. The timer is kept, so a
			// second end without a new begin keeps counting from the same begin.
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = event_name;
			/* 事件启动次数 */
			json["v1"].AsInt = GetEventCount(event_name);
			/* 事件日启动次数 */
			json["v2"].AsInt = GetEventTodayCount(event_name);
			/* 事件完成结果:通过/死亡/放弃/加入此时时长判断成功/失败 */
			json["v3"].AsInt = challengeRet;
			/* 事件耗时:总时长 */
			json["v4"].AsInt = GetCurrentChallengePlaySeconds();
			/* 关卡数 */
			json["v5"].AsInt = levelCount;

			TrackEvent(json);
		}
		/// <summary>
		/// 按钮点击.
		/// </summary>
		public static void TrackeventButtonClick(string buttonName, string viewName)
		{
			string event_name = "btn_click";
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = event_name;
			/* 按键名 */
			json["v1"] = buttonName;
			/* 按键所在视图 */
			json["v2"] = viewName;
			/* 事件启动次数 */
			string e = string.Format("{0}.{1}.{2}", event_name, buttonName, viewName);
			// Counts each button and view pair under "btn_click.<button>.<view>", total only with
			// no daily count. v3 reports the count including this click.
			AddEventCount(e, false);
			json["v3"].AsInt = GetEventCount(e);

			TrackEvent(json);
		}
		/// <summary>
		/// 每日关卡入口点击计量.
		/// </summary>
		public static void TrackeventDailyLevelEnter(int state = 0, string source = "HomeScreen")
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "daily";
			/* 点击状态：开启 or 等待 or 已拿够红包 */
			json["v1"].AsInt = state;
			/* 入口位置 */
			json["v2"] = source;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 场景进出.
		/// </summary>
		public static void TrackeventScreenEnter(string sceneName)
		{
			// The scene is stored first, so v1 is the new scene and v2 the one it replaced.
			TrackeventSetCurrScene(sceneName);

			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "screen_enter";
			/* 当前场景名 */
			json["v1"] = getCurrentSceneName();
			json["v2"] = getPreviousSceneName();

			TrackEvent(json);
		}
		/// <summary>
		/// 订单状态表更新事件.
		/// </summary>
		public static void TrackeventIapUpdate()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "iap_update";
			// Carries only the source chain from TrackeventGetEventFrom.
			json["v1"] = TrackeventGetEventFrom();

			TrackEvent(json);
		}
		/// <summary>
		/// IAP开始.
		/// </summary>
		public static void TrackeventIapBegin(string itemId, JSONNode itemInfo, string iapMethod, string developerPayload = "")
		{
			// v1 is fixed at 0 for a start. The price is itemInfo.iap_price, or 0 when either is
			// missing. v5 is the number of purchases counted so far. v6 is 1 only when iapMethod
			// is exactly "purchase". v7 is not set.
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "iap_begin";
			json["v1"].AsInt = 0;
			json["v2"] = itemId == null ? string.Empty : itemId;
			/* 价格$ */
			json["v3"].AsDouble = (itemInfo == null || itemInfo["iap_price"] == null) ? 0 : itemInfo["iap_price"].AsDouble;
			/* 触发点 */
			json["v4"] = TrackeventGetEventFrom();
			/* 充值次数 */
			json["v5"].AsInt = GetIapNum();
			/* 充值类型 */
			json["v6"].AsInt = iapMethod == "purchase" ? 1 : 0;
			/* 开发参数 */
			json["v8"] = developerPayload == null ? string.Empty : developerPayload;

			TrackEvent(json);
		}
		/// <summary>
		/// IAP完成【失败/成功】.
		/// 统计:现金转化率。
		/// </summary>
		public static void TrackeventIapEnd(string itemId, JSONNode itemInfo, int iapResult, string iapMethod, string iapDetail, string failReason = "", string developerPayload = "")
		{
			// v1 holds the result as text. EventDoIapEnd treats result 1 with v6 == 1 as a
			// completed purchase and increments iap_num and iap_total.
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "iap_end";
			/* 结果 */
			json["v1"] = iapResult.ToString();
			json["v2"] = itemId == null ? string.Empty : itemId;
			/* 价格$ */
			json["v3"].AsDouble = (itemInfo == null || itemInfo["iap_price"] == null ? 0 : itemInfo["iap_price"].AsDouble);
			/* 触发点 */
			json["v4"] = TrackeventGetEventFrom();
			/* 充值次数 */
			json["v5"].AsInt = GetIapNum();
			/* 充值类型 */
			json["v6"].AsInt = iapMethod == "purchase" ? 1 : 0;
			/* 失败原因 */
			json["v7"] = failReason == null ? string.Empty : failReason;
			/* 开发参数 */
			json["v8"] = developerPayload == null ? string.Empty : developerPayload;
			json["vt"] = iapDetail == null ? string.Empty : iapDetail;

			// v5 was read before EventDoIapEnd runs, so it excludes this purchase. The uploaded
			// "isc" field is read afterwards inside TrackEvent and includes it.
			EventDoIapEnd(json);
			TrackEvent(json);
		}
		/// <summary>
		/// IAP恢复开始.
		/// </summary>
		public static void TrackeventIapRestoreBegin()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "iap_restore_begin";
			json["v1"] = TrackeventGetEventFrom();

			TrackEvent(json);
		}
		/// <summary>
		/// IAP恢复完成.
		/// </summary>
		public static void TrackeventIapRestoreEnd(bool isSuccess, string failReason = "")
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "iap_restore_end";
			json["v1"] = TrackeventGetEventFrom();
			json["v2"].AsInt = isSuccess ? 1 : 0;
			json["v3"] = failReason == null ? string.Empty : failReason;

			TrackEvent(json);
		}
		/// <summary>
		/// IAP商品正在被恢复.
		/// </summary>
		public static void TrackeventIapRestoreDone(string iapKey, bool isAuto, bool isConsumable, string iapDetail)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "iap_restore_done";
			// Automatic restores report "auto" instead of the source chain.
			json["v1"] = isAuto ? "auto" : TrackeventGetEventFrom();
			json["v2"] = iapKey == null ? string.Empty : iapKey;
			// The consumable flag becomes "con" or "uncon".
			json["v3"] = isConsumable ? "con" : "uncon";
			json["vt"] = iapDetail == null ? string.Empty : iapDetail;

			TrackEvent(json);
		}
		/// <summary>
		/// 按键点击.
		/// </summary>
		public static void TrackeventStartClick(string btnName)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "start_click";
			json["v1"] = btnName == null ? string.Empty : btnName;

			TrackEvent(json);
		}
		/// <summary>
		/// 谜题开始.
		/// </summary>
		public static void TrackeventStageBegin(string stageId)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "stage_begin";
			json["v1"] = stageId == null ? string.Empty : stageId;
			/* 拥有道具 */
			json["v2"] = GetItems();
			/* 拥有金币 */
			json["v3"].AsInt = GetCoins();

			TrackEvent(json);
		}
		/// <summary>
		/// 谜题完成.
		/// </summary>
		public static void TrackeventStageEnd(string stageId)
		{
			stageId = stageId == null ? string.Empty : stageId;
			// Completions are counted per stage under "stageid_<id>".
			string key = "stageid_" + stageId;
			// Only the first completion of a stage id sends stage_end. Later ones only increment
			// num_pass and return: three calls for "s1" send one event and leave num_pass 3. The
			// counter reaches disk with the next WriteParamsInfo, not here.
			if (paramsJson[key]["num_pass"] != null)
			{
				paramsJson[key]["num_pass"].AsInt = paramsJson[key]["num_pass"].AsInt + 1;
				return;
			}
			else
			{
				paramsJson[key]["num_pass"].AsInt = 1;
			}

			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "stage_end";
			json["v1"] = stageId;
			/* 拥有道具 */
			json["v2"] = GetItems();
			/* 拥有金币 */
			json["v3"].AsInt = GetCoins();

			TrackEvent(json);
		}
		/// <summary>
		/// 谜题解锁.
		/// </summary>
		public static void TrackeventStageUnlock(string stageId, string iapPrice ="0", string itemGetMethod = "1")
		{
			// A null or empty itemGetMethod falls back to "1".
			if (string.IsNullOrEmpty(itemGetMethod))
			{
				itemGetMethod = "1";
			}

			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "stage_unlock";
			json["v1"] = stageId == null ? string.Empty : stageId;
			/* 抵用价$ */
			json["v2"] = iapPrice == null ? string.Empty : iapPrice;
			/* 获取方式:[ fb | ads | cash ] 1 = purchase and consume, 2 = purchase but not consume, 3 = unlock with coin */
			json["v3"] = itemGetMethod == null ? string.Empty : itemGetMethod;
			/* 触发点 */
			json["v4"] = TrackeventGetEventFrom();

			TrackEvent(json);
		}
		/// <summary>
		/// 道具获得.
		/// </summary>
		public static void TrackeventItemGot(string itemId, int itemNum = 1, int itemGetMethod = 3)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "item_got";
			/* 道具名 */
			json["v1"] = itemId == null ? string.Empty : itemId;
			/* 获得数量 */
			json["v2"].AsInt = itemNum;
			/* 获得方式:[USE金币、COIN现金、FREE免费] */
			json["v3"].AsInt = itemGetMethod;
			/* 触发点 */
			json["v4"] = TrackeventGetEventFrom();

			// EventDoItemGot adds itemNum to the got tally and to the stored inventory: 3 hints
			// plus 2 gives 5. For an item not stored yet it copies the count from AY_ItemMgr
			// instead, then saves paramsJson.
			EventDoItemGot(json);
			TrackEvent(json);
		}
		/// <summary>
		/// 道具使用.
		/// </summary>
		public static void TrackeventItemUse(string itemId, int itemUseNum = 1, string levelStatus = "", string itemUseTag = "")
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "item_use";
			/* 道具名 */
			json["v1"] = itemId == null ? string.Empty : itemId;
			/* 使用数量 */
			json["v2"].AsInt = itemUseNum;
			/* 当前余量 */
			json["v3"].AsInt = AY_ItemMgr.GetItemCount(itemId);
			/* 道具标签 */
			json["v5"] = itemUseTag == null ? string.Empty : itemUseTag;
			/* 关卡状态 */
			json["v6"] = levelStatus == null ? string.Empty : levelStatus;

			// v3 was read from AY_ItemMgr before this step. EventDoItemUse adds the amount to the
			// used tally and subtracts it from the stored inventory, or copies AY_ItemMgr's count
			// for an item not stored yet, then saves paramsJson.
			EventDoItemUse(json);
			TrackEvent(json);
		}
		/// <summary>
		/// 道具分享.
		/// </summary>
		public static void TrackeventShare(string shareType, string shareContent, string puzzleId)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "share"; 
			/* 分享来源 */
			json["v1"] = TrackeventGetEventFrom();
			/* 分享类型(FB/undefined) */
			json["v2"] = shareType == null ? string.Empty : shareType;
			/* 分享内容(done/cancel/close) */
			json["v3"] = shareContent == null ? string.Empty : shareContent;
			/* 来自的puzzle谜题Id */
			json["v4"] = puzzleId == null ? string.Empty : puzzleId;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 消费货币.
		/// </summary>
		public static void TrackeventCoinUse(int coinNum)
		{
			// Sends no event; it only lowers the stored coin total: 50 coins minus 20 gives 30.
			// SetInfo is called without saving, so the new total reaches disk with the next
			// WriteParamsInfo.
			int currCoin = GetCoins();
			JSONNode json = JSONNode.Parse("{}");
			json["coins"].AsInt = currCoin - coinNum;
			SetInfo(json);
		}
		/// <summary>
		/// 获得货币.
		/// </summary>
		public static void TrackeventCoinGot(int coinNum, string coinIapPrice, string coinGetMethod = "1")
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "coin_got";
			// v1 is the balance before the gain. EventDoCoinGot then stores v1 + v2 (30 + 10 gives
			// 40) and saves paramsJson.
			json["v1"].AsInt = GetCoins();
			json["v2"].AsInt = coinNum;
			/* 获取方式:[ FROM_ADS_DIALOG | ADS | CHEST ]货币消耗or获取 */
			json["v3"] = coinGetMethod;
			/* 触发点 */
			json["v4"] = TrackeventGetEventFrom();
			/* 货币花费 */
			json["v5"] = coinIapPrice == null ? string.Empty : coinIapPrice;
			
			EventDoCoinGot(json);
			TrackEvent(json);
		}
		/// <summary>
		/// 设置.
		/// </summary>
		public static void TrackeventSet(string setId)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "set";
			// Shared by the settings helpers below, each passing a fixed set id.
			json["v1"] = setId == null ? string.Empty : setId;

			TrackEvent(json);
		}
		/// <summary>
		/// 设置通知_ON.
		/// </summary>
		public static void TrackeventSetNotificationsOn()
		{
			TrackeventSet("notifications_on");
		}
		/// <summary>
		/// 设置通知_OFF.
		/// </summary>
		public static void TrackeventSetNotificationsOff()
		{
			TrackeventSet("notifications_off");
		}
		/// <summary>
		/// 设置音乐_ON.
		/// </summary>
		public static void TrackeventSetMusicOn()
		{
			TrackeventSet("music_on");
		}
		/// <summary>
		/// 设置音乐_OFF.
		/// </summary>
		public static void TrackeventSetMusicOff()
		{
			TrackeventSet("music_off");
		}
		/// <summary>
		/// 设置声音_ON.
		/// </summary>
		public static void TrackeventSetSoundOn()
		{
			TrackeventSet("sound_on");
		}
		/// <summary>
		/// 设置声音_OFF.
		/// </summary>
		public static void TrackeventSetSoundOff()
		{
			TrackeventSet("sound_off");
		}
		/// <summary>
		/// 设置重启.
		/// </summary>
		public static void TrackeventSetRestart()
		{
			TrackeventSet("restart");
		}
		/// <summary>
		/// 设置进入.
		/// </summary>
		public static void TrackeventSetEnter()
		{
			TrackeventSet("enter");
		}
		/// <summary>
		/// 设置退出.
		/// </summary>
		public static void TrackeventSetExit()
		{
			TrackeventSet("exit");
		}
		/// <summary>
		/// 广告出现以及效益.
		/// 统计:广告加载失败率。
		/// </summary>
		public static void TrackeventAdView(string adType, string adProvider, string adTag, bool isLastAdFailed)
		{
			JSONNode json = JSONNode.Parse("{}");
			// The ad type and provider are mapped to short codes through the tables from
			// InitAdParams. A type containing "banner" gives the event "ad_view_b", and an
			// unmapped type gives plain "ad_view".
			string type = TrackeventGetAdData("ad_type", adType);
			string pvdr = TrackeventGetAdData("ad_provider", adProvider);

			json["event_name"] = type == null ? "ad_view" : string.Format("ad_view_{0}", type);

			///统计当前事件日出现次数/总次数
			string eventName = json["event_name"].Value;
			// Counts are kept per final event name, so each ad type has its own total and UTC-day
			// counters. The values read back into v3 and v4 include this view.
			AddAdCount(eventName);

			// An unmapped provider is sent as given, or empty when null.
			json["v1"] = pvdr == null ? (adProvider == null ? string.Empty : adProvider) : pvdr;
			json["v2"] = adTag == null ? string.Empty : adTag;
			json["v3"].AsInt = GetAdCount(eventName);
			json["v4"].AsInt = GetAdTodayCount(eventName);
			json["v5"].AsInt = isLastAdFailed ? 1 : 0;
			/* 拥有道具 */
			json["v6"] = GetItems();

			TrackEvent(json);
		}
		/// <summary>
		/// 点击广告.
		/// </summary>
		public static void TrackeventAdClick(string adType, string adProvider, string adTag, bool isLastAdFailed)
		{
			JSONNode json = JSONNode.Parse("{}");
			string type = TrackeventGetAdData("ad_type", adType);
			string pvdr = TrackeventGetAdData("ad_provider", adProvider);

			// Same naming and counting as TrackeventAdView, under the "ad_click" prefix.
			json["event_name"] = type == null ? "ad_click" : string.Format("ad_click_{0}", type);

			///统计当前事件日出现次数/总次数
			string eventName = json["event_name"].Value;
			AddAdCount(eventName);

			json["v1"] = pvdr == null ? (adProvider == null ? string.Empty : adProvider) : pvdr;
			json["v2"] = adTag == null ? string.Empty : adTag;
			json["v3"].AsInt = GetAdCount(eventName);
			json["v4"].AsInt = GetAdTodayCount(eventName);
			json["v5"].AsInt = isLastAdFailed ? 1 : 0;

			TrackEvent(json);
		}
		/// <summary>
		/// 关闭广告.
		/// </summary>
		public static void TrackeventAdClose(string adType, string adProvider, string adTag, bool rewardArrived, bool isLastAdFailed)
		{
			JSONNode json = JSONNode.Parse("{}");
			string type = TrackeventGetAdData("ad_type", adType);
			string pvdr = TrackeventGetAdData("ad_provider", adProvider);

			// Same naming and counting as TrackeventAdView under "ad_close", with v6 marking
			// whether the reward arrived.
			json["event_name"] = type == null ? "ad_close" : string.Format("ad_close_{0}", type);

			///统计当前事件日出现次数/总次数
			string eventName = json["event_name"].Value;
			AddAdCount(eventName);

			json["v1"] = pvdr == null ? (adProvider == null ? string.Empty : adProvider) : pvdr;
			json["v2"] = adTag == null ? string.Empty : adTag;
			json["v3"].AsInt = GetAdCount(eventName);
			json["v4"].AsInt = GetAdTodayCount(eventName);
			json["v5"].AsInt = isLastAdFailed ? 1 : 0;
			json["v6"].AsInt = rewardArrived ? 1 : 0;

			TrackEvent(json);
		}
		/// <summary>
		/// 广告缺失.
		/// </summary>
		public static void TrackeventAdMiss(string adType, string adsSort)
		{
			JSONNode json = JSONNode.Parse("{}");
			string type = TrackeventGetAdData("ad_type", adType);
			// Unlike the other ad events, there is no plain fallback name: an unmapped type is
			// appended raw, so "Native" gives "ad_miss_Native". No counter is updated.
			json["event_name"] = string.Format("ad_miss_{0}", type == null ? adType : type);
			json["v1"] = adsSort == null ? string.Empty : adsSort;

			TrackEvent(json);
		}
		/// <summary>
		/// 广告调试.
		/// </summary>
		public static void TrackeventAdDebug(string debugType, string adProvider, string adTag)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "ad_debug";
			json["v1"] = debugType == null ? string.Empty : debugType;
			json["v2"] = adProvider == null ? string.Empty : adProvider;
			json["v3"] = adTag == null ? string.Empty : adTag;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 调试事件.
		/// </summary>
		public static void TrackeventGameDebug(string debugType, string debugContent)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "game_debug";
			json["v1"] = debugType == null ? string.Empty : debugType;
			json["vt"] = debugContent == null ? string.Empty : debugContent;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 获取广告数据.
		/// </summary>
		public static string TrackeventGetAdData(string adKey, string adType)
		{
			// Returns null on null input or when the table for adKey is absent, and callers treat
			// null as unmapped.
			if (adKey == null || adType == null)
			{
				return null;
			}
			if (paramsJson["ad"][adKey] == null)
			{
				return null;
			}
			JSONNode keyJson = paramsJson["ad"][adKey];
			string adName = adType.ToLower();
			// Each table key is tested case-insensitively as a substring of adType, and the first
			// match in the table's key order wins. "AdMob_Rewarded" contains "admob" and yields
			// "am".
			foreach (string key in keyJson.Keys)
			{
				string kStr = key.ToLower();
				if (adName.Contains(kStr))
				{
					return keyJson[key].Value;
				}
			}
			return null;
		}
		/// <summary>
		/// 商店视图.
		/// </summary>
		public static void TrackeventShopView(string type)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "shop_view";
			json["v1"] = TrackeventGetEventFrom();
			json["v2"] = type == null ? string.Empty : type;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 商店点击.
		/// </summary>
		public static void TrackeventShopClick(string btnName)
		{
			// A null button name sends no event.
			if (btnName == null)
			{
				return;
			}

			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "shop_click";
			json["v1"] = TrackeventGetEventFrom();
			json["v2"] = btnName == null ? string.Empty : btnName;

			TrackEvent(json);
		}
		/// <summary>
		/// 向导视图.
		/// </summary>
		public static void TrackeventTutorialView(string type, string btnName)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "tour";
			json["v1"] = type == null ? string.Empty : type;
			json["v2"] = btnName == null ? string.Empty : btnName;

			TrackEvent(json);
			// Also reported to EventTrackHelper as a new-user-guide step named by type.
			EventTrackHelper.LogNEW_USER_GUIDE(type);
		}
		/// <summary>
		/// 查看更多点击.
		/// </summary>
		public static void TrackeventMoreClick()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "more_click";
			json["v1"] = TrackeventGetEventFrom();
			
			TrackEvent(json);
		}
		/// <summary>
		/// 出现更多视图.
		/// </summary>
		public static void TrackeventMoreShow()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "more_show";
			json["v1"] = TrackeventGetEventFrom();
			
			TrackEvent(json);
		}
		/// <summary>
		/// 评分视图.
		/// </summary>
		public static void TrackeventRateView()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "rate_view";
			json["v1"] = TrackeventGetEventFrom();
			
			TrackEvent(json);
		}
		/// <summary>
		/// 评分点击.
		/// 统计:评分率
		/// </summary>
		public static void TrackeventRateClick(string btnName)
		{
			if (btnName == null)
			{
				return;
			}

			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "rate_click";
			json["v1"] = TrackeventGetEventFrom();
			json["v2"] = btnName == null ? string.Empty : btnName;

			TrackEvent(json);
		}
		/// <summary>
		/// 评分.
		/// </summary>
		public static void TrackeventRateStar(int starCount, int rateBCount, string btnName)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "rate_star";
			json["v1"] = TrackeventGetEventFrom();
			json["v2"].AsInt = starCount;
			json["v3"].AsInt = rateBCount;
			json["v4"] = btnName == null ? string.Empty : btnName;
			
			TrackEvent(json);
		}
		/// <summary>
		/// X星提示.
		/// 统计:用户转化率
		/// </summary>
		public static void TrackeventRateStar2(string dialogName, string btnName)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "rate_star2";
			json["v1"] = TrackeventGetEventFrom();
			json["v2"] = dialogName == null ? string.Empty : dialogName;
			json["v3"] = btnName == null ? string.Empty : btnName;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 问卷开始.
		/// </summary>
		public static void TrackeventQuestionnaireBegin()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "qu_begin";
			json["v1"] = TrackeventGetEventFrom();
			
			TrackEvent(json);
		}
		/// <summary>
		/// 问卷完成.
		/// </summary>
		public static void TrackeventQuestionnaireEnd(string closeBtn, int AnswerCount, int isAllCompleted)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "qu_complete";
			json["v1"] = TrackeventGetEventFrom();
			json["v2"].AsInt = isAllCompleted;
			json["v3"] = closeBtn;
			json["v4"].AsInt = AnswerCount;

			TrackEvent(json);
		}
		/// <summary>
		/// 问卷结果.
		/// </summary>
		public static void TrackeventQuestionnaireItem(int questionIndex, int answerIndex)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "qu_item";
			json["v1"] = TrackeventGetEventFrom();
			json["v2"].AsInt = questionIndex;
			json["v3"].AsInt = answerIndex;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 任务视图.
		/// 统计：任务完成率.
		/// </summary>
		public static void TrackeventTaskView()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "task_show";
			json["v1"] = TrackeventGetEventFrom();
			
			TrackEvent(json);
		}
		/// <summary>
		/// 任务点击.
		/// </summary>
		public static void TrackeventTaskClick(string btnName)
		{
			if (btnName == null)
			{
				return;
			}

			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "task_click";
			json["v1"] = TrackeventGetEventFrom();
			json["v2"] = btnName == null ? string.Empty : btnName;

			TrackEvent(json);
		}
		/// <summary>
		/// 任务结束统计.
		/// </summary>
		public static void TrackeventTaskEnd(string taskId, int taskProcess, int taskTotal)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "task_end";
			json["v1"] = taskId;
			json["v2"].AsInt = taskProcess;
			json["v3"].AsInt = taskTotal;
			
			TrackEvent(json);
		}
		/// <summary>
		/// FB连接开始.
		/// </summary>
		public static void TrackeventFbConnBegin(string tag = "")
		{
			JSONNode json = JSONNode.Parse("{}");
			string event_name = "fb_conn_begin";
			json["event_name"] = event_name;
			json["v1"] = TrackeventGetEventFrom();
			json["v2"] = tag == null ? string.Empty : tag;

			// Counted per tag under "fb_conn_begin.<tag>", total only. v3 includes this attempt.
			string e = string.Format("{0}.{1}", event_name, tag);
			AddEventCount(e, false);
			json["v3"].AsInt = GetEventCount(e);
			
			TrackEvent(json);
		}
		/// <summary>
		/// FB连接结束.
		/// </summary>
		public static void TrackeventFbConnEnd(int fbConn, string fbId = "", int fbFriendsNum = 0)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "fb_conn_end";
			// A failed connection blanks v2 and v3. Any other value fills in the Facebook id and
			// friend count.
			if (fbConn == 0)
			{
				json["v1"].AsInt = fbConn;
				json["v2"] = string.Empty;
				json["v3"] = string.Empty;
			}
			else
			{
				json["v1"].AsInt = fbConn;
				json["v2"] = fbId == null ? string.Empty : fbId;
				json["v3"].AsInt = fbFriendsNum;
			}

			// For fbConn 1, EventDoFBConnectEnd stores the id as fid and saves it. GetBaseParams
			// then includes it in every later upload.
			EventDoFBConnectEnd(json);
			TrackEvent(json);
		}
		/// <summary>
		/// fb连接失败.
		/// </summary>
		public static void TrackeventFbConnEndFail()
		{
			TrackeventFbConnEnd(0);
		}
		/// <summary>
		/// fb链接成功.
		/// </summary>
		public static void TrackeventFbConnEndSucc(string fbId, int fbFriendsNum)
		{
			TrackeventFbConnEnd(1, fbId, fbFriendsNum);
		}
		/// <summary>
		/// FB Like.
		/// </summary>
		public static void TrackeventFbLike()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "fb_like";
			json["v1"] = TrackeventGetEventFrom();
			
			TrackEvent(json);
		}
		/// <summary>
		/// FB分享.
		/// </summary>
		public static void TrackeventFbShare(string mode)
		{
			JSONNode json = JSONNode.Parse("{}");
			string event_name = "fb_share";
			json["event_name"] = event_name;
			json["v1"] = TrackeventGetEventFrom();
			json["v2"] = mode == null ? string.Empty : mode;
			///分享事件次数统计
			string e = string.Format("{0}.{1}", event_name, mode);
			AddEventCount(e, false);
			json["v3"].AsInt = GetEventCount(e);
			
			TrackEvent(json);
		}
		/// <summary>
		/// FB索要.
		/// </summary>
		public static void TrackeventFbAsk()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "fb_ask";
			json["v1"] = TrackeventGetEventFrom();
			
			TrackEvent(json);
		}
		/// <summary>
		/// FB回赠.
		/// </summary>
		public static void TrackeventFbSend()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "fb_send";
			json["v1"] = TrackeventGetEventFrom();
			
			TrackEvent(json);
		}
		/// <summary>
		/// FB邀请.
		/// </summary>
		public static void TrackeventFbInvite(string tag = "")
		{
			JSONNode json = JSONNode.Parse("{}");
			string event_name = "fb_invite";
			json["event_name"] = event_name;
			json["v1"] = TrackeventGetEventFrom();
			json["v2"] = tag == null ? string.Empty : tag;
			///FB邀请事件次数统计
			string e = string.Format("{0}.{1}", event_name, tag);
			AddEventCount(e, false);
			json["v3"].AsInt = GetEventCount(e);

			///FB邀请事件次数统计
			AddEventCount(event_name, false);
			json["v4"].AsInt = GetEventCount(event_name);

			TrackEvent(json);
		}
		/// <summary>
		/// FB邀请done统计.
		/// </summary>
		public static void TrackeventFbInviteDone(int friendCount, int friendRealCount)
		{
			JSONNode json = JSONNode.Parse("{}");
			string event_name = "fb_invite_done";
			json["event_name"] = event_name;
			json["v1"].AsInt = friendCount;
			json["v2"].AsInt = friendRealCount;

			TrackEvent(json);
		}
		/// <summary>
		/// FB断开.
		/// </summary>
		public static void TrackeventFbDisconnect()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "fb_disconnect";
			json["v1"] = TrackeventGetEventFrom();
			
			TrackEvent(json);
		}
		/// <summary>
		/// user_created统计.
		/// </summary>
		public static void TrackeventPuzzleCreate(string puzzleId, int result, string puzzleInfo)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "puzzle_create";
			json["v1"] = TrackeventGetEventFrom();
			json["v2"] = puzzleId == null ? string.Empty : puzzleId;
			json["v3"].AsInt = result;
			json["v4"] = puzzleInfo == null ? string.Empty : puzzleInfo;

			TrackEvent(json);
		}
		/// <summary>
		/// user_download统计.
		/// </summary>
		public static void TrackeventPuzzleFetch(string puzzleId, int result, string puzzleInfo)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "puzzle_fetch";
			json["v1"] = TrackeventGetEventFrom();
			json["v2"] = puzzleId == null ? string.Empty : puzzleId;
			json["v3"].AsInt = result;
			json["v4"] = puzzleInfo == null ? string.Empty : puzzleInfo;

			TrackEvent(json);
		}
		/// <summary>
		/// user_end统计.
		/// </summary>
		public static void TrackeventPuzzleEnd(string puzzleId, int result)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "puzzle_end";
			json["v1"] = TrackeventGetEventFrom();
			json["v2"] = puzzleId == null ? string.Empty : puzzleId;
			json["v3"].AsInt = result;
			
			TrackEvent(json);
		}
		/// <summary>
		/// redeem统计.
		/// </summary>
		public static void TrackeventRedeem(string redeemId, int result)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "redeem";
			json["v1"] = TrackeventGetEventFrom();
			json["v2"] = redeemId == null ? string.Empty : redeemId;
			json["v3"].AsInt = result;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 反馈问题_view统计.
		/// </summary>
		public static void TrackeventSupportView()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "support_view";
			json["v1"] = TrackeventGetEventFrom();
			
			TrackEvent(json);
		}
		/// <summary>
		/// 反馈问题_close统计.
		/// </summary>
		public static void TrackeventSupportClose()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "support_close";
			json["v1"] = TrackeventGetEventFrom();
			
			TrackEvent(json);
		}
		/// <summary>
		/// mark_test统计.
		/// </summary>
		public static void TrackeventMarkTestDevice()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "mark_test";
			/* 拥有道具 */
			json["v1"] = GetItems();
			/* 拥有金币 */
			json["v2"].AsInt = GetCoins();
			/* 无用 */
			json["v3"].AsInt = 0;
			/* 启动次数 */
			json["v4"].AsInt = GetTodayOpenTimes();
			
			TrackEvent(json);
		}
		/// <summary>
		/// 重新发送应用统计.
		/// </summary>
		public static void TrackeventOverflow(int overflowCount)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "overflow";
			json["v1"].AsInt = overflowCount;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 从adj返回来的信息：
		/// 需要对来源进行判断，是否有相同来源，保存该渠道信息.
		/// </summary>
		public static void TrackeventAdjust(string eventFrom, string adid = "", string networkAndCreative = "",
		    	string adgroup = "", string campaign = "", string clickLabel = "",
		    	string trackerName = "", string trackerToken = "")
		{
			// The attribution source is reported once per change: a call with the same eventFrom
			// as the stored adjust_type sends nothing. The new source is stored before the event
			// is built, and GetBaseParams reports it as "sc".
			if (paramsJson["adjust_type"] != null
			    	&& paramsJson["adjust_type"].Value == eventFrom)
			{
			    	return;
			}
			eventFrom = eventFrom == null ? string.Empty : eventFrom;
			paramsJson["adjust_type"] = eventFrom;
			
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "adjust";
			json["v1"] = eventFrom;
			json["v2"] = adid == null ? string.Empty : adid;
			json["v3"] = networkAndCreative == null ? string.Empty : networkAndCreative;
			json["v4"] = adgroup == null ? string.Empty : adgroup;
			json["v5"] = campaign == null ? string.Empty : campaign;
			json["v6"] = clickLabel == null ? string.Empty : clickLabel;
			json["v7"] = trackerName == null ? string.Empty : trackerName;
			json["v8"] = trackerToken == null ? string.Empty : trackerToken;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 上传数据开始.
		/// 统计:数据上传次数.
		/// </summary>
		public static void TrackeventSyncUpBegin(string syncTag, string syncData)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "sync_up_begin";
			json["v1"] = syncTag == null ? string.Empty : syncTag;
			json["v2"] = syncData == null ? string.Empty : syncData;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 上传数据完成.
		/// </summary>
		public static void TrackeventSyncUpEnd(string syncTag, string syncData, int success)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "sync_up_end";
			json["v1"] = syncTag == null ? string.Empty : syncTag;
			json["v2"] = syncData == null ? string.Empty : syncData;
			json["v3"].AsInt = success;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 下载数据开始.
		/// </summary>
		public static void TrackeventSyncDownBegin(string syncTag)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "sync_down_begin";
			json["v1"] = syncTag == null ? string.Empty : syncTag;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 下载数据完成.
		/// 统计:用户存档覆盖率.
		/// </summary>
		public static void TrackeventSyncDownEnd(string syncTag, string syncData, int success, string localData, int overrideData)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "sync_down_end";
			json["v1"] = syncTag == null ? string.Empty : syncTag;
			json["v2"] = syncData == null ? string.Empty : syncData;
			json["v3"].AsInt = success;
			json["v4"] = localData == null ? string.Empty : localData;
			json["v5"].AsInt = overrideData;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 首日统计.
		/// </summary>
		public static void TrackeventEngagedLocalDay0()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "engaged_ld0";
			// EventDoLevelBegin sends this the first time level 41 begins. v1 is the play time
			// across all sessions from GetCurrentPlaySeconds.
			json["v1"].AsInt = GetCurrentPlaySeconds();
			
			TrackEvent(json);
		}
		/// <summary>
		/// 首日24小时统计.
		/// </summary>
		public static void TrackeventEngagedTillHour24()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "engaged_th24";
			json["v1"].AsInt = GetCurrentPlaySeconds();
			
			TrackEvent(json);
		}
		/// <summary>
		/// 字典点击事件.
		/// </summary>
		public static void TrackeventDictionaryClick()
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "dict_click";
			json["v1"] = TrackeventGetEventFrom();
			
			TrackEvent(json);
		}
		/// <summary>
		/// 字典查询事件.
		/// </summary>
		public static void TrackeventDictionaryQuery(string word)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "dict_query";
			json["v1"] = word == null ? string.Empty : word;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 收集事件.
		/// </summary>
		public static void TrackeventCollectItem(string itemName, int collectionOrder)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "collect_item";
			/* collection name */
			json["v1"] = itemName == null ? string.Empty : itemName;
			/* collection nth pick */
			json["v2"].AsInt = collectionOrder;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 弹窗出现.
		/// </summary>
		public static void TrackeventPopupView(string viewType)
		{
			JSONNode json = JSONNode.Parse("{}");
			json["event_name"] = "popup_view";
			/* 哪个弹窗出现 */
			json["v1"] = viewType == null ? string.Empty : viewType;
			/* 弹窗出现在哪个视图中 */
			json["v2"] = TrackeventGetEventFrom();

			/* 弹窗出现次数 */
			AddPopupView(viewType);
			// AddPopupView has just counted this view, so the first popup of a type reports 1. An
			// empty viewType is not counted and also reads back as 1.
			json["v3"].AsInt = GetPopupViewCount(viewType);

			TrackEvent(json);
		}
		/// <summary>
		/// 点击reward按钮.
		/// </summary>
		public static void TrackeventRewardBtnClick(string viewName)
		{
			JSONNode json = JSONNode.Parse("{}");

			json["event_name"] = "rv_btn_click";
			/* 哪个弹窗 */
			json["v1"] = viewName == null ? string.Empty : viewName;
			/* 拥有道具 */
			json["v2"] = GetItems();
			
			// Uses the ad counters keyed by event name, so the totals and UTC-day counts sit
			// beside the ad_view counters.
			AddAdCount(json["event_name"].Value);
			///总计/当日
			json["v3"].AsInt = GetAdCount(json["event_name"].Value);
			json["v4"].AsInt = GetAdTodayCount(json["event_name"].Value);

			TrackEvent(json);
		}
		/// <summary>
		/// 显示reward按钮.
		/// </summary>
		public static void TrackeventRewardBtnShow(string viewName)
		{
			JSONNode json = JSONNode.Parse("{}");

			json["event_name"] = "rv_btn_show";
			/* 哪个弹窗 */
			json["v1"] = viewName == null ? string.Empty : viewName;
			/* 拥有道具 */
			json["v2"] = GetItems();

			AddAdCount(json["event_name"].Value);
			///总计/当日
			json["v3"].AsInt = GetAdCount(json["event_name"].Value);
			json["v4"].AsInt = GetAdTodayCount(json["event_name"].Value);

			TrackEvent(json);
		}
		/// <summary>
		/// 玩家通过推送打开游戏.
		/// </summary>
		public static void TrackeventOpenViaNotify(JSONNode notifySource)
		{
			// Nothing is sent when notifySource is null.
			if (notifySource != null)
			{
				JSONNode json = JSONNode.Parse("{}");

				json["event_name"] = "open_via_notify";
				/* 推送ID */
				json["v1"].AsInt = notifySource["notify_id"].AsInt;
				/* 推送位置 */
				string src = notifySource["source"].Value;
				json["v2"] = src;

				/* 通知次数 */
				AddEventCount(json["event_name"].Value, false);
				// Count across all notification opens, total only.
				json["v3"].AsInt = GetEventCount(json["event_name"].Value);

				/* 通知位置累计整体count */
				string e = string.Format("{0}.{1}", json["event_name"].Value, src);
				// A second counter per source under "open_via_notify.<source>", total only.
				AddEventCount(e, false);
				json["v4"].AsInt = GetEventCount(e);

				TrackEvent(json);
			}
		}
		/// <summary>
		/// 商店建造完成.
		/// </summary>
		public static void TrackeventBuildShopDone(string shopName, int coinCost)
		{
			JSONNode json = JSONNode.Parse("{}");

			json["event_name"] = "build_shop_done";
			/* 店名 */
			json["v1"] = shopName == null ? string.Empty : shopName;
			/* 花费 */
			json["v2"].AsInt = coinCost;

			TrackEvent(json);
		}
		/// <summary>
		/// 玩家打开商店.
		/// </summary>
		public static void TrackeventBuildShopOpen(string shopName)
		{
			JSONNode json = JSONNode.Parse("{}");

			json["event_name"] = "build_shop_open";
			/* 店名 */
			json["v1"] = shopName == null ? string.Empty : shopName;

			/* 店名总计/当日 */
			string e = string.Format("{0}.{1}", json["event_name"].Value, shopName);
			// Counted per shop name with a daily count, so v2 is the total and v3 today's count by
			// UTC date, both including this open.
			AddEventCount(e);
			json["v2"].AsInt = GetEventCount(e);
			json["v3"].AsInt = GetEventTodayCount(e);

			TrackEvent(json);
		}
		/// <summary>
		/// 玩家按键领取商店收益.
		/// </summary>
		public static void TrackeventBuildShopClaim(string shopName)
		{
			JSONNode json = JSONNode.Parse("{}");

			json["event_name"] = "build_shop_claim";
			/* 店名 */
			json["v1"] = shopName == null ? string.Empty : shopName;

			/* 店名总计/当日 */
			string e = string.Format("{0}.{1}", json["event_name"].Value, shopName);
			AddEventCount(e);
			json["v2"].AsInt = GetEventCount(e);
			json["v3"].AsInt = GetEventTodayCount(e);

			TrackEvent(json);
		}
		/// <summary>
		/// 商店收益.
		/// </summary>
		public static void TrackeventBuildShopProfit(string shopName)
		{
			JSONNode json = JSONNode.Parse("{}");

			json["event_name"] = "build_shop_profit";
			/* 店名 */
			json["v1"] = shopName == null ? string.Empty : shopName;

			TrackEvent(json);
		}
		/// <summary>
		/// 万圣节开始.
		/// </summary>
		public static void TrackeventHalloweenStart()
		{
			const string EVENT_KEY = "hw_start";
			JSONNode json = JSONNode.Parse("{}");

			// Sent once per saved state: after the first start the total count is above 0 and
			// later calls return. TrackeventHalloweenDone measures from the begin time stored
			// here.
			if (GetEventCount(EVENT_KEY) > 0)
			{
				return;
			}
			AddEventCount(EVENT_KEY, false);

			json["event_name"] = EVENT_KEY;
			AddEventBeginTime(json["event_name"].Value);

			TrackEvent(json);
		}
		/// <summary>
		/// 万圣节结束.
		/// </summary>
		public static void TrackeventHalloweenDone()
		{
			JSONNode json = JSONNode.Parse("{}");

			json["event_name"] = "hw_done";
			int b_time = GetEventBeginTime("hw_start");
			// Seconds since the stored hw_start begin time.
			json["v1"].AsInt = AY_Utils.GetUtcDtSec() - b_time;

			TrackEvent(json);
		}
		/// <summary>
		/// 万圣节失败.
		/// 统计：万圣节有多少用户接收并休息多少天.
		/// </summary>
		public static void TrackeventHalloweenOver(int missDays)
		{
			const string EVENT_KEY = "hw_over";
			JSONNode json = JSONNode.Parse("{}");

			// Same once-only guard as TrackeventHalloweenStart.
			if (GetEventCount(EVENT_KEY) > 0)
			{
				return;
			}
			AddEventCount(EVENT_KEY, false);

			json["event_name"] = EVENT_KEY;
			json["v1"].AsInt = missDays;
			
			TrackEvent(json);
		}
		/// <summary>
		/// 万圣节每日启动.
		/// </summary>
		public static void TrackeventHalloweenBegin(int currentHWDay)
		{
			const string EVENT_KEY = "hw_begin";
			JSONNode json = JSONNode.Parse("{}");

			json["event_name"] = EVENT_KEY;
			json["v1"].AsInt = currentHWDay;
			// Counts every daily start, total only, so v2 is the running number of days started.
			AddEventCount(EVENT_KEY, false);
			json["v2"].AsInt = GetEventCount(EVENT_KEY);

			TrackEvent(json);
		}
		/// <summary>
		/// 万圣节每日结束.
		/// </summary>
		public static void TrackeventHalloweenEnd(int currentHWDay)
		{
			const string EVENT_KEY = "hw_end";
			JSONNode json = JSONNode.Parse("{}");

			json["event_name"] = EVENT_KEY;
			json["v1"].AsInt = currentHWDay;

			TrackEvent(json);
		}
		/// <summary>
		/// initialize tracking.
		/// </summary>
		/// <param name="infoParams">| int | String | double | param json eg."{startId: 5, clickId: 100}"</param>
		public static void Init(JSONNode infoParams)
		{
			if (initialized)
			{
				return;
			}

			// The uploader and description table are set up before any event can be sent.
			// BindSysEvent runs last because it sends install and open events that need paramsJson
			// filled.
			AY_GTA_Uploader.Init();

			InitTrackeventDescTable();

			InitTrackEventExtension();

			JSONNode jv = ReadParamsInfo();
			// With no saved state, or an empty one, the defaults are level 1, zero coins and an
			// empty inventory.
			if (jv == null || jv.Count == 0)
			{
				JSONNode jn = JSONNode.Parse("{ max_level : 1, cur_level : 1, coins : 0, items : {} }");
				SetInfo(jn, false);
			}
			else
			{
				SetInfo(jv, false);
			}
			// Caller values are merged after the saved ones, so they override matching keys, while
			// items merge one entry at a time.
			SetInfo(infoParams, false);

			InitSysParams();
			// The ad name tables are rewritten on every Init, replacing any saved copy.
			InitAdParams();

			BindSysEvent();
			
			initialized = true;
		}
		/// <summary>
		/// track event input.
		/// </summary>
		/// <param name="eventJson">event params</param>
		public static void TrackEvent(JSONNode eventJson)
		{
			// Event sequence number: incremented on every upload and sent as "en". It lives in
			// paramsJson and is saved with the next write.
			paramsJson["en"].AsInt = paramsJson["en"] == null ? 1 : paramsJson["en"].AsInt + 1;
			// Every event carries the app version, current time, current and max level, open
			// count, cumulative play time and purchase count.
			JSONNode rtParams = JSONNode.Parse("{}");
			
			rtParams["v"] = paramsJson["app_ver"].Value;
			/* 时间戳Second */
			rtParams["t"].AsInt = GetUtcDtSec();
			/* 关卡ID */
			rtParams["c"].AsInt = TrackeventGetCurLevel();
			/* 最高关卡ID */
			rtParams["m"].AsInt = TrackeventGetMaxLevel();
			/* 启动次数 */
			rtParams["o"].AsInt = GetOpenCount();
			/* 本次游戏时长 */
			rtParams["p"].AsInt = GetCurrentPlaySeconds();
			/* 本次安装充值的次数 */
			rtParams["isc"].AsInt = GetIapNum();
			/* The num of event */
			rtParams["en"].AsInt = paramsJson["en"].AsInt;

			/* 统计项 */
			foreach (string key in eventJson.Keys)
			{
				// Event fields are copied as strings, with event_name renamed to "e".
				if (key == "event_name")
				{
					//vendor paramters
					rtParams["e"] = eventJson[key].Value;
				}
				else
				{
					rtParams[key] = eventJson[key].Value;
				}
			}
			
			// The signature covers the fields added so far in insertion order, so adding, removing
			// or reordering a field changes the hash.
			rtParams["s"] = GetEventSign(rtParams);
			// The base identity fields are rebuilt for each upload, so a newly stored fid or
			// adjust source shows up at once.
			AY_GTA_Uploader.UploadEvent(GetBaseParams(), rtParams);
			
			// The Facebook extension sees the original event node, not the flattened copy.
			TrackEventExtension(eventJson);
		}
		public static int GetCurrPlaySeconds()
		{
			// currPlaySeconds is assigned before AddTodayPlaySecond runs. That way the -1 check in
			// GetTodayPlaySeconds does not call back into this method. Each call adds only the
			// session seconds not yet added to the daily total, so repeated calls do not inflate
			// the daily figure.
			currPlaySeconds = 0;
			// Session start at 1000: a call at 1060 adds 60 to today's total, and a call at 1100
			// adds 40 more. With no stored start, the session counts as 0 seconds.
			if (paramsJson["curr_time_session_start"] != null)
			{
				currPlaySeconds = GetUtcDtSec() - paramsJson["curr_time_session_start"].AsInt;
			}
			AddTodayPlaySecond(currPlaySeconds - addedPlaySeconds);
			addedPlaySeconds = currPlaySeconds;
			return currPlaySeconds;
		}
		public static int GetTodayPlaySeconds()
		{
			// Until GetCurrPlaySeconds is called directly, this adds the session time first and
			// then puts back -1, so later calls keep adding it.
			if (currPlaySeconds == -1)
			{
				GetCurrPlaySeconds();
				currPlaySeconds = -1;
			}

			// Returns 0 until a total has been stored.
			if (paramsJson["curr_time_session_total"] != null)
			{
				return paramsJson["curr_time_session_total"].AsInt;
			}
			return 0;
		}
		public static string GetTimezone()
		{
			//参见国际标准化组织（ISO）8601规定：
			string utc = DateTime.Now.ToString("zzz").Replace( ":", string.Empty );
			// "+08:00" becomes "+0800".
			return utc;
		}
		public static float GetTimezoneFloat()
		{
			string utc = DateTime.Now.ToString("zzz");
			// "+05:30" gives 5.5 and "-03:30" gives -3.5: the minutes move the value away from
			// zero in the hour's direction.
			string[] lst = utc.Split(new char[]{':'});
			float utcFloat = 0;
			// Without a colon-separated offset, the result stays 0.
			if (lst.Length >= 2)
			{
				int hr = 0;
				int.TryParse(lst[0], out hr);
				int min = 0;
				int.TryParse(lst[1], out min);
				utcFloat = hr >=0?(float)(hr + min/60.0f):(hr - min/60.0f);
			}

			return utcFloat;
		}
		public static void ReserveUseItems()
		{
			// The next RmvUseItems, run at level begin, keeps the used and got tallies instead of
			// clearing them. That call clears the flag either way.
			reserveUseItems = true;
		}
		/// <summary>
		/// 用过的道具.
		/// key:value,nextkey:value2,....
		/// </summary>
		/// <returns>The items used.</returns>
		public static string GetItemsUsed()
		{
			if (useItems == null)
			{
				return string.Empty;
			}
			string strUseItems = string.Empty;
			// Formats as "id.count" joined by commas: hint 2 and book 1 give "hint.2,book.1".
			// Empty before any use.
			foreach (string key in useItems.Keys)
			{
				if (strUseItems != string.Empty)
				{
					strUseItems += ",";
				}
				strUseItems += key + "." + useItems[key].Value;
			}
			return strUseItems;
		}
		/// <summary>
		/// 用过coin.
		/// </summary>
		/// <returns>The items used coin.</returns>
		public static int GetItemsUsedCoin()
		{
			// Reads the tally under the item id "coin", so only uses reported with that id count;
			// otherwise 0.
			if (useItems != null && useItems["coin"] != null)
			{
				return useItems["coin"].AsInt;
			}
			return 0;
		}
		/// <summary>
		/// 得到的coin.
		/// </summary>
		/// <returns>The items got coin.</returns>
		public static int GetItemsGotCoin()
		{
			// Reads the got tally under the item id "coin"; otherwise 0.
			if (gotItems != null && gotItems["coin"] != null)
			{
				return gotItems["coin"].AsInt;
			}
			return 0;
		}
		public static string GetItems()
		{
			if (paramsJson["items"] == null)
			{
				return string.Empty;
			}
			string strItems = string.Empty;
			// Same "id.count" format as GetItemsUsed, applied to the stored inventory.
			foreach (string key in paramsJson["items"].Keys)
			{
				if (strItems != string.Empty)
				{
					strItems += ",";
				}
				strItems += key + "." + paramsJson["items"][key].Value;
			}
			return strItems;
		}
		public static int GetCoins()
		{
			// Returns 0 before Init or before a coin total has been stored.
			if (paramsJson == null || paramsJson["coins"] == null)
			{
				return 0;
			}
			return paramsJson["coins"].AsInt;
		}
		public static int GetLastOpenTime()
		{
			if (paramsJson == null || paramsJson["last_open_time"] == null)
			{
				return 0;
			}
			// A UTC seconds timestamp, not a duration.
			return paramsJson["last_open_time"].AsInt;
		}
		public static string GetBase64Params()
		{
			if (paramsJson == null)
			{
				paramsJson = JSONNode.Parse("{}");
			}

			// Starts from the base identity fields and adds the version, levels (1 when absent),
			// open count, cumulative play time and the source chain. The JSON text is UTF-8
			// encoded, then Base64 encoded.
			JSONNode rtParams = GetBaseParams();

			if (paramsJson["app_ver"] != null) {
				rtParams["v"] = paramsJson["app_ver"];
			}
			else {
				rtParams["v"] = string.Empty;
			}
			if (paramsJson["cur_level"] != null) {
				rtParams["c"].AsInt = paramsJson["cur_level"].AsInt;
			}
			else {
				rtParams["c"].AsInt = 1;
			}
			if (paramsJson["max_level"] != null) {
				rtParams["m"].AsInt = paramsJson["max_level"].AsInt;
			}
			else {
				rtParams["m"].AsInt = 1;
			}
			rtParams["o"].AsInt = GetOpenCount();
			// GetCurrentPlaySeconds stores a start time when none exists.
			rtParams["p"].AsInt = GetCurrentPlaySeconds();
			rtParams["in"] = TrackeventGetEventFrom();

			byte[] bytes= Encoding.UTF8.GetBytes(rtParams.ToString());
			string encodedText = Convert.ToBase64String(bytes);

			return encodedText;
		}
		public static string GetBase64ParamsForSupport()
		{
			if (paramsJson == null)
			{
				paramsJson = JSONNode.Parse("{}");
			}

			JSONNode rtParams = GetBaseParams();

			if (paramsJson["app_ver"] != null) {
				rtParams["v"] = paramsJson["app_ver"];
			}
			else {
				rtParams["v"] = string.Empty;
			}
			if (paramsJson["cur_level"] != null) {
				rtParams["c"].AsInt = paramsJson["cur_level"].AsInt;
			}
			else {
				rtParams["c"].AsInt = 1;
			}
			if (paramsJson["max_level"] != null) {
				rtParams["m"].AsInt = paramsJson["max_level"].AsInt;
			}
			else {
				rtParams["m"].AsInt = 1;
			}
			rtParams["o"].AsInt = GetOpenCount();
			rtParams["p"].AsInt = GetCurrentPlaySeconds();
			rtParams["in"] = TrackeventGetEventFrom();
			// Adds OS, device model and type, purchase count and total, inventory and coins on top
			// of the fields GetBase64Params sends.
			rtParams["dv"] = SystemInfo.operatingSystem;
			rtParams["dm"] = SystemInfo.deviceModel;
			rtParams["dc"].AsInt = AY_Utils.GetDeviceType();
			rtParams["isc"].AsInt = GetIapNum();
			rtParams["ist"].AsDouble = GetIapTotal();
			rtParams["im"] = GetItems();
			rtParams["cn"].AsInt = GetCoins();

			byte[] bytes= Encoding.UTF8.GetBytes(rtParams.ToString());
			string encodedText = Convert.ToBase64String(bytes);

			return encodedText;
		}
		/// <summary>
		/// Common:
		/// curr_play_seconds
		/// curr_time_session_start
		/// cur_level
		/// max_level
		/// open_count
		/// today_play_seconds
		/// curr_time_session_total
		/// coins
		/// items,
		/// last_open_date
		/// last_open_time
		/// open_count_today
		/// si,
		/// st,
		/// did
		/// .
		/// </summary>
		public static void SetInfo(JSONNode infoParams, bool saveNow = false)
		{
			// Null input is ignored.
			if (infoParams != null)
			{
				if (paramsJson == null)
				{
					paramsJson = JSONNode.Parse("{}");
				}

				foreach (var item in infoParams.Keys)
				{
					// items merges one entry at a time, so stored items absent from infoParams
					// remain. Stored {hint:3} plus {items:{book:1}} keeps hint 3 and adds book 1.
					// Every other key replaces the stored value.
					if (item == "items")
					{
						foreach (var iem in infoParams[item].Keys)
						{
							if (infoParams[item][iem] != null)
							{
								paramsJson[item][iem] = infoParams[item][iem];
							}
						}
					}
					else if (infoParams[item] != null && infoParams[item].Value != null)
					{
						paramsJson[item] = infoParams[item];
					}
				}
				// Without saveNow, the change stays in memory until another call writes the file.
				if (saveNow)
				{
					WriteParamsInfo();
				}
			}
		}
	/********custom event******/

		private static string GetEventSign(JSONNode rtParams)
		{
			string sign = string.Empty;
			// The hash input is aid, did and st from the base fields, followed by every value of
			// rtParams in order with no separators. AY_Utils.Md5Sum hashes the joined text.
			JSONNode baseParams = GetBaseParams();
			if (baseParams["aid"] != null)
			{
				sign += baseParams["aid"].Value;
			}
			if (baseParams["did"] != null)
			{
				sign += baseParams["did"].Value;
			}
			if (baseParams["st"] != null)
			{
				sign += baseParams["st"].Value;
			}
			foreach (JSONNode node in rtParams.Childs)
			{
				sign += node.Value;
			}
			return AY_Utils.Md5Sum(sign);
		}
		
		private static string GetModel()
		{
			return GetStringFromParams("model");
		}
		private static string GetSysVer()
		{
			return GetStringFromParams("sys_ver");
		}
		private static string GetLastVer()
		{
			return GetStringFromParams("app_last_ver");
		}

		/// <summary>
		/// Gets the string from parameters.
		/// </summary>
		private static string GetStringFromParams(string key)
		{
			// Returns the node's serialized form, or empty when the key is absent.
			if (paramsJson[key] != null)
			{
				return paramsJson[key].ToString();
			}
			return string.Empty;
		}
		/// <summary>
		/// Removes the use items.
		/// </summary>
		private static void RmvUseItems()
		{
			// Clears the used and got tallies at level start, unless ReserveUseItems asked to keep
			// them once.
			if (!reserveUseItems)
			{
				useItems = JSONNode.Parse("{}");
				gotItems = JSONNode.Parse("{}");
			}
			reserveUseItems = false;
		}
		/// <summary>
		/// Adds the use items.
		/// </summary>
		/// <param name="itemNum">Item number.</param>
		private static void AddUseItems(string itemId, int itemNum = 1)
		{
			if (useItems == null)
			{
				useItems = JSONNode.Parse("{}");
			}
			// The first use of an id stores the amount and later ones add to it: hint 2 then hint
			// 1 gives 3.
			if (useItems[itemId] == null)
			{
				useItems[itemId].AsInt = itemNum;
			}
			else
			{
				useItems[itemId].AsInt = useItems[itemId].AsInt + itemNum;
			}
		}
		/// <summary>
		/// Adds the got items.
		/// </summary>
		/// <param name="itemNum">Item number.</param>
		private static void AddGotItems(string itemId, int itemNum = 1)
		{
			if (gotItems == null)
			{
				gotItems = JSONNode.Parse("{}");
			}
			// Same accumulation as AddUseItems, for gained items.
			if (gotItems[itemId] == null)
			{
				gotItems[itemId].AsInt = itemNum;
			}
			else
			{
				gotItems[itemId].AsInt = gotItems[itemId].AsInt + itemNum;
			}
		}
		/**
		* 根据关卡编号得到相关统计信息;
		* 如果没有则创建;
		*/
		private static JSONNode GetEventLevelInfo(int levelId)
		{
			string keyname = GetLevelKey(levelId);
			// Creates an empty "levelid_N" object on first access and returns the stored node
			// itself, so writes through it change paramsJson.
			if (paramsJson[keyname] == null)
			{
				paramsJson[keyname] = JSONNode.Parse("{}");
			}
			return paramsJson[keyname];
		}
		private static string GetLevelKey(int levelId)
		{
			return string.Format("levelid_{0}", levelId);
		}
		private static void SetIapNum(int num)
		{
			paramsJson["iap_num"].AsInt = num;
		}
		private static int GetIapNum()
		{
			// Stores 0 on first read so the key exists.
			if (paramsJson["iap_num"] == null)
			{
				SetIapNum(0);
			}
			return paramsJson["iap_num"].AsInt;
		}
		private static void IncIapNum()
		{
			int num = GetIapNum();
			SetIapNum(num+1);
		}
		private static float GetIapTotal()
		{
			// Stores 0 on first read so the key exists.
			if (paramsJson["iap_total"] == null)
			{
				paramsJson["iap_total"].AsFloat = 0;
			}
			return paramsJson["iap_total"].AsFloat;
		}
		private static void IncIapTotal(float iapPrice)
		{
			// Running float sum of the prices of counted purchases.
			paramsJson["iap_total"].AsFloat = GetIapTotal() + iapPrice;
		}

		private static void AddPopupView(string viewType)
		{
			// Empty or null view types are not counted.
			if (string.IsNullOrEmpty(viewType))
			{
				return;
			}

			if (paramsJson["popup_view"] == null)
			{
				paramsJson["popup_view"] = JSONNode.Parse("{}");
			}

			// Starts at 0 and then increments, so the first view stores 1.
			if (paramsJson["popup_view"][viewType] == null)
			{
				paramsJson["popup_view"][viewType].AsInt = 0;
			}

			paramsJson["popup_view"][viewType].AsInt++;
		}

		private static int GetPopupViewCount(string viewType)
		{
			if (string.IsNullOrEmpty(viewType))
			{
				// Returns 1, not 0, for an empty type or an uncounted one.
				return 1;
			}

			if (paramsJson["popup_view"][viewType] != null)
			{
				return paramsJson["popup_view"][viewType].AsInt;
			}

			return 1;
		}

		private static void AddAdCount(string type)
		{
			if (string.IsNullOrEmpty(type))
			{
				return;
			}

			// Per-name record under ad_info with a lifetime total and a count for the current UTC
			// date.
			if (paramsJson["ad_info"][type] == null)
			{
				paramsJson["ad_info"][type] = JSONNode.Parse("{}");
			}

			if (paramsJson["ad_info"][type]["total_count"] == null)
			{
				paramsJson["ad_info"][type]["total_count"].AsInt = 0;
			}
			paramsJson["ad_info"][type]["total_count"].AsInt ++;

			// today_count restarts at 1 when the stored short date differs from today's UTC date,
			// and increments on the same date. Three views yesterday and one today leave
			// today_count 1 and total 4. The date is rewritten only on a restart.
			if (paramsJson["ad_info"][type]["last_add_date"] != null)
			{
				if ((System.DateTime.UtcNow.Date - System.DateTime.Parse(paramsJson["ad_info"][type]["last_add_date"])).TotalDays == 0)
				{
					paramsJson["ad_info"][type]["today_count"].AsInt ++;
				}
				else
				{
					paramsJson["ad_info"][type]["last_add_date"] = System.DateTime.UtcNow.ToShortDateString();
					paramsJson["ad_info"][type]["today_count"].AsInt = 1;
				}
			}
			else
			{
				paramsJson["ad_info"][type]["last_add_date"] = System.DateTime.UtcNow.ToShortDateString();
				paramsJson["ad_info"][type]["today_count"].AsInt = 1;
			}
		}
		private static int GetAdCount(string type)
		{
			if (string.IsNullOrEmpty(type))
			{
				// Falls back to 1, unlike GetEventCount, which falls back to 0.
				return 1;
			}

			if (paramsJson["ad_info"][type]["total_count"] != null)
			{
				return paramsJson["ad_info"][type]["total_count"].AsInt;
			}

			return 1;
		}
		private static int GetAdTodayCount(string type)
		{
			if (string.IsNullOrEmpty(type))
			{
				return 1;
			}

			if (paramsJson["ad_info"][type]["today_count"] != null)
			{
				return paramsJson["ad_info"][type]["today_count"].AsInt;
			}

			return 1;
		}

		/// <summary>
		/// With countToday false, only the total changes and any stored today_count is left as it
		/// was.
		/// </summary>
		private static void AddEventCount(string eventName, bool countToday = true)
		{
			if (string.IsNullOrEmpty(eventName))
			{
				return;
			}

			if (paramsJson["event_info"][eventName] == null)
			{
				paramsJson["event_info"][eventName] = JSONNode.Parse("{}");
			}

			if (paramsJson["event_info"][eventName]["total_count"] == null)
			{
				paramsJson["event_info"][eventName]["total_count"].AsInt = 0;
			}
			paramsJson["event_info"][eventName]["total_count"].AsInt ++;

			if (countToday)
			{
				if (paramsJson["event_info"][eventName]["last_add_date"] != null)
				{
					// Same date rollover as AddAdCount: a new UTC date restarts today_count at 1.
					if ((System.DateTime.UtcNow.Date - System.DateTime.Parse(paramsJson["event_info"][eventName]["last_add_date"])).TotalDays == 0)
					{
						paramsJson["event_info"][eventName]["today_count"].AsInt ++;
					}
					else
					{
						paramsJson["event_info"][eventName]["last_add_date"] = System.DateTime.UtcNow.ToShortDateString();
						paramsJson["event_info"][eventName]["today_count"].AsInt = 1;
					}
				}
				else
				{
					paramsJson["event_info"][eventName]["last_add_date"] = System.DateTime.UtcNow.ToShortDateString();
					paramsJson["event_info"][eventName]["today_count"].AsInt = 1;
				}
			}
		}
		private static int GetEventCount(string eventName)
		{
			if (string.IsNullOrEmpty(eventName))
			{
				// Returns -1 for an empty name and 0 when the name was never counted.
				return -1;
			}

			if (paramsJson["event_info"][eventName]["total_count"] != null)
			{
				return paramsJson["event_info"][eventName]["total_count"].AsInt;
			}

			return 0;
		}
		private static int GetEventTodayCount(string eventName)
		{
			if (string.IsNullOrEmpty(eventName))
			{
				return -1;
			}

			if (paramsJson["event_info"][eventName]["today_count"] != null)
			{
				return paramsJson["event_info"][eventName]["today_count"].AsInt;
			}

			return 0;
		}
		private static void AddEventBeginTime(string eventName)
		{
			if (paramsJson["event_info"][eventName] == null)
			{
				paramsJson["event_info"][eventName] = JSONNode.Parse("{}");
			}
			// Overwrites any earlier begin time for the name.
			paramsJson["event_info"][eventName]["begin_time"].AsInt = AY_Utils.GetUtcDtSec();
		}
		private static int GetEventBeginTime(string eventName)
		{
			if (paramsJson["event_info"][eventName]["begin_time"] != null)
			{
				return paramsJson["event_info"][eventName]["begin_time"].AsInt;
			}
			// Returns 0 when no begin time was stored.
			return 0;
		}
		/****EVENT SPECIFIC START*****/
		/// <summary>
		/// process param ,just make sure levelBeginTime is initialized.
		/// level num played + 1.
		/// </summary>
		/// <param name="eventJson">eventJson||NULL</param>
		private static void EventDoLevelBegin(JSONNode eventJson = null)
		{
			string keyname = GetLevelKey(TrackeventGetCurLevel());
			JSONNode eventInfo = GetEventLevelInfo(TrackeventGetCurLevel());
			// Increments num_played for the current level; the first play stores 1.
			if (eventInfo["num_played"] == null)
			{
				paramsJson[keyname]["num_played"].AsInt = 1;
			}
			else
			{
				paramsJson[keyname]["num_played"].AsInt = paramsJson[keyname]["num_played"].AsInt + 1;
			}
			// Clears the item tallies for the new level, unless ReserveUseItems was called.
			RmvUseItems();

			// Starts the in-memory level timer that TrackeventLevelEnd reads and the pause handler
			// adjusts.
			currentLevelInfo = JSONNode.Parse("{}");
			currentLevelInfo["level_id"].AsInt = TrackeventGetCurLevel();
			currentLevelInfo["level_begin_time"].AsInt = AY_Utils.GetUtcDtSec();

			// The level-41 engagement events are sent once, guarded by engaged_sent. Day 0 fires
			// when today's local date equals install_local_date. The 24-hour one fires when no
			// more than 86400 seconds have passed since install_seconds. Both can fire for the
			// same level start.
			if (TrackeventGetCurLevel() == 41
				&& paramsJson["engaged_sent"] == null)
			{
				paramsJson["engaged_sent"].AsInt = 1;
				if ((System.DateTime.Now.Date - System.DateTime.Parse(paramsJson["install_local_date"].Value)).TotalDays == 0)
				{
					TrackeventEngagedLocalDay0();
				}
				if (AY_Utils.GetUtcDtSec() - paramsJson["install_seconds"].AsInt <= 86400)
				{
					TrackeventEngagedTillHour24();
				}
			}

			// Saves num_played and engaged_sent.
			WriteParamsInfo();
		}
		private static void EventDoLevelEndSucc(JSONNode eventJson = null)
		{
			string keyname = GetLevelKey(TrackeventGetCurLevel());
			JSONNode eventInfo = GetEventLevelInfo(TrackeventGetCurLevel());
			if (eventInfo["num_succ"] == null)
			{
				paramsJson[keyname]["num_succ"].AsInt = 1;
			}
			else
			{
				paramsJson[keyname]["num_succ"].AsInt = paramsJson[keyname]["num_succ"].AsInt + 1;
			}
		}
		private static void EventDoLevelEndFail(JSONNode eventJson = null)
		{
			string keyname = GetLevelKey(TrackeventGetCurLevel());
			JSONNode eventInfo = GetEventLevelInfo(TrackeventGetCurLevel());
			if (eventInfo["num_fail"] == null)
			{
				paramsJson[keyname]["num_fail"].AsInt = 1;
			}
			else
			{
				paramsJson[keyname]["num_fail"].AsInt = paramsJson[keyname]["num_fail"].AsInt + 1;
			}
		}
		private static void EventDoLevelEnd(JSONNode eventJson)
		{
			// v1 selects the counter: 0 adds to num_fail and 1 adds to num_succ for the current
			// level, each starting at 1 when absent.
			if (eventJson["v1"].AsInt == 0)
			{
				EventDoLevelEndFail(eventJson);
			}
			else if (eventJson["v1"].AsInt == 1)
			{
				EventDoLevelEndSucc(eventJson);
			}
			WriteParamsInfo();
		}
		/**
		* 另外，务必计算剩余道具和剩余金币
		*/
		private static void EventDoItemUse(JSONNode eventJson)
		{
			string itm = eventJson["v1"].Value;
			int num = eventJson["v2"].AsInt;
			AddUseItems(itm, num);
			// A known item is decremented by the used amount. An unknown one takes its count from
			// AY_ItemMgr instead.
			if (paramsJson["items"][itm] != null)
			{
				paramsJson["items"][itm].AsInt = paramsJson["items"][itm].AsInt - num;
			}
			else
			{
				//reset
				paramsJson["items"][itm].AsInt = AY_ItemMgr.GetItemCount(itm);
			}
			WriteParamsInfo();
		}
		/**
		* 计算剩余道具和剩余金币
		*/
		private static void EventDoItemGot(JSONNode eventJson)
		{
			string itm = eventJson["v1"].Value;
			int num = eventJson["v2"].AsInt;
			AddGotItems(itm, num);
			// A known item is incremented by the gained amount. An unknown one takes its count
			// from AY_ItemMgr instead.
			if (paramsJson["items"][itm] != null)
			{
				paramsJson["items"][itm].AsInt = paramsJson["items"][itm].AsInt + num;
			}
			else
			{
				//reset
				paramsJson["items"][itm].AsInt = AY_ItemMgr.GetItemCount(itm);
			}
			WriteParamsInfo();
		}
		/**
		* 计算剩余金币
		*/
		private static void EventDoCoinGot(JSONNode eventJson)
		{
			int num = eventJson["v2"].AsInt;
			int coin = eventJson["v1"].AsInt;
			// Sets rather than adds: the stored total becomes the balance at event time plus the
			// gain.
			paramsJson["coins"].AsInt = coin + num;

			WriteParamsInfo();
		}
		/// <summary>
		/// IAP完成事件分发.
		/// </summary>
		private static void EventDoIapEnd(JSONNode eventJson)
		{
			// Counted only for result 1 with method "purchase" (v6 1); other results and methods
			// leave the purchase count and total unchanged. The price passes through v3's text
			// form into a float, and text that fails to parse adds 0.
			if (eventJson["v1"].AsInt == 1 && eventJson["v6"].AsInt == 1)
			{
				IncIapNum();
				if (eventJson["v3"] != null)
				{
					float iapPrice = 0;
					float.TryParse(eventJson["v3"].Value, out iapPrice);
					IncIapTotal(iapPrice);
				}
			}
			// Saves even when nothing was counted.
			WriteParamsInfo();
		}
		/// <summary>
		/// open次数增加.
		/// </summary>
		private static void AddOpenCount()
		{
			// UTC-date counter: the same day increments it, while a new day or the first open
			// resets it to 1 and stores the date.
			if (paramsJson["last_open_date"] != null)
			{
				if ((System.DateTime.UtcNow.Date - System.DateTime.Parse(paramsJson["last_open_date"].Value)).TotalDays == 0)
				{
					paramsJson["open_count_today"].AsInt ++;
				}
				else
				{
					paramsJson["last_open_date"] = System.DateTime.UtcNow.ToShortDateString();
					paramsJson["open_count_today"].AsInt = 1;
				}
			}
			else
			{
				paramsJson["last_open_date"] = System.DateTime.UtcNow.ToShortDateString();
				paramsJson["open_count_today"].AsInt = 1;
			}
			// Local-date counter, kept separately so its daily reset follows the device's local
			// midnight. At UTC+8, opens at 07:00 and 09:00 local share a local date but fall on
			// different UTC dates.
			if (paramsJson["local_last_open_date"] != null)
			{
				if ((System.DateTime.Now.Date - System.DateTime.Parse(paramsJson["local_last_open_date"].Value)).TotalDays == 0)
				{
					paramsJson["local_open_count_today"].AsInt ++;
				}
				else
				{
					paramsJson["local_last_open_date"] = System.DateTime.Now.ToShortDateString();
					paramsJson["local_open_count_today"].AsInt = 1;
				}
			}
			else
			{
				paramsJson["local_last_open_date"] = System.DateTime.Now.ToShortDateString();
				paramsJson["local_open_count_today"].AsInt = 1;
			}
		}
		/// <summary>
		/// open次数事件分发.
		/// </summary>
		private static void EventDoOpen(JSONNode eventJson = null)
		{
			// A missing open_count reads as 0, so the first open stores 1. last_open_time becomes
			// now, after TrackeventOpen has already reported the old value.
			paramsJson["open_count"].AsInt = paramsJson["open_count"].AsInt + 1;
			
			paramsJson["last_open_time"].AsInt = AY_Utils.GetUtcDtSec();
			WriteParamsInfo();
		}
		private static void EventDoClose(JSONNode eventJson = null)
		{
			// Kept in memory; TrackeventClose writes it right after the upload.
			paramsJson["close_time"].AsInt = AY_Utils.GetUtcDtSec();
		}
		private static void EventDoFBConnectEnd(JSONNode eventJson = null)
		{
			// Only a value of 1 stores the id and saves.
			if (eventJson["v1"].AsInt == 1)
			{
				paramsJson["fid"] = eventJson["v2"].Value;
				WriteParamsInfo();
			}
		}
		private static void EventDoInstall(JSONNode eventJson = null)
		{
			// Install time and local install date are set once and kept through updates.
			// install_count grows with each install or update event.
			if (paramsJson["install_seconds"] == null)
			{
				paramsJson["install_seconds"].AsInt = AY_GTA.GetUtcDtSec();
			}
			if (paramsJson["install_count"] == null)
			{
				paramsJson["install_count"].AsInt = 0;
			}
			paramsJson["install_count"].AsInt = paramsJson["install_count"].AsInt + 1;
			if (paramsJson["install_local_date"] == null)
			{
				paramsJson["install_local_date"] = System.DateTime.Now.ToShortDateString();
			}
		}
		/****EVENT SPECIFIC END*****/
		
		/// <summary>
		/// 支持的广告提供商和类型.
		/// </summary>
		private static void InitAdParams()
		{
			// Lookup tables for TrackeventGetAdData: lowercase provider and type name fragments
			// map to short codes.
			paramsJson["ad"]["ad_provider"] = JSONNode.Parse("{chartboost : cb, vungle : vg, applovin : al, adcolony : ac, admob : am, sas : sas}");
			paramsJson["ad"]["ad_type"] = JSONNode.Parse("{screen : s, banner : b, message : m, reward_video : rv}");
		}
		/// <summary>
		/// 读取存储的参数.
		/// </summary>
		private static JSONNode ReadParamsInfo()
		{
			// Reads the saved text and converts it to a JSON map through AY_Utils.GetJsonMap. Init
			// treats a null or empty result as no saved state.
			string jstring = RalbeVex.Public.AY_File.ReadFromFile(paramsName);
			return AY_Utils.GetJsonMap(jstring);
		}
		/// <summary>
		/// 存储参数.
		/// </summary>
		static private void WriteParamsInfo()
		{
			// Rewrites the whole file from paramsJson each time. Counters survive a restart only
			// once one of these writes has run.
			RalbeVex.Public.AY_File.WriteToFile(paramsName, paramsJson.ToString());
		}
		/// <summary>
		/// 通过本地文件存储该数据，因为应用有可能从启动到关闭会有多次，该数据必须做持久化，防止数据丢失.
		/// </summary>
		private static void SetTodayPlaySecond(int utcDtSec)
		{
			// Direct set. The end-of-day check in BindSysEvent uses it to reset the daily total to
			// 0.
			paramsJson["curr_time_session_total"].AsInt = utcDtSec;
		}
		private static void AddTodayPlaySecond(int utcDtSec)
		{
			// Adds a delta to the stored daily total: 600 plus 40 gives 640.
			int onePlaySecond = GetTodayPlaySeconds() + utcDtSec;
			SetTodayPlaySecond(onePlaySecond);
		}
		private static void SetCurrPlaySeconds(int utcDtSec)
		{
			// Resetting addedPlaySeconds with the new start makes the next GetCurrPlaySeconds add
			// the whole new session, rather than subtracting the old session's figure.
			addedPlaySeconds = 0;
			paramsJson["curr_time_session_start"].AsInt = utcDtSec;
		}
		///当前关卡游玩时间
		private static void SetCurrLevelPlaySeconds(bool pauseStatus)
		{
			// Saves running time on pause and restarts the clock on resume, so background time is
			// left out. Begin at 100, pause at 160: 60 is saved. Resume at 500 and end at 530: 530
			// - 500 + 60 = 90.
			if (currentLevelInfo != null
		    	&& currentLevelInfo["level_begin_time"] != null)
			{
				if (pauseStatus)
				{
					//suspended
					if (currentLevelInfo["play_seconds"] == null)
					{
						currentLevelInfo["play_seconds"].AsInt = 0;
					}
					currentLevelInfo["play_seconds"].AsInt += AY_Utils.GetUtcDtSec() - currentLevelInfo["level_begin_time"].AsInt;
					currentLevelInfo["level_begin_time"].AsInt = AY_Utils.GetUtcDtSec();
				}
				else
				{
					//resume
					currentLevelInfo["level_begin_time"].AsInt = AY_Utils.GetUtcDtSec();
				}
			}
		}
		///所有游玩时间
		private static void SetCurrentPlaySeconds(bool pauseStatus)
		{
			// Play time across all sessions, persisted in play_seconds and play_seconds_start. A
			// pause saves the time since the last start, and a resume moves the start to now so
			// time away is not counted.
			if (pauseStatus)
			{
				//suspended
				if (paramsJson["play_seconds"] == null)
				{
					paramsJson["play_seconds"].AsInt = 0;
				}
				if (paramsJson["play_seconds_start"] == null)
				{
					paramsJson["play_seconds_start"].AsInt = AY_Utils.GetUtcDtSec();
				}
				paramsJson["play_seconds"].AsInt += AY_Utils.GetUtcDtSec() - paramsJson["play_seconds_start"].AsInt;
				paramsJson["play_seconds_start"].AsInt = AY_Utils.GetUtcDtSec();
			}
			else
			{
				//resume
				paramsJson["play_seconds_start"].AsInt = AY_Utils.GetUtcDtSec();
			}
		}
		///当前challenge游玩时间
		private static void SetCurrentChallengePlaySeconds(bool pauseStatus)
		{
			// Same saving of time as the level timer, applied to the challenge timer when one
			// exists.
			if (currentChallengeInfo != null
				&& currentChallengeInfo["begin_time"] != null)
			{
				if (pauseStatus)
				{
					//suspended
					if (currentChallengeInfo["play_seconds"] == null)
					{
						currentChallengeInfo["play_seconds"].AsInt = 0;
					}
					currentChallengeInfo["play_seconds"].AsInt += AY_Utils.GetUtcDtSec() - currentChallengeInfo["begin_time"].AsInt;
					currentChallengeInfo["begin_time"].AsInt = AY_Utils.GetUtcDtSec();
				}
				else
				{
					//resume
					currentChallengeInfo["begin_time"].AsInt = AY_Utils.GetUtcDtSec();
				}
			}
		}

		/// <summary>
		/// Timer for a named event: event_key, begin_time and saved play_seconds, kept in memory
		/// only.
		/// </summary>
		private static JSONNode currentEventInfo;
		private static void AddEventBegin(string eventKey)
		{
			// Replaces any running named-event timer.
			currentEventInfo = JSONNode.Parse("{}");
			currentEventInfo["event_key"] = eventKey;
			currentEventInfo["begin_time"].AsInt = AY_Utils.GetUtcDtSec();
		}
		///当前Event游玩时间
		private static void SetCurrentEventPlaySeconds(bool pauseStatus)
		{
			// Same pause and resume handling as the level timer, applied when a named-event timer
			// exists.
			if (currentEventInfo != null
				&& currentEventInfo["event_key"] != null
				&& currentEventInfo["begin_time"] != null)
			{
				if (pauseStatus)
				{
					//suspended
					if (currentEventInfo["play_seconds"] == null)
					{
						currentEventInfo["play_seconds"].AsInt = 0;
					}
					currentEventInfo["play_seconds"].AsInt += AY_Utils.GetUtcDtSec() - currentEventInfo["begin_time"].AsInt;
					currentEventInfo["begin_time"].AsInt = AY_Utils.GetUtcDtSec();
				}
				else
				{
					//resume
					currentEventInfo["begin_time"].AsInt = AY_Utils.GetUtcDtSec();
				}
			}
		}
		private static int GetCurrentEventPlaySeconds(string eventKey)
		{
			int diff = 0;
			// Returns 0 unless the running timer has the requested key.
			if (currentEventInfo != null
				&& currentEventInfo["event_key"].Value == eventKey)
			{
				int suspendTime = currentEventInfo["play_seconds"] != null?currentEventInfo["play_seconds"].AsInt:0;
				diff = AY_Utils.GetUtcDtSec() - currentEventInfo["begin_time"].AsInt + suspendTime;
			}
			return diff;
		}

		private static int GetCurrentChallengePlaySeconds()
		{
			int diff = 0;
			// Returns 0 when no challenge has begun.
			if (currentChallengeInfo != null)
			{
				int suspendTime = currentChallengeInfo["play_seconds"] != null?currentChallengeInfo["play_seconds"].AsInt:0;
				diff = AY_Utils.GetUtcDtSec() - currentChallengeInfo["begin_time"].AsInt + suspendTime;
			}
			return diff;
		}

		private static int GetCurrentPlaySeconds()
		{
			// Creates both keys when they are missing, so the first read returns 0.
			if (paramsJson["play_seconds"] == null)
			{
				paramsJson["play_seconds"].AsInt = 0;
			}
			if (paramsJson["play_seconds_start"] == null)
			{
				paramsJson["play_seconds_start"].AsInt = AY_Utils.GetUtcDtSec();
			}
			// Saved seconds plus time since the last start: 300 saved, start at 1000 and now 1120
			// gives 420.
			return AY_Utils.GetUtcDtSec()-paramsJson["play_seconds_start"].AsInt + paramsJson["play_seconds"].AsInt;
		}
		/// <summary>
		/// 获取UTC秒数.
		/// </summary>
		public static int GetUtcDtSec()
		{
			// Parse gives a date of unspecified kind, and subtraction ignores kind, so this is
			// Unix seconds from the UTC clock, truncated to int.
			DateTime Jan_1st_1970 = DateTime.Parse("1970-01-01");
			DateTime now = DateTime.UtcNow;
			return (int)((now - Jan_1st_1970).TotalSeconds);
		}
		/// <summary>
		/// 获取UTC日期.
		/// </summary>
		private static DateTime GetUtcDt()
		{
			return DateTime.UtcNow;
		}
		/// <summary>
		/// 获取UTC日期.
		/// </summary>
		private static string GetUtcDtDate()
		{
			return DateTime.UtcNow.ToString("yyyy-MM-dd");
		}
		private static int GetDeviceIsTest()
		{
			// Editor runs or either debug flag mark uploads as test, sent as "tt" 1.
			if (AY_Utils.isEditor() || AY_RalbeVex.GetDebug() || RalbeVexSettings.GetDebug()) {
				return 1;
			}
			return 0;
		}
		private static string GetLocaleCountry()
		{
			return RalbeVex.Public.AY_Utils.GetCountryCode();
		}
		private static int GetPlaySecondsFromInstall()
		{
			// Returns 0 before an install time has been stored.
			if (paramsJson["install_seconds"] == null)
			{
				return 0;
			}
			return AY_GTA.GetUtcDtSec() - paramsJson["install_seconds"].AsInt;
		}
		private static int GetTodayOpenTimes()
		{
			// A missing counter reads as 0.
			return paramsJson["open_count_today"].AsInt;
		}
		private static int GetLocalTodayOpenTimes()
		{
			return paramsJson["local_open_count_today"].AsInt;
		}
		private static int GetOpenCount()
		{
			if (paramsJson["open_count"] == null)
			{
				return 0;
			}
			return paramsJson["open_count"].AsInt;
		}

		private static int GetInstallCount()
		{
			if (paramsJson["install_count"] == null)
			{
				return 0;
			}
			return paramsJson["install_count"].AsInt;
		}
		
		private static JSONNode GetBaseParams()
		{
			// Identity fields attached to every upload and used by GetEventSign. Missing values
			// get fixed defaults: a single space for sc and dml, "0" for dcl, 100 for iv and gv,
			// and the current time for it.
			JSONNode rtParams = JSONNode.Parse("{}");
			rtParams["aid"] = paramsJson["aid"].Value;
			rtParams["did"] = paramsJson["did"].Value;
			rtParams["uuid"] = paramsJson["uuid"].Value;
			/* 系统类型:[ iOS | Android ] */
			rtParams["st"] = paramsJson["st"].Value;
			/* 测试设备[isEditor会自动为测试设备] */
			rtParams["tt"].AsInt = GetDeviceIsTest();
			/* 上次安装时间 */
			rtParams["it"].AsInt = paramsJson["install_seconds"] == null ? GetUtcDtSec() : paramsJson["install_seconds"].AsInt;
			/* 本次启动地区 */
			rtParams["ct"] = paramsJson["country"].Value;
			/* 来源渠道 */
			rtParams["sc"] = paramsJson["adjust_type"] == null?" ":paramsJson["adjust_type"].Value;
			/* 设备型号 */
			rtParams["dml"] = paramsJson["model"] == null?" ":paramsJson["model"].Value;
			/* 设备级别 */
			rtParams["dcl"] = paramsJson["device_class"] == null?"0":paramsJson["device_class"].Value;
			//************ONLY for Android
			rtParams["did2"] = AY_Utils.GetDeviceId2();
			
			rtParams["fid"] = paramsJson["fid"] == null ? string.Empty : paramsJson["fid"].Value;
			rtParams["fa"] = paramsJson["fa"] == null ? string.Empty : paramsJson["fa"].Value;
			rtParams["fc"] = paramsJson["fc"] == null ? string.Empty : paramsJson["fc"].Value;
			rtParams["fp"] = paramsJson["fp"] == null ? string.Empty : paramsJson["fp"].Value;
			rtParams["fr"] = paramsJson["fr"] == null ? string.Empty : paramsJson["fr"].Value;
			rtParams["ft"] = paramsJson["ft"] == null ? string.Empty : paramsJson["ft"].Value;
			// Timezone in hours from GetTimezoneFloat, such as 5.5.
			rtParams["tz"].AsFloat = GetTimezoneFloat();
			rtParams["iv"].AsInt = paramsJson["iv"] == null ? 100 : paramsJson["iv"].AsInt;
			rtParams["gv"].AsInt = paramsJson["gta_ver"] == null ? 100 : paramsJson["gta_ver"].AsInt;
			return rtParams;
		}

		private static string GetAppInstallInfo()
		{
			return appInstallInfo;
		}
		
		/// <summary>
		/// 当前app系统信息同步.
		/// </summary>
		private static void InitSysParams()
		{
			if (paramsJson == null)
			{
				paramsJson = JSONNode.Parse("{}");
			}
			paramsJson["country"] = GetLocaleCountry();
			// v is the app version from the appcfg data, compared with the stored app_ver below.
			paramsJson["v"] = AY_Data.GetString("appcfg", "ver", string.Empty);

			/* install */
			appInstallInfo = string.Empty;
			// No stored app_ver means a first run: previous version "0", marked install. A
			// different stored version means update, and the old one moves to app_last_ver. The
			// same version leaves appInstallInfo empty, so no install event is sent.
			if (paramsJson["app_ver"] == null)
			{
				paramsJson["app_last_ver"] = "0";
				paramsJson["app_ver"] = paramsJson["v"].Value;
				// iv is set only on the first run and reads the same config entry as an int.
				paramsJson["iv"].AsInt = AY_Data.GetInt("appcfg", "ver", 0);
				appInstallInfo = "install";
			}
			else if (paramsJson["app_ver"].Value != paramsJson["v"].Value)
			{
				paramsJson["app_last_ver"] = paramsJson["app_ver"].Value;
				paramsJson["app_ver"] = paramsJson["v"].Value;
				appInstallInfo = "update";
			}
			// Same first-run and changed pattern for the tracker version, keeping the prior value
			// in gta_last_ver.
			if (paramsJson["gta_ver"] == null)
			{
				paramsJson["gta_ver"].AsInt = version;
			}
			else if (paramsJson["gta_ver"].AsInt != version)
			{
				paramsJson["gta_last_ver"].AsInt = paramsJson["gta_ver"].AsInt;
				paramsJson["gta_ver"].AsInt = version;
			}

			/* system params */
			paramsJson["st"].AsInt = AY_Utils.GetTargetType();
			paramsJson["sys_ver"] = SystemInfo.deviceModel + " " + SystemInfo.operatingSystem;
			// Device id with its dashes removed.
			paramsJson["did"] = AY_Utils.GetDeviceId().Replace("-", string.Empty);
			paramsJson["uuid"] = AY_Utils.GetDeviceUuid();
			paramsJson["aid"] = AY_Data.GetString("appcfg", "aid", string.Empty);
			paramsJson["device_class"].AsInt = 0;
			string device_model = SystemInfo.deviceModel;
			paramsJson["model"] = device_model;
			// Apple models are recognized by name prefix: iPhone gives class 1, iPad 2 and iPod 4.
			// Any other model is labeled Android and takes its class from AY_Utils.GetDeviceType.
			if (device_model.StartsWith("iPad") || device_model.StartsWith("iPhone") || device_model.StartsWith("iPod"))
			{
				paramsJson["client"] = "iOS";
				if (device_model.StartsWith("iPhone")) {
					paramsJson["device_class"].AsInt = 1;
				} else if (device_model.StartsWith("iPad")) {
					paramsJson["device_class"].AsInt = 2;
				} else if (device_model.StartsWith("iPod")) {
					paramsJson["device_class"].AsInt = 4;//*** old version for iPod, meanless
				}
			}
			else
			{
				paramsJson["client"] = "Android";
				paramsJson["device_class"].AsInt = AY_Utils.GetDeviceType();
			}

		}
		private static void InitTrackeventDescTable()
		{
			if (paramsTrans == null)
			{
				paramsTrans = JSONNode.Parse("{}");
			}
			// Built-in parameter descriptions, assigned directly, so they overwrite any same-named
			// entry. The table lives in memory only.
			paramsTrans["install"] = JSONNode.Parse("{ v1 : \"is_update\", v2 : \"model\", v3 : \"sys_ver\", v4 : \"ui_lang\", v5 : \"timezone\", v6 : \"last_ver\", v7 : \"sys_country\" }");
			paramsTrans["close"] = JSONNode.Parse("{ v1 : \"items\", v2 : \"coins\", v3 : \"curr_play_seconds\", v4 : \"today_play_seconds\", v5 : \"event_from\", v6 : \"sys_ver\", v7 : \"ui_lang\", v8 : \"timezone\" }");
			paramsTrans["open"] = JSONNode.Parse("{ v1 : \"items\", v2 : \"coins\", v3 : \"resume\" }");
			paramsTrans["level_begin"] = JSONNode.Parse("{ v1 : \"items\", v2 : \"coins\", v3 : \"level_difficulty\", v4 : \"level_num_played\", v5 : \"level_answer\" }");
			paramsTrans["level_end"] = JSONNode.Parse("{ v1 : \"level_passed\", v2 : \"use_items\", v3 : \"level_difficulty\", v4 : \"success_num\", v5 : \"failure_num\", v7 : \"level_trynum\", v8 : \"level_score\" }");
			/* 充值等应用内购买 */
			paramsTrans["iap_begin"] = JSONNode.Parse("{ v2 : \"item_id\", v3 : \"item_id\", v4 : \"event_from\", v5 : \"iap_num\", v6 : \"iap_method\" }");
			paramsTrans["iap_end"] = JSONNode.Parse("{ v1 : \"buy_result\", v2 : \"item_id\", v3 : \"iap_price\", v4 : \"event_from\", v5 : \"iap_num\", v6 : \"iap_method\", v7 : \"fail_reason\" }");
			paramsTrans["screen_enter"] = JSONNode.Parse("{ v1 : \"curr_scene\", v2 : \"prev_scene\" }");
			paramsTrans["start_click"] = JSONNode.Parse("{ v1 : \"btn_name\" }");
			paramsTrans["stage_begin"] = JSONNode.Parse("{ v1 : \"stage_id\", v2 : \"items\", v3 : \"coins\" }");
			paramsTrans["stage_end"] = JSONNode.Parse("{ v1 : \"stage_id\", v2 : \"items\", v3 : \"coins\" }");
			paramsTrans["stage_unlock"] = JSONNode.Parse("{ v1 : \"stage_id\", v2 : \"iap_price\", v3 : \"item_get_method\" }");
			paramsTrans["item_got"] = JSONNode.Parse("{ v1 : \"item_id\", v2 : \"item_num\", v3 : \"get_method\", v4 : \"event_from\" }");
			paramsTrans["item_use"] = JSONNode.Parse("{ v1 : \"item_id\", v2 : \"item_num\" }");
			/* 自定义各种属性 */
			paramsTrans["share"] = JSONNode.Parse("{ v1 : \"share_id\" }");
			paramsTrans["coin_got"] = JSONNode.Parse("{ v1 : \"coins\", v2 : \"coin_num\", v3 : \"get_method\", v4 : \"event_from\", v5 : \"iap_price\" }");
			paramsTrans["set"] = JSONNode.Parse("{ v1 : \"set_id\" }");
			paramsTrans["ad_view"] = JSONNode.Parse("{ v1 : \"ad_type\", v2 : \"ad_provider\" }");
			paramsTrans["ad_click"] = JSONNode.Parse("{ v1 : \"ad_type\", v2 : \"ad_provider\" }");
			paramsTrans["shop_view"] = JSONNode.Parse("{ v1 : \"event_from\", v2 : \"type\" }");
			paramsTrans["shop_click"] = JSONNode.Parse("{ v1 : \"event_from\", v2 : \"btn_name\" }");
			paramsTrans["all_done"] = JSONNode.Parse("{}");
			paramsTrans["more_click"] = JSONNode.Parse("{ v1 : \"event_from\" }");
			paramsTrans["more_show"] = JSONNode.Parse("{ v1 : \"event_from\" }");
			paramsTrans["rate_view"] = JSONNode.Parse("{ v1 : \"event_from\" }");
			paramsTrans["rate_click"] = JSONNode.Parse("{ v1 : \"event_from\", v2 : \"btn_name\" }");
			paramsTrans["task_show"] = JSONNode.Parse("{ v1 : \"event_from\" }");
			paramsTrans["task_click"] = JSONNode.Parse("{ v1 : \"event_from\", v2 : \"btn_name\" }");
			paramsTrans["fb_conn_begin"] = JSONNode.Parse("{}");
			paramsTrans["fb_conn_end"] = JSONNode.Parse("{ v1 : \"fb_conn\", v2 : \"fb_id\", v3 : \"fb_friends_num\" }");
		}

		private static void BindSysEvent()
		{
			// Moves the cumulative play clock's start to now, so time since the app last ran is
			// not counted, then starts a new session for the daily total.
			SetCurrentPlaySeconds(false);
			SetCurrPlaySeconds(GetUtcDtSec());
			// The install or update event comes before the open event for the same launch.
			if (GetAppInstallInfo() == "install")
			{
				TrackeventInstall(0);
			}
			else if (GetAppInstallInfo() == "update")
			{
				TrackeventInstall(1);
			}
			// Cold-start open.
			TrackeventOpen(0);

			// On pause, every running timer saves its time before the close event reads the
			// totals. On resume, a new session starts before the open event.
			pauseHandler = delegate (bool pauseStatus)
			{
				SetCurrentPlaySeconds(pauseStatus);
				SetCurrLevelPlaySeconds(pauseStatus);
				SetCurrentChallengePlaySeconds(pauseStatus);
				SetCurrentEventPlaySeconds(pauseStatus);
				if (pauseStatus)
				{
					//pause
					TrackeventClose();
				}
				else
				{
					SetCurrPlaySeconds(GetUtcDtSec());
					//resume
					TrackeventOpen(1);
				}
			};
			// Registered with AY_Helper under logTag.
			RalbeVex.Private.AY_Helper.AddOnSystem(logTag, pauseHandler, (int)RalbeVex.Private.AY_Helper.AY_SystemState.STATE_START);

			// Tolerance in seconds around the target second, and also the delay before the check
			// runs.
			int checkIntevalSec = 10;
			// Target time for the daily rollover, compared against the UTC clock.
			JSONNode recDt = JSONNode.Parse("{ hour : 23, min : 59, sec : 59 }");

			Action sendActionEnd = () => {
				DateTime now = GetUtcDt();
				bool tchk = false;
				// A tclose flag in AY_Data moves the target to second 59 of the next minute and
				// clears the flag. Seen at 14:37 UTC, the target becomes 14:38:59.
				if (AY_Data.GetBool("sys", "tclose"))
				{
					tchk = true;
					AY_Data.SetBool("sys", "tclose", false);
					DateTime local = GetUtcDt();
					if (local.Minute < 59)
					{
						recDt["hour"].AsInt = local.Hour;
						recDt["min"].AsInt = local.Minute+1;
					}
					else
					{
						recDt["hour"].AsInt = local.Hour+1;
						recDt["min"].AsInt = 0;
					}
					recDt["sec"].AsInt = 59;
				}

				// Matches when hour and minute equal the target and the second is within 10 of it,
				// so seconds 49 to 59 for target 59. On a match, a close event is sent, a new
				// session starts and the daily total resets to 0.
				if (now.Hour == recDt["hour"].AsInt
					&& now.Minute == recDt["min"].AsInt
					&& Mathf.Abs(now.Second - recDt["sec"].AsInt) <= checkIntevalSec)
				{
					TrackeventClose();
					SetCurrPlaySeconds(GetUtcDtSec());
					SetTodayPlaySecond(0);
					// When this same call took the target from tclose, the target goes back to
					// 23:59:59 after firing.
					if (tchk)
					{
						tchk = false;
						recDt = JSONNode.Parse("{ hour : 23, min : 59, sec : 59 }");
					}
				}
			};
			// Runs the check after checkIntevalSec seconds through AY_Helper.PerformWithDelay.
			RalbeVex.Private.AY_Helper.PerformWithDelay(checkIntevalSec, sendActionEnd);
			return;
		}
		private static void InitTrackEventExtension()
		{
		}
		private static void TrackEventExtension(JSONNode eventJson)
		{
			//any extension func should put here
			TrackEventExtensionFB(eventJson);
		}
		private static void TrackEventExtensionFB(JSONNode eventJson)
		{
			/* track level */
			if ((eventJson["event_name"].Value == "iap_end" && eventJson["v1"].AsInt == 1)
				|| (eventJson["event_name"].Value == "level_end" && eventJson["v1"].AsInt == 1))
			{
				// Only successful results are forwarded. A passed level logs the current level,
				// and a successful purchase logs its v3 price in USD with item id v2 and the
				// stored max level ("1" when absent). Purchases are forwarded without the v6
				// method check that EventDoIapEnd applies.
				if (eventJson["event_name"].Value == "level_end")
				{
					AY_Facebook.LogEventLevelEnd(TrackeventGetCurLevel().ToString());
				}
				else if (eventJson["event_name"].Value == "iap_end")
				{
					//v2:itemid v3:price
					float fPrice = (float)eventJson["v3"].AsDouble;
					string maxLvl = "1";
					if (paramsJson != null && paramsJson["max_level"] != null)
					{
						maxLvl = paramsJson["max_level"].Value;
					}
					AY_Facebook.LogEventPurchase(fPrice, "USD", eventJson["v2"], maxLvl);
				}
			}
		}
	}
}
