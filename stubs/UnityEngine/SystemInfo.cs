// Stand-in for the Unity engine: UnityEngine.SystemInfo (a desktop device; the unique id is kept in the data folder).
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device_id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }

        public static string deviceModel { get { return "StandIn Desktop"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }
}
