// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect (holds its scroll position; content is not moved).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        // 0 is the left edge, 1 the top: content starts at the top left.
        Vector2 m_Position = new Vector2(0f, 1f);

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public ScrollRectEvent onValueChanged { get; private set; } = new ScrollRectEvent();
        public bool vertical { get; set; } = true;
        public float horizontalScrollbarSpacing { get; set; }
        public float verticalScrollbarSpacing { get; set; }
        public Vector2 normalizedPosition { get { return m_Position; } }

        public float horizontalNormalizedPosition
        {
            get { return m_Position.x; }
            set { MoveTo(new Vector2(value, m_Position.y)); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_Position.y; }
            set { MoveTo(new Vector2(m_Position.x, value)); }
        }

        // A change is told to onValueChanged.
        void MoveTo(Vector2 position)
        {
            if (position.x == m_Position.x && position.y == m_Position.y) return;
            m_Position = position;
            onValueChanged.Invoke(position);
        }
    }
}
