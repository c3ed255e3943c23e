// Stand-in for the Polymer ad SDK (namespace Polymer): PolyBaseApi, the SDK's calls. The network always has ads
// ready (unless PolyADSDK.adsReady is false) and shows them at once: an interstitial reports shown then closed, a
// rewarded video opened, clicked (only when PolyADSDK.adsClicked is set), given, then closed (so the game pays its
// reward), a banner shown. The EU check answers
// "not an EU user". Every report comes through PolyADSDK's callbacks on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Polymer
{
    public static class PolyBaseApi
    {
        const string rewardPlaceId = "reward_video";

        static UPConstant.UPAccessPrivacyInfoStatusEnum s_PrivacyStatus = UPConstant.UPAccessPrivacyInfoStatusEnum.UPAccessPrivacyInfoStatusNotStart;
        static Action<string, string> s_RewardLoaded;
        static Action<string, string> s_RewardLoadFailed;
        static bool s_BannerShown;

        public static void initPolyAdSDK()
        {
            Debug.Log("PolyBaseApi.initPolyAdSDK");
            PolyADSDK.Post(() =>
            {
                if (PolyADSDK.AvidlySDKInitFinishedCallback != null)
                {
                    PolyADSDK.AvidlySDKInitFinishedCallback(true, "init finished");
                }
            });
        }

        public static void initAbtConfigJson(string gameAccountId, bool completeTask, int isPaid, string promotionChannelName, string gender, int age, List<string> tags)
        {
            Debug.Log(string.Format("PolyBaseApi.initAbtConfigJson account:{0} completeTask:{1} isPaid:{2}", gameAccountId, completeTask, isPaid));
        }

        // The placement's A/B config JSON, or null when the network has none for it.
        public static string getAbtConfig(string placeId)
        {
            string config;
            if (placeId != null && PolyADSDK.abtConfigs.TryGetValue(placeId, out config))
            {
                return config;
            }
            return null;
        }

        public static bool isInterstitialReady(string placeId)
        {
            return PolyADSDK.adsReady;
        }

        public static bool isRewardReady()
        {
            return PolyADSDK.adsReady;
        }

        public static void showIntersitialAd(string placeId)
        {
            if (!PolyADSDK.adsReady)
            {
                return;
            }
            PolyADSDK.Post(() =>
            {
                PolyADSDK.Report(PolyADSDK.AvidlyInterstitialDidShowCallback, placeId, "shown");
                PolyADSDK.Report(PolyADSDK.AvidlyInterstitialDidCloseCallback, placeId, "closed");
            });
        }

        // A video watched to the end: opened, clicked if the player clicks ads, reward given, closed; then the next
        // video is loaded. Without an ad ready it only closes, with no reward.
        public static void showRewardAd(string placeId)
        {
            bool ready = PolyADSDK.adsReady;
            bool clicked = PolyADSDK.adsClicked;
            PolyADSDK.Post(() =>
            {
                if (ready)
                {
                    PolyADSDK.Report(PolyADSDK.AvidlyRewardDidOpenCallback, placeId, "opened");
                    if (clicked)
                    {
                        PolyADSDK.Report(PolyADSDK.AvidlyRewardDidClickCallback, placeId, "clicked");
                    }
                    PolyADSDK.Report(PolyADSDK.AvidlyRewardDidGivenCallback, placeId, "given");
                }
                PolyADSDK.Report(PolyADSDK.AvidlyRewardDidCloseCallback, placeId, "closed");
                ReportRewardLoad();
            });
        }

        public static void showBannerAdAtBottom(string placeId)
        {
            if (!PolyADSDK.adsReady)
            {
                return;
            }
            s_BannerShown = true;
            PolyADSDK.Post(() => PolyADSDK.Report(PolyADSDK.AvidlyBannerDidShowCallback, placeId, "shown"));
        }

        public static void removeBannerAdAt(string placeId)
        {
            if (!s_BannerShown)
            {
                return;
            }
            s_BannerShown = false;
            PolyADSDK.Post(() => PolyADSDK.Report(PolyADSDK.AvidlyBannerDidRemoveCallback, placeId, "removed"));
        }

        // The first video's load is reported once the callbacks are set.
        public static void setRewardVideoLoadCallback(Action<string, string> loadSuccess, Action<string, string> loadFailed)
        {
            s_RewardLoaded = loadSuccess;
            s_RewardLoadFailed = loadFailed;
            PolyADSDK.Post(ReportRewardLoad);
        }

        static void ReportRewardLoad()
        {
            if (PolyADSDK.adsReady)
            {
                PolyADSDK.Report(s_RewardLoaded, rewardPlaceId, "loaded");
            }
            else
            {
                PolyADSDK.Report(s_RewardLoadFailed, rewardPlaceId, "no fill");
            }
        }

        public static UPConstant.UPAccessPrivacyInfoStatusEnum getAccessPrivacyInfoStatus()
        {
            return s_PrivacyStatus;
        }

        public static void notifyAccessPrivacyInfoStatus(Action<UPConstant.UPAccessPrivacyInfoStatusEnum, string> callback)
        {
            s_PrivacyStatus = UPConstant.UPAccessPrivacyInfoStatusEnum.UPAccessPrivacyInfoStatusAccepted;
            PolyADSDK.Post(() =>
            {
                if (callback != null)
                {
                    callback(s_PrivacyStatus, "accepted");
                }
            });
        }

        public static void isEuropeanUnionUser(Action<bool, string> callback)
        {
            PolyADSDK.Post(() =>
            {
                if (callback != null)
                {
                    callback(false, "not an EU user");
                }
            });
        }

        public static void setManifestPackageName(string packageName)
        {
            Debug.Log("PolyBaseApi.setManifestPackageName " + packageName);
        }

        // The exit ad: the network has none to show here.
        public static void onBackPressed()
        {
            Debug.Log("PolyBaseApi.onBackPressed: no exit ad");
        }
    }
}
