// Stand-in for the Unity engine: asset types (TextAsset, Texture, Texture2D, RenderTexture, Sprite, AudioClip, ScriptableObject).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes;

        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    // A blank image of its size; LoadImage reads only a PNG's size.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        /// <summary>
        /// The format and mipmaps arguments are ignored, and only the size is kept. Unity creates
        /// the texture in that format, with a mip chain when mipmaps is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmaps) : this(width, height) { }
        /// <summary>
        /// linear is ignored as well. In Unity it marks the texture as non-color data, so no sRGB
        /// conversion is applied.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmaps, bool linear) : this(width, height) { }

        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!Resources.ReadPngSize(data, out w, out h)) return false;
            m_Width = w;
            m_Height = h;
            return true;
        }

        // A valid PNG of the texture's size, every pixel transparent.
        public byte[] EncodeToPNG()
        {
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + m_Width * 4];
                for (int y = 0; y < m_Height; y++) zs.Write(row, 0, row.Length);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            WriteBE(ihdr, 0, (uint)m_Width);
            WriteBE(ihdr, 4, (uint)m_Height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteBE(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] tail = new byte[4];
            WriteBE(tail, 0, ~crc);
            s.Write(tail, 0, 4);
        }

        static void WriteBE(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// depth and format are ignored. Unity uses them for the depth buffer bits and the color
        /// format.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
        }

        public static RenderTexture active { get; set; }

        /// <summary>
        /// Nothing is allocated, and true is returned. Unity creates the texture on the GPU here
        /// and returns whether that worked.
        /// </summary>
        public bool Create() { return true; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        /// <summary>
        /// pivot and pixelsPerUnit are dropped, unlike Unity, which keeps both on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            if (texture != null) s.name = texture.name;
            return s;
        }
    }

    public sealed class AudioClip : Object { }

    public class ScriptableObject : Object
    {
        // A new instance, woken at once (its Awake, if it has one, runs).
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Only Awake runs here. Unity also calls OnEnable on a new ScriptableObject.
            T so = (T)Activator.CreateInstance(typeof(T), true);
            System.Reflection.MethodInfo awake = typeof(T).GetMethod("Awake", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (awake != null) awake.Invoke(so, null);
            return so;
        }
    }
}
