// Stand-in for the Unity engine: UnityEngine.EventSystems.PointerEventData.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        // Screen position of the pointer.
        public Vector2 position { get; set; }

        public InputButton button { get; set; }

        // Nothing is raycast in the stand-in, so there is no camera (as for a screen-space overlay canvas).
        public Camera enterEventCamera { get { return null; } }
    }
}
