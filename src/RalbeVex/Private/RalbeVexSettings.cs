using UnityEngine;

namespace RalbeVex.Private
{
    /// <summary>
    /// Build settings of the SDK, kept as the asset Resources/RalbeVexSettings. The build fills in
    /// the build time, commit and cloud build id; without the asset every value is at its default
    /// (debug off).
    /// </summary>
    public class RalbeVexSettings : ScriptableObject
    {
        private const string settingsAssetName = "RalbeVexSettings";
        private static RalbeVexSettings instance;

        public bool debug = false;
        public string buildTime = string.Empty;
        public string buildCommit = string.Empty;
        public string buildCloudId = string.Empty;

        public static RalbeVexSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<RalbeVexSettings>(settingsAssetName);
                    if (instance == null)
                    {
                        instance = CreateInstance<RalbeVexSettings>();
                    }
                }
                return instance;
            }
        }

        public static bool GetDebug()
        {
            return Instance.debug;
        }

        public static string GetBuildTime()
        {
            return Instance.buildTime;
        }

        public static string GetBuildCommit()
        {
            return Instance.buildCommit;
        }

        public static string GetBuildCloudId()
        {
            return Instance.buildCloudId;
        }
    }
}
