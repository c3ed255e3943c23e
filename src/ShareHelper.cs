/*
 * Starts a Facebook or Twitter share through AY_Share and reports back through an optional
 * callback taking (shared, rewarded). Share either reports at once without waiting for the result
 * or, when a reward is involved, reports only after a successful result and sets a once flag.
 * ShareStage always waits for the result and rewards the first successful share of each stage
 * index, using a per-stage key in the "apprecorder" store.
 */
using SYVORIX.UIFrame;
using System;
using UnityEngine;
using RalbeVex.Public;

public class ShareHelper
{
    public enum Platform
    {
        Facebook,
        Twitter,
    };
    
    public static void Share(Platform platform = Platform.Facebook, bool hasReward = false, Action<bool, bool> callback = null)
    {
        if (platform == Platform.Facebook) {
            // Without a reward, the callback fires immediately with (true, false), before and
            // regardless of the share's outcome.
            if (!hasReward) {
                AY_Share.ShareWithFacebook(null, "app");
                if (callback != null)
                    callback(true, false);
            } else {
                AY_Share.ShareWithFacebook(delegate(int success) {
                    // Only a result of 0 counts as success; on any other result the callback is
                    // never called, so callers must not wait on it.
                    if (success == 0) {
                        GameApp.player.SetMeData("apprecorder", RecordKey.FBShareOnce, true, true);
                        if (callback != null) {
                            callback(true, true);
                        }
                    }
                }, "app");
            }
        } else if (platform == Platform.Twitter) {
            if (!hasReward)
            {
                AY_Share.ShareWithTwitter(AY_Localization.GetViewText("Others", "TwitterShareMessage"), null, "app");
                if (callback != null)
                    callback(true, false);
            } else {
                AY_Share.ShareWithTwitter(AY_Localization.GetViewText("Others", "TwitterShareMessage"), delegate (int success) {
                    if (success == 0)
                    {
                        GameApp.player.SetMeData("apprecorder", RecordKey.TwitterShareOnce, true, true);
                        if (callback != null)
                        {
                            callback(true, true);
                        }
                    }
                }, "app");
            }
        }
    }

    public static void ShareStage(Platform platform = Platform.Facebook, int stageIndex = 1, Action<bool, bool> callback = null)
    {
        if (platform == Platform.Twitter) {
            AY_Share.ShareWithTwitter(AY_Localization.GetViewText("Others", "TwitterShareMessage"), (int success) => {
                bool reward = false;
                // The per-stage key makes the reward one-time per stage: a second successful share
                // of stage 2 finds ShareIndex2 already set and reports (true, false).
                if (success == 0 && !GameApp.player.GetMeData<bool>("apprecorder", RecordKey.ShareStage + stageIndex)) {
                    GameApp.player.SetMeData<bool>("apprecorder", RecordKey.ShareStage + stageIndex, true, true);
                    reward = true;
                }
                if (callback != null) {
                    callback(success == 0, reward);
                }
            }, "app");
        } else if (platform == Platform.Facebook) {
            AY_Share.ShareWithFacebook((int success) => {
                bool reward = false;
                if (success == 0 && !GameApp.player.GetMeData<bool>("apprecorder", RecordKey.ShareStage + stageIndex)) {
                    GameApp.player.SetMeData<bool>("apprecorder", RecordKey.ShareStage + stageIndex, true, true);
                    reward = true;
                }
                if (callback != null) {
                    callback(success == 0, reward);
                }
            }, "app");
        }
    }
}
