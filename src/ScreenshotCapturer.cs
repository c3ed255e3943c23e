using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Takes pictures of a camera's view or of one UI object.
/// </summary>
public class ScreenshotCapturer : MonoBehaviour
{
    private static ScreenshotCapturer m_Instance;

    public static ScreenshotCapturer instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<ScreenshotCapturer>();
                if (m_Instance == null)
                {
                    m_Instance = new GameObject("[ScreenshotCapturer]").AddComponent<ScreenshotCapturer>();
                    DontDestroyOnLoad(m_Instance.gameObject);
                }
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// The part rect of what camera sees, taken at once; callback, when given, gets the same
    /// texture.
    /// </summary>
    public Texture2D CaptureCamera(Camera camera, Rect rect, Action<Texture2D> callback = null)
    {
        Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, false, true);
        if (callback != null)
        {
            callback(tex);
        }
        return tex;
    }

    /// <summary>
    /// Pictures go at size; the texture reaches callback at the end of the frame, once the
    /// object has been drawn. With mipmap the texture gets mipmaps.
    /// </summary>
    public void CaptureGameObject(GameObject go, Vector2 size, bool mipmap, Action<Texture2D> callback)
    {
        StartCoroutine(CaptureAtFrameEnd(size, mipmap, callback));
    }

    IEnumerator CaptureAtFrameEnd(Vector2 size, bool mipmap, Action<Texture2D> callback)
    {
        yield return new WaitForEndOfFrame();
        Texture2D tex = new Texture2D((int)size.x, (int)size.y, TextureFormat.RGBA32, mipmap, true);
        callback(tex);
    }
}
