using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using RalbeVex.Public;

/// <summary>
/// 视图管理器
/// </summary>
namespace SYVORIX.UIFrame
{
    public class AY_ViewManager : AY_View
    {
        /// <summary>
        /// Searched by FindPrefabInPrePrabsArr, which returns the first non-null entry whose
        /// GameObject name equals the view name exactly; a view with no entry here is built from a
        /// class instead (see GenerateView).
        /// </summary>
        [SerializeField]
        private GameObject[] prefabs;            //提供了方便从asset中修改Prefab的方法，也可临时存放预制

        /// <summary>
        /// Cached result of the main property; it stays null until a manager tagged viewroot is
        /// found, so each access searches the scene again until one exists.
        /// </summary>
        private static AY_ViewManager _main;

        public string defaultViewName = "HomeScreen";
        public bool immediatelyDestroy = true;       //view关闭时是否立即销毁并释放内存
        /// <summary>
        /// Comma-separated screen names, split with empty entries removed and nothing trimmed, e.g.
        /// "Shop,Settings". PreloadCacheViews builds these into the hidden cache layer at Init, and
        /// CloseView keeps them cached even when immediatelyDestroy is on. Matching is exact and
        /// case-sensitive. explicitCacheDialogs works the same way for dialogs.
        /// </summary>
        public string explicitCacheScreens;
        private List<string> explicitCacheScreenList;
        public string explicitCacheDialogs;
        private List<string> explicitCacheDialogList;
        //弹出窗口打开时禁用的Hud
        [SerializeField]
        private string m_PopupDisableHuds = "BannerHud";
        /// <summary>
        /// Built in Init from m_PopupDisableHuds; SetDisableHudsInteractable compares HUD
        /// GameObject names against it, so with the default value only a HUD named BannerHud loses
        /// interaction while a dialog is open.
        /// </summary>
        private List<string> popupDisableHudList;
        [SerializeField]
        private Canvas m_MainCanvas;
        /// <summary>
        /// Parent of all six layers made in InitLayer; each layer is stretched to fill it.
        /// </summary>
        [SerializeField]
        private RectTransform m_MainPanel;
        private GameObject cacheLayer;
        private GameObject screenLayer;
        private GameObject dialogLayer;
        private GameObject hudLayer;
        private GameObject loadingLayer;
        private GameObject msgLayer;
        /// <summary>
        /// Keys join the view type and the name with a dash, e.g. "Screen-Shop" or
        /// "Dialog-Settings". An entry is not removed when AddViewToLayer reuses it, and CacheView
        /// never replaces an existing entry, so the dictionary keeps one instance per key.
        /// </summary>
        private Dictionary<string, AY_View> cacheViews = new Dictionary<string, AY_View>();

        /// <summary>
        /// JSON asset read once in Init. Only its "effectparams" array is used, by GetEffectParam;
        /// without it every GetEffectParam call falls back to its defaultName.
        /// </summary>
        [SerializeField]
        private TextAsset m_SettingsProvider;
        private JSONArray effectParamJSNArr;
		private bool _inited;

        /// <summary>
        /// Chooses which overlay class AddOverlay builds for modal dialogs and, for the blur kinds,
        /// the material handed to it.
        /// </summary>
        [SerializeField]
        private ModalOverlayDef m_ModalOverlayDef = new ModalOverlayDef();

        private bool _unloadAssetsOnViewClosed = true;

        private AY_EventDispatcher dispatcher = AY_EventDispatcher.Instance;

        /// <summary>
        /// Frames waited, through WaitForFramesDo, between a new screen's OnEnterBegin and the
        /// start of its transition effect; the Inspector limits it to 1–60.
        /// </summary>
        [SerializeField, Range(1, 60)]
        private int m_EffectPrepareFrame = 5;
        /// <summary>
        /// Effects reachable by name through a Hashtable with a "name" key. GotoScreenForward and
        /// GotoScreenBack, the dialog ByDef helpers and DefAddHud and DefRemoveHud use the first
        /// six names here, so editing one of those entries in the Inspector changes every caller of
        /// that name.
        /// </summary>
        [SerializeField]
        public EffectDef[] m_PredefineEffect = new EffectDef[]{
                new EffectDef("screenForward", AY_EffectType.SlideToLeft, 0.5f, AY_EffectEase.InSine),
                new EffectDef("screenBack", AY_EffectType.SlideToRight, 0.5f, AY_EffectEase.InSine),
                new EffectDef("dialogOpen", AY_EffectType.FadeIn, 0.4f, AY_EffectEase.OutSine),
                new EffectDef("dialogClose", AY_EffectType.FadeOut, 0.4f, AY_EffectEase.InSine),
                new EffectDef("hudOpen", AY_EffectType.FadeIn, 0.4f, AY_EffectEase.OutSine),
                new EffectDef("hudClose", AY_EffectType.FadeOut, 0.4f, AY_EffectEase.InSine),
                new EffectDef("subViewOpen", AY_EffectType.FadeIn, 0.3f, AY_EffectEase.OutSine),
                new EffectDef("subViewClose", AY_EffectType.FadeOut, 0.3f, AY_EffectEase.InSine),
                new EffectDef("screenForwardNone", AY_EffectType.SlideNone, 0.5f, AY_EffectEase.InSine)
            };

        public bool unloadAssetsOnViewClosed
        {
            get
            {
                return _unloadAssetsOnViewClosed;
            }
            set
            {
                _unloadAssetsOnViewClosed = value;
            }
        }

        [System.Serializable]
        public class EffectVarItem
        {
            public string key;
            public string value;
        }

        /// <summary>
        /// Serializable recipe that GetPredefineEffect turns into transition arguments: type, ease,
        /// curve and duration become the effect, easetype, easecurve and time keys, and each vars
        /// item adds one more key whose value stays a string.
        /// </summary>
        [System.Serializable]
        public class EffectDef
        {
            public string name;
            public AY_EffectType type = AY_EffectType.None;
            public float duration = 0.3f;
            public AY_EffectEase ease = AY_EffectEase.Linear;
            public AnimationCurve curve;
            public EffectVarItem[] vars = new EffectVarItem[0];

            public EffectDef(string name, AY_EffectType type = AY_EffectType.None, float duration = 0.3f, AY_EffectEase ease = AY_EffectEase.Linear)
            {
                this.name = name;
                this.type = type;
                this.duration = duration;
                this.ease = ease;
            }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name; returns the first match or null, so when
        /// names repeat the earliest entry wins.
        /// </summary>
        private EffectDef GetPredefineEffectDef(string name)
        {
            EffectDef def = null;
            for (int i = 0; i < m_PredefineEffect.Length; i++)
            {
                if (m_PredefineEffect[i].name == name)
                {
                    def = m_PredefineEffect[i];
                    break;
                }
            }
            return def;
        }

        /// <summary>
        /// Appends by copying into a new array, so references taken earlier to m_PredefineEffect
        /// keep the old contents. A def whose name is already present is never found, because the
        /// lookup stops at the first match.
        /// </summary>
        public void AddPredefineEffect(EffectDef def)
        {
            List<EffectDef> lsit = new List<EffectDef>(m_PredefineEffect);
            lsit.Add(def);
            m_PredefineEffect = lsit.ToArray();
        }

        /// <summary>
        /// An unknown name yields {effect: None}, which IsVaildEffectArgs reads as no effect, so
        /// the caller takes its immediate path instead of failing.
        /// </summary>
        public Hashtable GetPredefineEffect(string name)
        {
            Hashtable map = null;
            EffectDef def = GetPredefineEffectDef(name);
            if (def != null)
            {
                map = AY_Tween.Hash("effect", def.type, "easetype", def.ease, "easecurve", def.curve, "time", def.duration);
                EffectVarItem[] items = def.vars;
                if (items.Length > 0)
                {
                    for (int i = 0; i < items.Length; i++)
                    {
                        // Hashtable.Add throws on a key already present, so vars keys must differ
                        // from effect, easetype, easecurve and time and from each other.
                        map.Add(items[i].key, items[i].value);
                    }
                }
            }
            else
            {
                map = AY_Tween.Hash("effect", AY_EffectType.None);
            }
            return map;
        }


        /// <summary>
        /// Called first in Init so that GetEffectParam can use the table when the default screen
        /// opens. With no provider, or no "effectparams" key, effectParamJSNArr stays null.
        /// </summary>
        private void ParseSettingData()
        {
			if (m_SettingsProvider == null)
			{
				return;
			}
            JSONNode data = JSONNode.Parse(m_SettingsProvider.text, true);

            if (data["effectparams"] != null)
            {
                effectParamJSNArr = data["effectparams"].AsArray;
            }
        }

        /// <summary>
        /// Picks transition arguments for entering screen to by scanning effectparams in order,
        /// taking the first entry whose "to" equals to, ignoring case. An entry without "tag"
        /// matches only tag 0, and one with a tag matches only that exact value. Example: entry
        /// {to:"shop", def:{name:"screenForward"}}, called with "Shop", no from and tag 0, matches
        /// and yields {name:"screenForward"}, which GotoScreen then expands through
        /// GetPredefineEffect.
        /// </summary>
        public Hashtable GetEffectParam(string to, string from = null, int tag = 0, string defaultName = null)
        {
            Hashtable args = null;
            if (effectParamJSNArr == null)
            {
                if (!string.IsNullOrEmpty(defaultName))
                {
                    args = new Hashtable();
                    args["name"] = defaultName;
                }
                return args;
            }
            JSONNode foundArgData = null;
            if (!string.IsNullOrEmpty(to))
            {
                foreach (JSONNode item in effectParamJSNArr)
                {
                    if (item["to"] != null && item["to"].Value.ToLower() == to.ToLower()) {
                        // Reached only for entries whose "to" matched. "from" must be present on
                        // both sides and equal ignoring case, or absent on both, so an entry with
                        // a "from" is skipped when the caller passes none, and the other way
                        // round.
                        if (item["from"] != null && !string.IsNullOrEmpty(from))
                        {
                            if (item["from"].Value.ToLower() == from.ToLower())
                            {
                                if (item["tag"] != null)
                                {
                                    if (item["tag"].AsInt == tag)
                                    {
                                        foundArgData = item;
                                    }
                                }
                                else if (tag == 0)
                                {
                                    foundArgData = item;
                                }
                            }
                        }
                        else if (item["from"] == null && string.IsNullOrEmpty(from))
                        {
                            if (item["tag"] != null)
                            {
                                if (item["tag"].AsInt == tag)
                                {
                                    foundArgData = item;
                                }
                            }
                            else if (tag == 0)
                            {
                                foundArgData = item;
                            }
                        }
                        // Stops at the first full match, so entries earlier in the JSON take
                        // precedence over later ones that would also match.
                        if (foundArgData != null)
                        {
                            break;
                        }
                    }
                }
            }
            // With no match, the result is {name: defaultName}, or null when defaultName is empty
            // too. Init passes the result straight to GotoScreen, which treats null as no effect.
            if (foundArgData != null)
            {
                JSONNode argData = null;

                // A matched entry without "def" only logs a warning and returns null; defaultName
                // is not used in that case.
                if (foundArgData["def"] == null)
                {
                    Debug.LogWarning("effect params format error!");
                }
                else
                {
                    argData = foundArgData["def"];
                    args = new Hashtable();
                    // A def's "name" takes priority, and its enteranim, exitanim and blendingtime
                    // are then ignored. Otherwise the animation names are copied as strings and
                    // blendingtime as a float; the presence of either animation key later sends
                    // transitions through TransitWithViewAnim.
                    if (argData["name"] != null)
                    {
                        args["name"] = argData["name"].Value;
                    }
                    else if (argData["exitanim"] != null || argData["enteranim"] != null)
                    {
                        if (argData["exitanim"] != null)
                        {
                            args["exitanim"] = argData["exitanim"].Value;
                        }
                        if (argData["enteranim"] != null)
                        {
                            args["enteranim"] = argData["enteranim"].Value;
                        }
						if(argData["blendingtime"] != null){
							args ["blendingtime"] = argData ["blendingtime"].AsFloat;
						}
                    }
                }
            }
            else if (!string.IsNullOrEmpty(defaultName))
            {
                args = new Hashtable();
                args["name"] = defaultName;
            }
            return args;
        }

        public bool Inited
        {
            get
            {
                return _inited;
            }
            set
            {
                _inited = value;
            }
        }

        /// <summary>
        /// Must run once, with m_MainPanel assigned, before any other view call: the layers must
        /// exist before PreloadCacheViews parents views into the cache layer and before the default
        /// screen opens. Inited becomes true only at the end, after the default screen's GotoScreen
        /// has started.
        /// </summary>
        public void Init()
        {
            ParseSettingData();
            if (m_PopupDisableHuds != null)
            {
                // Split on commas with empty entries removed and no trimming, so "BannerHud,
                // TopHud" stores " TopHud" with its leading space.
                string[] arr = m_PopupDisableHuds.Split(new char[1] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                popupDisableHudList = new List<string>(arr);
            }
            InitLayer();
            PreloadCacheViews();
            // GetEffectParam is called without a from, so only effectparams entries with no "from"
            // key can apply to the first screen. An empty defaultViewName leaves no screen open.
            if (!string.IsNullOrEmpty(defaultViewName))
            {
                GotoScreen(defaultViewName, GetEffectParam(defaultViewName), null);
            }
            _inited = true;
        }

        /// <summary>
        /// Creation order fixes sibling order under m_MainPanel: cache, screen, dialog, HUD,
        /// loading, message. The cache layer is deactivated, so anything parented to it is hidden
        /// while its components keep their state.
        /// </summary>
        private void InitLayer()
        {
            cacheLayer = addLayer("CacheLayer", m_MainPanel.transform);
            cacheLayer.SetActive(false);
            screenLayer = addLayer("ScreenLayer", m_MainPanel.transform);
            dialogLayer = addLayer("DialogLayer", m_MainPanel.transform);
            hudLayer = addLayer("HudLayer", m_MainPanel.transform);
            loadingLayer = addLayer("LoadingLayer", m_MainPanel.transform);
            msgLayer = addLayer("MsgLayer", m_MainPanel.transform);
        }

        private GameObject addLayer(string name, Transform parent)
        {
            GameObject layerGO = new GameObject(name);
            layerGO.AddComponent<RectTransform>();
            layerGO.transform.parent = parent;
            AY_ViewUtil.TransformFullParent(layerGO.transform as RectTransform);
            // The dialog and loading layers get their own Canvas with overrideSorting, so they
            // draw by sortingOrder 300 and 500 rather than by sibling order, which puts loading
            // above dialogs. A nested Canvas needs its own GraphicRaycaster for its children to
            // receive pointer events, hence the extra component.
            if (name == "DialogLayer")
            {
                Canvas coverCanvas = layerGO.AddComponent<Canvas>();
                coverCanvas.overrideSorting = true;
                coverCanvas.sortingOrder = 300;
                layerGO.AddComponent<GraphicRaycaster>();
            }
            else if (name == "LoadingLayer")
            {
                Canvas coverCanvas = layerGO.AddComponent<Canvas>();
                coverCanvas.overrideSorting = true;
                coverCanvas.sortingOrder = 500;
                layerGO.AddComponent<GraphicRaycaster>();
            }
            return layerGO;
        }

        public static AY_ViewManager main
        {
            get
            {
                // Resolved lazily: searches the active AY_ViewManager objects in the scene and
                // keeps the first whose tag, lower-cased, is "viewroot". The static loading, mask
                // and message helpers all go through this property, so they need such a tagged
                // manager in the scene.
                if (_main == null)
                {
                    var views = UnityEngine.Object.FindObjectsOfType<AY_ViewManager>();
                    for (int i = 0; i < views.Length; i++)
                    {
                        if (views[i].tag.ToLower() == "viewroot")
                        {
                            _main = views[i];
                            break;
                        }
                    }
                }
                return _main;
            }
        }

        public Canvas MainCanvas
        {
            get
            {
                return m_MainCanvas;
            }
        }

        public ModalOverlayDef modalOverlayDef
        {
            get
            {
                return m_ModalOverlayDef;
            }
        }

        /// <summary>
        /// Maps short names to the layers made in InitLayer. The cache layer is not reachable here,
        /// and any other string, including different casing, returns null.
        /// </summary>
        public GameObject GetLayer(string name)
        {
            if (name == "screen")
            {
                return screenLayer;
            }
            else if (name == "dialog")
            {
                return dialogLayer;
            }
            else if(name == "hud")
            {
                return hudLayer;
            }
            else if (name == "loading")
            {
                return loadingLayer;
            }
            else if (name == "msg")
            {
                return msgLayer;
            }
            return null;
        }

        /// <summary>
        /// The only path that turns input back on after SetDisable. It does so only when no screen
        /// change is pending and no dialog has isOpening or isClosing set, so overlapping
        /// transitions keep input off until the last one finishes.
        /// </summary>
        private void TrySetEnable()
        {
            if (!IsScreenTransiting() && !IsDlgOpeningOrClosing())
            {
                SetEnable();
            }
        }

        public bool IsTransiting()
        {
            return IsScreenTransiting() || IsDlgOpeningOrClosing();
        }

        /// <summary>
        /// True when the arguments ask for view animations, or for an effect type other than None;
        /// false sends callers down their immediate path. When neither animation key is present an
        /// "effect" entry must exist, which the normalizing steps before each call supply for null
        /// or named arguments.
        /// </summary>
        private bool IsVaildEffectArgs(Hashtable args)
        {
            return args.ContainsKey("enteranim") || args.ContainsKey("exitanim") || args["effect"].ToString() != "None";

        }

        /// <summary>
        /// Returns a view parented under layer and set to initAlpha. It uses a cached instance for
        /// this type and name if there is one, reactivated; otherwise it builds one from a
        /// registered prefab or from a generated class. SetViewManager and OnInit run only for
        /// newly built views, so a reused view keeps the state it had when cached. Callers run
        /// OnLoad themselves.
        /// </summary>
        private AY_View AddViewToLayer(GameObject layer, AY_ViewType viewType, string viewName, float initAlpha = 1f)
        {
            AY_View view = GetViewFromCache(viewType, viewName);

            if (view != null)
            {
                view.gameObject.SetActive(true);
            }

            if (view == null)
            {
                GameObject prefab = FindPrefabInPrePrabsArr(viewName);
                if (prefab != null)
                {
                    view = GenerateView(layer, viewType, viewName, prefab);
                }
                else
                {
                    
                    view = GenerateView(layer, viewType, viewName);
                }
                view.SetViewManager(this);
                view.OnInit();
            }
            // Needed for cached views, which sit under the cache layer; new views are already
            // under layer, so for them this changes nothing.
            view.gameObject.transform.parent = layer.transform;

            view.alpha = initAlpha;
            // Strips the 7-character "(Clone)" suffix left by Instantiate or GenerateView, e.g.
            // "Shop(Clone)" becomes "Shop", so GameObject names equal view names when
            // SetDisableHudsInteractable compares them.
            if (view.gameObject.name.EndsWith("(Clone)"))
            {
                view.gameObject.name = view.gameObject.name.Substring(0, view.gameObject.name.Length - 7);
            }

            return view;
        }

        public GameObject FindPrefabInPrePrabsArr(string viewName)
        {
            for (int i = 0; i < prefabs.Length;i++ )
            {
                if (prefabs[i] != null && prefabs[i].name == viewName)
                {
                   return prefabs[i];
                }
            }
                return null;
        }

        /// <summary>
        /// Instantiates the prefab when one is registered; otherwise makes a GameObject named as an
        /// instantiated copy ("ShopDialog(Clone)") carrying the view class of that name, or the
        /// view type's base class when the game has no such class.
        /// </summary>
        public AY_View GenerateView(GameObject layer, AY_ViewType viewType, string viewName, GameObject prefab = null)
        {
            AY_View view;
            if (prefab != null)
            {
                view = Instantiate(prefab, layer.transform, false).GetComponent<AY_View>();
            }
            else
            {
                GameObject viewGO = new GameObject(viewName + "(Clone)");
                viewGO.AddComponent<RectTransform>();
                viewGO.transform.SetParent(layer.transform, false);
                view = viewGO.AddComponent(GetViewClass(viewType, viewName)) as AY_View;
            }
            view.SetViewName(viewName);
            return view;
        }

        /// <summary>
        /// Looks the type up by full name in the assembly that holds this manager, so a class is
        /// found only when viewName is its namespace-qualified name and it derives from AY_View.
        /// Otherwise the base class for the view type is used; Loading and Hud both fall back to
        /// AY_HudView.
        /// </summary>
        private System.Type GetViewClass(AY_ViewType viewType, string viewName)
        {
            System.Type type = typeof(AY_ViewManager).Assembly.GetType(viewName);
            if (type != null && type.IsSubclassOf(typeof(AY_View)))
            {
                return type;
            }
            return viewType == AY_ViewType.Screen ? typeof(AY_ScreenView) : viewType == AY_ViewType.Dialog ? typeof(AY_DialogView)
                : viewType == AY_ViewType.Message ? typeof(AY_MessageView) : typeof(AY_HudView);
        }

        /// <summary>
        /// The reverse of GetViewClass, used when closing. It checks screen, dialog and the message
        /// interface in that order, and every other view, the loading HUD included, counts as Hud.
        /// The result chooses the cache key and the explicit-cache list in CloseView.
        /// </summary>
        public AY_ViewType GetViewType(AY_View view)
        {
            return view is AY_ScreenView ? AY_ViewType.Screen : view is AY_DialogView ? AY_ViewType.Dialog
                : view is IAY_MessageView ? AY_ViewType.Message : AY_ViewType.Hud;
        }

        /// <summary>
        /// OnUnload always runs first. The view is destroyed only when immediatelyDestroy is on and
        /// its name is not in the explicit list for its type; otherwise it is hidden under the
        /// cache layer for reuse. Only destroyed views get OnUninit, so OnInit and OnUninit each
        /// run at most once per instance.
        /// </summary>
        private void CloseView(AY_View view)
        {
            view.OnUnload();

            AY_ViewType viewType = GetViewType(view);

            if (immediatelyDestroy)
            {
                if (!IsExplicitCache(viewType, view.viewName))
                {
                    view.OnUninit();
                    // Deactivated before DestroyObject because Unity removes destroyed objects
                    // only at the end of the frame; this hides the view at once.
                    view.gameObject.SetActive(false);
                    GameObject.DestroyObject(view.gameObject);
                }
                else
                {
                    CacheView(viewType, view);
                }
            }
            else
            {
                CacheView(viewType, view);
            }
            // On by default, so each close starts Resources.UnloadUnusedAssets, an asynchronous
            // scan of loaded assets; the unloadAssetsOnViewClosed property turns it off.
            if (_unloadAssetsOnViewClosed)
            {
                UnloadUnusedAssets();
            }
        }

        /// <summary>
        /// The unload at the end of AY_View.CloseView.
        /// </summary>
        internal void UnloadView(AY_View view)
        {
            CloseView(view);
        }

        public void UnloadUnusedAssets()
        {
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Runs in Init after the layers exist. Each listed name is built once under the inactive
        /// cache layer and stored under its cache key, so the first open reuses it with OnInit
        /// already done. A name listed twice is built only once because of the key check.
        /// </summary>
        private void PreloadCacheViews()
        {
            if (explicitCacheScreens != null)
            {
                string[] arr = explicitCacheScreens.Split(new char[1] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                explicitCacheScreenList = new List<string>(arr);
                if (explicitCacheScreenList.Count > 0)
                {
                    for (int i = 0; i < explicitCacheScreenList.Count; i++)
                    {
                        // Same key format as GetViewFromCache and CacheView: "Screen-Shop" for a
                        // screen named Shop.
                        string key = AY_ViewType.Screen.ToString() + "-" + explicitCacheScreenList[i];
                        if (!cacheViews.ContainsKey(key))
                        {
                            AY_View screen = null;
                            screen = AddViewToLayer(cacheLayer, AY_ViewType.Screen, explicitCacheScreenList[i]);
                            if (screen != null)
                            {
                                cacheViews[key] = screen;
                            }
                        }
                    }
                }
            }

            if (explicitCacheDialogs != null)
            {
                string[] arr = explicitCacheDialogs.Split(new char[1] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                explicitCacheDialogList = new List<string>(arr);
                if (explicitCacheDialogList.Count > 0)
                {
                    for (int i = 0; i < explicitCacheDialogList.Count; i++)
                    {
                        string key = AY_ViewType.Dialog.ToString() + "-" + explicitCacheDialogList[i];
                        if (!cacheViews.ContainsKey(key))
                        {
                            AY_View dialog = null;
                            dialog = AddViewToLayer(cacheLayer, AY_ViewType.Dialog, explicitCacheDialogList[i]);
                            if (dialog != null)
                            {
                                cacheViews[key] = dialog;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive lookup in the lists PreloadCacheViews built. HUD, message and
        /// loading views are never explicit-cached.
        /// </summary>
        private bool IsExplicitCache(AY_ViewType viewType, string viewName)
        {
            if (viewType == AY_ViewType.Screen)
            {
                return explicitCacheScreenList.IndexOf(viewName) != -1;
            }
            else if (viewType == AY_ViewType.Dialog)
            {
                return explicitCacheDialogList.IndexOf(viewName) != -1;
            }
            return false;
        }

        private AY_View GetViewFromCache(AY_ViewType viewType, string viewName)
        {
            string key = viewType.ToString() + "-" + viewName;
            if (cacheViews.ContainsKey(key))
            {
                return cacheViews[key];
            }
            return null;
        }

        /// <summary>
        /// Hides the view under the cache layer and records it under its type-and-name key only if
        /// that key is free.
        /// </summary>
        private void CacheView(AY_ViewType viewType, AY_View view)
        {
            if (view != null)
            {
                view.gameObject.SetActive(false);
                view.rectTransform.parent = cacheLayer.transform;
                string key = viewType.ToString() + "-" + view.viewName;
                if (!cacheViews.ContainsKey(key))
                {
                    cacheViews[key] = view;
                }
            }
        }

        /// <summary>
        /// Snapshot of the current screen followed by open dialogs from bottom to top. HUDs,
        /// messages and a screen still transitioning in are not included.
        /// </summary>
        public AY_View[] GetCurrViews()
        {
            List<AY_View> views = new List<AY_View>();
            if (_currentScreenView != null)
            {
                views.Add(_currentScreenView);
            }
            for (int i = 0; i < dlgList.Count; i++)
            {
                views.Add(dlgList[i].view);
            }
            return views.ToArray();
        }
        /// <summary>
        /// Used by Update to route the back key: the topmost dialog when any is open, otherwise the
        /// current screen, which is null before the first screen opens.
        /// </summary>
        public AY_View GetCurrScreenOrDialog()
        {
            if (GetDialogCount() > 0)
            {
                return GetDialog(GetCurrDialogName());
            }
            return GetCurrScreen();
        }
        public string GetCurrScreenOrDialogName()
        {
            if (GetDialogCount() > 0)
            {
                return GetCurrDialogName();
            }
            return GetCurrScreenName();
        }

        /// <summary>
        /// Runs before the next screen loads. It hides the banner when the next view hides it or
        /// allows less height than the banner needs, and otherwise leaves the banner alone; showing
        /// waits for UpdateADBannerByEnter.
        /// </summary>
        private void UpdateADBannerByExit(AY_UIView nextView)
        {
            if (nextView.GetAdBannerMode() == ADBannerMode.hide || nextView.GetAdBannerMaxHeight() < AY_AdsUtils.GetADBannerHeight())
            {
                AY_AdsUtils.HideADBanner();
            }
        }

        /// <summary>
        /// Runs once the new screen is current. It shows the default banner only in show mode with
        /// enough height, and always applies the view's background style; any other mode leaves
        /// visibility unchanged.
        /// </summary>
        private void UpdateADBannerByEnter(AY_UIView currView)
        {

            if (currView.GetAdBannerMode() == ADBannerMode.show && currView.GetAdBannerMaxHeight() >= AY_AdsUtils.GetADBannerHeight())
            {
                AY_AdsUtils.ShowADBanner("default");
            }
            AY_AdsUtils.SetAdBannerBGSytle(currView.GetAdBannerBGStyle());
        }
        /// <summary>
        /// Combined rule used for dialog open and close: hide when the view hides the banner or
        /// lacks the height, show when it asks for it and it fits, else leave it. Example: banner
        /// height 100 with a view max height of 90 hides it even in show mode.
        /// </summary>
        private void UpdateADBanner(AY_UIView currView)
        {
            if (currView.GetAdBannerMode() == ADBannerMode.hide || currView.GetAdBannerMaxHeight() < AY_AdsUtils.GetADBannerHeight())
            {
                AY_AdsUtils.HideADBanner();
            }
            else if (currView.GetAdBannerMode() == ADBannerMode.show && currView.GetAdBannerMaxHeight() >= AY_AdsUtils.GetADBannerHeight())
            {
                AY_AdsUtils.ShowADBanner("default");
            }
            AY_AdsUtils.SetAdBannerBGSytle(currView.GetAdBannerBGStyle());
        }
        /// <summary>
        /// Same decision as UpdateADBanner, but taken 0.3 seconds later on a coroutine, so it reads
        /// the view's settings at that later time; the immediate screen switch uses it.
        /// </summary>
        private IEnumerator UpdateADBannerLater(AY_UIView currView)
        {
            yield return new WaitForSeconds(0.3f);
            if (currView.GetAdBannerMode() == ADBannerMode.hide || currView.GetAdBannerMaxHeight() < AY_AdsUtils.GetADBannerHeight())
            {
                AY_AdsUtils.HideADBanner();
            }
            else if (currView.GetAdBannerMode() == ADBannerMode.show && currView.GetAdBannerMaxHeight() >= AY_AdsUtils.GetADBannerHeight())
            {
                AY_AdsUtils.ShowADBanner("default");
            }
            AY_AdsUtils.SetAdBannerBGSytle(currView.GetAdBannerBGStyle());
        }

        #region 场景
        /// <summary>
        /// The screen that has fully entered. It is replaced only when a change completes, so
        /// during an effect it is still the outgoing screen.
        /// </summary>
        private AY_ScreenView _currentScreenView;
        /// <summary>
        /// Non-null exactly while an effect-driven screen change is in progress; it blocks
        /// GotoScreen and TrySetEnable and is cleared at the end of
        /// OnScreenEffectCompleteEnumerator.
        /// </summary>
        private AY_ScreenView _nextScreenView;
        /// <summary>
        /// Effect arguments of the pending change, kept for OnNextScreenViewLoadUpdated, which runs
        /// later from the view's load callback.
        /// </summary>
        private Hashtable nextScreenEffArgs;

        private bool IsScreenTransiting()
        {
            return _nextScreenView != null;
        }

        /// <summary>
        /// Wraps an effect type in a Hashtable; with the default None the change is immediate.
        /// </summary>
        public void GotoScreen(string viewName, AY_EffectType effectType = AY_EffectType.None, object args = null)
        {
            GotoScreen(viewName, AY_Tween.Hash("effect", effectType), args);
        }

        /// <summary>
        /// Finishes an effect-driven change. Each yield return 1 waits one frame, so OnExitEnd,
        /// closing the old screen and the swap each happen in their own frame. The new screen then
        /// becomes current, gets its banner and OnEnterEnd, and "enterEnd" is dispatched with enter
        /// and exit names (exit is empty for the first screen). After that the pending marker is
        /// cleared, input may return, and the interstitial and tracking calls run.
        /// </summary>
        IEnumerator OnScreenEffectCompleteEnumerator(object args)
        {
            yield return 1;
            string fromScreen = string.Empty;
            if (_currentScreenView)
            {
                fromScreen = _currentScreenView.viewName;
                _currentScreenView.OnExitEnd();
                yield return 1;
                CloseView(_currentScreenView);
                yield return 1;
            }
            string toScreen = _nextScreenView.viewName;
            _currentScreenView = _nextScreenView;
            UpdateADBannerByEnter(_currentScreenView);
            _currentScreenView.OnEnterEnd();
            Hashtable table = new Hashtable();
            table["enter"] = toScreen;
            table["exit"] = fromScreen;
            Dispatch("enterEnd", table);
            _nextScreenView = null;
            TrySetEnable();
            AY_AdsUtils.ShowInterstitialOnScreen(fromScreen, toScreen);
            AY_GTA.TrackeventScreenEnter(_currentScreenView.viewName);

        }

        private void OnScreenEffectComplete(object args)
        {
            StartCoroutine(OnScreenEffectCompleteEnumerator(args));
        }

        private void OnNextScreenViewLoadUpdated(AY_View v)
        {
            // Removed first so that later onLoadUpdated signals from the same view do not start
            // the transition again. The view must raise the event after OnLoad returns, because
            // GotoScreen subscribes only after calling OnLoad.
            _nextScreenView.onLoadUpdated.RemoveListener(OnNextScreenViewLoadUpdated);
            // Deferred body: OnExitBegin on the old screen, make the new one visible, then run the
            // effect. Arguments with enteranim or exitanim use view animations and the rest use
            // the tween effect; both report to OnScreenEffectComplete. The old screen is null when
            // the first screen opens.
            System.Action invokeTransitCallback = () =>
            {
                if (_currentScreenView != null)
                {
                    _currentScreenView.OnExitBegin();
                }
                _nextScreenView.alpha = 1f;
                GameObject fromScreen = _currentScreenView != null ? _currentScreenView.gameObject : null;
                GameObject toScreen = _nextScreenView.gameObject;
                if (nextScreenEffArgs.Contains("enteranim") || nextScreenEffArgs.Contains("exitanim"))
                {
                    AY_TransitionEffect.TransitWithViewAnim(fromScreen, toScreen, true, nextScreenEffArgs, OnScreenEffectComplete);
                }
                else
                {
                    AY_TransitionEffect.Transit(fromScreen, toScreen, 2, nextScreenEffArgs, OnScreenEffectComplete);
                }
            };
            // OnEnterBegin runs right away, while the old screen's OnExitBegin waits until the
            // frame delay has passed.
            _nextScreenView.OnEnterBegin();
            if (_currentScreenView != null)
            {
                WaitForFramesDo(m_EffectPrepareFrame, invokeTransitCallback);
            }
            else
            {
                WaitForFramesDo(m_EffectPrepareFrame, invokeTransitCallback);
            }
        }

        /// <summary>
        /// Entry point for screen changes. A call made while an effect-driven change is pending is
        /// dropped without notice. Null arguments mean no effect, and a "name" key is replaced by
        /// that predefined effect before anything else happens.
        /// </summary>
        public void GotoScreen(string viewName, Hashtable effectArgs, object args = null)
        {
            if (IsScreenTransiting())
            {
                return;
            }
            if (effectArgs == null)
            {
                effectArgs = AY_Tween.Hash("effect", AY_EffectType.None);
            }
            if (effectArgs.ContainsKey("name"))
            {
                effectArgs = GetPredefineEffect(effectArgs["name"].ToString());
            }
            // Input goes off on both paths; the immediate path turns it back on through
            // TrySetEnable at its end, and the effect path only after the effect finishes.
            SetDisable();
            nextScreenEffArgs = effectArgs;

            // Effect path: the new screen is built at alpha 0, the banner may be hidden before it
            // loads, and everything else waits for its onLoadUpdated. The old screen stays current
            // until OnScreenEffectComplete.
            if (IsVaildEffectArgs(effectArgs))
            {
                _nextScreenView = AddViewToLayer(screenLayer, AY_ViewType.Screen, viewName, 0f) as AY_ScreenView;
                UpdateADBannerByExit(_nextScreenView);
                _nextScreenView.OnLoad(args);
                _nextScreenView.onLoadUpdated.AddListener(OnNextScreenViewLoadUpdated);
            }
            else
            {
                // Immediate path: the old screen runs OnExitBegin and OnExitEnd and is closed
                // before the new one is built. The new screen then runs OnLoad, OnEnterBegin and
                // OnEnterEnd within this call, and only the banner update is delayed, by a
                // coroutine.
                string fromScreen = string.Empty;
                if (_currentScreenView)
                {
                    fromScreen = _currentScreenView.viewName;
                    _currentScreenView.OnExitBegin();
                    _currentScreenView.OnExitEnd();
                    CloseView(_currentScreenView);
                }

                _currentScreenView = AddViewToLayer(screenLayer, AY_ViewType.Screen, viewName) as AY_ScreenView;
                string toScreen = _currentScreenView.viewName;
                _currentScreenView.OnLoad(args);
                _currentScreenView.OnEnterBegin();
                // 延迟刷新Banner显示
                this.StartCoroutine(this.UpdateADBannerLater(_currentScreenView));
                _currentScreenView.OnEnterEnd();
                // Same payload as the effect path: enter is the new screen's name and exit the old
                // one's, or empty for the first screen.
                Hashtable table = new Hashtable();
                table["enter"] = toScreen;
                table["exit"] = fromScreen;
                Dispatch("enterEnd", table);
                TrySetEnable();
                AY_AdsUtils.ShowInterstitialOnScreen(fromScreen, toScreen);
                AY_GTA.TrackeventScreenEnter(_currentScreenView.viewName);
            }
        }

        public string GetCurrScreenName()
        {
            return _currentScreenView ? _currentScreenView.viewName : null;
        }

        public AY_ScreenView GetCurrScreen()
        {
            return _currentScreenView;
        }

        //以动画形式前进到下一个场景
        public void GotoScreenForward(string Screen, object args = null)
        {
            GotoScreen(Screen, AY_Tween.Hash("name", "screenForward"), args);
        }

        //以动画形式后退到下一个场景
        public void GotoScreenBack(string Screen, object args = null)
        {
            GotoScreen(Screen, AY_Tween.Hash("name", "screenBack"), args);
        }
        #endregion

        #region 弹出窗口

        /// <summary>
        /// Open dialogs from bottom to top. Each DialogGroup pairs a view with its name key, modal
        /// flag, effect arguments, opening and closing flags and the overlay it holds. Modal groups
        /// pass a single overlay upward as they open (AddOverlay) and downward as they close.
        /// </summary>
        private List<DialogGroup> dlgList = new List<DialogGroup>();

        private bool IsDlgOpeningOrClosing()
        {
            bool isDlgOpeningOrClosing = false;
            for (int i = 0; i < dlgList.Count; i++)
            {
                if (dlgList[i].isClosing || dlgList[i].isOpening)
                {
                    isDlgOpeningOrClosing = true;
                    break;
                }
            }
            return isDlgOpeningOrClosing;
        }

        /// <summary>
        /// Counts the dialog being closed too, so CloseDialog's test of two or more means another
        /// modal dialog stays open after this one.
        /// </summary>
        private int GetIsModalDlgCount()
        {
            int isModalDlgCount = 0;
            for (int i = 0; i < dlgList.Count; i++)
            {
                if (dlgList[i].isModal)
                {
                    isModalDlgCount++;
                }
            }
            return isModalDlgCount;
        }

        private int GetDialogIndex(string name)
        {
            int length = dlgList.Count;
            int found = -1;
            for (int i = 0; i < length; i++)
            {
                if (dlgList[i].key == name)
                {
                    found = i;
                    break;
                }
            }
            return found;
        }

        private int GetDialogIndex(AY_DialogView dlgView)
        {
            int length = dlgList.Count;
            int found = -1;
            for (int i = 0; i < length; i++)
            {
                if (dlgList[i].view == dlgView)
                {
                    found = i;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Searches from the top, so closing by name takes the most recently opened dialog of that
        /// name; GetDialogIndex searches from the bottom instead.
        /// </summary>
        private int GetDialogIndexFromTop(string name)
        {
            int length = dlgList.Count;
            int found = -1;
            for (int i = length - 1; i >= 0; i--)
            {
                if (dlgList[i].key == name)
                {
                    found = i;
                    break;
                }
            }
            return found;
        }

        private DialogGroup GetDialogGroup(AY_DialogView dlgView)
        {
            DialogGroup dlgGroup = null;
            foreach (DialogGroup item in dlgList)
            {
                if (item.view == dlgView)
                {
                    dlgGroup = item;
                    break;
                }
            }
            return dlgGroup;
        }

        /// <summary>
        /// Sets interactable on HUDs whose GameObject name is in popupDisableHudList and leaves the
        /// others alone. DoPopupDialog turns them off on each open, and OnDlgCloseComplete turns
        /// them back on only when the stack becomes empty.
        /// </summary>
        private void SetDisableHudsInteractable(bool interactable)
        {
            if (hudViewList.Count < 1)
            {
                return;
            }
            var interactionHuds = new List<AY_HudView>();
            foreach (var item in hudViewList)
            {
                if (popupDisableHudList.IndexOf(item.name) > -1)
                {
                    interactionHuds.Add(item);
                }
            }

            foreach (var item in interactionHuds)
            {
                item.interactable = interactable;
            }
        }

        /// <summary>
        /// Completes a close, either at once or after the effect. The view that gets the banner
        /// update is taken from the stack before removal: the next-to-top dialog when two or more
        /// are open, otherwise the screen. isClosing is cleared before TrySetEnable so this dialog
        /// no longer keeps input off.
        /// </summary>
        private void OnDlgCloseComplete(object args)
        {
            AY_UIView currView = _currentScreenView;
            if (dlgList.Count > 1)
            {
                currView = dlgList[dlgList.Count - 2].view;
            }
            DialogGroup closingGroup = args as DialogGroup;
            string viewName = closingGroup.view.viewName;
            closingGroup.view.OnExitEnd();
            closingGroup.isClosing = false;
            TrySetEnable();
            CloseView(closingGroup.view);
            dlgList.Remove(closingGroup);
            // HUD interaction comes back only when the stack is empty; otherwise the overlay is
            // moved back under the topmost dialog at the end of the frame.
            if (dlgList.Count <= 0)
            {
                SetDisableHudsInteractable(true);
            }
            else
            {
                StartCoroutine(FinishSetOverlayDepth());
            }
            UpdateADBanner(currView);
            AY_AdsUtils.ShowInterstitialOnDialog(viewName, false);
        }

        /// <summary>
        /// Core close routine that the other CloseDialog overloads and CloseCurrDialog reach.
        /// Out-of-range indices are ignored. isClosing is set at once, so TrySetEnable keeps input
        /// off until OnDlgCloseComplete.
        /// </summary>
        public void CloseDialog(int index, Hashtable effectArgs)
        {
            if (index < 0 || index > dlgList.Count - 1)
                return;
            DialogGroup closingGroup = dlgList[index];
            closingGroup.isClosing = true;
            if (effectArgs == null)
            {
                effectArgs = AY_Tween.Hash("effect", AY_EffectType.None);
            }
            if (effectArgs.ContainsKey("name"))
            {
                effectArgs = GetPredefineEffect(effectArgs["name"].ToString());
            }
            AY_UIView currView = _currentScreenView;
            if (dlgList.Count > 1)
            {
                currView = dlgList[dlgList.Count - 2].view;
            }

            // Hands the closing group's overlay to the highest other modal group, so the overlay
            // stays behind the next modal dialog instead of closing.
            System.Action SetDepthOverlayInvisible = () =>
            {
                for (int i = dlgList.Count - 1; i > -1; i--)
                {
                    if (dlgList[i].isModal && dlgList[i] != closingGroup)
                    {
                        dlgList[i].overlay = closingGroup.overlay;
                        closingGroup.overlay = null;
                        break;
                    }
                }
            };
            // Effect path: input goes off, OnExitBegin runs, and the effect plays from the dialog
            // toward the current screen, which must exist. The group is passed as the callback
            // argument so OnDlgCloseComplete knows which dialog finished. The overlay is handed
            // down, or closed with its animation, while the dialog leaves.
            if (IsVaildEffectArgs(effectArgs))
            {
                SetDisable();
                closingGroup.view.OnExitBegin();
                if (effectArgs.Contains("enteranim") || effectArgs.Contains("exitanim"))
                {
                    AY_TransitionEffect.TransitWithViewAnim(closingGroup.view.gameObject, _currentScreenView.gameObject, true, effectArgs, OnDlgCloseComplete, closingGroup);
                }
                else
                {
                    AY_TransitionEffect.Transit(closingGroup.view.gameObject, _currentScreenView.gameObject, 1, effectArgs, OnDlgCloseComplete, closingGroup);
                }
                if (closingGroup.isModal && closingGroup.overlay != null)
                {
                    if (GetIsModalDlgCount() >= 2)
                    {
                        SetDepthOverlayInvisible();
                    }
                    else
                    {
                        closingGroup.overlay.Close();
                        closingGroup.overlay = null;
                    }
                }
            }
            else
            {
                // Immediate path: the overlay is handed down, or closed at once with CloseNow,
                // before the synchronous completion; input is not turned off here.
                if (closingGroup.isModal && closingGroup.overlay != null)
                {
                    if (GetIsModalDlgCount() >= 2)
                    {
                        SetDepthOverlayInvisible();
                    }
                    else
                    {
                        closingGroup.overlay.CloseNow();
                        closingGroup.overlay = null;
                    }
                }
                OnDlgCloseComplete(closingGroup);
            }
        }

        /// <summary>
        /// Goes from the top down with no effect. Each close completes synchronously and removes
        /// its entry, so the lower indices still to be visited stay valid.
        /// </summary>
        public void CloseAllDialog()
        {
            int length = dlgList.Count;
            for (int i = length - 1; i >= 0; i--)
            {
                CloseDialog(i, AY_EffectType.None);
            }
        }

        //关闭当前的弹出窗口
        public void CloseCurrDialog(AY_EffectType effectType = AY_EffectType.None)
        {
            if (dlgList.Count < 1)
            {
                return;
            }
            CloseDialog(dlgList[dlgList.Count - 1].key, effectType);
        }

        public void CloseCurrDialog(Hashtable effectArgs)
        {
            if (dlgList.Count < 1)
            {
                return;
            }
            CloseDialog(dlgList[dlgList.Count - 1].key, effectArgs);
        }

        //以动画形式关闭当前的弹出窗口
        public void CloseCurrDialogByDef()
        {
            CloseCurrDialog(AY_Tween.Hash("name", "dialogClose"));
        }


        /// <summary>
        /// Closes the most recently opened dialog of that name; an unknown name gives -1, which is
        /// ignored.
        /// </summary>
        public void CloseDialog(string viewName, AY_EffectType effectType = AY_EffectType.None)
        {
            CloseDialog(GetDialogIndexFromTop(viewName), effectType);
        }

        public void CloseDialog(string viewName, Hashtable effectArgs)
        {
            CloseDialog(GetDialogIndexFromTop(viewName), effectArgs);
        }

        //关闭指定index的弹出窗口
        public void CloseDialog(int index, AY_EffectType effectType = AY_EffectType.None)
        {
            if (index < 0 || index > dlgList.Count - 1)
                return;
            CloseDialog(index, AY_Tween.Hash("effect", effectType));
        }

        public void CloseDialog(AY_DialogView dlgView, AY_EffectType effectType = AY_EffectType.None)
        {
            CloseDialog(GetDialogIndex(dlgView), effectType);
        }

        public void CloseDialog(AY_DialogView dlgView, Hashtable effectArgs)
        {
            CloseDialog(GetDialogIndex(dlgView), effectArgs);
        }

        /// <summary>
        /// Waits for the end of the frame, when new dialog views have been parented, then moves the
        /// topmost held overlay to the second-to-last sibling, just under the last child. Example:
        /// children [Overlay, DlgA, DlgB] give index 1, so the order becomes [DlgA, Overlay, DlgB]
        /// and only DlgB sits above the overlay.
        /// </summary>
        IEnumerator FinishSetOverlayDepth()
        {
            yield return new WaitForEndOfFrame();
            for (int i = dlgList.Count - 1; i > -1; i--)
            {
                if (dlgList[i].overlay != null)
                {
                    Transform overlayTrans = dlgList[i].overlay.transform;
                    overlayTrans.SetSiblingIndex(overlayTrans.parent.childCount - 2);
                    break;
                }
            }
        }

        /// <summary>
        /// Reuses the overlay held by the highest group that has one and detaches it from that
        /// group, so one overlay serves however many modal dialogs are stacked. A new overlay is
        /// built only when no group holds one.
        /// </summary>
        private ModalOverlay AddOverlay()
        {
            ModalOverlay lastDepthOverlay = null;
            ModalOverlay theOverlay = null;
            if (dlgList.Count > 0)
            {
                for (int i = dlgList.Count - 1; i > -1; i--)
                {
                    if (dlgList[i].overlay != null)
                    {
                        lastDepthOverlay = dlgList[i].overlay;
                        dlgList[i].overlay = null;
                        break;
                    }

                }
                if (lastDepthOverlay != null)
                {
                    theOverlay = lastDepthOverlay;
                }
            }
            if (theOverlay == null)
            {
                GameObject overlayGO = new GameObject("Overlay");
                overlayGO.transform.parent = dialogLayer.transform;
                RectTransform lastRT = overlayGO.AddComponent<RectTransform>();
                AY_ViewUtil.TransformFullParent(overlayGO.transform as RectTransform);
                // These offsets extend the overlay 132 units beyond the top and 102 beyond the
                // bottom of the dialog layer.
                lastRT.offsetMax = new Vector2(0, 132);
                lastRT.offsetMin = new Vector2(0, -102);
                System.Collections.Hashtable params_ = null;
                // Blur and BlurZoomOut share BlurZoomOutOverlay and differ only in the zoomout
                // flag; every other type gets a SolidColorOverlay with null parameters.
                if (modalOverlayDef.type == ModalOverlayType.BlurZoomOut || modalOverlayDef.type == ModalOverlayType.Blur)
                {
                    params_ = new System.Collections.Hashtable();
                    params_["zoomout"] = true;
                    theOverlay = overlayGO.AddComponent<BlurZoomOutOverlay>();
                    ((BlurZoomOutOverlay)theOverlay).blurMaterial = modalOverlayDef.material;
                    if (modalOverlayDef.type == ModalOverlayType.Blur)
                    {
                        params_["zoomout"] = false;
                    }
                }
                else
                {
                    theOverlay = overlayGO.AddComponent<SolidColorOverlay>();
                }
                theOverlay.Init(this, params_);
            }
            return theOverlay;
        }

        /// <summary>
        /// Ends the opening phase: OnEnterEnd, then isOpening is cleared so TrySetEnable can
        /// restore input, then the dialog-open interstitial hook.
        /// </summary>
        private void OnDlgOpenComplete(DialogGroup dlgGroup)
        {
            dlgGroup.view.OnEnterEnd();
            dlgGroup.isOpening = false;
            TrySetEnable();
            AY_AdsUtils.ShowInterstitialOnDialog(dlgGroup.view.viewName, true);
        }

        /// <summary>
        /// Load callback for effect-driven dialogs. It finds the group by view, which works because
        /// DoPopupDialog adds the group to dlgList before subscribing, and unsubscribes so it runs
        /// once. It then starts OnEnterBegin and, 0.05 seconds later, shows the view and plays the
        /// effect from the current screen, which must exist.
        /// </summary>
        private void OnDlgViewLoadUpdated(AY_View v)
        {
            DialogGroup dlgGroup = GetDialogGroup(v as AY_DialogView);
            dlgGroup.view.onLoadUpdated.RemoveListener(OnDlgViewLoadUpdated);
            dlgGroup.view.OnEnterBegin();
            WaitForSecondsDo(0.05f, () =>
            {
                dlgGroup.view.alpha = 1f;
                if (dlgGroup.effectArgs.Contains("enteranim") || dlgGroup.effectArgs.Contains("exitanim"))
                {
                    AY_TransitionEffect.TransitWithViewAnim(_currentScreenView.gameObject, dlgGroup.view.gameObject, true, dlgGroup.effectArgs, (object args) =>
                    {
                        OnDlgOpenComplete(dlgGroup);
                    });
                }
                else
                {
                    AY_TransitionEffect.Transit(_currentScreenView.gameObject, dlgGroup.view.gameObject, 2, dlgGroup.effectArgs, (object args) =>
                    {
                        OnDlgOpenComplete(dlgGroup);
                    });
                }
            });
        }

        /// <summary>
        /// Order matters: the overlay comes before the view so the view is parented above it, the
        /// group joins dlgList before the load callback can look it up, and SetDisable follows
        /// isOpening so input waits for OnDlgOpenComplete. The immediate path runs the whole enter
        /// lifecycle and clears isOpening within this call.
        /// </summary>
        private void DoPopupDialog(string viewName, bool modal, Hashtable effectArgs, object args = null)
        {
            if (effectArgs == null)
            {
                effectArgs = AY_Tween.Hash("effect", AY_EffectType.None);
            }
            if (effectArgs.ContainsKey("name"))
            {
                effectArgs = GetPredefineEffect(effectArgs["name"].ToString());
            }
            SetDisableHudsInteractable(false);
            ModalOverlay overlay = null;
            if (modal)
            {
                overlay = AddOverlay();
            }
            AY_DialogView view = AddViewToLayer(dialogLayer, AY_ViewType.Dialog, viewName, 0f) as AY_DialogView;
            if (view == null)
            {
                Debug.LogError("dlgView .. ");
            }
            // Started on every open, non-modal ones included, so an overlay held by a lower modal
            // group ends up directly under the new topmost view.
            StartCoroutine(FinishSetOverlayDepth());
            view.OnLoad(args);
            DialogGroup dlgGroupRef = new DialogGroup(viewName, modal, overlay, view, effectArgs);
            dlgGroupRef.isOpening = true;
            dlgList.Add(dlgGroupRef);
            SetDisable();
            UpdateADBanner(view);

            // Like screens, the view must raise onLoadUpdated after OnLoad returns, since the
            // listener is attached only now.
            if (IsVaildEffectArgs(effectArgs))
            {
                view.onLoadUpdated.AddListener(OnDlgViewLoadUpdated);
            }
            else
            {
                view.OnEnterBegin();
                view.alpha = 1f;
                view.OnEnterEnd();
                dlgGroupRef.isOpening = false;
                TrySetEnable();
            }
        }
        public void PopupDialog(string viewName, Hashtable effectArgs, object args = null)
        {
            DoPopupDialog(viewName, true, effectArgs, args);
        }

        public void PopupDialog(string viewName, AY_EffectType effectType = AY_EffectType.None, object args = null)
        {
            DoPopupDialog(viewName, true, AY_Tween.Hash("effect", effectType), args);
        }

        /// <summary>
        /// Modal open with the predefined dialogOpen effect; PopupDialogNonModalByDef does the same
        /// without an overlay.
        /// </summary>
        public void PopupDialogByDef(string viewName, object args = null)
        {
            DoPopupDialog(viewName, true, AY_Tween.Hash("name", "dialogOpen"), args);
        }

        public void PopupDialogNonModal(string viewName, Hashtable effectArgs, object args = null)
        {
            DoPopupDialog(viewName, false, effectArgs, args);
        }

        public void PopupDialogNonModal(string viewName, AY_EffectType effectType = AY_EffectType.None, object args = null)
        {
            DoPopupDialog(viewName, false, AY_Tween.Hash("effect", effectType), args);
        }

        public void PopupDialogNonModalByDef(string viewName, object args = null)
        {
            DoPopupDialog(viewName, false, AY_Tween.Hash("name", "dialogOpen"), args);
        }

        public int GetDialogCount()
        {
            return dlgList.Count;
        }

        public string GetCurrDialogName()
        {
            // Name of the top dialog, which is the name passed when it was opened, or null when
            // none is open.
            return dlgList.Count > 0 ? dlgList[dlgList.Count - 1].key : null;
        }

        /// <summary>
        /// Searches from the bottom, so with one name open twice this returns the earlier dialog;
        /// null when it is absent.
        /// </summary>
        public AY_DialogView GetDialog(string viewName)
        {
            return GetDialog(GetDialogIndex(viewName));
        }

        public AY_DialogView GetDialog(int index)
        {
            if (index < 0 || index > dlgList.Count - 1)
            {
                return null;
            }
            return dlgList[index].view as AY_DialogView;
        }

        #endregion


        #region 常驻小窗口
        /// <summary>
        /// HUDs in the order added; later indices shift down when one is removed. The loading HUD
        /// and the mask animation are not kept here.
        /// </summary>
        private List<AY_HudView> hudViewList = new List<AY_HudView>();

        public void AddHud(string viewName, AY_EffectType effectType = AY_EffectType.None, object args = null)
        {
            AddHud(viewName, AY_Tween.Hash("effect", effectType), args);
        }

        /// <summary>
        /// On the effect path the effect plays from the current screen, which must exist, and
        /// OnEnterEnd waits for OnHudOpenComplete; otherwise the enter lifecycle completes at once.
        /// Names are not checked for duplicates, so adding one twice gives two entries.
        /// </summary>
        public void AddHud(string viewName, Hashtable effectArgs, object args = null)
        {
            if (effectArgs == null)
            {
                effectArgs = AY_Tween.Hash("effect", AY_EffectType.None);
            }
            if (effectArgs.ContainsKey("name"))
            {
                effectArgs = GetPredefineEffect(effectArgs["name"].ToString());
            }
            AY_HudView view = AddViewToLayer(hudLayer, AY_ViewType.Hud, viewName, 0f) as AY_HudView;
            view.OnLoad(args);
            hudViewList.Add(view);
            if (IsVaildEffectArgs(effectArgs))
            {
                view.OnEnterBegin();
                view.alpha = 1f;
                AY_TransitionEffect.Transit(_currentScreenView.gameObject, view.gameObject, 2, effectArgs, OnHudOpenComplete);
            }
            else
            {
                view.alpha = 1f;
                view.OnEnterBegin();
                view.OnEnterEnd();
            }
        }

        /// <summary>
        /// Calls OnEnterEnd on whichever HUD is last when the effect ends, which is the one just
        /// added only if no other HUD was added in the meantime.
        /// </summary>
        private void OnHudOpenComplete(object args)
        {
            hudViewList[hudViewList.Count - 1].OnEnterEnd();
        }

        public string GetCurrentHudName()
        {
            return hudViewList.Count > 0 ? hudViewList[hudViewList.Count - 1].viewName : null;
        }
        /// <summary>
        /// Goes from the top down with no effect, so each removal completes synchronously and lower
        /// indices stay valid.
        /// </summary>
        public void RemoveAllHud()
        {
            int length = hudViewList.Count;
            for (int i = length - 1; i >= 0; i--)
            {
                RemoveHud(i);
            }
        }

        //移除当前的HUD
        public void RemoveLastHud(AY_EffectType effectType = AY_EffectType.None)
        {
            if (hudViewList.Count > 0)
            {
                RemoveHud(hudViewList.Count - 1, effectType);
            }
        }

        public void RemoveLastHud(Hashtable effectArgs)
        {
            if (hudViewList.Count > 0)
            {
                RemoveHud(hudViewList.Count - 1, effectArgs);
            }
        }

        public void RemoveHud(string viewName, AY_EffectType effectType = AY_EffectType.None)
        {
            RemoveHud(GetHudIndex(viewName), effectType);
        }

        public void RemoveHud(string viewName, Hashtable effectArgs)
        {
            RemoveHud(GetHudIndex(viewName), effectArgs);
        }

        public void RemoveHud(AY_HudView view, AY_EffectType effectType = AY_EffectType.None)
        {
            RemoveHud(GetHudIndex(view.viewName), effectType);
        }

        public void RemoveHud(AY_HudView view, Hashtable effectArgs)
        {
            RemoveHud(GetHudIndex(view.viewName), effectArgs);
        }

        /// <summary>
        /// Index of the HUD being removed, read later by OnHudCloseComplete. Being one field, it
        /// allows one removal at a time, and any change to hudViewList before the effect ends
        /// changes which HUD it points to.
        /// </summary>
        private int hudClosingIndex;
        /// <summary>
        /// Out-of-range indices, including -1 from an unknown name, are ignored. The effect path
        /// runs OnExitBegin and then plays toward the current screen; the immediate path goes
        /// straight to completion without OnExitBegin.
        /// </summary>
        public void RemoveHud(int index, Hashtable effectArgs)
        {
            if (index < 0 || index > hudViewList.Count - 1)
            {
                return;
            }
            hudClosingIndex = index;
            AY_HudView closingHud = hudViewList[index];
            if (effectArgs == null)
            {
                effectArgs = AY_Tween.Hash("effect", AY_EffectType.None);
            }
            if (effectArgs.ContainsKey("name"))
            {
                effectArgs = GetPredefineEffect(effectArgs["name"].ToString());
            }
            if (IsVaildEffectArgs(effectArgs))
            {
                closingHud.OnExitBegin();
                AY_TransitionEffect.Transit(closingHud.gameObject, _currentScreenView.gameObject, 1, effectArgs, OnHudCloseComplete);
            }
            else
            {
                OnHudCloseComplete(null);
            }
        }

        public void RemoveHud(int index, AY_EffectType effectType = AY_EffectType.None)
        {
            if (index < 0 || index > hudViewList.Count - 1)
            {
                return;
            }
            RemoveHud(index, AY_Tween.Hash("effect", effectType));
        }

        /// <summary>
        /// OnExitEnd, then CloseView caches or destroys the view, then it leaves the list.
        /// </summary>
        private void OnHudCloseComplete(object args)
        {
            AY_HudView closingHud = hudViewList[hudClosingIndex];
            closingHud.OnExitEnd();
            CloseView(closingHud);
            hudViewList.Remove(closingHud);
        }

        //取得第index个hud
        public AY_HudView GetHud(int index)
        {
            if (index < 0 || index > hudViewList.Count - 1)
            {
                return null;
            }
            return hudViewList[index];
        }

        //根据Hud的名字取得
        public AY_HudView GetHud(string viewName)
        {
            return GetHud(GetHudIndex(viewName));
        }

        /// <summary>
        /// First match from the start by viewName; -1 when absent, which the RemoveHud and GetHud
        /// overloads treat as nothing to do or null.
        /// </summary>
        public int GetHudIndex(string viewName)
        {
            int length = hudViewList.Count;
            for (int i = 0; i < length; i++)
            {
                if (viewName == hudViewList[i].viewName)
                {
                    return i;
                }
            }
            return -1;
        }

        public bool HasHud(string viewName)
        {
            return GetHudIndex(viewName) == -1 ? false : true;
        }

        public int GetHudCount()
        {
            return hudViewList.Count;
        }


        //以动画形式加入一个Hud
        public void DefAddHud(string Hud, object args = null)
        {
            AddHud(Hud, AY_Tween.Hash("name", "hudOpen"), args);
        }

        //以动画形式移除一个Hud
        public void DefRemoveHud(string Hud)
        {
            RemoveHud(Hud, AY_Tween.Hash("name", "hudClose"));
        }

        #endregion

        #region loading相关

        /// <summary>
        /// Static; built once on the first SetLoadingHud call and afterwards only shown and hidden.
        /// It lives in the loading layer, which draws above dialogs.
        /// </summary>
        public static AY_HudView loadingInstance;
        static bool isScreenMaskAnimCompl = true;
        static bool loadingHudInit = false;
        /// <summary>
        /// Created through main in the loading layer with type Loading, so unless a LoadingHud
        /// prefab or class exists it is a plain AY_HudView. It starts hidden, and main must already
        /// have run Init so the layer exists.
        /// </summary>
        static void InitLoadingHud()
        {
            loadingHudInit = true;
            GameObject loadingRoot = main.GetLayer("loading");
            loadingInstance = main.AddViewToLayer(loadingRoot, AY_ViewType.Loading, "LoadingHud", 0f) as AY_HudView;
            loadingInstance.gameObject.SetActive(false);
        }
        /// <summary>
        /// The default cancelTime of 8 is passed on as cancel_time. Closing only hides the instance
        /// and never unloads it, so its state carries over to the next open.
        /// </summary>
        public static void SetLoadingHud(bool ifOpen, float cancelTime = 8f, bool ifAllowAndroidBackDirectly = false)
        {
            if (!loadingHudInit)
            {
                InitLoadingHud();
            }
            if (ifOpen)
            {
                OpenLoadingHud(cancelTime, ifAllowAndroidBackDirectly);
            }
            else
            {
                CloseLoadingHud();
            }
        }

        /// <summary>
        /// SetEnable, activate, then OnLoad with a dictionary holding cancel_time and
        /// allow_android_back_directly, then alpha 1; OnLoad runs again on every open.
        /// </summary>
        private static void OpenLoadingHud(float cancelTime, bool ifAllowAndroidBackDirectly)
        {
            loadingInstance.SetEnable();
            loadingInstance.gameObject.SetActive(true);
            Dictionary<string, object> loadingArgs = new Dictionary<string, object>
            {
                { "cancel_time", cancelTime },   //到时间后loading界面自动消失
                { "allow_android_back_directly", ifAllowAndroidBackDirectly }   //android标准返回键直接复位时，是否允许直接退出游戏。如果是则置为true。
            };
            loadingInstance.OnLoad(loadingArgs);
            loadingInstance.alpha = 1f;
        }

        private static void CloseLoadingHud()
        {
            loadingInstance.gameObject.SetActive(false);
        }


        static bool maskAnimHudInit = false;
        public static ScreenMaskAnim maskAnimInstance;
        /// <summary>
        /// Built in the HUD layer but not added to hudViewList, so HUD lookups and RemoveAllHud
        /// never see it.
        /// </summary>
        static void InitScreenMaskAnim()
        {
            maskAnimHudInit = true;
            GameObject maskAnimRoot = main.GetLayer("hud");
            maskAnimInstance = main.AddViewToLayer(maskAnimRoot, AY_ViewType.Hud, "ScreenMaskAnim", 0f) as ScreenMaskAnim;
            maskAnimInstance.gameObject.SetActive(false);
        }
        public static void SetScreenMaskAnim()
        {
            if (!maskAnimHudInit)
            {
                InitScreenMaskAnim();
            }
            OpenScreenMaskAnim();
        }

        /// <summary>
        /// Marks the animation as incomplete until CloseScreenMaskAnim runs; IsScreenMaskAnimCompl
        /// reads this static flag.
        /// </summary>
        private static void OpenScreenMaskAnim()
        {
            maskAnimInstance.SetDisable();
            maskAnimInstance.gameObject.SetActive(true);
            maskAnimInstance.SetAnimStart();
            maskAnimInstance.alpha = 1f;
            isScreenMaskAnimCompl = false;
        }
        /// <summary>
        /// Only hides the view and sets the flag; it must follow SetScreenMaskAnim, which creates
        /// maskAnimInstance.
        /// </summary>
        public static void CloseScreenMaskAnim()
        {
            maskAnimInstance.gameObject.SetActive(false);
            isScreenMaskAnimCompl = true;
        }

        public bool IsScreenMaskAnimCompl()
        {
            return isScreenMaskAnimCompl;
        }
        #endregion

        #region 提示信息

        /// <summary>
        /// Incremented for each message shown, giving each view a unique name such as
        /// "InfoMessage_3" that onMsgAnimComplete uses to find it.
        /// </summary>
        private int msgViewId = 0;
        /// <summary>
        /// First-in, first-out queue of messages waiting while another is on screen.
        /// </summary>
        List<MessageEntity> stackedMsgEntityList = new List<MessageEntity>();
        List<IAY_MessageView> msgViewList = new List<IAY_MessageView>();
        /// <summary>
        /// Finds the finished view by its unique name, unsubscribes, drops and closes it, then
        /// shows the oldest queued message, so messages appear one at a time in the order
        /// requested.
        /// </summary>
        void onMsgAnimComplete(string msgViewName)
        {
            IAY_MessageView iamv = null;
            foreach (IAY_MessageView info in msgViewList)
            {
                if ((info as AY_View).viewName == msgViewName)
                {
                    iamv = info;
                    break;
                }
            }
            iamv.onAnimComplete.RemoveListener(onMsgAnimComplete);
            msgViewList.Remove(iamv);
            CloseView(iamv as AY_View);
            if (stackedMsgEntityList.Count > 0)
            {
                MessageEntity msgEntity = stackedMsgEntityList[0];
                stackedMsgEntityList.Remove(msgEntity);
                DoPopupMessage(msgEntity);
            }
        }

        private void DoPopupMessage(MessageEntity msgEntity)
        {
            msgViewId++;
            GameObject layer = GetLayer("msg");
            // The view is built from kind + "Message" (kind "Info" gives a prefab or class named
            // InfoMessage) at alpha 1, then renamed with the id so its name stays unique.
            IAY_MessageView view = main.AddViewToLayer(layer, AY_ViewType.Message, msgEntity.kind + "Message", 1f) as IAY_MessageView;
            (view as AY_View).SetViewName(msgEntity.kind + "Message_" + msgViewId);
            msgViewList.Add(view);
            view.Show(msgEntity.msg, msgEntity.title, msgEntity.args);
            view.onAnimComplete.AddListener(onMsgAnimComplete);
        }

        /// <summary>
        /// Queues the message while any message view is still listed; otherwise shows it at once.
        /// </summary>
        public void PopupMessage(string kind, string msg, string title = null, object args = null)
        {
            MessageEntity entity = new MessageEntity(kind, msg, title, args);
            if (msgViewList.Count > 0)
            {
                stackedMsgEntityList.Add(entity);
            }
            else
            {
                DoPopupMessage(entity);
            }
        }

        public static void ShowMessage(string kind, string msg, string title = null, object args = null)
        {
            main.PopupMessage(kind, msg, title, args);
        }
        #endregion


        #region Event
        /// <summary>
        /// Thin wrappers over the shared AY_EventDispatcher captured when the field was
        /// initialized; the manager itself dispatches "enterEnd" after each screen change with a
        /// Hashtable of enter and exit names.
        /// </summary>
        public void Dispatch(object eventType)
        {
            Dispatch(eventType, null);
        }
        public void Dispatch(object eventType, object data)
        {
            dispatcher.Dispatch(eventType, data);
        }
        public void AddListener(object eventType, AY_EventHandler handler)
        {
            dispatcher.AddListener(eventType, handler);
        }
        public void AddListener(object eventType, AY_EmptyHandler handler)
        {
            dispatcher.AddListener(eventType, handler);
        }
        public void RemoveListener(object eventType, AY_EventHandler handler)
        {
            dispatcher.RemoveListener(eventType, handler);
        }
        public void RemoveListener(object eventType, AY_EmptyHandler handler)
        {
            dispatcher.RemoveListener(eventType, handler);
        }
        public void RemoveListenerOfObject(System.Object obj)
        {
            dispatcher.RemoveListenerOfObject(obj);
        }
        public bool HasListener(object eventType, AY_EventHandler handler)
        {
            return dispatcher.HasListener(eventType, handler);
        }
        public bool HasListener(object eventType, AY_EmptyHandler handler)
        {
            return dispatcher.HasListener(eventType, handler);
        }
        public void UpdateListener(bool toAdd, object eventType, AY_EventHandler callback)
        {
            dispatcher.UpdateListener(toAdd, eventType, callback);
        }
        public void UpdateListener(bool toAdd, object eventType, AY_EmptyHandler callback)
        {
            dispatcher.UpdateListener(toAdd, eventType, callback);
        }
        #endregion

        /// <summary>
        /// Unity maps the Android back button to Escape. AY_RalbeVex.OnAndroidBack gets the key
        /// first, and only when it returns false does the top dialog, or the screen, receive
        /// "OnAndroidBack". The key is ignored while a touch is active. SendMessage here requires a
        /// receiver, so a view without that method logs an error.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && !AY_RalbeVex.OnAndroidBack())
            {
                AY_View v = this.GetCurrScreenOrDialog();
                if (v != null)
                {
                    // The manager must be interactable, unless the receiving view sets
                    // ignoreParentInteractable.
                    if (interactable || (!interactable && v.ignoreParentInteractable))
                    {
                        // Android Back Key
                        if (Input.touchCount > 0) return;
						v.SendMessage ("OnAndroidBack");
                    }
                }
            }
        }

		#region LayerManager
		LayerManager layerMgr = new LayerManager();
		//将一个Transform放到指定的图层
		public void PopupToLayer(Transform trans,Layers layer, bool needRaycast = false, int tag = 0, bool raycastEnable = true)
		{
			//先保持物体激活
			bool isActive = trans.gameObject.activeSelf;	
			trans.gameObject.SetActive (true);
			// LayerManager takes tag before the two flags, a different order from this method's
			// own parameters.
			layerMgr.PopupToLayer (trans, layer, tag, needRaycast, raycastEnable);
			//恢复原状态
			trans.gameObject.SetActive (isActive);
		}
		//将一个物体返回上一个图层
		public void BackToPreLayer(Transform trans)
		{
			layerMgr.BackToPreOrder (trans);
		}

		#endregion
        #region 动态 Dialog

        /// <summary>
        /// Pending dialogs ordered by DialogPriority value, smaller values first; entries of equal
        /// priority keep insertion order. StartShowDialog shows them one after another.
        /// </summary>
        List<DialogInfo> DialogSequence = new List<DialogInfo>();
        /// <summary>
        /// True when no queue run is active. ShowSequenceDialogs clears it, StartShowDialog sets it
        /// again once the queue is empty, and AddDialog sets it when adding to an empty queue.
        /// </summary>
        bool canStartPopDialog = true;
        /// <summary>
        /// 获取相关弹框
        /// </summary>
        /// <param name="name">资源名称</param>
        /// <param name="sortindex">优先级 1 最高</param>
        public void AddDialog(string name, DialogPriority sortindex = DialogPriority.Four, object args = null, System.Action<int> callback = null)
        {
            if (DialogSequence.Count > 0)
            {
                // 去重
                for (int i = 0; i < DialogSequence.Count; i++)
                {
                    // A name that is already queued is kept, unless the new request has a smaller
                    // priority value; then the old entry is removed and the new one goes in at its
                    // own place. Otherwise the new request, with its args and callback, is
                    // dropped.
                    if (DialogSequence[i].name.Equals(name))
                    {
                        if (DialogSequence[i].priorityIndex > sortindex)
                        {
                            DialogSequence.RemoveAt(i);
                            break;
                        }
                        return;
                    }
                }
                // 创建
                DialogInfo dialogInfo = new DialogInfo();
                dialogInfo.name = name;
                dialogInfo.priorityIndex = sortindex;
                dialogInfo.args = args;
                dialogInfo.callback = callback;
                // 插入
                bool hasInsert = false;
                int insertIndex = 0;
                // Inserts before the first entry with a larger value, so after any equal ones.
                // Example: for values [2, 4, 4] a new 4 is appended at the end, while a new 3
                // lands at index 1, giving [2, 3, 4, 4].
                for (int i = 0; i < DialogSequence.Count; i++)
                {
                    if (DialogSequence[i].priorityIndex > sortindex)
                    {
                        insertIndex = i;
                        hasInsert = true;
                        break;
                    }
                }
                if (hasInsert)
                {
                    DialogSequence.Insert(insertIndex, dialogInfo);
                }
                else
                {
                    DialogSequence.Add(dialogInfo);
                }
            }
            else
            {
                canStartPopDialog = true;
                // 创建
                DialogInfo dialogInfo = new DialogInfo();
                dialogInfo.name = name;
                dialogInfo.priorityIndex = sortindex;
                dialogInfo.args = args;
                dialogInfo.callback = callback;
                // 添加
                DialogSequence.Add(dialogInfo);
            }
        }
        /// <summary>
        /// Removes the first queued entry with that name; a dialog that is already showing is not
        /// affected.
        /// </summary>
        public void RemoveDialog(string name)
        {
            for (int i = 0; i < DialogSequence.Count; i++)
            {
                if (DialogSequence[i].name.Equals(name))
                {
                    DialogSequence.RemoveAt(i);
                    break;
                }
            }
        }
        /// <summary>
        /// Starts a run only when none is active, so repeated calls do not open queued dialogs side
        /// by side.
        /// </summary>
        public void ShowSequenceDialogs()
        {
            if (!canStartPopDialog)
            {
                return;
            }
            canStartPopDialog = false;
            StartCoroutine(StartShowDialog());
        }
        /// <summary>
        /// Each run shows the front entry as a modal dialog with the dialogOpen effect, removes it,
        /// waits a frame, then hooks the dialog's onClose: the entry's callback gets the close
        /// detail and the next run starts. When the queue is empty the run ends and resets the
        /// start flag.
        /// </summary>
        IEnumerator StartShowDialog()
        {
            if (DialogSequence.Count > 0)
            {
                bool isShowDialog = true;
                // DailyRewardDialog is shown only when the CoinsFirstWeek task check passes.
                // Otherwise it is dropped, and after one frame a new run handles the next entry
                // while this run ends.
                if (DialogSequence[0].name.Equals("DailyRewardDialog"))
                {
                    bool showDailyReward = TaskManager.Instance.CheckTaskAvailable("CoinsFirstWeek", true);
                    if (!showDailyReward)
                    {
                        isShowDialog = false;
                        DialogSequence.RemoveAt(0);
                        yield return null;
                        StartCoroutine(StartShowDialog());
                    }
                }
                if (isShowDialog)
                {
                    PopupDialogByDef(DialogSequence[0].name, DialogSequence[0].args);
                    DialogInfo dialogInfo = DialogSequence[0];
                    DialogSequence.RemoveAt(0);
                    yield return null;
                    // Looked up by name one frame after the open call, searching from the bottom
                    // of the stack; the listener goes to the lowest dialog with that name.
                    GetDialog(dialogInfo.name).onClose.AddListener(delegate (int detail)
                    {
                        if (dialogInfo.callback != null)
                        {
                            dialogInfo.callback(detail);
                        }
                        StartCoroutine(StartShowDialog());
                    });
                }
            }
            else
            {
                canStartPopDialog = true;
            }
        }
        #endregion
    }
}
