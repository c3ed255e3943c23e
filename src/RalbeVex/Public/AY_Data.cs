using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SimpleJSON;
using RalbeVex.Private;

namespace RalbeVex.Public
{
    /// <summary>
    /// Key/value store in named categories. Each category is a JSON object in two layers: the
    /// project layer, read from a Resources text file by AddResourceCategory, and the persistent
    /// layer, which holds every value written through the Set methods and lives in
    /// AY_Data/&lt;category&gt;.json under the internal storage folder. Reads look in the
    /// persistent layer, then the project layer, then fall back to the default given.
    /// A category is loaded from its file on first use. Writes stay in memory until a write with
    /// save, a Save of that category, or the app going to the background or quitting.
    /// </summary>
    public static class AY_Data
    {
        private const string dataFolder = "AY_Data";
        private static Dictionary<string, DataClass> categories = new Dictionary<string, DataClass>();
        private static HashSet<string> unsavedCategories = new HashSet<string>();

        static AY_Data()
        {
            // Lowest order, so on a pause this runs after every other handler has written its
            // values. Quitting also runs the pause handlers.
            AY_Helper.AddOnSystem("ay_data", (pauseStatus) => {
                if (pauseStatus)
                {
                    SaveAll();
                }
            }, int.MinValue);
        }

        /// <summary>
        /// Loads the project layer from Resources/&lt;resPath&gt; unless the category already has
        /// one.
        /// </summary>
        public static void AddResourceCategory(string category, string resPath)
        {
            DataClass dataClass = GetDataClass(category);
            if (dataClass.projectJsonNode == null)
            {
                LoadProjectLayer(dataClass, resPath);
            }
        }

        /// <summary>
        /// Loads the project layer again, replacing one loaded before.
        /// </summary>
        public static void AddOrReplaceResourceCategory(string category, string resPath)
        {
            LoadProjectLayer(GetDataClass(category), resPath);
        }

        /// <summary>
        /// The category's two layers, loading the persistent one from its file on first use.
        /// </summary>
        public static DataClass GetDataClass(string category)
        {
            DataClass dataClass;
            if (!categories.TryGetValue(category, out dataClass))
            {
                dataClass = new DataClass();
                dataClass.persistentJsonNode = AY_Utils.GetJsonMap(AY_File.ReadFromFile(GetFileName(category)));
                categories[category] = dataClass;
            }
            return dataClass;
        }

        /// <summary>
        /// The whole category. With nothing written it is the project node itself; otherwise a copy
        /// of the project node with the written keys laid over it.
        /// </summary>
        public static JSONNode GetJsonNode(string category)
        {
            DataClass dataClass = GetDataClass(category);
            if (dataClass.projectJsonNode == null)
            {
                return dataClass.persistentJsonNode;
            }
            if (dataClass.persistentJsonNode.Count == 0)
            {
                return dataClass.projectJsonNode;
            }
            JSONNode merged = JSONNode.Parse(dataClass.projectJsonNode.ToString());
            foreach (string key in dataClass.persistentJsonNode.Keys)
            {
                merged[key] = dataClass.persistentJsonNode[key];
            }
            return merged;
        }

        /// <summary>
        /// The node under key, from the persistent layer first; null when neither layer has it.
        /// </summary>
        public static JSONNode GetJsonNode(string category, string key)
        {
            DataClass dataClass = GetDataClass(category);
            if (dataClass.persistentJsonNode[key] != null)
            {
                return dataClass.persistentJsonNode[key];
            }
            if (dataClass.projectJsonNode != null && dataClass.projectJsonNode[key] != null)
            {
                return dataClass.projectJsonNode[key];
            }
            return null;
        }

        /// <summary>
        /// Null when the key is in neither layer.
        /// </summary>
        public static string GetString(string category, string key)
        {
            return GetString(category, key, null);
        }

        public static string GetString(string category, string key, string defaultValue)
        {
            JSONNode node = GetJsonNode(category, key);
            return node != null ? node.Value : defaultValue;
        }

        public static int GetInt(string category, string key, int defaultValue = 0)
        {
            JSONNode node = GetJsonNode(category, key);
            return node != null ? node.AsInt : defaultValue;
        }

        public static bool GetBool(string category, string key, bool defaultValue = false)
        {
            JSONNode node = GetJsonNode(category, key);
            return node != null ? node.AsBool : defaultValue;
        }

        public static float GetFloat(string category, string key, float defaultValue = 0f)
        {
            JSONNode node = GetJsonNode(category, key);
            return node != null ? node.AsFloat : defaultValue;
        }

        public static void SetString(string category, string key, string value, bool save = false)
        {
            GetDataClass(category).persistentJsonNode[key] = value;
            OnChanged(category, save);
        }

        public static void SetInt(string category, string key, int value, bool save = false)
        {
            GetDataClass(category).persistentJsonNode[key].AsInt = value;
            OnChanged(category, save);
        }

        public static void SetBool(string category, string key, bool value, bool save = false)
        {
            GetDataClass(category).persistentJsonNode[key].AsBool = value;
            OnChanged(category, save);
        }

        public static void SetFloat(string category, string key, float value, bool save = false)
        {
            GetDataClass(category).persistentJsonNode[key].AsFloat = value;
            OnChanged(category, save);
        }

        /// <summary>
        /// Removes the written value, so reads fall back to the project layer again.
        /// </summary>
        public static void DeleteKey(string category, string key)
        {
            GetDataClass(category).persistentJsonNode.Remove(key);
            OnChanged(category, false);
        }

        /// <summary>
        /// Writes the category's persistent layer to its file.
        /// </summary>
        public static void Save(string category)
        {
            AY_File.WriteToFile(GetFileName(category), GetDataClass(category).persistentJsonNode.ToString(), true);
            unsavedCategories.Remove(category);
        }

        private static void SaveAll()
        {
            foreach (string category in new List<string>(unsavedCategories))
            {
                Save(category);
            }
        }

        private static void OnChanged(string category, bool save)
        {
            if (save)
            {
                Save(category);
            }
            else
            {
                unsavedCategories.Add(category);
            }
        }

        private static void LoadProjectLayer(DataClass dataClass, string resPath)
        {
            string text = AY_File.ReadFromResources(resPath);
            if (string.IsNullOrEmpty(text))
            {
                Debug.LogWarning("AY_Data: no resource at " + resPath);
                dataClass.projectJsonNode = null;
                return;
            }
            dataClass.projectJsonNode = JSONNode.Parse(text);
        }

        private static string GetFileName(string category)
        {
            return Path.Combine(dataFolder, category + ".json");
        }
    }
}
