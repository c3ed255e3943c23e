// Stand-in for the Unity engine: the frame loop (stand-in only; the host and tests drive it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static List<GameObject> s_GameObjects = new List<GameObject>();
        internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static List<Coroutine> s_Coroutines = new List<Coroutine>();
        static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static int s_Phase;
        static float s_FixedTime;

        // Set by Application.Quit once OnApplicationQuit is sent; the host ends on it.
        public static bool quitRequested;

        // How many coroutines and Invokes have been started: a mark for Delaying.
        public static int started { get; internal set; }

        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float repeat;
            public float delay;
            public int serial = started++;
        }

        // ---- the frame ----

        // One frame: pending Starts, FixedUpdate, Update, coroutines, Invoke timers, LateUpdate, end of frame, deferred Destroy.
        public static void Step(float deltaTime = 1f / 60f)
        {
            // The frame's length is the caller's deltaTime, not the wall-clock time Unity
            // measures.
            Time.Advance(deltaTime);
            Canvas.DriveRootCanvases();
            RunStarts();
            // FixedUpdate once for each fixedDeltaTime of game time passed.
            for (s_FixedTime += Time.deltaTime; s_FixedTime >= Time.fixedDeltaTime; s_FixedTime -= Time.fixedDeltaTime)
            {
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Started && mb.m_EnableCalled && !mb.m_Destroyed) SendMessage(mb, "FixedUpdate");
                }
            }
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && mb.m_EnableCalled && !mb.m_Destroyed) SendMessage(mb, "Update");
            }
            RunCoroutines(false);
            RunInvokes();
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && mb.m_EnableCalled && !mb.m_Destroyed) SendMessage(mb, "LateUpdate");
            }
            UI.Graphic.RebuildDirty();
            RunCoroutines(true);
            RunDestroys();
        }

        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        // The app gains or loses focus: OnApplicationFocus(focus) and OnApplicationPause(!focus) to every active script.
        public static void SetApplicationFocus(bool focus)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.isActiveAndEnabled) SendMessage(mb, "OnApplicationFocus", focus);
            }
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.isActiveAndEnabled) SendMessage(mb, "OnApplicationPause", !focus);
            }
        }

        internal static void SendToAll(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Destroyed) SendMessage(mb, message);
            }
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Started || !mb.m_EnableCalled || mb.m_Destroyed) continue;
                    mb.m_Started = true;
                    any = true;
                    MethodInfo m = FindMethod(mb.GetType(), "Start", false);
                    if (m == null) continue;
                    IEnumerator routine = Call(mb, m, null) as IEnumerator;
                    if (routine != null && !mb.m_Destroyed) StartCoroutine(mb, routine);
                }
            }
        }

        // Whether a coroutine or a one-off Invoke started since the mark still waits out a delay in game time
        // (WaitForSeconds, Invoke) of at most `longest` seconds. Repeating Invokes and waits in real time are left out.
        public static bool Delaying(int mark, float longest)
        {
            return s_Coroutines.Exists(c => c.m_Serial >= mark && !c.m_Done && c.m_Wait == Coroutine.Wait.Seconds && c.m_Delay <= longest)
                || s_Invokes.Exists(e => e.serial >= mark && e.repeat <= 0f && e.delay <= longest);
        }

        // ---- messages ----

        // A method of the script's class or its bases, public or not; with oneParam, one taking a parameter is found too.
        internal static MethodInfo FindMethod(Type type, string name, bool oneParam)
        {
            string key = type.FullName + "|" + name + "|" + oneParam;
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 || (oneParam && n == 1)) { found = m; break; }
                }
            }
            s_Methods[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        static void SendMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, false);
            if (m != null) Call(mb, m, null);
        }

        static void SendMessage(MonoBehaviour mb, string name, bool value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, true);
            if (m != null) Call(mb, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
        }

        // ---- activation ----

        // Awake (once), then OnEnable if the script is enabled.
        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                SendMessage(mb, "Awake");
            }
            if (!mb.m_Destroyed) UpdateEnabledState(mb);
        }

        internal static void UpdateEnabledState(MonoBehaviour mb)
        {
            bool want = mb.m_Awoken && mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy;
            if (want == mb.m_EnableCalled) return;
            mb.m_EnableCalled = want;
            SendMessage(mb, want ? "OnEnable" : "OnDisable");
        }

        // The object's activeInHierarchy changed: Awake/OnEnable or OnDisable down the tree, and
        // the coroutines of a deactivated object stop.
        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            if (go.m_Destroyed || go.activeInHierarchy != active) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                if (active)
                {
                    if (go.activeInHierarchy) Activate(mb);
                }
                else
                {
                    UpdateEnabledState(mb);
                    StopCoroutines(mb, co => true);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf) HierarchyActiveChanged(child.m_GameObject, active);
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is Transform)
            {
                Debug.LogError("A Transform goes only with its GameObject: destroy that instead.");
                return;
            }
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time.time + t : float.NegativeInfinity));
        }

        static void RunDestroys()
        {
            for (int i = 0; i < s_Destroys.Count; i++)
            {
                KeyValuePair<Object, float> d = s_Destroys[i];
                if (d.Value > Time.time) continue;
                s_Destroys.RemoveAt(i--);
                DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    // OnDisable for the whole tree first, as when it is deactivated.
                    bool self = go.m_ActiveSelf;
                    go.m_ActiveSelf = false;
                    HierarchyActiveChanged(go, false);
                    go.m_ActiveSelf = self;
                }
                DestroyTree(go);
                Transform t = go.transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
            else if (comp is Transform)
            {
                Debug.LogError("A Transform goes only with its GameObject: destroy that instead.");
            }
            else if (comp != null)
            {
                DestroyComponent(comp);
                if (comp.m_GameObject != null) comp.m_GameObject.m_Components.Remove(comp);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is Transform)) DestroyComponent(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
            go.m_Destroyed = true;
            go.transform.m_Destroyed = true;
            s_GameObjects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.m_EnableCalled)
                {
                    mb.m_EnableCalled = false;
                    SendMessage(mb, "OnDisable");
                }
                StopCoroutines(mb, co => true);
                CancelInvoke(mb, null);
                if (mb.m_Awoken) SendMessage(mb, "OnDestroy");
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError(owner.name + " is inactive or gone: no coroutine starts on it.");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            s_Coroutines.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Owner == owner && !c.m_Done && match(c))
                {
                    c.m_Done = true;
                    s_Coroutines.Remove(c);
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            int phase = ++s_Phase;
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_WaitPhase == phase) continue;
                bool ready;
                switch (c.m_Wait)
                {
                    case Coroutine.Wait.Frame: ready = !endOfFrame && c.m_YieldFrame < Time.frameCount; break;
                    case Coroutine.Wait.Seconds: ready = !endOfFrame && Time.time >= c.m_ResumeAt; break;
                    case Coroutine.Wait.EndOfFrame: ready = endOfFrame; break;
                    case Coroutine.Wait.Custom: ready = !endOfFrame && !KeepWaiting(c); break;
                    default: ready = false; break;
                }
                if (ready) Resume(c);
            }
        }

        static bool KeepWaiting(Coroutine c)
        {
            try
            {
                return c.m_Custom.keepWaiting;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        // Runs the routine to its next yield and records what it waits for.
        static void Resume(Coroutine c)
        {
            while (!c.m_Done)
            {
                bool more;
                try
                {
                    more = c.m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (c.m_Done) return;
                if (!more)
                {
                    Finish(c);
                    return;
                }
                if (!SetWait(c, c.m_Routine.Current)) return;
            }
        }

        // True when the routine can go on at once.
        static bool SetWait(Coroutine c, object y)
        {
            c.m_WaitPhase = s_Phase;
            c.m_YieldFrame = Time.frameCount;
            c.m_Wait = Coroutine.Wait.Frame;
            if (y is WaitForSeconds)
            {
                c.m_Wait = Coroutine.Wait.Seconds;
                c.m_Delay = ((WaitForSeconds)y).m_Seconds;
                c.m_ResumeAt = Time.time + c.m_Delay;
            }
            else if (y is WaitForEndOfFrame)
            {
                c.m_Wait = Coroutine.Wait.EndOfFrame;
            }
            else if (y is Coroutine)
            {
                Coroutine other = (Coroutine)y;
                if (!other.m_Done)
                {
                    c.m_Wait = Coroutine.Wait.Other;
                    other.m_Waiters.Add(c);
                }
            }
            else if (y is CustomYieldInstruction)
            {
                c.m_Custom = (CustomYieldInstruction)y;
                if (!KeepWaiting(c)) return true;
                c.m_Wait = Coroutine.Wait.Custom;
            }
            else if (y is IEnumerator)
            {
                Coroutine child = new Coroutine(c.m_Owner, (IEnumerator)y);
                s_Coroutines.Add(child);
                c.m_Wait = Coroutine.Wait.Other;
                child.m_Waiters.Add(c);
                Resume(child);
                return false;
            }
            return false;
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
            foreach (Coroutine waiter in c.m_Waiters.ToArray())
            {
                if (!waiter.m_Done && waiter.m_Wait == Coroutine.Wait.Other) Resume(waiter);
            }
            c.m_Waiters.Clear();
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + time, repeat = repeat, delay = time });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            s_Invokes.RemoveAll(e => e.target == (object)target && (method == null || e.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return s_Invokes.Exists(e => e.target == (object)target && e.method == method);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.due > Time.time || !s_Invokes.Contains(e)) continue;
                if (e.target.m_Destroyed)
                {
                    s_Invokes.Remove(e);
                    continue;
                }
                if (e.repeat > 0f) e.due += e.repeat;
                else s_Invokes.Remove(e);
                MethodInfo m = FindMethod(e.target.GetType(), e.method, false);
                if (m == null) Debug.LogError(e.target.GetType().Name + " has no method " + e.method + " to invoke.");
                else Call(e.target, m, null);
            }
        }
    }
}
