/*
 * Dialog view that, on load, resets its close state, centers or stretches itself within its parent
 * and can raise its bottom edge above an ad banner. Once entered, it re-fits whenever the view
 * manager reports the banner showing or hiding. A close button or back press goes through
 * NormalClose, where onBeginClose listeners may cancel. Otherwise the view manager closes the
 * dialog with the close effect. On unload it raises onClose with closeDetail and then clears both
 * close events.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using RalbeVex.Public;

namespace SYVORIX.UIFrame
{
    public class AY_DialogView : AY_UIView
    {
        public enum DialogLayoutType
        {
            FullScreen,
            CenterScreen
        }
        
        /// <summary>
        /// Both close events carry closeDetail as their int argument.
        /// </summary>
        public class DlgCloseEvent : UnityEvent<int> {}

        [SerializeField]
        private bool m_AutoFitAdBanner = true;
        [SerializeField]
        private DialogLayoutType m_LayoutType;

        [NonSerialized]
        public int closeDetail;
        [HideInInspector]
        public DlgCloseEvent onClose = new DlgCloseEvent();
        [HideInInspector]
        public DlgCloseEvent onBeginClose = new DlgCloseEvent();
        protected bool _closeCancelled;
        protected bool _closing;
        
        //-------------------------------------------------
        public bool closing
        {
            get { return _closing; }
            set { _closing = value; }
        }

        //-------------------------------------------------
        public override void OnLoad(object args)
        {
            base.OnLoad(args);

            closeDetail = 0;
            // Resetting here matters for a view loaded again, since a leftover _closing of true
            // would make NormalClose ignore every later close request.
            _closeCancelled = false;
            _closing = false;

            // Layout type picks whether the rect is centered in its parent or stretched to fill
            // it.
            if (m_LayoutType == DialogLayoutType.CenterScreen)
            {
                AY_ViewUtil.TransformCenterParent(this.rectTransform);
            }
            else
            {
                AY_ViewUtil.TransformFullParent(this.rectTransform);
            }
            if (m_AutoFitAdBanner)
            {
                FitAdBanner();
            }
        }
        
        public override void OnUnload()
        {
            base.OnUnload();
            if (m_AutoFitAdBanner)
            {
                viewManager.RemoveListener("adbanner_show", new AY_EmptyHandler(OnAdBannerShow));
                viewManager.RemoveListener("adbanner_hide", new AY_EmptyHandler(OnAdBannerHide));
            }

            // onClose is raised on unload, after the banner listeners are asked to go, so
            // listeners hear it once the dialog is actually removed; clearing both events then
            // stops old listeners firing on a later load.
            InvokeOnClose();
            onBeginClose.RemoveAllListeners();
            onClose.RemoveAllListeners();
        }

        public override void OnEnterEnd()
        {
            base.OnEnterEnd();
            // Banner events are watched from entering until the dialog is unloaded (a dialog closed
            // without an effect does not exit); OnLoad handles the first fit.
            if (m_AutoFitAdBanner)
            {
                viewManager.AddListener("adbanner_show", new AY_EmptyHandler(OnAdBannerShow));
                viewManager.AddListener("adbanner_hide", new AY_EmptyHandler(OnAdBannerHide));
            }
        }
        
        //-------------------------------------------------
        protected virtual void OnAdBannerShow()
        {
            FitAdBanner(true);
        }
        
        protected virtual void OnAdBannerHide()
        {
            FitAdBanner(true);
        }

        protected virtual void OnBtnCloseDialogClick()
        {
            // Both buttons route through NormalClose so its single-close guard covers them.
            NormalClose();
        }

        protected virtual void OnAndroidBackClick()
        {
            NormalClose();
        }

        /// <summary>
        /// The _closing flag makes repeated clicks or back presses close only once. The cancel flag
        /// is read after onBeginClose runs, so a listener can call CancelClose to stop this close.
        /// It is cleared at the start of each attempt, so a cancel stops only that one close.
        /// </summary>
        protected virtual void NormalClose()
        {
            if (!_closing)
            {
                _closing = true;
                _closeCancelled = false;
                this.onBeginClose.Invoke(this.closeDetail);
                if (!_closeCancelled)
                {
                    this.viewManager.CloseDialog(this, GetEffectParam(null, null, DIALOG_CLOSE));
                }
            }
        }
        
        public void CancelClose()
        {
            // Also clears _closing, so a later click or back press can start a fresh close
            // attempt.
            _closeCancelled = true;
            _closing = false;
        }

        public void InvokeOnClose()
        {
            this.onClose.Invoke(this.closeDetail);
        }

        public override void FitAdBanner(bool forAlreadyShow = false)
        {
            // Offset follows the banner's current state, not the event that triggered it; with a
            // banner height of 50 the bottom edge moves up by 50, and with no banner it returns to
            // 0.
            if (AY_AdsUtils.IsADBannerAlreadyShow())
            {
                AY_ViewUtil.TransformSetBottomOffset(this.rectTransform, AY_AdsUtils.GetADBannerHeight());
            }
            else
            {
                AY_ViewUtil.TransformSetBottomOffset(this.rectTransform, 0f);
            }
        }
    }
}
