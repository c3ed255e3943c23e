// Stand-in for the Unity engine: UnityEngine.Canvas and CanvasGroup (values held; a root screen-space canvas is sized to the screen).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public RenderMode renderMode { get; set; }

        bool isRootCanvas
        {
            get
            {
                for (Transform t = transform.m_Parent; t != null; t = t.m_Parent)
                {
                    if (t.m_GameObject.GetComponent<Canvas>() != null) return false;
                }
                return true;
            }
        }

        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

        // A canvas made at the top of the scene is sized at once; others wait for the frame.
        internal override void OnAddedToGameObject()
        {
            if (transform.m_Parent == null) Drive();
        }

        // A root screen-space canvas covers the screen: world units are screen pixels.
        void Drive()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || !isRootCanvas) return;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.localScale = Vector3.one;
            rt.rotation = Quaternion.identity;
            rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        }

        internal static void DriveRootCanvases()
        {
            foreach (GameObject go in EngineLoop.s_GameObjects.ToArray())
            {
                if (go.m_Destroyed) continue;
                Canvas c = go.GetComponent<Canvas>();
                if (c != null) c.Drive();
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
