// Stand-in for the Unity engine: UnityEngine.UI.Graphic (holds its state; its mesh is built as the
// canvas would build it, and nothing is drawn).
using System.Collections.Generic;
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
        private readonly List<UIVertex> m_DrawnTriangles = new List<UIVertex>();

        // Graphics whose mesh is rebuilt before the frame ends.
        private static readonly List<Graphic> s_Dirty = new List<Graphic>();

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

        /// <summary>
        /// Stand-in only: the mesh last built, three vertices a triangle, as the canvas holds it.
        /// </summary>
        public IList<UIVertex> drawnTriangles
        {
            get { return m_DrawnTriangles; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetVerticesDirty();
        }

        public virtual void SetVerticesDirty()
        {
            if (IsActive() && !s_Dirty.Contains(this))
            {
                s_Dirty.Add(this);
            }
        }

        // The canvas's rebuild at the end of a frame: each dirty graphic still shown builds its mesh.
        internal static void RebuildDirty()
        {
            Graphic[] dirty = s_Dirty.ToArray();
            s_Dirty.Clear();
            foreach (Graphic graphic in dirty)
            {
                if (graphic != null && graphic.IsActive())
                {
                    VertexHelper vh = new VertexHelper();
                    try
                    {
                        graphic.OnPopulateMesh(vh);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogException(e);
                    }
                    vh.GetUIVertexStream(graphic.m_DrawnTriangles);
                }
            }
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
