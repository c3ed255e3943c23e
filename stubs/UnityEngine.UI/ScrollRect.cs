// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect (holds its scroll position; content is not moved).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private RectTransform m_Content;
        private RectTransform m_Viewport;
        private bool m_Horizontal = true;
        private bool m_Vertical = true;
        private float m_HorizontalScrollbarSpacing;
        private float m_VerticalScrollbarSpacing;
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        // Content starts at the top left: x is 0 at the left edge, y is 1 at the top.
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }

        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }

        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

        public float horizontalScrollbarSpacing { get { return m_HorizontalScrollbarSpacing; } set { m_HorizontalScrollbarSpacing = value; } }

        public float verticalScrollbarSpacing { get { return m_VerticalScrollbarSpacing; } set { m_VerticalScrollbarSpacing = value; } }

        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set { SetNormalizedPosition(value); }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { SetNormalizedPosition(new Vector2(value, m_NormalizedPosition.y)); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { SetNormalizedPosition(new Vector2(m_NormalizedPosition.x, value)); }
        }

        // A change fires onValueChanged with the new position.
        private void SetNormalizedPosition(Vector2 value)
        {
            if (m_NormalizedPosition.x == value.x && m_NormalizedPosition.y == value.y) return;
            m_NormalizedPosition = value;
            m_OnValueChanged.Invoke(m_NormalizedPosition);
        }
    }
}
