using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Utils;

namespace RalbeVex.Public
{
    /// <summary>
    /// A black strip across the bottom of the canvas, under the ad banner, shown while a banner is
    /// up. Its height is the banner's unless SetADBannerBGHeight set one. It is made on the first
    /// Show, once the canvas exists.
    /// </summary>
    public static class AY_ADBannerBG
    {
        private static RectTransform bgTransform;
        private static bool shown = false;
        private static int bgHeight = -1;

        public static void Show()
        {
            shown = true;
            Refresh();
        }

        public static void Hide()
        {
            shown = false;
            Refresh();
        }

        public static void SetADBannerBGHeight(int height)
        {
            bgHeight = height;
            Refresh();
        }

        public static void SetADBannerBGStyle(AY_AdBannerBGStyle style)
        {
        }

        private static void Refresh()
        {
            if (bgTransform == null)
            {
                GameObject canvasRoot = AY_Utils.GetCanvasRoot();
                if (!shown || canvasRoot == null)
                {
                    return;
                }
                GameObject go = AY_GameObjectUtils.CreateUIObject("AY_ADBannerBG", canvasRoot);
                go.AddComponent<Image>().color = Color.black;
                bgTransform = go.GetComponent<RectTransform>();
                bgTransform.anchorMin = Vector2.zero;
                bgTransform.anchorMax = new Vector2(1f, 0f);
                bgTransform.pivot = new Vector2(0.5f, 0f);
                bgTransform.anchoredPosition = Vector2.zero;
            }
            float height = bgHeight >= 0 ? bgHeight : AY_AdsUtils.GetADBannerHeight();
            bgTransform.sizeDelta = new Vector2(0f, height);
            bgTransform.gameObject.SetActive(shown);
        }
    }
}
