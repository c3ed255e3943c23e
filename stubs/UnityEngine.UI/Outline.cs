// Stand-in for the Unity engine: UnityEngine.UI.Outline (no mesh effect is applied).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Outline : UIBehaviour
    {
    }
}
