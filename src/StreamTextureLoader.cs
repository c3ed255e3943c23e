using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads a texture by Resources path into the Image beside it, the first time the object starts
/// or earlier through Load. The statics keep loaded textures by path for the whole app.
/// </summary>
public class StreamTextureLoader : MonoBehaviour
{
    [SerializeField] private string m_Path;

    private static Dictionary<string, Texture2D> textureCache = new Dictionary<string, Texture2D>();
    private bool loaded;

    void Start()
    {
        if (!loaded)
        {
            Load();
        }
    }

    public void Load()
    {
        loaded = true;
        Texture2D tex = FetchTexture(m_Path);
        if (tex == null)
        {
            tex = GetTextureDefault();
            LoadTexture(m_Path, ref tex, true, true);
        }
        Image img = GetComponent<Image>();
        img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// The cached texture for path, or null when it has not been loaded with cache on.
    /// </summary>
    public static Texture2D FetchTexture(string path)
    {
        Texture2D tex;
        textureCache.TryGetValue(path, out tex);
        return tex;
    }

    /// <summary>
    /// ResourcesManager's blank texture, which stands in until, or instead of, the loaded one.
    /// </summary>
    public static Texture2D GetTextureDefault()
    {
        return ResourcesManager.Instance.GetTextureDefault();
    }

    /// <summary>
    /// Puts the texture at the Resources path into tex; when there is none, tex keeps what it
    /// held. With cache the result is kept for FetchTexture; with destroyReplaced the texture tex
    /// held before is destroyed once replaced.
    /// </summary>
    public static void LoadTexture(string path, ref Texture2D tex, bool cache, bool destroyReplaced)
    {
        Texture2D loadedTex = Resources.Load<Texture2D>(path);
        if (loadedTex != null)
        {
            if (destroyReplaced && tex != null)
            {
                Destroy(tex);
            }
            tex = loadedTex;
        }
        if (cache)
        {
            textureCache[path] = tex;
        }
    }
}
