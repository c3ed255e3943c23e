using System.IO;
using RalbeVex.Public;
using SimpleJSON;
using UnityEngine;

namespace RalbeVex.Private
{
    /// <summary>
    /// Takes tracking events from AY_GTA and appends each as one JSON line,
    /// {"base":{..},"event":{..}}, to gta_events.jsonl in the app's folder. With debug on, each line
    /// is also logged.
    /// </summary>
    public static class AY_GTA_Uploader
    {
        private const string logTag = "gta";
        private const string EVENT_FILE = "gta_events.jsonl";

        private static bool debug = false;

        public static void Init()
        {
            AY_DebugForAY.Log(logTag, "AY_GTA_Uploader: events go to " + GetEventFilePath());
        }

        public static void SetDebug(bool isDebug)
        {
            debug = isDebug;
        }

        public static void UploadEvent(JSONNode baseParams, JSONNode eventParams)
        {
            JSONNode line = JSONNode.Parse("{}");
            line["base"] = baseParams;
            line["event"] = eventParams;
            string text = line.ToString();
            File.AppendAllText(GetEventFilePath(), text + "\n");
            if (debug)
            {
                Debug.Log("AY_GTA_Uploader: " + text);
            }
        }

        private static string GetEventFilePath()
        {
            return Path.Combine(AY_File.GetInternalStoragePath(), EVENT_FILE);
        }
    }
}
