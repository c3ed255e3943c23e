using UnityEngine;

namespace SYVORIX.UIFrame
{
    public static class AY_ViewUtil
    {
        /// <summary>
        /// Stretches the transform over its whole parent.
        /// </summary>
        public static void TransformFullParent(this RectTransform rt)
        {
            rt.localScale = Vector3.one;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
        }

        /// <summary>
        /// Centres the transform in its parent, keeping its size.
        /// </summary>
        public static void TransformCenterParent(this RectTransform rt)
        {
            Vector2 size = rt.rect.size;
            rt.localScale = Vector3.one;
            rt.anchorMin = new Vector2(0.5f, 0.5f);
            rt.anchorMax = new Vector2(0.5f, 0.5f);
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = size;
            rt.anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// Raises the bottom edge `offset` units above the parent's (room for the ad banner).
        /// </summary>
        public static void TransformSetBottomOffset(this RectTransform rt, float offset)
        {
            rt.offsetMin = new Vector2(rt.offsetMin.x, offset);
        }
    }
}
