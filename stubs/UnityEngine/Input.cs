// Stand-in for the Unity engine: UnityEngine.Input (no device: no keys, buttons or touches are down).
namespace UnityEngine
{
    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool anyKey { get { return false; } }
        public static int touchCount { get { return 0; } }

        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }

        internal static void ResetInput() { multiTouchEnabled = true; }
    }
}
