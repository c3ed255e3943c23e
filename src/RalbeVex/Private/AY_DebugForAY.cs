using System.Collections.Generic;
using UnityEngine;
using RalbeVex.Public;

namespace RalbeVex.Private
{
    /// <summary>
    /// The SDK's log, by tag. A tag switched on or off by SetLogEnable keeps that setting;
    /// every other tag logs only while debug is on (AY_RalbeVex.SetDebug or the build settings).
    /// </summary>
    public static class AY_DebugForAY
    {
        private static Dictionary<string, bool> logEnableMap = new Dictionary<string, bool>();

        public static void Log(string tag, string msg)
        {
            if (IsLogEnable(tag))
            {
                Debug.Log(string.Format("[{0}] {1}", tag, msg));
            }
        }

        /// <summary>
        /// The message is formatted only when the tag logs.
        /// </summary>
        public static void LogFormat(string tag, string format, params object[] args)
        {
            if (IsLogEnable(tag))
            {
                Log(tag, string.Format(format, args));
            }
        }

        public static void SetLogEnable(string[] tags, bool enable)
        {
            foreach (string tag in tags)
            {
                logEnableMap[tag] = enable;
            }
        }

        private static bool IsLogEnable(string tag)
        {
            bool enable;
            if (tag != null && logEnableMap.TryGetValue(tag, out enable))
            {
                return enable;
            }
            return RalbeVexSettings.GetDebug() || AY_RalbeVex.GetDebug();
        }
    }
}
