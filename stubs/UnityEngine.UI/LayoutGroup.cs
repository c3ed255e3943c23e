// Stand-in for the Unity engine: UnityEngine.UI.LayoutGroup (holds its settings; children are not arranged).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        private RectOffset m_Padding = new RectOffset();
        private TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }

        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }
    }
}
