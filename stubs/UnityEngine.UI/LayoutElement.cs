// Stand-in for the Unity engine: UnityEngine.UI.LayoutElement (holds the least sizes the game gives it; no layout is done).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; }
        public float minHeight { get; set; }
    }
}
