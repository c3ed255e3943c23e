// Stand-in for the Polymer ad SDK (namespace Polymer): PolyADSDK, the object through which the SDK reports its
// events to the game. Reports are queued by PolyBaseApi and delivered in order on the next frame of the engine loop.
// Test hooks: adsReady (false: no interstitial or rewarded video is ready, and a banner does not show;
// POLY_ADS_READY=0 sets it at start), adsClicked (true: the player clicks each rewarded video; POLY_AD_CLICKED=1 sets
// it at start) and abtConfigs (the A/B configs the ad network hands out, by placement id, read from
// Polymer/abt_configs.json beside the program: {"<placement>":{<config>},..}).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Polymer
{
    public class PolyADSDK : MonoBehaviour
    {
        public static Action<bool, string> AvidlySDKInitFinishedCallback;

        public static Action<string, string> AvidlyInterstitialDidShowCallback;
        public static Action<string, string> AvidlyInterstitialDidClickCallback;
        public static Action<string, string> AvidlyInterstitialDidCloseCallback;

        public static Action<string, string> AvidlyRewardDidOpenCallback;
        public static Action<string, string> AvidlyRewardDidClickCallback;
        public static Action<string, string> AvidlyRewardDidCloseCallback;
        public static Action<string, string> AvidlyRewardDidGivenCallback;
        public static Action<string, string> AvidlyRewardDidAbandonCallback;

        public static Action<string, string> AvidlyBannerDidShowCallback;
        public static Action<string, string> AvidlyBannerDidClickCallback;
        public static Action<string, string> AvidlyBannerDidRemoveCallback;

        public static Action<string, string> AvidlyExitAdDidShowCallback;
        public static Action<string, string> AvidlyExitAdDidClickCallback;
        public static Action<string, string> AvidlyExitAdDidClickMoreCallback;
        public static Action<string, string> AvidlyExitAdOnExitCallback;
        public static Action<string, string> AvidlyExitAdOnCancelCallback;

        // Test hook: whether the network has an ad to show.
        public static bool adsReady = Environment.GetEnvironmentVariable("POLY_ADS_READY") != "0";

        // Test hook: whether the player clicks the rewarded video while it plays.
        public static bool adsClicked = Environment.GetEnvironmentVariable("POLY_AD_CLICKED") == "1";

        // Test hook: A/B config JSON by placement id ("global" holds the shared limits).
        public static Dictionary<string, string> abtConfigs = ReadConfigs(Path.Combine(AppContext.BaseDirectory, "Polymer/abt_configs.json"));

        static Dictionary<string, string> ReadConfigs(string file)
        {
            Dictionary<string, string> configs = new Dictionary<string, string>();
            foreach (KeyValuePair<string, JsonNode> config in JsonNode.Parse(File.ReadAllText(file)).AsObject())
            {
                configs[config.Key] = config.Value.ToJsonString();
            }
            return configs;
        }

        static PolyADSDK s_Instance;
        static List<Action> s_Reports = new List<Action>();

        // Queues a report for the next frame. The reporting object is made on first use.
        internal static void Post(Action report)
        {
            if (ReferenceEquals(s_Instance, null))
            {
                s_Instance = new GameObject("PolyADSDK").AddComponent<PolyADSDK>();
            }
            s_Reports.Add(report);
        }

        internal static void Report(Action<string, string> callback, string placeId, string message)
        {
            if (callback != null)
            {
                callback(placeId, message);
            }
        }

        void Update()
        {
            if (s_Reports.Count == 0)
            {
                return;
            }
            List<Action> reports = new List<Action>(s_Reports);
            s_Reports.Clear();
            foreach (Action report in reports)
            {
                try
                {
                    report();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
