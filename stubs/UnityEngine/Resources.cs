// Stand-in for the Unity engine: UnityEngine.Resources (reads <AppContext.BaseDirectory>/Resources; art and audio load as blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_TextExts = { ".txt", ".json", ".bytes", ".xml", ".csv" };
        static readonly string[] s_ImageExts = { ".png", ".jpg", ".jpeg" };
        static readonly string[] s_AudioExts = { ".wav", ".ogg", ".mp3" };
        // One object per file and type, as Unity returns the same asset each time.
        static Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        static Object Load(string path, Type type)
        {
            string basePath = Path.Combine(Root, path.Trim('/'));
            string dir = Path.GetDirectoryName(basePath);
            if (!Directory.Exists(dir)) return null;
            foreach (string ext in Extensions(type))
            {
                string file = basePath + ext;
                if (File.Exists(file)) return LoadFile(file, type);
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }

        // Every matching asset in the folder and below, sorted by name (digits compare as numbers).
        static Object[] LoadAll(string path, Type type)
        {
            List<Object> result = new List<Object>();
            string folder = Path.Combine(Root, path.Trim('/'));
            if (Directory.Exists(folder))
            {
                List<string> ext = new List<string>(Extensions(type));
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    if (!ext.Contains(Path.GetExtension(file).ToLowerInvariant())) continue;
                    Object o = LoadFile(file, type);
                    if (o != null) result.Add(o);
                }
            }
            else
            {
                Object single = Load(path, type);
                if (single != null) result.Add(single);
            }
            result.Sort((a, b) => NaturalCompare(a.name, b.name));
            return result.ToArray();
        }

        /// <summary>
        /// This does nothing here, while Unity's call unloads assets that nothing references and
        /// returns an AsyncOperation. Loaded objects stay in s_Cache for the rest of the run.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        static IEnumerable<string> Extensions(Type type)
        {
            bool any = type == typeof(Object);
            if (any || type == typeof(TextAsset)) foreach (string e in s_TextExts) yield return e;
            if (any || type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture)) foreach (string e in s_ImageExts) yield return e;
            if (any || type == typeof(AudioClip)) foreach (string e in s_AudioExts) yield return e;
        }

        static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (Array.IndexOf(s_ImageExts, ext) >= 0 && type != typeof(Sprite)) type = typeof(Texture2D);
            else if (Array.IndexOf(s_TextExts, ext) >= 0) type = typeof(TextAsset);
            else if (Array.IndexOf(s_AudioExts, ext) >= 0) type = typeof(AudioClip);
            string key = type.Name + "|" + file;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && cached != null) return cached;
            Object o;
            if (type == typeof(TextAsset))
            {
                o = new TextAsset(File.ReadAllBytes(file));
            }
            else if (type == typeof(AudioClip))
            {
                o = new AudioClip();
            }
            else if (type == typeof(Sprite))
            {
                Texture2D tex = (Texture2D)LoadFile(file, typeof(Texture2D));
                o = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            else
            {
                int w, h;
                // Width and height come only from a PNG header, so a JPEG or any other image
                // becomes a 1x1 texture, whereas a texture imported by Unity has the image's real
                // size.
                if (!ReadPngSize(File.ReadAllBytes(file), out w, out h)) { w = 1; h = 1; }
                o = new Texture2D(w, h);
            }
            o.name = Path.GetFileNameWithoutExtension(file);
            s_Cache[key] = o;
            return o;
        }

        internal static bool ReadPngSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 24 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71) return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        static int NaturalCompare(string a, string b)
        {
            string[] pa = Regex.Split(a, "([0-9]+)");
            string[] pb = Regex.Split(b, "([0-9]+)");
            for (int i = 0; i < pa.Length && i < pb.Length; i++)
            {
                int c;
                long na, nb;
                if (long.TryParse(pa[i], out na) && long.TryParse(pb[i], out nb)) c = na.CompareTo(nb);
                else c = string.CompareOrdinal(pa[i], pb[i]);
                if (c != 0) return c;
            }
            return pa.Length.CompareTo(pb.Length);
        }
    }
}
