// Stand-in for the Unity engine: UnityEngine.UI.GraphicRaycaster (nothing is raycast).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
