/*
 * Static screen and canvas shape helpers. The main canvas rect is read once through AY_ViewManager
 * and cached behind inited, and the pad flag is set at that same moment as width / height > 0.65.
 * For example, 1080×1920 gives 0.5625, which is not a pad, while 1536×2048 gives 0.75, which is.
 * Later resizes are never picked up.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class ScreenUtils
{
    private static Rect m_CanvasRect;
    private static Canvas m_MainCanvas = null;
    private static bool inited = false;
    public const float PAD_RATIO = 0.65f;
    private static bool m_isPad = false;

    public static float GetScreenAspectRatio()
    {
        // Multiplying by 1f forces float division instead of integer division.
        return (1f * Screen.width / Screen.height);
    }

    public static float GetCanvasAspectRatio()
    {
        if (!inited)
            GetCanvasRect();
        return m_CanvasRect.width / m_CanvasRect.height;
    }

    public static Rect GetCanvasRect()
    {
        if (inited)
            return m_CanvasRect;
        m_CanvasRect = GetCanvas().GetComponent<RectTransform>().rect;
        m_isPad = m_CanvasRect.width / m_CanvasRect.height > PAD_RATIO;
        inited = true;
        return m_CanvasRect;
    }

    private static Canvas GetCanvas()
    {
        if (m_MainCanvas == null)
        {
            m_MainCanvas = AY_ViewManager.main.MainCanvas;
        }
        return m_MainCanvas;
    }

    public static bool isPad()
    {
        if (inited)
            return m_isPad;
        GetCanvasRect();
        return m_isPad;
    }

}
