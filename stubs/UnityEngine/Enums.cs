// Stand-in for the Unity engine: the engine enums the game names (only the members it uses), and UIVertex.
namespace UnityEngine
{
    // The stand-in runs as a desktop player (LinuxPlayer); the rest are what the game tests for.
    public enum RuntimePlatform { LinuxPlayer, OSXEditor, WindowsEditor, IPhonePlayer, Android }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { English }

    public enum LogType { Log, Warning, Error, Exception }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum KeyCode { Escape }

    // The back door sets an orientation by its number, 1 being portrait.
    public enum ScreenOrientation { Portrait = 1 }

    public enum TextureFormat { RGBA32, ARGB32 }

    public enum RenderTextureFormat { ARGB32 }

    public enum TextureWrapMode { Clamp }

    public enum FilterMode { Bilinear }

    public enum RenderMode { ScreenSpaceOverlay }

    public enum PrimitiveType { Plane }

    public enum TextAnchor { UpperLeft, UpperCenter, MiddleCenter }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;

        // A white vertex at the origin, for the caller to place.
        public static UIVertex simpleVert = new UIVertex { color = new Color32(255, 255, 255, 255) };
    }
}
