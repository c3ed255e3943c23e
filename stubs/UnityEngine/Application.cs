// Stand-in for the Unity engine: UnityEngine.Application (a desktop player; data folder from UNITY_PERSISTENT_DATA_PATH).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler == null) return;
            try
            {
                handler(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("logMessageReceived handler failed: " + e);
            }
        }

        // Read on every use, so tests can point it at a temp folder.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        // The stand-in is a desktop player.
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        // Sends OnApplicationQuit, then raises EngineLoop.quitRequested for the host to end on.
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineLoop.SendToAll("OnApplicationQuit");
            EngineLoop.quitRequested = true;
        }
    }
}
