// Stand-in for the Unity engine: immediate-mode GUI, GUIUtility and GL (nothing is drawn; buttons are never pressed; the clipboard is held).
namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static bool Button(Rect position, string text) { return false; }
        public static void Box(Rect position, string text) { }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect area) { }
        public static void EndArea() { }
        /// <summary>
        /// The scroll position always comes back unchanged in this stub, where Unity returns it
        /// moved by dragging or the wheel.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 position) { return position; }
        public static void EndScrollView() { }
        public static void Label(string text) { }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class GL
    {
        public static void Clear(bool depth, bool color, Color background) { }
    }
}
