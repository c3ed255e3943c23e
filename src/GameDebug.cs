using RalbeVex.Public;
using UnityEngine;

/// <summary>
/// Game-side diagnostics, written to the log only in debug builds (AY_RalbeVex debug flag).
/// </summary>
public static class GameDebug
{
    public static void LogError(object message)
    {
        if (AY_RalbeVex.GetDebug())
        {
            Debug.LogError(message);
        }
    }
}
