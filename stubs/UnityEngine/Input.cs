// Stand-in for the Unity engine: UnityEngine.Input. There is no device: the event system stand-in
// holds the mouse button down while a pointer is pressed, and PressKey gives one key press.
namespace UnityEngine
{
    public static class Input
    {
        static bool s_MouseHeld;
        static int s_MouseUpFrame = -1;
        static KeyCode s_Key;
        static int s_KeyFrame = -1;

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool anyKey { get { return s_MouseHeld || s_KeyFrame == Time.frameCount; } }
        public static int touchCount { get { return 0; } }

        public static bool GetKeyDown(KeyCode key) { return key == s_Key && s_KeyFrame == Time.frameCount; }
        public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUpFrame == Time.frameCount; }

        /// <summary>
        /// The key is down in the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            s_Key = key;
            s_KeyFrame = Time.frameCount + 1;
        }

        // A release is seen in the next frame.
        internal static void SetMouseButton(bool held)
        {
            if (s_MouseHeld && !held)
            {
                s_MouseUpFrame = Time.frameCount + 1;
            }
            s_MouseHeld = held;
        }
    }
}
