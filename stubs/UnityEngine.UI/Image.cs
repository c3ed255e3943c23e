// Stand-in for the Unity engine: UnityEngine.UI.Image (holds its sprite and settings; nothing is drawn).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Tiled }

        private Sprite m_Sprite;
        private Type m_Type = Type.Simple;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value) return;
                m_Sprite = value;
                SetVerticesDirty();
            }
        }

        public Type type
        {
            get { return m_Type; }
            set
            {
                if (m_Type == value) return;
                m_Type = value;
                SetVerticesDirty();
            }
        }

        public float alphaHitTestMinimumThreshold { get; set; }

        // Sizes the rect to the sprite's pixel size (a sprite and a canvas of 100 pixels per unit each).
        public override void SetNativeSize()
        {
            if (m_Sprite == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
            SetVerticesDirty();
        }
    }
}
