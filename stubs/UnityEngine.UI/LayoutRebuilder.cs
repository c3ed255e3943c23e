// Stand-in for the Unity engine: UnityEngine.UI.LayoutRebuilder (the stand-in does no layout).
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
