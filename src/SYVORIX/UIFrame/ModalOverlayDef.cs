using UnityEngine;

namespace SYVORIX.UIFrame
{
    [System.Serializable]
    public class ModalOverlayDef
    {
        public ModalOverlayType type = ModalOverlayType.SolidColor;
        public Color color = new Color(0f, 0f, 0f, 0.5f);
        // Blur material for the blur types.
        public Material material;
    }
}
