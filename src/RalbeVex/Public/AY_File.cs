using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using RalbeVex.Private;

namespace RalbeVex.Public
{
    /// <summary>
    /// Text files: read-only ones shipped in Resources, and the app's own files under its internal
    /// storage folder. File names are relative to that folder.
    /// </summary>
    public static class AY_File
    {
        /// <summary>
        /// The text of Resources/&lt;path&gt;, or null when there is no such asset.
        /// </summary>
        public static string ReadFromResources(string path)
        {
            TextAsset textAsset = Resources.Load<TextAsset>(path);
            if (textAsset == null)
            {
                return null;
            }
            return textAsset.text;
        }

        /// <summary>
        /// The file's text, or null when it does not exist yet.
        /// </summary>
        public static string ReadFromFile(string fileName)
        {
            string path = Path.Combine(GetInternalStoragePath(), fileName);
            if (!File.Exists(path))
            {
                return null;
            }
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Replaces the file's text, creating its folder when needed. With safeWrite the text goes
        /// to a temporary file first and then takes the old file's place, so a write cut short
        /// never leaves a half-written file behind.
        /// </summary>
        public static void WriteToFile(string fileName, string content, bool safeWrite = false)
        {
            string path = Path.Combine(GetInternalStoragePath(), fileName);
            string directory = Path.GetDirectoryName(path);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            if (safeWrite)
            {
                string tempPath = path + ".tmp";
                File.WriteAllText(tempPath, content);
                if (File.Exists(path))
                {
                    File.Replace(tempPath, path, null);
                }
                else
                {
                    File.Move(tempPath, path);
                }
            }
            else
            {
                File.WriteAllText(path, content);
            }
        }

        /// <summary>
        /// The app's private files folder on Android; the persistent data path everywhere else.
        /// </summary>
        public static string GetInternalStoragePath()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return AY_Android.GetInternalStoragePath();
            }
            return Application.persistentDataPath;
        }

        /// <summary>
        /// MD5 of the UTF-8 bytes as 32 lower-case hex digits.
        /// </summary>
        public static string MD5Encrypt(string str)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
