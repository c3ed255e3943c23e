/*
 * Routes banner, interstitial and rewarded ads to provider objects kept in a static map keyed by
 * one-character codes. Providers are chosen from per-format sort strings read from AY_Data. Init
 * must run first: it registers the provider and hooks the pause/resume event, and on each resume
 * interstitials are re-requested after a delay and rewarded ads are reloaded. Interstitial and
 * rewarded shows rotate through their sort string with a counter, so successive calls start at
 * different providers, and each call tries as many positions as the string has characters before
 * reporting a miss. Banner visibility is gated by a per-source vote map and a shared bannerShow
 * flag that the banner coroutine polls every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalbeVex.Public;

namespace RalbeVex.Private{
    public class AY_AdsMgr{
        /// <summary>
        /// Keyed by a single character as it appears in the sort strings and filled only by AddAds,
        /// so before Init every lookup misses and each wrapper returns its fallback value.
        /// </summary>
        private static Dictionary<string, AY_BaseAds> adsMap = new Dictionary<string, AY_BaseAds>();
        /// <summary>
        /// Rotation cursor for ShowRewardAd, kept only in memory, so it restarts at 0 on each
        /// launch, unlike the persisted interstitial counter.
        /// </summary>
        private static int showRewardAdCount = 0;
        /// <summary>
        /// Cached banner provider code, set lazily by GetCurrentBannerProvider and overwritten by
        /// each attempt in ShowBannerEnumerator.
        /// </summary>
        private static string currentBannerProvider;
        /// <summary>
        /// Guards ShowBannerEnumerator: a second run exits at once while another is still cycling
        /// providers.
        /// </summary>
        private static bool adBannerLoading = false;
        /// <summary>
        /// Latest banner request. ShowBanner sets it, HideBanner clears it, and the banner
        /// coroutine hides and stops once it reads false.
        /// </summary>
        private static bool bannerShow = false;
        /// <summary>
        /// One entry per control source. A banner shows only while every source that has called
        /// ShowBanner or HideBanner last chose show; for example, HideBanner("menu") followed by
        /// ShowBanner("game") returns false because the "menu" entry stays false.
        /// </summary>
        private static Dictionary<string, bool> adBannerShowMgr = new Dictionary<string, bool>();
        /// <summary>
        /// Each sort string is cached after its first non-empty read, so later changes to the
        /// stored values are not seen during this run.
        /// </summary>
        private static string bannerAdSort;
        private static string interstitialAdSort;
        private static string rewardAdStort;
        /// <summary>
        /// Reset at the start of each ShowInterstitial call and set once any provider attempt
        /// fails, even if a later attempt succeeds.
        /// </summary>
        public static 

		bool isLastInterstitialFailed = false;
        /// <summary>
        /// Same rule as the interstitial flag, applied by ShowRewardAd.
        /// </summary>
        public static bool isLastRewardAdFailed = false;

        /// <summary>
        /// 插屏广告显示次数计数
        /// </summary>
        static int showInterstitialCount{
            // Stored in AY_Data under "sys" so the interstitial rotation carries over between
            // launches; every read and write goes through storage.
            set{AY_Data.SetInt("sys", "show_interstitial_count", value, false);}
            get{ return AY_Data.GetInt("sys", "show_interstitial_count", 0);}
        }
    
        /// <summary>
        /// Must run once before any other call. A second call throws, because Dictionary.Add
        /// rejects the existing "p" key.
        /// </summary>
        public static void Init(){
            AddAds();
            AY_Helper.AddOnSystem(OnSystem);
        }

        /// <summary>
        /// 添加广告平台
        /// </summary>
        static void AddAds(){
			// Registers the only provider, under code "p", which is also the fallback banner
			// provider.
			adsMap.Add("p", new AY_PolyAD((AdType)7));
        }

        /// <summary>
        /// 添加banner广告平台
        /// </summary>
        static void AddAdsBanner(){
        }


        /// <summary>
        /// Acts only when pauseStatus is false, that is, on resume. Each resume starts a new
        /// interstitial coroutine, unless ads are removed.
        /// </summary>
        static void OnSystem(bool pauseStatus){
            if(!pauseStatus){
                if(!AY_AdsUtils.IsRemoveAds()){
                    AY_Helper.GetInstance().StartCoroutine(RefreshInterstitial());
                }

                RefreshRewardAd();
            }
        }

        /// <summary>
        /// Waits 60 seconds before each distinct provider, so with the list ["p","x"] requests go
        /// out at about 60 s and 120 s. Providers missing from adsMap or currently showing are
        /// skipped.
        /// </summary>
        static IEnumerator RefreshInterstitial(){
            foreach(var adProvider in GetInterstitialList()){
                yield return new WaitForSeconds(60f);

				if(adsMap.ContainsKey(adProvider) && !adsMap[adProvider].IsInterstitialShowing()){
                    adsMap[adProvider].RequestInterstitial();
                }
            }
        }

        public static void RefreshRewardAd(){
            foreach(var adProvider in GetRewardAdList()){
				// Loads only providers that are registered, not already loaded and not currently
				// showing, so a playing rewarded ad is not disturbed.
				if(adsMap.ContainsKey(adProvider) && ! adsMap[adProvider].IsRewardAdLoaded() && !adsMap[adProvider].IsRewardAdShowing()){
                    adsMap[adProvider].LoadRewardAds();
                }
            }
        }

        /// <summary>
        /// 重置屏幕方向
        /// </summary>
        public static void ResetOrientation(){
            // Clamps the stored value into 1..5 before casting to Unity's ScreenOrientation. For
            // example, a stored 0 becomes 1 and a stored 7 becomes 5.
            int orientationType = AY_Data.GetInt("appcfg", "orientation_type", 0);
            if(orientationType <= 0){
                orientationType = 1;
            }
			if(orientationType > 5){
				orientationType = 5;
			}
            Screen.orientation = (ScreenOrientation)orientationType;
            AY_DebugForAY.Log("ads", "Reset orientation: " + Screen.orientation);
        }
        
        /// <summary>
        /// 获取当前banner所属的广告平台
        /// </summary>
        /// <returns>广告平台名称</returns>
        private static string GetCurrentBannerProvider(){
            // Resolved from the first character of the banner sort only when nothing is cached
            // yet; the cached value is then reused until something overwrites it.
            if (string.IsNullOrEmpty(currentBannerProvider)){
                string sortStr = GetBannerSort();
                if (!string.IsNullOrEmpty(sortStr)){
                    string adProvider = sortStr[0].ToString();
                    if (adsMap.ContainsKey(adProvider)){
                        currentBannerProvider = adsMap[adProvider].adProviderShort;
                    }
                }
            }

            // Falls back to "p" when the first sort character is not a registered provider, so
            // callers always get a non-empty code.
            if (string.IsNullOrEmpty(currentBannerProvider)){
                currentBannerProvider = "p";
            }
            return currentBannerProvider;
        }

        /// <summary>
        /// 显示banner广告
        /// </summary>
        /// <param name="adTag">广告打点</param>
        /// <param name="controlSource">banner广告显示控制来源</param>
        /// <param name="isSlience">是否为无显示上报</param>
        /// <returns>是否开始显示广告</returns>
        public static bool ShowBanner(string adTag, string controlSource = "game", bool isSlience = false){
            // The caller's own vote is recorded first, so a rejected call still leaves this source
            // marked as wanting a banner.
            adBannerShowMgr[controlSource] = true;
            if (adBannerShowMgr.ContainsValue(false)){
                return false;
            }

            bannerShow = true;

			// Tries only the current provider, with no fallback to the other codes in the banner
			// sort.
			return ShowBannerInternal(GetCurrentBannerProvider(), adTag, isSlience);
        }

        /// <summary>
        /// Tries banner providers in sort order until one shows, the banner is hidden, or the list
        /// runs out. It updates currentBannerProvider on each attempt, so after a success the
        /// getters refer to the provider that showed.
        /// </summary>
        static IEnumerator ShowBannerEnumerator(string adTag, bool isSlience){
            if (adBannerLoading){
                AY_DebugForAY.Log("ads", "ShowBannerEnumerator: adBannerLoading.");
                yield break;
            }

            adBannerLoading = true;

            string adbSort = GetBannerSort();
            AY_DebugForAY.Log("ads", "ShowBannerEnumerator: " + adbSort);
            if (!string.IsNullOrEmpty(adbSort) && adbSort.Length > 0){
                int failedCount = 0;
                while (failedCount < adbSort.Length){
                    // failedCount stays below adbSort.Length inside the loop, so the modulo leaves
                    // it unchanged and providers are tried in order from the first.
                    string adProvider = adbSort[failedCount%adbSort.Length].ToString();
                    bool adShowSuccess = false;
                    currentBannerProvider = adProvider;
                    if (ShowBannerInternal(adProvider, adTag, isSlience)){
                        AY_BaseAds ad = adsMap[adProvider];
                        float startTime = Time.time;
                        // Polls once per frame after a show call was accepted, waiting for a
                        // confirmed display or a reason to give up.
                        while(true){
                            if (bannerShow == false){
                                ad.HideBanner(isSlience);
                                AY_DebugForAY.Log("ads", "ShowBannerEnumerator yield break for bannershow false!");
                                break;
                            }
                            if (ad.IsBannerAlreadyShow()){
                                adShowSuccess = true;
                                break;
                            }
                            // Gives up on this provider on a reported load failure, when it stops
                            // reporting the banner as shown, or after 10 seconds of scaled game
                            // time.
                            if (ad.bannerLoadFailed || !ad.IsBannerShow() || Time.time - startTime > 10f){
                                AY_DebugForAY.LogFormat("ads", "bannerLoadFailed: {0} !IsBannerShow:{1} timeout:{2}", ad.bannerLoadFailed, !ad.IsBannerShow(), Time.time - startTime > 5);
                                ad.HideBanner(isSlience);
                                break;
                            }
                            yield return null;
                        }
                    }

                    // Stops cycling on success, or when a HideBanner call arrived during the
                    // attempt.
                    if (adShowSuccess || !bannerShow){
                        AY_DebugForAY.LogFormat("ads", "ShowBannerEnumerator Done, adShowSuccess:{0} bannerShow:{1} currentBannerProvider:{2}", adShowSuccess, bannerShow, currentBannerProvider);
                        break;
                    }

                    failedCount++;
                }
            }

            // Cleared whether the loop succeeded or ran out of providers, so the next run can
            // start.
            adBannerLoading = false;
        }

        static bool ShowBannerInternal(string adProvider, string adTag, bool isSlience){
            if (!adsMap.ContainsKey(adProvider)) return false;

            return adsMap[adProvider].ShowBanner(adTag, isSlience);
        }

        /// <summary>
        /// 隐藏banner广告
        /// </summary>
        /// <param name="controlSource">banner广告显示控制来源</param>
        /// <param name="isSlience">是否为无显示上报</param>
        public static void HideBanner(string controlSource = "game", bool isSlience = false){
            // Marks this source as hiding, which also makes later ShowBanner calls fail until this
            // same source shows again.
            adBannerShowMgr[controlSource] = false;
            bannerShow = false;
            string sortStr = GetBannerSort();
            // Hides every character of the banner sort, so a repeated code hides that provider
            // more than once. GetBannerSort never returns empty.
            for(int i = 0; i < sortStr.Length; i++) {
                string adProvider = sortStr[i].ToString();
                HideBannerInternal(adProvider, isSlience);
            }
        }

        static void HideBannerInternal(string adProvider, bool isSlience){
            if (!adsMap.ContainsKey(adProvider)) return;

            adsMap[adProvider].HideBanner(isSlience);
        }

        /// <summary>
        /// banner广告尺寸刷新
        /// </summary>
        public static void RefreshBanner() {
            string adProvider = GetCurrentBannerProvider();
            if(adsMap.ContainsKey(adProvider)){
                adsMap[adProvider].RefreshBanner();
            }

        }

        /// <summary>
        /// 当前banner是否显示
        /// </summary>
        public static bool IsBannerShow(){
            return IsBannerShow(GetCurrentBannerProvider());
        }

        public static bool IsBannerShow(string adProvider){
            if (!adsMap.ContainsKey(adProvider)) return false;

            return adsMap[adProvider].IsBannerShow();
        }

        /// <summary>
        /// 是否已经有banner广告展现出来，不代表当前调接口正在显示的那个広告
        /// </summary>
        /// <returns></returns>
        public static bool IsBannerAlreadyShow(){
            return IsBannerAlreadyShow(GetCurrentBannerProvider());
        }
       
        public static bool IsBannerAlreadyShow(string adProvider){
            if (!adsMap.ContainsKey(adProvider)) return false;

            return adsMap[adProvider].IsBannerAlreadyShow();
        }

        public static int GetBannerHeight(RectTransform destTransform = null){
            if (adsMap.ContainsKey(GetCurrentBannerProvider())){
                return (int) adsMap[GetCurrentBannerProvider()].GetBannerHeight(destTransform);
            }else{
                // A fixed height of 100 is returned when the current provider is not registered.
                return 100;
            }
        }

        /// <summary>
        /// 重载banner
        /// </summary>
        public static void ResetBanner(){
        }

        /// <summary>
        /// 获取banner广告平台轮询顺序
        /// </summary>
        /// <returns></returns>
        public static string GetBannerSort(){
            // A "sys" debug override wins over the "appparams" value, and "a" is used when both
            // are empty.
            if (string.IsNullOrEmpty(bannerAdSort)){
                bannerAdSort = AY_Data.GetString("sys", "debug_madb", string.Empty);
            }
            if (string.IsNullOrEmpty(bannerAdSort)){
                bannerAdSort = AY_Data.GetString("appparams", "madb", string.Empty);
            }
            if (string.IsNullOrEmpty(bannerAdSort)){
                bannerAdSort = "a";
            }
            return bannerAdSort;
        }

        /// <summary>
        /// 显示插屏广告
        /// </summary>
        /// <param name="adTag">广告打点</param>
        public static bool ShowInterstitial(string adTag){
            // Tries up to sortStr.Length positions, advancing the persisted counter on every
            // attempt. With sort "ab" and a counter of 3, "b" is tried first; if it fails the
            // counter becomes 4 and "a" is tried, and two failures end the loop.
            isLastInterstitialFailed = false;
            string sortStr = GetInterstitialSort();
            if (!string.IsNullOrEmpty(sortStr) && sortStr.Length > 0){
                List<string> failedList = new List<string>();
                while (failedList.Count < sortStr.Length){
                    string adProvider = sortStr[showInterstitialCount % sortStr.Length].ToString();
                    showInterstitialCount++;
                    if(ShowInterstitial(adProvider, adTag)){
                        AY_DebugForAY.Log("ads", "ShowInterstitial success:" + adProvider);
                        return true;
                    }else{
                        isLastInterstitialFailed = true;
                        AY_DebugForAY.Log("ads", "ShowInterstitial failed:" + adProvider);
                        failedList.Add(adProvider);
                    }
                }
            }
            // Reached when the sort string is empty or every attempt failed, and it reports the
            // whole sort string as missed.
            AY_GTA.TrackeventAdMiss("screen", sortStr);
            return false;
        }

		public static bool ShowInterstitial(string adProvider, string adTag){
            if (!adsMap.ContainsKey(adProvider)) return false;

			return adsMap[adProvider].ShowInterstitial(adTag);
        }

        public static bool IsInterstitialShow(string adProvider){
            if (adsMap.ContainsKey(adProvider)){
                return  adsMap[adProvider].IsInterstitialShowing();
            }
            return false;
        }

        public static bool IsInterstitialReady(string adTag){
            // Checks every registered provider, not only those in the interstitial sort.
            foreach(var ad in adsMap.Values){
                if(ad.IsInterstitialReady(adTag)) return true;
            }
            return false;
        }

        public static bool IsInterstitialShow(){
            foreach(var ad in adsMap.Values){
                if(ad.IsInterstitialShowing()) return true;
            }
            return false;
        }


        public static List<string> GetInterstitialList(){
            string sortStr = GetInterstitialSort();

            var list = new List<string>();
            // Keeps the first occurrence of each character, so "aba" gives ["a","b"].
            for(int i = 0; i < sortStr.Length; i++){
                if(!list.Contains(sortStr[i].ToString())){
                    list.Add(sortStr[i].ToString());
                }
            }
            return list;
        }

        public static string GetInterstitialSort(){
            if (string.IsNullOrEmpty(interstitialAdSort)){
                interstitialAdSort = AY_Data.GetString("sys", "debug_mads", string.Empty);
            }
            if (string.IsNullOrEmpty(interstitialAdSort)){
                interstitialAdSort = AY_Data.GetString("appparams", "mads", string.Empty);   
            }
            // Has no default, so it can be empty; then ShowInterstitial reports a miss and
            // RefreshInterstitial requests nothing.
            return interstitialAdSort;
        }

        /// <summary>
        /// 显示激励视频广告
        /// </summary>
        /// <param name="callback">广告展示完成回调</param>
        public static bool ShowRewardAd(string adTag, System.Action<int> callback){
            isLastRewardAdFailed = false;
            string sortStr = GetRewardAdSort();
            if (!string.IsNullOrEmpty(sortStr) && sortStr.Length > 0){
                List<string> failedList = new List<string>();
                // Same rotation as ShowInterstitial, but driven by the in-memory
                // showRewardAdCount.
                while (failedList.Count < sortStr.Length){
                    string adProvider = sortStr[showRewardAdCount % sortStr.Length].ToString();
                    showRewardAdCount++;
                    if(ShowRewardAd(adProvider, adTag, callback)){
                        AY_DebugForAY.Log("ads", "ShowRewardAd success:" + adProvider);
                        return true;
                    }else{
                        isLastRewardAdFailed = true;
                        AY_DebugForAY.Log("ads", "ShowRewardAd failed:" + adProvider);
                        failedList.Add(adProvider);
                    }
                }
            }
            AY_GTA.TrackeventAdMiss("reward_video", sortStr);
            return false;
        }

        public static bool ShowRewardAd(string adProvider, string adTag, System.Action<int> callback){
            if (!adsMap.ContainsKey(adProvider)) return false;
            var ad = adsMap[adProvider];
            // An unloaded provider starts loading and counts as a failed attempt, so the caller's
            // loop moves on to the next code.
            if(ad.IsRewardAdLoaded()){
                ad.ShowRewardAd(callback, adTag);
				return true;
            }else{
                ad.LoadRewardAds();
                return false;
            }
        }

        public static bool IsRewardAdShow(){
            foreach(var ad in adsMap.Values){
                if(ad.IsRewardAdShowing()) return true;
            }
            return false;
        }

        public static bool IsRewardAdAvaliable(){
            // Only providers listed in the rewarded sort count, unlike IsRewardAdShow, which
            // checks every registered provider.
            foreach(var adProvider in GetRewardAdList()){
                if(adsMap.ContainsKey(adProvider) && adsMap[adProvider].IsRewardAdLoaded()){
                    return true;
                }
            }
            return false;
        }

        public static List<string> GetRewardAdList(){
            string sortStr = GetRewardAdSort();

            var list = new List<string>();
            for(int i = 0; i < sortStr.Length; i++){
                if(!list.Contains(sortStr[i].ToString())){
                    list.Add(sortStr[i].ToString());
                }
            }
            return list;
        }

        /// <summary>
        /// Uses the same source order as the other sorts, debug key first, and likewise has no
        /// default.
        /// </summary>
        public static string GetRewardAdSort(){
            if (string.IsNullOrEmpty(rewardAdStort)){
                rewardAdStort = AY_Data.GetString("sys", "debug_madrv", string.Empty);
            }
            if (string.IsNullOrEmpty(rewardAdStort)){
                rewardAdStort = AY_Data.GetString("appparams", "madrv", string.Empty);
            }
            return rewardAdStort;
        }

        private static System.Action<bool> xp;
    }

}
