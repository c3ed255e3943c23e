// Stand-in for the Unity engine: UnityEngine.GameObject (components, activation, tags, SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Transform t = new Transform();
            t.m_GameObject = this;
            m_Components.Add(t);
            EngineLoop.s_GameObjects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components) AddComponent(type);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)m_Components[0]; } }

        public string tag
        {
            get { return m_Tag; }
            // Any tag is accepted here, whereas Unity rejects a tag that is not defined in the
            // project's tag list with an error.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now) EngineLoop.HierarchyActiveChanged(this, now);
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Only a MeshRenderer is added here, while Unity's CreatePrimitive also gives the
            // object a MeshFilter holding the primitive's mesh and a collider.
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            return go;
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            return AddComponentInternal(componentType, true);
        }

        internal Component AddComponentInternal(Type type, bool awaken)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + type + " is not a component that can be added.");
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(rc.type) == null) AddComponentInternal(rc.type, awaken);
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) ReplaceTransform(new RectTransform());
                return transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            if (!Serialization.IsEngineType(type)) Serialization.FillDefaults(c);
            m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) EngineLoop.s_Behaviours.Add(mb);
            c.OnAddedToGameObject();
            if (awaken && mb != null && activeInHierarchy) EngineLoop.Activate(mb);
            return c;
        }

        // Adding a RectTransform replaces the Transform and keeps its place in the hierarchy.
        void ReplaceTransform(RectTransform rt)
        {
            Transform old = transform;
            rt.m_GameObject = this;
            rt.m_Parent = old.m_Parent;
            rt.m_Children = old.m_Children;
            foreach (Transform child in rt.m_Children) child.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            m_Components[0] = rt;
            rt.localPosition = old.localPosition;
            old.m_Children = new List<Transform>();
            old.m_Parent = null;
            old.m_Destroyed = true;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

        internal Component[] GetComponents(Type type)
        {
            List<Component> result = new List<Component>();
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c)) result.Add(c);
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform child in transform.m_Children.ToArray())
            {
                c = child.m_GameObject.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
        }

        Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> result = new List<Component>();
            CollectInChildren(type, includeInactive, result);
            return result.ToArray();
        }

        void CollectInChildren(Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !m_ActiveSelf) return;
            if (!includeInactive && !activeInHierarchy) return;
            result.AddRange(GetComponents(type));
            foreach (Transform child in transform.m_Children.ToArray())
            {
                child.m_GameObject.CollectInChildren(type, includeInactive, result);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                Component c = t.m_GameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        static T[] Cast<T>(Component[] components)
        {
            T[] result = new T[components.Length];
            for (int i = 0; i < components.Length; i++) result[i] = (T)(object)components[i];
            return result;
        }

        // ---- finding ----

        // The first active object of that name.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.s_GameObjects.ToArray())
            {
                // Names are compared whole here, so a name containing a slash matches only an
                // object named exactly that, whereas Unity reads a slash in the name as a path
                // through the hierarchy.
                if (!go.m_Destroyed && go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }

        /// <summary>
        /// Any tag gives a result here, an empty array when nothing carries it, whereas Unity
        /// throws for a tag that is not defined.
        /// </summary>
        internal static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject go in EngineLoop.s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy) result.Add(go);
            }
            return result.ToArray();
        }

        // ---- messages ----

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        // Calls the named method (no parameter, or one taking the value) on every script here;
        // an inactive object gets nothing.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (!m_Destroyed && activeInHierarchy)
            {
                foreach (Component c in m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    MethodInfo m = mb == null ? null : EngineLoop.FindMethod(mb.GetType(), methodName, true);
                    if (m == null) continue;
                    received = true;
                    EngineLoop.Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError(name + ": no script here has " + methodName);
        }
    }
}
