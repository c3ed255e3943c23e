using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using RalbeVex.Public;
using TMPro;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// Base of screens, dialogs and HUDs. It joins each of its buttons to the handler named after
    /// the button: a click on "btn_Shop" calls OnBtnShopClick() or OnBtnShopClick(AY_Button), and
    /// the Android back key calls OnAndroidBackClick(). Handlers are usually private.
    /// </summary>
    public class AY_UIView : AY_View
    {
        [Serializable]
        public class AnimStateEvent : UnityEvent<int> { }

        [SerializeField]
        protected ADBannerMode mADBannerMode = ADBannerMode.show;
        [SerializeField]
        private float m_AdBannerMaxHeight = 1920f;
        [SerializeField]
        private AY_AdBannerBGStyle m_AdBannerBGStyle;

        // Set by OnInit/OnLoad; the next Update raises onInitUpdated/onLoadUpdated and clears them.
        [NonSerialized]
        public bool onInitInvoked;
        [NonSerialized]
        public bool onLoadInvoked;

        /// <summary>
        /// Raised with a Dialog.AnimState value as the view enters and exits.
        /// </summary>
        [HideInInspector]
        public AnimStateEvent onAnimStateChanged = new AnimStateEvent();

        private HashSet<AY_Button> m_BoundButtons = new HashSet<AY_Button>();

        public new ViewEvent onInitUpdated
        {
            get { return m_OnInitUpdated; }
        }

        public new ViewEvent onLoadUpdated
        {
            get { return m_OnLoadUpdated; }
        }

        public override void OnInit()
        {
            base.OnInit();
            onInitInvoked = true;
        }

        public override void OnLoad(object args)
        {
            base.OnLoad(args);
            BindActionButtons();
            onLoadInvoked = true;
        }

        /// <summary>
        /// Views opened inside this one (AddView) are unloaded with it.
        /// </summary>
        public override void OnUnload()
        {
            base.OnUnload();
            foreach (AY_UIView inner in GetComponentsInChildren<AY_UIView>())
            {
                if (inner != this && inner.transform.parent.GetComponentInParent<AY_UIView>() == this)
                {
                    viewManager.UnloadView(inner);
                }
            }
        }

        public override void OnEnterBegin()
        {
            base.OnEnterBegin();
            onAnimStateChanged.Invoke((int)Dialog.AnimState.Entering);
        }

        public override void OnEnterEnd()
        {
            base.OnEnterEnd();
            onAnimStateChanged.Invoke((int)Dialog.AnimState.Entered);
        }

        public override void OnExitBegin()
        {
            base.OnExitBegin();
            onAnimStateChanged.Invoke((int)Dialog.AnimState.Exiting);
        }

        public override void OnExitEnd()
        {
            base.OnExitEnd();
            onAnimStateChanged.Invoke((int)Dialog.AnimState.Exited);
        }

        /// <summary>
        /// One frame after init or load the layout has settled: the updates are raised then.
        /// </summary>
        protected virtual void Update()
        {
            if (onInitInvoked)
            {
                onInitUpdated(this);
                onInitInvoked = false;
            }
            if (onLoadInvoked)
            {
                onLoadUpdated(this);
                onLoadInvoked = false;
                OnAfterLoadUpdated();
            }
        }

        /// <summary>
        /// Runs after onLoadUpdated has been raised.
        /// </summary>
        protected virtual void OnAfterLoadUpdated() { }

        #region buttons
        /// <summary>
        /// The buttons whose clicks reach this view's handlers: every AY_Button under the view,
        /// inactive ones included, that does not belong to a view nested in it.
        /// </summary>
        protected virtual AY_Button[] GetActionButtons()
        {
            List<AY_Button> buttons = new List<AY_Button>();
            foreach (AY_Button button in GetComponentsInChildren<AY_Button>(true))
            {
                if (GetOwnerView(button.transform) == this)
                {
                    buttons.Add(button);
                }
            }
            return buttons.ToArray();
        }

        private static AY_UIView GetOwnerView(Transform trans)
        {
            for (Transform t = trans; t != null; t = t.parent)
            {
                AY_UIView view = t.GetComponent<AY_UIView>();
                if (view != null)
                {
                    return view;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs on every load, so buttons added since the last one are joined too; a button is
        /// joined once.
        /// </summary>
        private void BindActionButtons()
        {
            foreach (AY_Button button in GetActionButtons())
            {
                if (m_BoundButtons.Add(button))
                {
                    AY_Button b = button;
                    string handler = b.name.StartsWith("btn_") ? "Btn" + b.name.Substring(4) : b.name;
                    b.onClick.AddListener(() => CallHandler(b.transform, "On" + handler + "Click", b));
                }
            }
        }

        /// <summary>
        /// Calls the first method named `handlerName` taking no argument or the button, looking on
        /// the components from `from` up to this view, nearest first (so a component holding the
        /// button, such as LimitSale, handles it before the view).
        /// </summary>
        private bool CallHandler(Transform from, string handlerName, AY_Button button)
        {
            for (Transform t = from; t != null; t = t.parent)
            {
                foreach (MonoBehaviour target in t.GetComponents<MonoBehaviour>())
                {
                    MethodInfo method = FindHandler(target.GetType(), handlerName);
                    if (method != null)
                    {
                        object owner = method.IsStatic ? null : target;
                        if (method.GetParameters().Length == 0)
                        {
                            ((Action)Delegate.CreateDelegate(typeof(Action), owner, method))();
                        }
                        else
                        {
                            ((Action<AY_Button>)Delegate.CreateDelegate(typeof(Action<AY_Button>), owner, method))(button);
                        }
                        return true;
                    }
                }
                if (t == transform)
                {
                    break;
                }
            }
            return false;
        }

        private static MethodInfo FindHandler(Type type, string handlerName)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != handlerName || method.ReturnType != typeof(void))
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length == 0 || (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(typeof(AY_Button))))
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// AY_ViewManager sends this to the top view when the back key is pressed.
        /// </summary>
        protected virtual void OnAndroidBack()
        {
            CallHandler(transform, "OnAndroidBackClick", null);
        }
        #endregion

        #region ad banner
        public virtual ADBannerMode GetAdBannerMode()
        {
            return mADBannerMode;
        }

        /// <summary>
        /// The tallest banner the view has room for; a taller one is hidden.
        /// </summary>
        public float GetAdBannerMaxHeight()
        {
            return m_AdBannerMaxHeight;
        }

        public AY_AdBannerBGStyle GetAdBannerBGStyle()
        {
            return m_AdBannerBGStyle;
        }

        /// <summary>
        /// Makes room for the banner. forAlreadyShow: fit to the banner now on screen, rather than
        /// to the one this view is about to show.
        /// </summary>
        public virtual void FitAdBanner(bool forAlreadyShow = false) { }
        #endregion

        public void SetTMPText(TextMeshProUGUI tmpText, string text)
        {
            tmpText.text = text;
        }

        /// <summary>
        /// Opens a view inside this one (a tutorial over the play screen, say). It keeps the
        /// instantiated name ("XxxDialog(Clone)") and is closed with CloseView.
        /// </summary>
        public AY_View AddView(AY_ViewType viewType, string viewName, Hashtable effectArgs = null, object args = null)
        {
            AY_ViewManager mgr = viewManager;
            AY_View view = mgr.GenerateView(gameObject, viewType, viewName, mgr.FindPrefabInPrePrabsArr(viewName));
            view.SetViewManager(mgr);
            view.OnInit();
            view.OnLoad(args);
            if (effectArgs != null && effectArgs.ContainsKey("name"))
            {
                effectArgs = mgr.GetPredefineEffect(effectArgs["name"].ToString());
            }
            view.OnEnterBegin();
            Action<object> entered = (object arg) =>
            {
                view.OnEnterEnd();
            };
            if (effectArgs != null && (effectArgs.ContainsKey("enteranim") || effectArgs.ContainsKey("exitanim")))
            {
                AY_TransitionEffect.TransitWithViewAnim(gameObject, view.gameObject, true, effectArgs, entered);
            }
            else if (effectArgs != null && effectArgs.ContainsKey("effect") && effectArgs["effect"].ToString() != "None")
            {
                AY_TransitionEffect.Transit(gameObject, view.gameObject, 2, effectArgs, entered);
            }
            else
            {
                entered(null);
            }
            return view;
        }
    }
}
