/*
 * Raises UI transforms above others by giving them an overriding Canvas sorting order, and later
 * restores them. Each request maps a layer and tag to a key, layer + tag * 10, and topLayerDic
 * tracks the highest order handed out per key so each new popup goes one above it. layerDic
 * remembers each transform's key, its earlier order, its Canvas and its raycaster, which
 * BackToPreOrder uses to undo the change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SYVORIX.UIFrame
{
    public class LayerManager
    {
        private Dictionary<Transform, LayerInfo> layerDic = new Dictionary<Transform, LayerInfo>();
        private Dictionary<int, int> topLayerDic = new Dictionary<int, int>();//store tag key, order in layer

        private int tagStep = 10;

        public LayerManager() { }

        public void PopupToLayer(Transform trans, Layers layer, int tag=0, bool needRaycast=false, bool raycastEnable=true)
        {
            if (layerDic.ContainsKey (trans)) {
                // forAdd keeps the layerDic entry and only lowers the key's top order, so AddKey
                // below takes its early path and just reassigns the sorting order.
                DeleteKey (trans, true);
            }
            // For example, a layer value of 100 with tag 2 gives key 120.
            int key = (int)layer + tag * tagStep;
            AddKey (trans, key, needRaycast, raycastEnable);
        }

        private int GetValidTopSortingOrder(int tagKey)
        {
            if (topLayerDic.ContainsKey(tagKey))
            {
                // The first popup under key 120 gets 121, the next 122, and so on.
                return topLayerDic[tagKey] + 1;
            }
            else
            {
                return tagKey + 1;
            }
        }

        /// <summary>
        /// 将给定物体往上顶一层 动态设置层级顺序
        /// </summary>
        private void AddKey(Transform trans, int tagKey, bool needRaycast=false, bool raycastEnable=true)
        {
            int topSortingOrder = 0;

            LayerInfo layerInfo = null;
            if (layerDic.ContainsKey (trans)) {
                layerInfo = layerDic[trans];
                if (layerInfo == null)
                {
                    return;
                }
                if (layerInfo.canvas == null) {
                    return;
                }
                // Existing entries only get a new order; topLayerDic is not incremented on this
                // path.
                topSortingOrder = GetValidTopSortingOrder(tagKey);
                layerInfo.canvas.sortingOrder = topSortingOrder;
                return;
            }
            //create new info
            layerInfo = new LayerInfo();
            // trans must have a parent, otherwise this throws.
            layerInfo.transName = trans.parent.name + trans.name;
            layerInfo.canvas = trans.gameObject.GetComponent<Canvas> ();
            layerInfo.raycaster = trans.gameObject.GetComponent<GraphicRaycaster>();
            layerInfo.tagKey = tagKey;

            topSortingOrder = GetValidTopSortingOrder (tagKey);

            if (layerInfo.canvas == null) {
                Canvas c = trans.gameObject.AddComponent<Canvas> ();
                c.overrideSorting = true;
                layerInfo.canvas = c;
                c.sortingOrder = topSortingOrder;
                layerInfo.preOrderInLayer = 0;
            
            } else {
                layerInfo.canvas.overrideSorting = true;
                // Recording the old order lets BackToPreOrder restore it; a newly added Canvas
                // records 0, which BackToPreOrder treats as nothing to restore.
                layerInfo.preOrderInLayer = layerInfo.canvas.sortingOrder;
                layerInfo.canvas.sortingOrder = topSortingOrder;
            }
            //add raycaster if asked.
            if ((layerInfo.raycaster == null) && needRaycast)
            {
                layerInfo.raycaster = trans.gameObject.AddComponent<GraphicRaycaster>();
                layerInfo.raycaster.enabled = raycastEnable;
            }
            else if (layerInfo.raycaster != null)
            {
                // An existing raycaster stays on only when both flags are true.
                layerInfo.raycaster.enabled = (raycastEnable && needRaycast);
            }

            layerDic.Add (trans, layerInfo);
        
            if (topLayerDic.ContainsKey (tagKey)) {
                topLayerDic [tagKey]++;
            } else {
                // The first entry stores the order just given, key + 1; later ones add one.
                topLayerDic.Add(tagKey, topSortingOrder);
            }
        }

        private void DeleteKey(Transform trans, bool forAdd=false)
        {
            if (layerDic.ContainsKey (trans)) {
                int tagKey = layerDic[trans].tagKey;
                //this allows us to insert but not remove
                if (!forAdd) layerDic.Remove (trans);

                DeleteKeyFromTopLayerDic (tagKey);
            }
        }

        private void DeleteKeyFromTopLayerDic(int oldtagKey)
        {
            // Never drops the top order below the key itself, so key 120 stops at 120.
            if (topLayerDic.ContainsKey (oldtagKey) && topLayerDic[oldtagKey] > oldtagKey) {
                topLayerDic [oldtagKey]--;
            }
        }

        /// <summary>
        /// 给定物体回退到之前的层级
        /// </summary>
        /// <param name="trans">Trans.</param>
        public void BackToPreOrder(Transform trans)
        {
            if (!layerDic.ContainsKey (trans)) {
                return;
            }

            LayerInfo layerInfo = layerDic [trans];

            if (layerInfo.preOrderInLayer == 0) {
                if (layerInfo.raycaster != null)
                    layerInfo.raycaster.enabled = true;
                if (layerInfo.canvas != null)
                    layerInfo.canvas.overrideSorting = false;
                DeleteKey (trans);
            } else {
                int preOrder = layerInfo.preOrderInLayer;

                int oldTagKey = layerInfo.tagKey;
                DeleteKeyFromTopLayerDic (oldTagKey);

                // Rounds the old order down to a multiple of 10, so 57 gives 50; DeleteKey then
                // lowers that key's counter because it reads the updated tagKey.
                int zeroKey = preOrder - (preOrder % tagStep);
                layerInfo.tagKey = zeroKey;
                if (layerInfo.raycaster != null)
                    layerInfo.raycaster.enabled = true;
                if (layerInfo.canvas != null)
                {
                    layerInfo.canvas.sortingOrder = preOrder;
                    layerInfo.canvas.overrideSorting = false;
                }
                DeleteKey (trans);
            }

        }
    }
}
