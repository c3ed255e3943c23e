using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// A full screen; AY_ViewManager keeps one current. It leaves room at the bottom for the ad
    /// banner: on load for the banner it is about to show, then whenever a banner shows or hides.
    /// </summary>
    public class AY_ScreenView : AY_UIView
    {
        public override void OnLoad(object args)
        {
            base.OnLoad(args);
            FitAdBanner();
        }

        public override void OnEnterEnd()
        {
            base.OnEnterEnd();
            viewManager.AddListener(AY_AdsUtils.EVENT_AD_BANNER_SHOW, new AY_EmptyHandler(OnAdBannerChanged));
            viewManager.AddListener(AY_AdsUtils.EVENT_AD_BANNER_HIDE, new AY_EmptyHandler(OnAdBannerChanged));
        }

        public override void OnExitBegin()
        {
            base.OnExitBegin();
            viewManager.RemoveListener(AY_AdsUtils.EVENT_AD_BANNER_SHOW, new AY_EmptyHandler(OnAdBannerChanged));
            viewManager.RemoveListener(AY_AdsUtils.EVENT_AD_BANNER_HIDE, new AY_EmptyHandler(OnAdBannerChanged));
        }

        private void OnAdBannerChanged()
        {
            FitAdBanner(true);
        }

        /// <summary>
        /// The bottom offset is the banner height while the banner shows (forAlreadyShow) or will
        /// show for this screen's mode and height, else 0.
        /// </summary>
        public override void FitAdBanner(bool forAlreadyShow = false)
        {
            bool show = forAlreadyShow ? AY_AdsUtils.IsADBannerAlreadyShow() : AY_AdsUtils.IsADBannerWillShow(GetAdBannerMode(), GetAdBannerMaxHeight());
            AY_ViewUtil.TransformSetBottomOffset(rectTransform, show ? AY_AdsUtils.GetADBannerHeight() : 0f);
        }

        public void SetText(Text textCom, string text)
        {
            textCom.text = text;
        }
    }
}
