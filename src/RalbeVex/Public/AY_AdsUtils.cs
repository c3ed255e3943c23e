/*
 * Decides whether interstitial, banner and rewarded video ads may show, and keeps the counters and
 * timestamps those decisions read in the "sys" section of AY_Data. The gates
 * AdInterstitialShoulShow, AdBannerShouldShow and AdRewardVideoShouldShow return a reason string,
 * where an empty string means show. AdTagShouldShow returns a numeric code, where 0 means show.
 * The Show methods ask a gate first and then hand off to AY_AdsMgr, and reward counts advance only
 * through RecordReardVideoClosed. Limits come from remote A/B config fetched through AY_PolyAD,
 * both per tag and under "global". Init must run first: it starts AY_AdsMgr, stamps today's date
 * and registers the pause/resume handler that clears daily counts when the local date changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SimpleJSON;
using RalbeVex.Private;

namespace RalbeVex.Public
{
using Private;

    public class AY_AdsUtils
    {
        /// <summary>
        /// Tag passed to every AY_DebugForAY call in this class, so all of its log lines can be
        /// filtered together.
        /// </summary>
        public const string logTag = "ads";
        
        /// <summary>
        /// Result codes for reward ad callbacks. The only one this class sends itself is
        /// REWARD_AD_SHOW_NOT_ALREADY, delivered after the player dismisses the alert that
        /// ShowRewardAd opens when AY_AdsMgr cannot show an ad.
        /// </summary>
        public const int REWARD_AD_SHOW_SUCCESS = 0;
        public const int REWARD_AD_SHOW_FAILED = 1;
        public const int REWARD_AD_SHOW_NOT_ALREADY = 2;
        public const int REWARD_AD_SHOW_CLICK_AND_COMPLITED = 3;

        public const string EVENT_AD_BANNER_SHOW = "adbanner_show";
        public const string EVENT_AD_BANNER_HIDE = "adbanner_hide";
        public const string EVENT_AD_INTERSTITIAL_CLOSE = "ad_interstitial_close";

        /// <summary>
        /// Reward video tags. Each is also the key for its own A/B config in
        /// AdRewardVideoShouldShow. Shop and MainInterface are the tags that IsRewardCoinsTag
        /// treats as reward-coins tags.
        /// </summary>
        public const string TAG_RewardVideo_Shop = "RewardVideo_Shop";
        public const string TAG_RewardVideo_MainInterface = "RewardVideo_MainInterface";
        public const string TAG_RewardVideo_Gameover = "RewardVideo_Gameover";
        public const string TAG_RewardVideo_GameoverFourTimes = "RewardVideo_GameoverFourTimes";
        public const string TAG_RewardVideo_RefreshThreeTimes = "RewardVideo_RefreshThreeTimes";


        private static AY_AdBannerBGStyle currentAdBannerBGStyle;

        /// <summary>
        /// UTC seconds recorded by the Init handler each time the app goes to the background.
        /// </summary>
        static int timeSuspend = 0;

        //interstitial
        private static float timeOfEndSkip = 0;

        /// <summary>
        /// Starts AY_AdsMgr and runs the daily check once. It then registers a system callback. On
        /// resume (isPause false) the callback reruns the daily check, refreshes the play screen's
        /// video button when a new day began, and tries a wake-up interstitial. On pause it records
        /// the suspend time.
        /// </summary>
        public static void Init()
        {
            AY_AdsMgr.Init();
            // The return value is ignored here. The call matters because it writes today's date,
            // so the resume handler later returns true only after the date really changes.
            CheckTodayOpen();
            System.Action<bool> kOnSystem = (isPause) => {
                if(!isPause){
                    if(CheckTodayOpen()){
                        AY_Helper.GetInstance().StartCoroutine(UpdateVideoBtnState());
                    }
                    // Every resume attempts this interstitial, but it still goes through
                    // AdInterstitialShoulShow. Config, cooldowns, the no-ads window or a busy
                    // state can suppress it.
                    ShowADInterstitial ("Interstitial_GameAwake");
                }else{
                    timeSuspend = AY_Utils.GetUtcDtSec();
                }
		    };
            AY_Helper.AddOnSystem (kOnSystem);
        }

        /// <summary>
        /// Waits one second of real time, which Time.timeScale cannot stretch even when PauseGame
        /// has set it to zero. It then asks the PlayScreen to refresh its video button after counts
        /// were reset. It does nothing if no PlayScreen is in the scene.
        /// </summary>
        private static IEnumerator UpdateVideoBtnState()
        {
            yield return new WaitForSecondsRealtime(1f);
            var playScreen = GameObject.FindObjectOfType<PlayScreen>();
            if(playScreen != null){
                playScreen.StartUpdateVideoBtn(false);
            }
        }

        /// <summary>
        /// Each pause source is tracked on its own. Only the first active pause saves timeScale,
        /// zeroes it and disables UI input. For example, PauseGame("ad") followed by
        /// PauseGame("iap") keeps the scale saved before the first call instead of saving the zero.
        /// </summary>
        public static void PauseGame(string pauseSource = "game")
        {
            pauseSourceMap[pauseSource] = true;
            if (!isPaused) {
                isPaused = true;
                lastTimeScale = Time.timeScale;
                Time.timeScale = 0.0f;
                DisableUI (true);
            }
        }

        /// <summary>
        /// Marks the source as released and restores the saved scale and UI only once no source is
        /// still true. After the two pauses above, ResumeGame("ad") leaves the game paused, and
        /// ResumeGame("iap") then resumes it. Resuming a source that never paused just adds a false
        /// entry.
        /// </summary>
        public static void ResumeGame(string pauseSource = "game")
        {
            pauseSourceMap[pauseSource] = false;
            if (isPaused && !pauseSourceMap.ContainsValue(true)) {
                isPaused = false;
                Time.timeScale = lastTimeScale;
                DisableUI (false);
            }
        }

        /// <summary>
        /// Maps each pause source to its active state. Entries are set false rather than removed,
        /// so ResumeGame tests ContainsValue(true) instead of the count.
        /// </summary>
        private static Dictionary<string, bool> pauseSourceMap = new Dictionary<string, bool>();
        private static bool isPaused = false;
        /// <summary>
        /// Time.timeScale saved at the first active pause and written back at the last resume.
        /// </summary>
        private static float lastTimeScale = 0.0f;
        /// <summary>
        /// Event system disabled on pause. It is kept so resume can re-enable the same instance and
        /// set it back as EventSystem.current.
        /// </summary>
        private static UnityEngine.EventSystems.EventSystem kEventSystem = null;
        /// <summary>
        /// Pausing while there is no current event system stores nothing. Resume acts only when an
        /// instance has been stored, and it re-enables that instance.
        /// </summary>
        private static void DisableUI(bool pause)
        {
            if (pause && UnityEngine.EventSystems.EventSystem.current) {
                kEventSystem = UnityEngine.EventSystems.EventSystem.current;
                kEventSystem.enabled = false;
            } else if(!pause && kEventSystem) {
                kEventSystem.enabled = true;
                UnityEngine.EventSystems.EventSystem.current = kEventSystem;
            }
        }

        /// <summary>
        /// Reads the persistent remove-ads flag; any positive value counts. The banner,
        /// interstitial, tag and level-end paths check it before anything else, but
        /// AdRewardVideoShouldShow does not consult it.
        /// </summary>
        public static bool IsRemoveAds()
        {
            if (AY_Data.GetInt("sys", "is_removeads", 0) > 0)
            {
                return true;
			}
			return false;
		}

		/// <summary>
		/// Opens a skip window measured in real seconds since startup. For example, calling it at
		/// 100 with the default 20 makes AdTagShouldShow return 4 for types "am" and "as" until
		/// 120. Tag "levelend" is exempt. AdInterstitialShoulShow does not read this window.
		/// </summary>
		public static void SkipInterstitial(float seconds = 20)
		{
			timeOfEndSkip = Time.realtimeSinceStartup + seconds;
		}

        /// <summary>
        /// Returns an empty string when a banner may show; otherwise it returns the first blocking
        /// reason. The config is always looked up under "BannerAd", whatever tag is passed.
        /// </summary>
        public static string AdBannerShouldShow(string adTag)
        {
            // Starts as "noConfig" and is cleared only when a BannerAd config exists. Without
            // config, the result stays non-empty and ShowADBanner shows nothing, unless an earlier
            // check already returned.
            string shouldShow = "noConfig";

            if (IsRemoveAds()) {
                return "iap_remove";
            }

            if(!AY_PolyAD.isUpSDKInited){
                return "UpSDKNotInited";
            }

            JSONNode abtJson = AY_PolyAD.GetAbtConfig ("BannerAd");
            if(abtJson != null){
                // From here on, a config that passes the remaining checks leaves the empty string,
                // which callers read as "show".
                shouldShow = string.Empty;
                AY_DebugForAY.Log(logTag, "ShowADBanner abtJson: " + abtJson.ToString());
                if(abtJson["open"].AsInt <= 0 || AY_AdsUtils.IsRemoveAds()){
                    shouldShow = "close";
                    return shouldShow;
                }

                // Compares against the highest level reached. For example, with minLevel 5 and max
                // level 3 the banner is blocked with "minLevellimited".
                if(abtJson["minLevel"] != null && abtJson["minLevel"].AsInt > AY_GTA.TrackeventGetMaxLevel()){
                    shouldShow = "minLevellimited";
                    return shouldShow;
                }
            }

            // Owning a "noads" item blocks the banner, separately from the remove-ads flag.
            if (AY_ItemMgr.GetItemCount("noads") > 0) {
                shouldShow = "noads_iap";
                return shouldShow;
            }
            // Both ends of the no-ads window are inclusive and default to 0. Without a call to
            // SetNoAdsTime, the window matches only a current time of exactly 0, so in practice it
            // never blocks.
            int nowTime = AY_Utils.GetUtcDtSec();
            if (nowTime >= AY_Data.GetInt("sys", "no_ads_time_begin", 0) &&
                nowTime <= AY_Data.GetInt("sys", "no_ads_time_end", 0))
            {
                AY_DebugForAY.LogFormat(logTag, "no_ads_time begin:{0} end:{1} current:{2}", 
                    AY_Data.GetInt("sys", "no_ads_time_begin", 0),
                    AY_Data.GetInt("sys", "no_ads_time_end", 0),
                    nowTime);
                shouldShow = "noads_notify";
                return shouldShow;
            }

            return shouldShow;
        }

        public const string LAST_AD_TIME_FORMAT = "last_ad_{0}_time";//ad type time
        public const string LAST_AD_TAG_TIME_FORMAT = "last_ad_{0}_{1}_time";//ad type tag time
        public const string AD_COUNT_FORMAT = "ad_{0}_count";//ad type count
        public const string AD_TAG_COUNT_FORMAT = "ad_{0}_{1}_count";//ad type tag count
        public const string AD_REWARD_VIDEO_REWARDCOINS_COUNT = "ad_reward_video_rewardcoins_count";//ad type count

        /// <summary>
        /// Builds the global interstitial time key "last_ad_as_time". The tag variant gives, for
        /// example, "last_ad_as_levelend_time" for tag "levelend".
        /// </summary>
        public static string GetInterstitialTimeKey()
        {
            return string.Format(LAST_AD_TIME_FORMAT, "as");
        }
        public static string GetTagInterstitialTimeKey(string adTag)
        {
            return string.Format(LAST_AD_TAG_TIME_FORMAT, "as", adTag);
        }
        public static string GetInterstitialCountKey()
        {
            return string.Format(AD_COUNT_FORMAT, "as");
        }

        /// <summary>
        /// The global reward video count key is "ad_rv_count". The tag variant gives, for example,
        /// "ad_rv_RewardVideo_Shop_count".
        /// </summary>
        public static string GetRewardVideoCountKey()
        {
            return string.Format(AD_COUNT_FORMAT, "rv");
        }
        public static string GetTagRewardVideoCountKey(string adTag)
        {
            return string.Format(AD_TAG_COUNT_FORMAT, "rv", adTag);
        }

        /// <summary>
        /// The checks run in this order: tag config (open, minLevel, cdSeconds), then global
        /// interstitial limits (maxTimes, cdSeconds), then the noads item, the no-ads window and
        /// finally busy states. If there is no tag config the result stays "noConfig", so
        /// ShowADInterstitial does not show even when every later check passes.
        /// </summary>
        public static string AdInterstitialShoulShow(string adTag)
        {
            string shouldShow = "noConfig";

            if (IsRemoveAds()) {
                return "iap_remove";
            }

            if(!AY_PolyAD.isUpSDKInited){
                return "UpSDKNotInited";
            }

            AY_DebugForAY.Log(logTag, "AdInterstitialShoulShow adTag: " + adTag);
            //adTag
            JSONNode abtJson = AY_PolyAD.GetAbtConfig (adTag);
            if(abtJson != null){
                shouldShow = string.Empty;
                AY_DebugForAY.Log(logTag, "AdInterstitialShoulShow abtJson: " + abtJson.ToString());
                // A tag whose config has open at 0 or below, or missing, is switched off outright.
                if(abtJson["open"].AsInt <= 0){
                    shouldShow = "close";
                    return shouldShow;
                }

                if(abtJson["minLevel"] != null){
                    AY_DebugForAY.Log(logTag, "AdInterstitialShoulShow: minLevel:" + abtJson["minLevel"].AsInt + " curMax: " + AY_GTA.TrackeventGetMaxLevel());
                   if( abtJson["minLevel"].AsInt > AY_GTA.TrackeventGetMaxLevel()){
                        shouldShow = "minLevellimited";
                        return shouldShow; 
                    }
                }

                // Per-tag cooldown measured from that tag's last-time key. For example, with
                // cdSeconds 60, a last time of 1000 and now at 1030, only 30 seconds have passed,
                // so the result is "internalCooldown". An unset key defaults to 0, so elapsed
                // equals the current UTC seconds and the cooldown passes.
                if(abtJson["cdSeconds"] != null){
                    AY_DebugForAY.Log(logTag, "AdInterstitialShoulShow: cdSeconds:" + abtJson["cdSeconds"].AsInt + " curSeconds: " + (AY_Utils.GetUtcDtSec() - AY_Data.GetInt("sys", GetTagInterstitialTimeKey(adTag), 0)));
                    if((AY_Utils.GetUtcDtSec() - AY_Data.GetInt("sys", GetTagInterstitialTimeKey(adTag), 0)) < abtJson["cdSeconds"].AsInt){
                        shouldShow = "internalCooldown";
                        return shouldShow;
                    }
                }
            }else{
                AY_DebugForAY.Log(logTag, "AdInterstitialShoulShow abtJson: null");
            }

            //global
            JSONNode abtGlobalJson = AY_PolyAD.GetAbtConfig ("global");
            if(abtGlobalJson != null){
                AY_DebugForAY.Log(logTag, "AdInterstitialShoulShow abtGlobalJson: " + abtGlobalJson.ToString());

                //times
                if(abtGlobalJson["interstitial"]["maxTimes"] != null){
                    AY_DebugForAY.Log(logTag, "AdInterstitialShoulShow global maxTimes:" + abtGlobalJson["interstitial"]["maxTimes"].AsInt + " curTimes: " + GetInterstitialShowCount());
                    // Uses a strict greater-than. With maxTimes 3, counts 0 through 3 still pass,
                    // and the block starts at count 4.
                    if(GetInterstitialShowCount() > abtGlobalJson["interstitial"]["maxTimes"].AsInt){
                        shouldShow = "maxTimesLimited";
                        return shouldShow;
                    }
                }

                if(abtGlobalJson["interstitial"]["cdSeconds"] != null){
                    AY_DebugForAY.Log(logTag, "AdInterstitialShoulShow global cdSeconds:" + abtGlobalJson["interstitial"]["cdSeconds"].AsInt + " curSeconds: " + (AY_Utils.GetUtcDtSec() - AY_Data.GetInt("sys", GetInterstitialTimeKey(), 0)));
                    // Global cooldown against "last_ad_as_time", shared by all interstitial tags.
                    // The arithmetic matches the per-tag check.
                    if((AY_Utils.GetUtcDtSec() - AY_Data.GetInt("sys", GetInterstitialTimeKey(), 0)) < abtGlobalJson["interstitial"]["cdSeconds"].AsInt){
                        shouldShow = "globalCooldown";
                        return shouldShow;
                    }
                }
            }else{
                AY_DebugForAY.Log(logTag, "AdInterstitialShoulShow abtGlobalJson: null");
            }

            if (AY_ItemMgr.GetItemCount("noads") > 0) {
                shouldShow = "noads_iap";
                return shouldShow;
            }
            int nowTime = AY_Utils.GetUtcDtSec();
            if (nowTime >= AY_Data.GetInt("sys", "no_ads_time_begin", 0) &&
                nowTime <= AY_Data.GetInt("sys", "no_ads_time_end", 0))
            {
                AY_DebugForAY.LogFormat(logTag, "no_ads_time begin:{0} end:{1} current:{2}", 
                    AY_Data.GetInt("sys", "no_ads_time_begin", 0),
                    AY_Data.GetInt("sys", "no_ads_time_end", 0),
                    nowTime);
                shouldShow = "noads_notify";
                return shouldShow;
            }
            // Checked last, so config and limit reasons take priority. ShowADInterstitial does not
            // send "busying" to event tracking.
            if(AY_AdsMgr.IsInterstitialShow() || AY_AdsMgr.IsRewardAdShow() || AY_IAPMgr.IsPurchaseBusying() || AY_WebView.IsWebViewShown() || AY_Facebook.IsBusying() || AY_Share.IsBusying() || AY_Notification.IsBusying()){
                shouldShow = "busying";
                return shouldShow;
            }
            return shouldShow;
        }

        /// <summary>
        /// Adds one to the daily global interstitial count. CheckTodayOpen zeroes this count on a
        /// new day, and the maxTimes check reads it.
        /// </summary>
        public static void AddInterstitialShowCount(string adTag)
        {
            AY_Data.SetInt("sys", GetInterstitialCountKey(), AY_Data.GetInt("sys", GetInterstitialCountKey(), 0) + 1, false);
        }
        public static int GetInterstitialShowCount()
        {
            return AY_Data.GetInt("sys", GetInterstitialCountKey(), 0);
        }

        /// <summary>
        /// Replaces the remote config for the GameoverFourTimes tag when the debug setting is on.
        /// The values are strings, and the gate parses them through AsInt.
        /// </summary>
        private static SimpleJSON.JSONNode GetFourTimesTestJson(){
            SimpleJSON.JSONNode json = SimpleJSON.JSONNode.Parse("{}");
            json["open"] = "1";
            json["type"] = "rewardVideo";
            json["minLevel"] = "5";
            json["probability"] = "100";
            json["maxTimes"] = "5";
            Debug.LogError("GetFourTimesJson : " + json.ToPrettySortString());
            return json;
        }
        /// <summary>
        /// Nests the test limits under "rewardVideo" so they sit on the same paths that
        /// AdRewardVideoShouldShow and GetRewardVideoLeftCount read.
        /// </summary>
        private static SimpleJSON.JSONNode GetGlobalTestJson(){
            SimpleJSON.JSONNode json = SimpleJSON.JSONNode.Parse("{}");
            json["rewardCoinsMaxTimes"] = "8";//修改globalmaxtimes
            json["maxTimes"] = "100";
            SimpleJSON.JSONNode global = SimpleJSON.JSONNode.Parse("{}");
            global["rewardVideo"] = json;
            return global;
        }

        /// <summary>
        /// The checks run in this order: SDK ready, tag config (open, minLevel, maxTimes,
        /// probability), then global reward video limits. There is no remove-ads check. If there is
        /// no tag config the result is "noConfig" unless a global limit returns first.
        /// </summary>
        public static string AdRewardVideoShouldShow(string adTag)
        {
            AY_DebugForAY.Log(logTag, "AdRewardVideoShouldShow adTag: " + adTag);
            string shouldShow = "noConfig";

             if(!AY_PolyAD.isUpSDKInited){
                return "UpSDKNotInited";
            }

            //adTag
            JSONNode abtJson = AY_PolyAD.GetAbtConfig (adTag);
            if(adTag == TAG_RewardVideo_GameoverFourTimes && RalbeVexSettings.Instance.debug){
                abtJson = GetFourTimesTestJson();
            }
            if(abtJson != null){
                shouldShow = string.Empty;
                AY_DebugForAY.Log(logTag, "AdRewardVideoShouldShow abtJson: " + abtJson.ToString());
                if(abtJson["open"].AsInt <= 0){
                    shouldShow = "close";
                    return shouldShow;
                }

                if(abtJson["minLevel"] != null){
                    AY_DebugForAY.Log(logTag, "AdRewardVideoShouldShow: minLevel:" + abtJson["minLevel"].AsInt + " curMax: " + AY_GTA.TrackeventGetMaxLevel());
                    if(abtJson["minLevel"].AsInt > AY_GTA.TrackeventGetMaxLevel()){
                        shouldShow = "minLevellimited";
                        return shouldShow; 
                    }
                }

                //max times
                if(abtJson["maxTimes"] != null){
                    AY_DebugForAY.Log(logTag, "AdRewardVideoShouldShow: maxTimes:" + abtJson["maxTimes"].AsInt + " curTimes: " + GetTagRewardVideoShowCount(adTag));
                    // Uses less-or-equal, so the tag cap is exact. With maxTimes 5, shows are
                    // allowed at counts 0 to 4, and count 5 blocks. Contrast this with the global
                    // check below.
                    if(abtJson["maxTimes"].AsInt <= GetTagRewardVideoShowCount(adTag)){
                        shouldShow = "internalMaxTimeLimited";
                        return shouldShow;
                    }
                }

                // An empty or missing probability skips the roll entirely.
                string probabilitystr = abtJson["probability"];
                if (!string.IsNullOrEmpty(probabilitystr))
                {
                    int rewardVideoProbability = abtJson["probability"].AsInt;
                    // Range(0, 100) with ints yields 0 to 99, and the ad is blocked when the roll
                    // exceeds the probability. For example, with probability 30, rolls 31 to 99
                    // block, so 31% of calls pass. With 100 the ad never blocks, and with 0 only a
                    // roll of 0 passes.
                    int random = UnityEngine.Random.Range(0, 100);
                    if(random > rewardVideoProbability){
                        shouldShow = "probabilityNotSatisfied";
                        return shouldShow;
                    }
                }
            }else{
                AY_DebugForAY.Log(logTag, "AdRewardVideoShouldShow abtJson: null");
            }

            JSONNode abtGlobalJson = AY_PolyAD.GetAbtConfig ("global");
            if(adTag == TAG_RewardVideo_GameoverFourTimes && RalbeVexSettings.Instance.debug){
                abtGlobalJson = GetGlobalTestJson();
            }
            if(abtGlobalJson != null){
                AY_DebugForAY.Log(logTag, "AdRewardVideoShouldShow abtGlobalJson: " + abtGlobalJson.ToString());
                
                //max times
                if(abtGlobalJson["rewardVideo"]["maxTimes"] != null){
                    AY_DebugForAY.Log(logTag, "AdRewardVideoShouldShow global maxTimes:" + abtGlobalJson["rewardVideo"]["maxTimes"].AsInt + " curTimes: " + GetRewardVideoShowCount());
                    // Uses a strict greater-than. With a global maxTimes of 100, counts up to 100
                    // still pass.
                    if(GetRewardVideoShowCount() > abtGlobalJson["rewardVideo"]["maxTimes"].AsInt){
                        shouldShow = "globalMaxTimesLimited";
                        return shouldShow;
                    }
                }

                // The reward-coins cap applies only to tags accepted by IsRewardCoinsTag, and it
                // counts their combined shows.
                if(abtGlobalJson["rewardVideo"]["rewardCoinsMaxTimes"] != null && IsRewardCoinsTag(adTag)){
                    AY_DebugForAY.Log(logTag, "AdRewardVideoShouldShow global rewardCoinsMaxTimes:" + abtGlobalJson["rewardVideo"]["rewardCoinsMaxTimes"].AsInt + " curTimes: " + GetRewardVideoRewardCoinsCount());
                    if(GetRewardVideoRewardCoinsCount() > abtGlobalJson["rewardVideo"]["rewardCoinsMaxTimes"].AsInt){
                        shouldShow = "globalRewardCoinsMaxTimesLimited";
                        return shouldShow;
                    }
                }
            }else{
                AY_DebugForAY.Log(logTag, "AdRewardVideoShouldShow abtGlobalJson: null");
            }

            return shouldShow;
        }

        /// <summary>
        /// Reports how many reward videos remain as the smallest of the tag, global and
        /// reward-coins limits that exist. If none exists, timeLimited stays false and leftTimes
        /// stays -1. For example, a tag limit of 5 with 2 shown gives 3, and a global limit of 10
        /// with 9 shown then lowers it to 1. The result can go negative when a count already
        /// exceeds its limit.
        /// </summary>
        public static void GetRewardVideoLeftCount(string adTag, out bool timeLimited, out int leftTimes, out int rewardCoins){
            timeLimited = false;
            leftTimes = -1;
            rewardCoins = 8; //default tag
            //tag
            JSONNode abtJson = AY_PolyAD.GetAbtConfig (adTag);
            if(abtJson != null){
                if(abtJson["maxTimes"] != null){
                    int leftTagTimes = abtJson["maxTimes"].AsInt - GetTagRewardVideoShowCount(adTag);
                    timeLimited = true;
                    leftTimes = leftTagTimes;
                }
                // Whenever tag config exists, the default of 8 coins is replaced by the config's
                // rewardCoins value.
                rewardCoins = abtJson["rewardCoins"].AsInt;
            }
            JSONNode abtGlobalJson = AY_PolyAD.GetAbtConfig ("global");
            if(abtGlobalJson != null){
                if(abtGlobalJson["rewardVideo"]["maxTimes"] != null){
                    int leftGlobalTimes = abtGlobalJson["rewardVideo"]["maxTimes"].AsInt - GetRewardVideoShowCount();
                    if(timeLimited){
                        if(leftGlobalTimes < leftTimes){
                            leftTimes = leftGlobalTimes;
                        }
                    }else{
                        timeLimited = true;
                         leftTimes = leftGlobalTimes;
                    }
                }

                if(abtGlobalJson["rewardVideo"]["rewardCoinsMaxTimes"] != null && IsRewardCoinsTag(adTag)){
                    int leftGlobalRewardCoinsTimes = abtGlobalJson["rewardVideo"]["rewardCoinsMaxTimes"].AsInt - GetRewardVideoRewardCoinsCount();
                    if(timeLimited){
                        if(leftGlobalRewardCoinsTimes < leftTimes){
                            leftTimes = leftGlobalRewardCoinsTimes;
                        }
                    }else{
                        timeLimited = true;
                         leftTimes = leftGlobalRewardCoinsTimes;
                    }
                }
            }
        }

        /// <summary>
        /// Advances the global, per-tag and, for reward-coins tags, the combined coins counter,
        /// then saves the "sys" section. In this class it is called only from
        /// RecordReardVideoClosed when the reward arrived.
        /// </summary>
        public static void AddRewardVideoShowCount(string adTag)
        {
            AY_Data.SetInt("sys", GetRewardVideoCountKey(), AY_Data.GetInt("sys", GetRewardVideoCountKey(), 0) + 1, false);
            AY_Data.SetInt("sys", GetTagRewardVideoCountKey(adTag), AY_Data.GetInt("sys", GetTagRewardVideoCountKey(adTag), 0) + 1, false);
             if(IsRewardCoinsTag(adTag)){
                AY_Data.SetInt("sys", AD_REWARD_VIDEO_REWARDCOINS_COUNT, AY_Data.GetInt("sys", AD_REWARD_VIDEO_REWARDCOINS_COUNT, 0) + 1, false);
            }
            AY_Data.Save("sys");
        }
        public static int GetRewardVideoShowCount()
        {
            return AY_Data.GetInt("sys", GetRewardVideoCountKey(), 0);
        }
        public static int GetTagRewardVideoShowCount(string adTag)
        {
            return AY_Data.GetInt("sys", GetTagRewardVideoCountKey(adTag), 0);
        }
        public static int GetRewardVideoRewardCoinsCount()
        {
            return AY_Data.GetInt("sys", AD_REWARD_VIDEO_REWARDCOINS_COUNT, 0);
        }
        public static bool IsRewardCoinsTag(string adTag)
        {
            // Only MainInterface and Shop count as reward-coins tags. All other tags skip the
            // coins cap and the coins counter.
            return adTag == TAG_RewardVideo_MainInterface || adTag == TAG_RewardVideo_Shop;
        }
        /// <summary>
        /// Zeroes the global and coins counters, plus the per-tag counters of only the three tags
        /// listed here. Counts for other tags are left unchanged.
        /// </summary>
        public static void ClearAllRewardVideoShowCount()
        {
            AY_Data.SetInt("sys", GetRewardVideoCountKey(), 0, false);
            AY_Data.SetInt("sys", AD_REWARD_VIDEO_REWARDCOINS_COUNT, 0, false);
            string[] rewardCoinsArray = {TAG_RewardVideo_Gameover, TAG_RewardVideo_MainInterface, TAG_RewardVideo_Shop}; 
			for (int i = 0; i < rewardCoinsArray.Length; i++)
			{
                AY_Data.SetInt("sys", GetTagRewardVideoCountKey(rewardCoinsArray[i]), 0, false);
            }
        }
        /// <summary>
        /// Compares the stored local date (yyyy-MM-dd from DateTime.Now) with today, after writing
        /// today's date first. On a different date, or on the first run when nothing is stored, it
        /// zeroes the interstitial count and the reward video counts and returns true.
        /// </summary>
        private static bool CheckTodayOpen()
        {
            string formatstring = "yyyy-MM-dd";
            string lastOpenDate = AY_Data.GetString("sys", "ay_last_open_date", string.Empty);
            AY_Data.SetString("sys", "ay_last_open_date", DateTime.Now.ToString(formatstring), false);
            if(string.IsNullOrEmpty(lastOpenDate) || lastOpenDate != DateTime.Now.ToString(formatstring)){
                AY_Data.SetInt("sys", GetInterstitialCountKey(), 0, false);
                ClearAllRewardVideoShowCount();
            //newday
            return true;
            }
            return false;
        }
        /// <summary>
        /// Frequency gate that returns numeric codes: 0 show, 1 not on this call, 2 remove-ads, 10
        /// no-ads window, 3 another feature busy and 5 an ad or update dialog showing (both only
        /// for type "as"), 4 skip window, 6 too little play time, 7 interval not elapsed, 8
        /// frequency 0, 9 below the call threshold. Reaching the frequency step increments a call
        /// counter, so querying it changes later results.
        /// </summary>
        public static int AdTagShouldShow(string adType, string adTag)
        {
            // Defaults to 1, meaning the ad is skipped this time. It is set to 0 only on calls
            // that land on a multiple of the configured frequency.
            int SHOW_AD = 1;
            if (IsRemoveAds())
            {
			    return 2;
            }

            int nowTime = AY_Utils.GetUtcDtSec();
            if (nowTime >= AY_Data.GetInt("sys", "no_ads_time_begin", 0) &&
                nowTime <= AY_Data.GetInt("sys", "no_ads_time_end", 0))
            {
                AY_DebugForAY.LogFormat(logTag, "no_ads_time begin:{0} end:{1} current:{2}", 
                    AY_Data.GetInt("sys", "no_ads_time_begin", 0),
                    AY_Data.GetInt("sys", "no_ads_time_end", 0),
                    nowTime);
                return 10;
            }

            string adInterType = "as";
            if (adType == adInterType)
            {
                if (AY_IAPMgr.IsPurchaseBusying() || AY_WebView.IsWebViewShown() || AY_Facebook.IsBusying() || AY_Share.IsBusying() || AY_Notification.IsBusying())
            {
                return 3;
            }

                if (AY_AdsMgr.IsInterstitialShow() || AY_AdsMgr.IsRewardAdShow() || AY_UpdateApp.IsUpdateShowing())
                {
                    return 5;
                }
            }

            List<string> skips = new List<string>();
            skips.Add("am");
            skips.Add("as");
            if (skips.Contains(adType) && adTag != "levelend" && timeOfEndSkip > Time.realtimeSinceStartup) 
            {
			    return 4;
            }

            int until = -1;
            // Debug values in "sys" take precedence over the appparams values. In both, -1 means
            // unset and disables the check.
            int debug_no_first_seconds = AY_Data.GetInt("sys", "debug_no_first_seconds_" + adType, -1);
            if (debug_no_first_seconds != -1)
            {
                until = debug_no_first_seconds;
            }else{
                until = AY_Data.GetInt("appparams", adType + "_until", -1);
            }
            
            if (until != -1)
            {
                int activeSecends = AY_Utils.GetPlaySeconds();
                AY_DebugForAY.Log(logTag, "AY_AdsUtils " + adType + "no first seconds--====" + activeSecends + " " + until + " " + (activeSecends < until));
                // For example, with as_until 120 and 90 seconds of play, 90 < 120, so the result
                // is 6.
                if (activeSecends < until)
                {
                    return 6;
                }
            }
            int interval = AY_Data.GetInt("sys", "debug_interval_" + adType, -1);
            int interval_sec = -1;
            if (interval != -1)
            {
                interval_sec = interval;
            }else{
                interval_sec = AY_Data.GetInt("appparams", adType + "_interval", -1);
            }
            if (interval_sec != -1)
            {
                // The last show time for this ad type, such as "last_ad_ab_time", which
                // ShowADBanner writes. A value of -1, meaning never recorded, skips the interval
                // check.
                int lastTime = AY_Data.GetInt("sys", string.Format(LAST_AD_TIME_FORMAT, adType),
                    -1);
                if (lastTime != -1)
                {
                    AY_DebugForAY.Log(logTag, "AY_AdsUtils " + adType + "_interval_second " + lastTime + " " +
                        AY_Utils.GetUtcDtSec() + " " + interval_sec);
                    // For example, with interval 60, a last time of 1000 and now at 1050, only 50
                    // seconds have passed, so the result is 7.
                    if (AY_Utils.GetUtcDtSec() - lastTime < interval_sec)
                    {
                        return 7;
                    }
                }
            }

            // An empty tag falls back to "default", so the parameter looked up becomes, for
            // example, "as_default".
            if (String.IsNullOrEmpty(adTag))
            {
                adTag = "default";
            }

            string paramName = adType + "_" + adTag;
            // If appparams has no entry for the type_tag name, the lookup falls back to
            // GetAdTagDefault(adType). For example, "as_levelend" falls back to "as_default".
            if (AY_Data.GetString("appparams", paramName) == null)
            {
                paramName = GetAdTagDefault(adType);
            }
            //数量 0 表示不显示， 1 表示每次都显示， n 表示间隔n次显示
            int showPerTime = AY_Data.GetInt("appparams", paramName, 0);
            AY_DebugForAY.LogFormat(logTag, "AY_AdsUtils paramName {0} showPerTime {1}", paramName, showPerTime);
            if (showPerTime == 0)
            {
                return 8;
            }
            // The counter starts at 1 and increments on every call that reaches here, whether or
            // not an ad ends up shown.
            int currtimes = AY_Data.GetInt("sys", paramName + "_times", 1);
            AY_Data.SetInt("sys", paramName + "_times", currtimes + 1, false);

            // The threshold key is always built from the original type and tag, even when
            // paramName fell back. For example, with "as_levelend_until" set to 4, calls 1 to 3
            // return 9.
            int showtimes_until = AY_Data.GetInt("appparams", adType + "_" + adTag + "_until", 0);
            AY_DebugForAY.Log(logTag, "AY_AdsUtils calltimes < showtimes_until " + currtimes + " " +
                showtimes_until + " " + (currtimes < showtimes_until));
            
            if (currtimes < showtimes_until)
            {
                return 9;
            }

            // For example, with showPerTime 3, calls 4 and 5 return 1, and call 6 returns 0. Call
            // 3 would also land on a multiple, but a threshold of 4 already returns 9 there.
            if (showPerTime != 0 && currtimes % showPerTime == 0)
            {
                SHOW_AD = 0;
            }
            AY_DebugForAY.Log(logTag, "AY_AdsUtils ad should show " + paramName + " " + SHOW_AD);

            return SHOW_AD;
        }

        /// <summary>
        /// Replaces any existing window rather than extending it. For example, noAdsTime 3600 at
        /// time 1000 gives the inclusive window 1000 to 4600.
        /// </summary>
        public static void SetNoAdsTime(int noAdsTime)
        {
            AY_Data.SetInt("sys", "no_ads_time_begin", AY_Utils.GetUtcDtSec(), false);
            AY_Data.SetInt("sys", "no_ads_time_end", 
                AY_Utils.GetUtcDtSec() + noAdsTime);
        }

        /// <summary>
        /// Builds a query string from the device id, target and device types, device model, this
        /// app's aid from appcfg, and the ad's adid, aid and ad_method fields. It then logs the
        /// link and opens it with Application.OpenURL.
        /// </summary>
        public static void OpenAdUrl(SimpleJSON.JSONNode adData)
        {
            Dictionary<string, string> kPair = new Dictionary<string, string>();
            kPair.Add("d", AY_Utils.GetDeviceId());
            kPair.Add("ad", adData["adid"].Value);
            kPair.Add("t", AY_Utils.GetTargetType().ToString());
            kPair.Add("m", SystemInfo.deviceModel);
            kPair.Add("dv", AY_Utils.GetDeviceType().ToString());
            kPair.Add("fa", AY_Data.GetString("appcfg", "aid", string.Empty));
            kPair.Add("ta", adData["aid"].Value);
            kPair.Add("am", adData["ad_method"].Value);
            string kAdUrl = "https://ad-links.example/l/?" + AY_Utils.ArrayToUrlValuePair(kPair);
            AY_DebugForAY.Log(logTag, "OpenAdUrl\n" + kAdUrl);
            Application.OpenURL(kAdUrl);
        }
        
        /// <summary>
        /// The 1×1 texture is only a placeholder; LoadImage resizes it to the decoded image. The
        /// sprite covers the whole texture with a centered pivot. Any exception results in null.
        /// </summary>
        public static Sprite CreateSprite(byte[] imageBytes)
        {
            Sprite sprite = null;
            try
            {
                Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                texture.LoadImage(imageBytes);
                Rect rect = new Rect(0, 0, texture.width, texture.height);
                sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));
                return sprite;
            }catch{
            }
            return null;
        }

        #region adType:interstitial,banner; adTag:NIL
        /// <summary>
        /// Precedence runs: remove-ads (2), then the level matching as_levelend_not_show (101),
        /// then the level matching as_levelend_show (0). The last bypasses AdTagShouldShow and its
        /// counters. Only otherwise is the frequency gate consulted.
        /// </summary>
        public static void ShowInterstitialOnLevelend(int levelId)
        {
            string adType = "as";
            string adTag = "levelend";
            int ret = 0;
            if (IsRemoveAds())
            {
                ret = 2;
            }else if (AY_Utils.MatchOrFilter(levelId.ToString(), AY_Data.GetString("gameparams", "as_levelend_not_show", string.Empty))){
                ret = 101;
            }else if (AY_Utils.MatchOrFilter(levelId.ToString(), AY_Data.GetString("gameparams", "as_levelend_show", string.Empty))){
                ret = 0;
            }else{
                ret = AdTagShouldShow(adType, adTag);
            }
            

            if (ret== 0)
            {
                AY_DebugForAY.Log(logTag, "AY_AdsUtils ShowInterstitialOnLevelend: should show");
                AY_AdsMgr.ShowInterstitial(adTag);
            }
            else
            {
                AY_DebugForAY.Log(logTag, "AY_AdsUtils ShowInterstitialOnLevelend: should not show levelId: " + levelId + " ret: " + ret);
            }
        }

        public static void ShowInterstitialOnScreen(string fromScreen, string toScreen)
        {
        }

        public static void ShowInterstitialOnDialog(string dialog, bool isEnter)
        {
        }
        #endregion

        #region adType:interstitial; adTag:DEFAULT (will record times and write cooldown)
        /// <summary>
        /// Runs the string gate, then asks AY_AdsMgr to show. The daily interstitial count grows
        /// only when the show call succeeds. Both outcomes are sent to event tracking, with
        /// "nocache" marking a failed show.
        /// </summary>
        public static void ShowADInterstitial(string adTag = "default", string adMethod = null)
        {
            if(!AY_PolyAD.isUpSDKInited){
                return;
            }
            string adType = "as";
            string ret = AdInterstitialShoulShow(adTag);
            if (string.IsNullOrEmpty(ret))
            {
                AY_DebugForAY.Log(logTag, "AY_AdsUtils ShowInterstitial: should show");
                
                if(AY_AdsMgr.ShowInterstitial(adTag)){
                    AddInterstitialShowCount(adTag);
                    EventTrackHelper.LogADV_IL_ENTRY_SHOW(adTag, 1, "1");
                }else{
                    AY_DebugForAY.Log(logTag, "AY_AdsUtils ShowInterstitial: failed");
                    EventTrackHelper.LogADV_IL_ENTRY_SHOW(adTag, 0, "nocache");
                }
                
            }
            else
            {
                AY_DebugForAY.Log(logTag, "AY_AdsUtils ShowInterstitial: should not show: " + ret);
                // Blocked attempts are tracked with whether an ad was ready, unless the reason was
                // "busying".
                if(ret != "busying")
                EventTrackHelper.LogADV_IL_ENTRY_SHOW(adTag, RalbeVex.Private.AY_AdsMgr.IsInterstitialReady(adTag) ? 1 : 0, ret);
            }
            
        }
        #endregion

        #region adType:banner; adTag:DEFAULT (will record times and write cooldown)
        /// <summary>
        /// Records "last_ad_ab_time" before showing. AdTagShouldShow later uses that time for the
        /// interval of type "ab".
        /// </summary>
        public static void ShowADBanner(string adTag = "default")
        {
            if(!AY_PolyAD.isUpSDKInited){
                return;
            }
            string adType = "ab";
            string ret = AdBannerShouldShow(adTag);
            if (string.IsNullOrEmpty(ret))
            {
                AY_DebugForAY.Log(logTag, "AY_AdsUtils ShowBanner: should show");
                AY_Data.SetInt("sys", string.Format(LAST_AD_TIME_FORMAT, adType), AY_Utils.GetUtcDtSec(), false);
                AY_AdsMgr.ShowBanner(adTag);
            }
            else
            {
                AY_DebugForAY.Log(logTag, "AY_AdsUtils ShowBanner: should not show " + adType + " " + adTag + " ret: " + ret);
            }
        }

        public static void HideADBanner()
        {
            AY_AdsMgr.HideBanner();
        }

        /// <summary>
        /// Returns true for any blocking reason from the banner gate, including "noConfig" and
        /// "UpSDKNotInited", not only purchases.
        /// </summary>
        public static bool IsRemoveAdsByAvidly()
        {
            string ret = AdBannerShouldShow("default");
            if (string.IsNullOrEmpty(ret))
            {
                AY_DebugForAY.Log(logTag, "AY_AdsUtils ShowBanner: should show");
                return false;
            }else
            {
                AY_DebugForAY.Log(logTag, "AY_AdsUtils ShowBanner: should not show Banner  ret: " + ret);
                return true;
            }
        }

        public static void ResetADBanner()
        {
            AY_AdsMgr.ResetBanner();
        }

        /// <summary>
        /// this banner view once ready ,自从ready状态时显示一次
        /// </summary>
        /// <returns></returns>
        public static bool IsADBannerAlreadyShow()
        {
            return AY_AdsMgr.IsBannerAlreadyShow();
        }

        /// <summary>
        /// this banner view currently show
        /// </summary>
        /// <returns></returns>
        public static bool IsADBannerShow()
        {
            return AY_AdsMgr.IsBannerShow();
        }

        /// <summary>
        /// A banner taller than maxAdBannerHeight always reports false. In the show mode, a banner
        /// not already visible falls through to AdTagShouldShow("ab", adTag), which advances that
        /// tag's call counter on each query.
        /// </summary>
        public static bool IsADBannerWillShow(ADBannerMode adBannerMode, float maxAdBannerHeight = 1920f, string adTag = "default")
        {
            if (GetADBannerHeight() > maxAdBannerHeight)
            {
                return false;
            }
            if (adBannerMode == ADBannerMode.alreadyShownAndShow)
            {
                return IsADBannerShow();
            }
            else if (adBannerMode == ADBannerMode.hide)
            {
                return false;
            }else
            {//show
                if(IsADBannerShow())
                {
                    return true;
                }else{
                    return AdTagShouldShow("ab", adTag) == 0;
                }
            }
        }
        public static float GetADBannerHeight()
        {
            return AY_AdsMgr.GetBannerHeight();
        }
        public static void SetAdBannerBGSytle(AY_AdBannerBGStyle adBannerBGStyle)
        {
            AY_ADBannerBG.SetADBannerBGStyle(adBannerBGStyle);
        }
        #endregion

        #region adType:reward; adTag:test
        /// <summary>
        /// Returns without calling back if the SDK is not initialized. If AY_AdsMgr cannot show, an
        /// alert opens, and the callback receives REWARD_AD_SHOW_NOT_ALREADY after the player
        /// presses OK. Other results come from AY_AdsMgr.
        /// </summary>
        public static void ShowRewardAd(System.Action<int> callback, string adTag = "Default")
        {
            if(!AY_PolyAD.isUpSDKInited){
                return;
            }
            if (AY_AdsMgr.ShowRewardAd(adTag, callback) == false)
            {
                AY_Utils.OpenAlertDialog(AY_LocalizationForAY.localizationInfo.RewardAdTitle, AY_LocalizationForAY.localizationInfo.RewardAdMsg, AY_LocalizationForAY.localizationInfo.BtnOK, () => 
                {
                    if (callback != null)
                        callback(REWARD_AD_SHOW_NOT_ALREADY);
                });
            }
        }

        /// <summary>
        /// 判断是否有可用的RewardVideo
        /// </summary>
        /// <returns><c>true</c>可用 false不可用</returns>
        public static bool IsRewardAdAvaliable()
        {
            return AY_AdsMgr.IsRewardAdAvaliable();
        }
        #endregion

        public static void RecordScreenAdShowed(string adProvider, string adTag)
        {
            // Each record call passes AY_AdsMgr's flag for whether the last ad of that kind
            // failed, so tracking can separate those views and clicks.
            AY_GTA.TrackeventAdView("screen", adProvider, adTag, AY_AdsMgr.isLastInterstitialFailed);
        }

        public static void RecordScreenAdClicked(string adProvider, string adTag)
        {
            AY_GTA.TrackeventAdClick("screen", adProvider, adTag, AY_AdsMgr.isLastInterstitialFailed);
        }

        public static void RecordReardVideoAdShowed(string adProvider, string adTag)
        {
            AY_GTA.TrackeventAdView("reward_video", adProvider, adTag, AY_AdsMgr.isLastRewardAdFailed);
        }

        public static void RecordReardVideoAdClicked(string adProvider, string adTag)
        {
            AY_GTA.TrackeventAdClick("reward_video", adProvider, adTag, AY_AdsMgr.isLastRewardAdFailed);
        }
        /// <summary>
        /// Reward counts advance only when the reward arrived. Closing early records the close but
        /// leaves every limit count unchanged.
        /// </summary>
        public static void RecordReardVideoClosed(string adProvider, string adTag, bool rewardArrived)
        {
            AY_GTA.TrackeventAdClose("reward_video", adProvider, adTag, rewardArrived, AY_AdsMgr.isLastRewardAdFailed);
            if(rewardArrived){
                AddRewardVideoShowCount(adTag);
            }
        }

        /// <summary>
        /// Receives the ad type and keeps the text before the first '-'. For example, "as" and
        /// "as-x" both become "as_default".
        /// </summary>
        private static string GetAdTagDefault(string adTag)
        {
            var parts = adTag.Split(new char[] {'-'});
            return parts[0] + "_default";
        }
    }
}
