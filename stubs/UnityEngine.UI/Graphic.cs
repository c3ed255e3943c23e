// Stand-in for the Unity engine: UnityEngine.UI.Graphic (holds its state; nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        protected static Texture2D s_WhiteTexture = null;

        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;
        private Material m_Material;
        private RectTransform m_RectTransform;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set
            {
                if (m_Material == value) return;
                m_Material = value;
            }
        }

        public virtual Texture mainTexture
        {
            get { return s_WhiteTexture; }
        }

        public RectTransform rectTransform
        {
            get
            {
                if (ReferenceEquals(m_RectTransform, null)) m_RectTransform = GetComponent<RectTransform>();
                return m_RectTransform;
            }
        }

        // The stand-in builds no mesh, so marking the vertices dirty has nothing to rebuild.
        public virtual void SetVerticesDirty()
        {
        }

        public virtual void SetNativeSize()
        {
        }

        // A quad over the rect in the graphic's color.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform.rect;
            vh.Clear();
            AddCorner(vh, new Vector2(r.xMin, r.yMin), new Vector2(0f, 0f));
            AddCorner(vh, new Vector2(r.xMin, r.yMax), new Vector2(0f, 1f));
            AddCorner(vh, new Vector2(r.xMax, r.yMax), new Vector2(1f, 1f));
            AddCorner(vh, new Vector2(r.xMax, r.yMin), new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        private void AddCorner(VertexHelper vh, Vector2 position, Vector2 uv)
        {
            UIVertex vert = UIVertex.simpleVert;
            vert.position = position;
            vert.color = color;
            vert.uv0 = uv;
            vh.AddVert(vert);
        }
    }
}
