/*
 * Decides when to offer the in-game questionnaire and the rate prompt, and records the player's
 * responses to them. Thresholds and level lists are read from the "gameparams" and "appparams"
 * stores, falling back to ParamsUtils defaults, and are parsed lazily into static fields. The
 * completion and click handlers write one-time flags into the "apprecorder" store, and the
 * RequireShow methods read those flags back, so a handler call turns later prompts off. Player
 * test flags force a single showing and are cleared when used.
 */
using System;
using System.Collections.Generic;
using RalbeVex.Public;
using SimpleJSON;
using UnityEngine;

public class RateHelper
{
    private static List<int> _requireRatePacks = new List<int>();
    private static bool paramInited = false;
    
    private static List<int> requireRatePacks
    {
        get
        {
            if (!paramInited)
            {
                string requiredStr = AY_Data.GetString("gameparams", "req_rate_packs",ParamsUtils.GetDefault<string>("req_rate_packs"));
                string[] packs = requiredStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                _requireRatePacks.Clear();
                foreach (var pStr in packs)
                {
                    int p;
                    // The TryParse result is ignored: an entry such as "x" fails, leaves p at 0,
                    // and 0 is still added. Empty entries are dropped by the split, so "3,,7,"
                    // gives only 3 and 7.
                    int.TryParse(pStr, out p);
                    _requireRatePacks.Add(p);
                }
                paramInited = true;
            }
            return _requireRatePacks;
        }
    }
    
    private static List<int> _requireRatePacksOnSublevel = new List<int>();
    private static bool paramInitedOnSublevel = false;
    
    private static List<int> requireRatePacksOnSublevel
    {
        get
        {
            if (!paramInitedOnSublevel)
            {
                // Read from its own key. RequireShowRate checks membership in this list for
                // sublevels: "3,7" gives [3, 7], so level 7 qualifies and level 8 does not.
                string requiredStr = AY_Data.GetString("gameparams", "req_rateb_packs_on_sublevel",ParamsUtils.GetDefault<string>("req_rateb_packs_on_sublevel"));
                string[] packs = requiredStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                _requireRatePacksOnSublevel.Clear();
                foreach (var pStr in packs)
                {
                    int p;
                    int.TryParse(pStr, out p);
                    _requireRatePacksOnSublevel.Add(p);
                }
                paramInited = true;
            }
            return _requireRatePacksOnSublevel;
        }
    }

    private static int _requireRatFromPack = -1;
    public static int RequireRatFromPack
    {
        get
        {
            // -1 means "not read yet". A failed parse stores and caches 0, and since every level
            // is >= 0, both prompts become eligible from the start. A configured value of -1 is
            // re-read on every access.
            if (_requireRatFromPack == -1)
            {
                var raterBeginPackStr = AY_Data.GetString("gameparams", "req_rate_pack_from",ParamsUtils.GetDefault<string>("req_rate_pack_from"));
                int.TryParse(raterBeginPackStr, out _requireRatFromPack);
            }
            return _requireRatFromPack;
        }
    }

    //==============================================问卷
    public static bool RequireShowQuestionnaire(int mainlevel)
    {
        var switchOn = AY_Data.GetInt("appparams", "qu_enable",ParamsUtils.GetDefault<int>("qu_enable"));
        if (switchOn < 1) return false;
        
        // The test flag forces one showing and is cleared at once, so the next call falls through
        // to the normal rules.
        var tSwitch = GameApp.player._qu_test;
        if (tSwitch)
        {
            GameApp.player._qu_test = false;
            return true;
        }

        //未答过
        if (!AY_Data.GetBool("apprecorder", "QuCmpl", false))
        {
            // The questionnaire shares the rate prompt's starting level: with req_rate_pack_from =
            // 5, level 4 returns false and level 5 returns true.
            return mainlevel >= RateHelper.RequireRatFromPack;
        }
        return false;
    }

    public static void HandleQuestionnaireBegin()
    {
        var e1 = new JSONClass();
        e1.Add("event_name", new JSONData("qu_begin"));
        e1.Add("v1", new JSONData(AY_GTA.TrackeventGetEventFrom()));
        AY_GTA.TrackEvent(e1);
    }

    public static void TrackQuestionCmpl(int quIdx, int selectedIdx)
    {
        var e1 = new JSONClass();
        e1.Add("event_name", new JSONData("qu_item"));
        e1.Add("v1", new JSONData(AY_GTA.TrackeventGetEventFrom()));
        // Indices are sent one-based: question 0 with option 2 is tracked as v2 = 1, v3 = 3.
        e1.Add("v2", new JSONData(quIdx + 1));
        e1.Add("v3", new JSONData(selectedIdx+1));
        AY_GTA.TrackEvent(e1);
    }

    public static void TrackQuestionnaireCmpl(string fromBtnName, int cmplCount, int completed)
    {
        var e1 = new JSONClass();
        e1.Add("event_name", new JSONData("qu_complete"));
        e1.Add("v1", new JSONData(AY_GTA.TrackeventGetEventFrom()));
        e1.Add("v2", new JSONData(completed));
        e1.Add("v3", new JSONData(fromBtnName));
        e1.Add("v4", new JSONData(cmplCount));
        AY_GTA.TrackEvent(e1);
    }

    public static void HandleQuestionnaireCmpl()
    {
        var reward = AY_Data.GetInt("appparams", "qu_reward",ParamsUtils.GetDefault<int>("qu_reward"));
        // Coins are granted before the completion flag is written. This method does not read the
        // flag itself, so repeat calls are not stopped here.
        GoodsManager.IncreaseCoin(reward, 103, reward + "_0", 1f, false);
        AY_Data.SetBool("apprecorder", "QuCmpl", true, true);
    }

    //=====================================评星逻辑
    public static bool RequireShowRate(int mainlevel, bool showOnSublevel = false)
    {
        // This is checked before the stored flags, so a test showing appears even after the player
        // has rated or emailed.
        var tSwitch = GameApp.player._rate_test;
        if (tSwitch)
        {
            GameApp.player._rate_test = false;
            return true;
        }

        //已评不再弹
        if (AY_Data.GetBool("apprecorder", "HaveClickRate", false))
            return false;

        //已通过写信给开发者的操作为用户解忧，不再触发评星
        if (AY_Data.GetBool("apprecorder", "HaveClickEmailWithRate", false))
            return false;

        bool rst = false;
        if (!showOnSublevel)
        {
            rst = mainlevel >= RequireRatFromPack;
        }
        else
        {
            rst = RateHelper.requireRatePacksOnSublevel.IndexOf(mainlevel) > -1;
        }

        return rst;
    }

    public static void HandleRateBtnClicked(string fromBtnName)
    {
        // The flag is set before the store opens, so RequireShowRate returns false from now on,
        // whether or not a rating is actually left.
        AY_Data.SetBool("apprecorder", "HaveClickRate", true, true);
        AY_RalbeVex.RateApp();
    }

    public static void HandleEmailBtnClickedWithRate()
    {
        AY_Data.SetBool("apprecorder", "HaveClickEmailWithRate", true, true);
        AY_WebView.ShowSupport();
    }
}
