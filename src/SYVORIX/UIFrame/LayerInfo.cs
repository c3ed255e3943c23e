using UnityEngine;
using UnityEngine.UI;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// What LayerManager changed on a transform it raised, so BackToPreOrder can undo it.
    /// </summary>
    public class LayerInfo
    {
        public string transName;
        public Canvas canvas;
        public GraphicRaycaster raycaster;
        public int tagKey;
        public int preOrderInLayer;
    }
}
