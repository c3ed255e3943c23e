// Stand-in for the Unity engine: Object.Instantiate (copies a GameObject tree with its components' serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public partial class Object
    {
        public static Object Instantiate(Object original) { return Clone(original, null, false); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays); }

        static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original == null) throw new ArgumentException("Instantiate was given no object.");
            GameObject source = original as GameObject;
            if (source == null && original is Component) source = ((Component)original).gameObject;
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            }
            root.name = source.name + "(Clone)";
            // The copy is built inactive; it wakes (Awake, OnEnable) once it sits in its place.
            if (parent != null) root.transform.SetParent(parent, worldStays);
            root.SetActive(source.m_ActiveSelf);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name);
            dst.m_ActiveSelf = map.Count == 0 ? false : src.m_ActiveSelf;
            dst.tag = src.tag;
            map[src] = dst;
            Transform st = src.transform;
            RectTransform srt = st as RectTransform;
            if (srt != null) dst.AddComponentInternal(typeof(RectTransform), false);
            map[st] = dst.transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                // RequireComponent may have added this one already.
                Component copy = dst.m_Components.Find(x => x.GetType() == c.GetType() && !map.ContainsValue(x));
                if (copy == null) copy = dst.AddComponentInternal(c.GetType(), false);
                if (c is Behaviour) ((Behaviour)copy).m_Enabled = ((Behaviour)c).m_Enabled;
                map[c] = copy;
            }
            // After the components, so nothing added (a Canvas) changes the copied values.
            if (srt != null)
            {
                RectTransform drt = (RectTransform)dst.transform;
                drt.anchorMin = srt.anchorMin;
                drt.anchorMax = srt.anchorMax;
                drt.pivot = srt.pivot;
                drt.sizeDelta = srt.sizeDelta;
                drt.anchoredPosition3D = srt.anchoredPosition3D;
            }
            else
            {
                dst.transform.localPosition = st.localPosition;
            }
            dst.transform.localRotation = st.localRotation;
            dst.transform.localScale = st.localScale;
            foreach (Transform child in st.m_Children)
            {
                GameObject childCopy = CopyTree(child.m_GameObject, map);
                childCopy.transform.SetParent(dst.transform, false);
            }
            return dst;
        }

        // Engine components keep all their state; the game's scripts keep their serialized fields.
        static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engine && !Serialization.IsSerialized(f)) continue;
                    object value;
                    if (Serialization.TryCopy(f.GetValue(src), f.FieldType, map, 0, out value)) f.SetValue(dst, value);
                }
            }
        }
    }

    // Which fields Unity serializes, and a value copy that follows those rules.
    internal static class Serialization
    {
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // An array or List whose elements are themselves arrays or lists counts as
            // serializable here, whereas Unity's serializer does not serialize such nested
            // collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (IsList(t)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
            return IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        // The engine's own types (Vector3, RectOffset, AnimationCurve, UnityEvent ...) keep all their state.
        internal static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f)) yield return f;
                }
            }
        }

        // Like Unity's serializer on a new component: serialized strings, arrays, lists and plain
        // serializable classes left null get an empty value.
        internal static void FillDefaults(object obj, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                Type t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t) || IsEngineType(f.DeclaringType) || t.IsValueType) continue;
                object value = f.GetValue(obj);
                if (value == null && t == typeof(string)) f.SetValue(obj, "");
                else if (value == null && t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (t != typeof(string) && !t.IsArray && !IsList(t) && depth < 10)
                {
                    // A class held by value is filled the same way, some levels down.
                    value = value ?? NewInstance(t);
                    FillDefaults(value, depth + 1);
                    f.SetValue(obj, value);
                }
                else if (value == null) f.SetValue(obj, NewInstance(t));
            }
        }

        internal static object NewInstance(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // False when the value is not copied (the copy keeps its own).
        internal static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            // A null value is copied as null, so a serialized string, array, list or plain
            // serializable class left null on the source stays null on the clone, whereas Unity's
            // serializer gives the clone an empty value there.
            if (value == null) return true;
            Object o = value as Object;
            if ((object)o != null)
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped)) result = mapped;
                return true;
            }
            Type t = value.GetType();
            if (t.IsValueType || t == typeof(string)) return true;
            if (depth > 10 || !IsSerializableType(t)) return false;
            if (t.IsArray)
            {
                Array src = (Array)value;
                Array arr = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object e;
                    if (TryCopy(src.GetValue(i), t.GetElementType(), map, depth + 1, out e)) arr.SetValue(e, i);
                }
                result = arr;
                return true;
            }
            if (IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    object e;
                    list.Add(TryCopy(item, t.GetGenericArguments()[0], map, depth + 1, out e) ? e : null);
                }
                result = list;
                return true;
            }
            object copy = NewInstance(t);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
            {
                bool engine = IsEngineType(bt);
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine ? f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) : !IsSerialized(f)) continue;
                    object v;
                    if (TryCopy(f.GetValue(value), f.FieldType, map, depth + 1, out v)) f.SetValue(copy, v);
                }
            }
            result = copy;
            return true;
        }
    }
}
