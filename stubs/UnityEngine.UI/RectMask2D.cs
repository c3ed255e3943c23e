// Stand-in for the Unity engine: UnityEngine.UI.RectMask2D (nothing is clipped).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour
    {
    }
}
