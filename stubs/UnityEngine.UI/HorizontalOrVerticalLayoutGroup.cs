// Stand-in for the Unity engine: UnityEngine.UI.HorizontalOrVerticalLayoutGroup (holds its settings).
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; }
        public bool childForceExpandHeight { get; set; }
    }
}
