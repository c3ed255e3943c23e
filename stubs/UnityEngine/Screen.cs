// Stand-in for the Unity engine: UnityEngine.Screen (a portrait phone-sized screen unless SetResolution is called).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi { get { return 440f; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
            Canvas.DriveRootCanvases();
        }

        internal static void ResetScreen()
        {
            width = 1080;
            height = 1920;
            orientation = ScreenOrientation.Portrait;
            fullScreen = true;
        }
    }
}
