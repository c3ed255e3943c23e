// Stand-in for the Unity engine: UnityEngine.Camera (values held; screen and world points map one to one, like an overlay canvas).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public RenderTexture targetTexture { get; set; }

        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }

        // Nothing is drawn in the stand-in.
        public void Render() { }
    }
}
