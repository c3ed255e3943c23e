using System;
using RalbeVex.Private;

/// <summary>
/// Delayed calls for code that has no MonoBehaviour of its own, date and id helpers.
/// </summary>
public static class GameUtils
{
    public static void WaitForSecondsDo(float seconds, Action action)
    {
        AY_Helper.PerformWithDelay(seconds, action);
    }

    public static void WaitForFramesDo(int frames, Action action)
    {
        AY_Helper.PerformWithDelayFrame(frames, action);
    }

    /// <summary>
    /// Calendar days from `from` to `to`, times of day ignored: 2016-02-24 23:00 to 2016-02-26
    /// 01:00 is 2.
    /// </summary>
    public static int DateDiff(DateTime from, DateTime to)
    {
        return (to.Date - from.Date).Days;
    }

    /// <summary>
    /// Reads a base-32 number written with the digits 0-9 and a-v (either case), as puzzle ids
    /// are: "10" is 32, "v" is 31.
    /// </summary>
    public static int Base32To10(string base32)
    {
        int value = 0;
        foreach (char c in base32.ToLowerInvariant())
        {
            int digit = c <= '9' ? c - '0' : c - 'a' + 10;
            value = value * 32 + digit;
        }
        return value;
    }
}
