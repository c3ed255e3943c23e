// Stand-in for the Unity engine: UnityEngine.PlayerPrefs (a JSON file in Application.persistentDataPath, written on each change).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_File;

        static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Values != null && s_File == file) return s_Values;
                s_File = file;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(file))
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                    {
                        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        {
                            JsonElement v = p.Value.GetProperty("v");
                            switch (p.Value.GetProperty("t").GetString())
                            {
                                case "int": s_Values[p.Name] = v.GetInt32(); break;
                                case "float": s_Values[p.Name] = v.GetSingle(); break;
                                default: s_Values[p.Name] = v.GetString(); break;
                            }
                        }
                    }
                }
                return s_Values;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Dictionary<string, object> values = Values;
            using (FileStream fs = File.Create(s_File))
            using (Utf8JsonWriter w = new Utf8JsonWriter(fs, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, object> kv in values)
                {
                    w.WriteStartObject(kv.Key);
                    if (kv.Value is int) { w.WriteString("t", "int"); w.WriteNumber("v", (int)kv.Value); }
                    else if (kv.Value is float) { w.WriteString("t", "float"); w.WriteNumber("v", (float)kv.Value); }
                    else { w.WriteString("t", "string"); w.WriteString("v", (string)kv.Value); }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
        }

        internal static void ResetCache()
        {
            s_Values = null;
            s_File = null;
        }
    }
}
