// Stand-in for the Unity engine: UnityEngine.Object (identity, == null after Destroy, Destroy, Instantiate, Find).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        static int s_NextInstanceID;
        int m_InstanceID;
        string m_Name;
        // Set when the object is really destroyed: from then on it compares equal to null.
        internal bool m_Destroyed;

        public Object()
        {
            m_InstanceID = ++s_NextInstanceID;
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name ?? ""; }
        internal virtual void SetName(string value) { m_Name = value; }

        public override int GetHashCode() { return m_InstanceID; }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if ((object)o == null && other != null) return false;
            return Same(this, o);
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // The same object; a null reference also matches a destroyed object.
        static bool Same(Object x, Object y)
        {
            if ((object)x == null || (object)y == null) return ((object)x == null || x.m_Destroyed) && ((object)y == null || y.m_Destroyed);
            return x.m_InstanceID == y.m_InstanceID;
        }

        public static bool operator ==(Object x, Object y) { return Same(x, y); }
        public static bool operator !=(Object x, Object y) { return !Same(x, y); }
        public static implicit operator bool(Object o) { return !Same(o, null); }

        // Deferred to the end of the frame (or t seconds of game time later), as in Unity.
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            EngineLoop.DestroyNow(obj);
        }

        // The game's older name for Destroy.
        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

        // No scenes are loaded in the stand-in, so nothing is unloaded.
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // Active GameObjects and the components on them, in creation order.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (GameObject go in EngineLoop.s_GameObjects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (go is T) result.Add(go as T);
                foreach (Component c in go.m_Components)
                {
                    if (c is T) result.Add(c as T);
                }
            }
            return result.ToArray();
        }

        // A copy of a plain asset object (Material, ScriptableObject, Texture ...).
        internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceID = ++s_NextInstanceID;
            copy.m_Destroyed = false;
            return copy;
        }
    }
}
