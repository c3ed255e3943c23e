using RalbeVex.Public;
using SimpleJSON;

/// <summary>
/// The game's second set of analytics events (shop entry, level start and end, money changes,
/// tutorial steps, play time, ad entry points). Each is an AY_GTA event: event_name plus the
/// values as v1, v2, ... in argument order, signed and handed to the uploader by AY_GTA.TrackEvent.
/// </summary>
public static class EventTrackHelper
{
    /// <summary>
    /// A shop opened; the payload names where it was opened from.
    /// </summary>
    public static void LogSHOP_1(string developerPayload)
    {
        Track("shop_1", developerPayload);
    }

    public static void LogMAIN_2(string level)
    {
        Track("main_2", level);
    }

    public static void LogMAIN_3(string level, int passed, int playSeconds, int coinsGot, int coinsUsed)
    {
        Track("main_3", level, passed, playSeconds, coinsGot, coinsUsed);
    }

    /// <summary>
    /// direction 0 is a gain and 1 a spend; reason is the source code or the use tag.
    /// </summary>
    public static void LogMONEY_CHANGE(string itemId, int count, int balance, int direction, string reason)
    {
        Track("money_change", itemId, count, balance, direction, reason);
    }

    public static void LogNEW_USER_GUIDE(string step)
    {
        Track("new_user_guide", step);
    }

    public static void LogDuration(int playSeconds)
    {
        Track("duration", playSeconds);
    }

    /// <summary>
    /// An interstitial entry point was reached: whether an ad was ready and what happened.
    /// </summary>
    public static void LogADV_IL_ENTRY_SHOW(string adTag, int ready, string result)
    {
        Track("adv_il_entry_show", adTag, ready, result);
    }

    /// <summary>
    /// A rewarded-video button was considered: ad ready, button shown, and why not if hidden.
    /// </summary>
    public static void LogADV_RDA_ENTRY_SHOW(string adTag, int ready, int shown, string reason)
    {
        Track("adv_rda_entry_show", adTag, ready, shown, reason);
    }

    public static void LogADV_RDA_ENTRY_CLICK(string adTag, int ready, int clicked)
    {
        Track("adv_rda_entry_click", adTag, ready, clicked);
    }

    private static void Track(string eventName, params object[] values)
    {
        JSONNode json = JSONNode.Parse("{}");
        json["event_name"] = eventName;
        for (int i = 0; i < values.Length; i++)
        {
            json["v" + (i + 1)] = values[i] == null ? string.Empty : values[i].ToString();
        }
        AY_GTA.TrackEvent(json);
    }
}
