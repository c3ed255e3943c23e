using RalbeVex.Public;
using SYVORIX.UIFrame;

/// <summary>
/// Test codes, typed in the cheat dialog or sent as a redeem action (restore_level becomes
/// gotolevelN). Codes are case-insensitive:
/// gotolevelN (progress and selection to level N), extrawordN (bonus words found), lucky2levelN
/// (Lucky2 task progress), postrecord (send progress to the cloud save), winmain, winall, rate, qu,
/// noninvitable, onekey, audio, collection, freestyle (switch a Player test flag), testaudio (the
/// sound test dialog). Any other code goes to the SDK's AY_Backdoor.DealCommand.
/// </summary>
public static class GameCheat
{
    /// <summary>
    /// With showResult the outcome is shown in an alert.
    /// </summary>
    public static void ExecuteCheatCode(string code, bool showResult = false)
    {
        string result = Execute(code.Trim().ToLower());
        if (showResult)
        {
            AY_Utils.OpenAlertDialog("Cheat", result, "OK", () => { });
        }
    }

    private static string Execute(string code)
    {
        Player player = GameApp.player;
        int value;
        if (TryGetValue(code, "gotolevel", out value))
        {
            player.SaveCheatNomalLevel(value, true);
            player.SetCheatSelectedLevel(value);
            player.PostCheatNormalRecoderToRemote(value);
            return "Level " + value;
        }
        if (TryGetValue(code, "extraword", out value))
        {
            player.SetCheatExtraWordCount(value);
            return "Extra words " + value;
        }
        if (TryGetValue(code, "lucky2level", out value))
        {
            player.SetCheatLucky2Level(value);
            return "Lucky2 level " + value;
        }
        switch (code)
        {
            case "postrecord":
                player.PostCheatRecoder();
                return "Record posted";
            case "winmain":
                player._win_main_panel_test = !player._win_main_panel_test;
                return code + " " + player._win_main_panel_test;
            case "winall":
                player._win_all_panel_test = !player._win_all_panel_test;
                return code + " " + player._win_all_panel_test;
            case "rate":
                player._rate_test = !player._rate_test;
                return code + " " + player._rate_test;
            case "qu":
                player._qu_test = !player._qu_test;
                return code + " " + player._qu_test;
            case "noninvitable":
                player._non_invitable_friends_test = !player._non_invitable_friends_test;
                return code + " " + player._non_invitable_friends_test;
            case "onekey":
                player._onekey_test = !player._onekey_test;
                return code + " " + player._onekey_test;
            case "audio":
                player._audio_test = !player._audio_test;
                AudioHelper.inited = false;
                AudioHelper.Init();
                return code + " " + player._audio_test;
            case "collection":
                player._collection_test = !player._collection_test;
                return code + " " + player._collection_test;
            case "freestyle":
                player._free_style = !player._free_style;
                return code + " " + player._free_style;
            case "testaudio":
                AY_ViewManager.main.PopupDialogByDef("TestAudioDialog");
                return "Audio test";
        }
        // Codes the game doesn't know go to the SDK's back door (the cheat entry is unlocked by
        // appparams/bdcode).
        return AY_Backdoor.DealCommand(code) ? "Back door: " + code : "Unknown code: " + code;
    }

    /// <summary>
    /// Reads the number after `prefix`, as in "gotolevel5".
    /// </summary>
    private static bool TryGetValue(string code, string prefix, out int value)
    {
        value = 0;
        return code.StartsWith(prefix) && int.TryParse(code.Substring(prefix.Length), out value);
    }
}
