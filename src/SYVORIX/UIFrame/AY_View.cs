using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// Base of every view and of AY_ViewManager. Alpha and interaction go through the object's
    /// CanvasGroup, so disabling a view (or the manager) blocks every control under it.
    /// </summary>
    public class AY_View : MonoBehaviour
    {
        // Names of the predefined effects in AY_ViewManager.m_PredefineEffect.
        public const string SCREEN_FORWARD = "screenForward";
        public const string SCREEN_BACK = "screenBack";
        public const string DIALOG_OPEN = "dialogOpen";
        public const string DIALOG_CLOSE = "dialogClose";

        [Serializable]
        public class ViewEvent : UnityEvent<AY_View> { }

        private AY_ViewManager m_ViewManager;
        private string m_ViewName;
        private CanvasGroup m_CanvasGroup;
        private Coroutine m_EnableLater;
        private bool m_Closing;

        // Raised through onInitUpdated(view) / onLoadUpdated(view); AY_UIView exposes them under
        // those names for subscribers.
        protected readonly ViewEvent m_OnInitUpdated = new ViewEvent();
        protected readonly ViewEvent m_OnLoadUpdated = new ViewEvent();

        public AY_ViewManager viewManager
        {
            get { return m_ViewManager; }
        }

        public string viewName
        {
            get { return m_ViewName; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        private CanvasGroup canvasGroup
        {
            get
            {
                if (m_CanvasGroup == null)
                {
                    m_CanvasGroup = GetComponent<CanvasGroup>();
                    if (m_CanvasGroup == null)
                    {
                        m_CanvasGroup = gameObject.AddComponent<CanvasGroup>();
                    }
                }
                return m_CanvasGroup;
            }
        }

        public float alpha
        {
            get { return canvasGroup.alpha; }
            set { canvasGroup.alpha = value; }
        }

        public bool interactable
        {
            get { return canvasGroup.interactable; }
            set { canvasGroup.interactable = value; }
        }

        /// <summary>
        /// When set, the view keeps its own interaction while a parent (the manager) is disabled.
        /// </summary>
        public bool ignoreParentInteractable
        {
            get { return canvasGroup.ignoreParentGroups; }
            set { canvasGroup.ignoreParentGroups = value; }
        }

        public void SetViewManager(AY_ViewManager viewManager)
        {
            m_ViewManager = viewManager;
        }

        public void SetViewName(string viewName)
        {
            m_ViewName = viewName;
        }

        #region life cycle
        // Created (once; a view taken from the cache is not initialised again).
        public virtual void OnInit() { }
        // Destroyed rather than cached.
        public virtual void OnUninit() { }
        // Opened, with the caller's arguments.
        public virtual void OnLoad(object args) { }
        // Closed.
        public virtual void OnUnload() { }
        public virtual void OnEnterBegin() { }
        public virtual void OnEnterEnd() { }
        public virtual void OnExitBegin() { }
        public virtual void OnExitEnd() { }
        #endregion

        /// <summary>
        /// Tells listeners the view has settled after OnInit.
        /// </summary>
        protected void onInitUpdated(AY_View view)
        {
            m_OnInitUpdated.Invoke(view);
        }

        /// <summary>
        /// Tells listeners the view has settled after OnLoad; an animated opening waits for this.
        /// </summary>
        protected void onLoadUpdated(AY_View view)
        {
            m_OnLoadUpdated.Invoke(view);
        }

        public void SetEnable()
        {
            StopEnableLater();
            interactable = true;
        }

        public void SetDisable()
        {
            StopEnableLater();
            interactable = false;
        }

        /// <summary>
        /// Disables interaction for `time` seconds. A later SetEnable or SetDisable replaces the
        /// pending re-enable.
        /// </summary>
        public void SetDisable(float time)
        {
            SetDisable();
            m_EnableLater = WaitForSecondsDo(time, () =>
            {
                m_EnableLater = null;
                interactable = true;
            });
        }

        private void StopEnableLater()
        {
            if (m_EnableLater != null)
            {
                StopCoroutine(m_EnableLater);
                m_EnableLater = null;
            }
        }

        public Coroutine WaitForSecondsDo(float time, Action action)
        {
            return StartCoroutine(DoAfterSeconds(time, action));
        }

        public Coroutine WaitForFramesDo(int frames, Action action)
        {
            return StartCoroutine(DoAfterFrames(frames, action));
        }

        private IEnumerator DoAfterSeconds(float time, Action action)
        {
            yield return new WaitForSeconds(time);
            action();
        }

        private IEnumerator DoAfterFrames(int frames, Action action)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
            action();
        }

        /// <summary>
        /// Effect arguments for going to `to` from `from`, from the manager's settings, or the
        /// predefined effect `defaultName` when they name none.
        /// </summary>
        public Hashtable GetEffectParam(string to, string from, string defaultName)
        {
            return viewManager.GetEffectParam(to, from, 0, defaultName);
        }

        /// <summary>
        /// Closes `view`: exit begins, the effect plays when useEffect is set (effectArgs, or
        /// "subViewClose" by default), exit ends, and the manager unloads it; without an effect on
        /// the next frame, after the caller's own lines. A view closing or gone is closed once.
        /// </summary>
        public void CloseView(AY_View view, bool useEffect = false, Hashtable effectArgs = null)
        {
            if (view == null || view.m_Closing)
            {
                return;
            }
            view.m_Closing = true;
            AY_ViewManager mgr = view.viewManager;
            if (useEffect && effectArgs == null)
            {
                effectArgs = AY_Tween.Hash("name", "subViewClose");
            }
            if (effectArgs != null && effectArgs.ContainsKey("name"))
            {
                effectArgs = mgr.GetPredefineEffect(effectArgs["name"].ToString());
            }
            view.OnExitBegin();
            Action<object> closed = (object arg) =>
            {
                view.m_Closing = false;
                view.OnExitEnd();
                mgr.UnloadView(view);
            };
            GameObject parent = view.transform.parent != null ? view.transform.parent.gameObject : null;
            if (!useEffect)
            {
                view.WaitForFramesDo(1, () => closed(null));
            }
            else if (effectArgs.ContainsKey("enteranim") || effectArgs.ContainsKey("exitanim"))
            {
                AY_TransitionEffect.TransitWithViewAnim(view.gameObject, parent, true, effectArgs, closed);
            }
            else
            {
                AY_TransitionEffect.Transit(view.gameObject, parent, 1, effectArgs, closed);
            }
        }
    }
}
