/*
 * Modal overlay whose Start builds a transparent Image carrying the main background sprite plus
 * two full-size children: an overlayImg driven by a BlurTest component and a 30%-black
 * overlayMask. Close tweens the "screen" layer back to unit scale over 0.3 s, and when that tween
 * completes, OnCloseComplete resets the scale and destroys the overlay; CloseNow skips the tween.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SYVORIX.UIFrame
{
    internal class BlurZoomOutOverlay : ModalOverlay
    {
        static float origBlurRadius = -1f;

        private BlurBehind blurBehind;
        private Image childImg;
        public Material blurMaterial;

        private Color defColor = new Color (1, 1, 1, 0.3f);
        // Use this for initialization
        void Start()
        {
            defColor = viewMgr.modalOverlayDef.color;

            Image sharedImg = gameObject.AddComponent<Image>();
            //copy blured picture
            Transform bg = AY_ViewManager.main.transform.Find("BackGround");
            if(bg != null)
                sharedImg.sprite = bg.GetComponent<Image>().sprite;
            // Alpha 0 keeps this image invisible; it is passed to BlurTest as parentImg below.
            sharedImg.color = new Color(0, 0, 0, 0);

            GameObject imgChild = new GameObject("overlayImg");
            imgChild.AddComponent<RectTransform>().SetParent (transform);
            AY_ViewUtil.TransformFullParent(imgChild.transform as RectTransform);

            GameObject maskChild = new GameObject("overlayMask");
            maskChild.AddComponent<RectTransform>().SetParent (transform);
            AY_ViewUtil.TransformFullParent(maskChild.transform as RectTransform);
            Image maskImg = maskChild.AddComponent<Image>();
            maskImg.color = new Color(0, 0, 0, 0.3f);

            BlurTest blurTest = imgChild.AddComponent<BlurTest>();
            blurTest.originalBlurMaterial = blurMaterial;

            blurTest.parentImg = sharedImg;

            Hashtable hash = args as Hashtable;
            // args must be a Hashtable with a bool under "zoomout"; a missing key or another type
            // makes this cast throw.
            if ((bool)hash["zoomout"])
            {
                blurTest.zoomOut = true;
            }
            blurTest.c = 0;
            // With the default fixed timestep of 0.02 s this is 0.3 / 0.02 = 15.
            blurTest.d = (int)(0.3f / Time.fixedDeltaTime);

            blurTest.Init();
        }

        private void OnOutUpdate(float value)
        {
        }

        private void OnCloseComplete()
        {
            viewMgr.GetLayer ("screen").transform.localScale = Vector3.one;
            Object.DestroyObject (gameObject);
        }

        public override void Close()
        {
            // The completion callback is looked up by the name "OnCloseComplete" on this
            // gameObject, so renaming the method breaks it.
            AY_Tween.ScaleTo(viewMgr.GetLayer ("screen"), AY_Tween.Hash ("time", 0.3,  "x", 1, "y", 1, "easetype", AY_Tween.EaseType.easeOutSine, "oncomplete", "OnCloseComplete", "oncompletetarget", gameObject));
            AY_Tween.ValueTo (gameObject, AY_Tween.Hash ("time", 0.3f, "from", 1f, "to", 0f, "easetype", AY_Tween.EaseType.easeOutSine, "onupdate", "OnOutUpdate"));
        }

        public override void CloseNow()
        {
            OnCloseComplete();
        }
    }
}
