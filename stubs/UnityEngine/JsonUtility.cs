// Stand-in for the Unity engine: UnityEngine.JsonUtility (public and [SerializeField] fields; enums as ints; nested [Serializable] classes, arrays, List<T>).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonDocumentOptions s_Options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip,
        };

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            // Any requested type is created here, whereas Unity's FromJson throws for a
            // MonoBehaviour or ScriptableObject type.
            object obj = Serialization.NewInstance(typeof(T));
            Fill(obj, Parse(json));
            return (T)obj;
        }

        static JsonElement Parse(string json)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json, s_Options))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JsonUtility reads a JSON object only.");
                    return doc.RootElement.Clone();
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("Not JSON: " + e.Message);
            }
        }

        static void Fill(object obj, JsonElement e)
        {
            foreach (FieldInfo f in Serialization.SerializedFields(obj.GetType()))
            {
                JsonElement v;
                if (!e.TryGetProperty(f.Name, out v)) continue;
                object current = f.GetValue(obj);
                object value;
                if (Read(v, f.FieldType, current, out value)) f.SetValue(obj, value);
            }
        }

        static bool Read(JsonElement e, Type t, object current, out object value)
        {
            value = null;
            try
            {
                switch (e.ValueKind)
                {
                    case JsonValueKind.Null:
                        return false;
                    case JsonValueKind.String:
                        if (t == typeof(string)) { value = e.GetString(); return true; }
                        if (t == typeof(char)) { string s = e.GetString(); value = s.Length > 0 ? s[0] : '\0'; return true; }
                        if (t.IsPrimitive) { value = Convert.ChangeType(e.GetString(), t, CultureInfo.InvariantCulture); return true; }
                        if (t.IsEnum) { value = Enum.Parse(t, e.GetString()); return true; }
                        return false;
                    case JsonValueKind.Number:
                        if (t == typeof(string)) { value = e.GetRawText(); return true; }
                        if (t.IsEnum) { value = Enum.ToObject(t, e.GetInt64()); return true; }
                        if (t == typeof(bool)) { value = e.GetDouble() != 0; return true; }
                        if (t == typeof(float)) { value = e.GetSingle(); return true; }
                        if (t == typeof(double)) { value = e.GetDouble(); return true; }
                        if (t.IsPrimitive) { value = Convert.ChangeType(e.GetDecimal(), t, CultureInfo.InvariantCulture); return true; }
                        return false;
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        if (t == typeof(bool)) { value = e.GetBoolean(); return true; }
                        if (t.IsPrimitive && t != typeof(char)) { value = Convert.ChangeType(e.GetBoolean() ? 1 : 0, t); return true; }
                        return false;
                    case JsonValueKind.Array:
                        Type elem = t.IsArray ? t.GetElementType() : Serialization.IsList(t) ? t.GetGenericArguments()[0] : null;
                        if (elem == null) return false;
                        IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
                        foreach (JsonElement item in e.EnumerateArray())
                        {
                            object v;
                            list.Add(Read(item, elem, null, out v) ? v : Default(elem));
                        }
                        if (t.IsArray)
                        {
                            Array arr = Array.CreateInstance(elem, list.Count);
                            list.CopyTo(arr, 0);
                            value = arr;
                        }
                        else
                        {
                            value = list;
                        }
                        return true;
                    case JsonValueKind.Object:
                        if (t.IsPrimitive || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || !Serialization.IsSerializableType(t)) return false;
                        value = current ?? Serialization.NewInstance(t);
                        Fill(value, e);
                        return true;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
            }
            return false;
        }

        static object Default(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t == typeof(string)) return "";
            return null;
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            MemoryStream ms = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions
            {
                Indented = prettyPrint,
                IndentSize = 4,
                Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            }))
            {
                WriteObject(w, obj, 0);
            }
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            if (depth <= 10)
            {
                foreach (FieldInfo f in Serialization.SerializedFields(obj.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth);
                }
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
            if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (t == typeof(float)) { w.WriteRawValue(((float)v).ToString("R", CultureInfo.InvariantCulture), true); return; }
            if (t == typeof(double)) { w.WriteRawValue(((double)v).ToString("R", CultureInfo.InvariantCulture), true); return; }
            if (t == typeof(char)) { w.WriteNumberValue((char)v); return; }
            if (t.IsPrimitive) { w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture), true); return; }
            // The game writes no engine objects; one would be written as null.
            if (typeof(Object).IsAssignableFrom(t)) { w.WriteNullValue(); return; }
            if (t.IsArray || Serialization.IsList(t))
            {
                Type elem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null)
                {
                    foreach (object item in (IEnumerable)v) WriteValue(w, item, elem, depth + 1);
                }
                w.WriteEndArray();
                return;
            }
            WriteObject(w, v ?? Serialization.NewInstance(t), depth + 1);
        }
    }
}
