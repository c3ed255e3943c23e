using UnityEngine;

namespace RalbeVex.Utils
{
    public static class AY_GameObjectUtils
    {
        /// <summary>
        /// A new GameObject with a RectTransform, placed under parent as SetParentAndAlign does.
        /// </summary>
        public static GameObject CreateUIObject(string name, GameObject parent)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<RectTransform>();
            SetParentAndAlign(go, parent);
            return go;
        }

        /// <summary>
        /// Parents child without keeping its world position and resets its local position, rotation
        /// and scale. A null parent does nothing.
        /// </summary>
        public static void SetParentAndAlign(GameObject child, GameObject parent)
        {
            if (parent == null)
                return;

            child.transform.SetParent(parent.transform, false);
            child.transform.localPosition = Vector3.zero;
            child.transform.localRotation = Quaternion.identity;
            child.transform.localScale = Vector3.one;
        }
    }
}
