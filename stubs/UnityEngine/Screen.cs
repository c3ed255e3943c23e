// Stand-in for the Unity engine: UnityEngine.Screen (a portrait phone-sized screen).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static float dpi { get { return 440f; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }
}
