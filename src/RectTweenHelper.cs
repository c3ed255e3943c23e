using UnityEngine;

/// <summary>
/// Tweens a RectTransform property through AY_Tween.
/// </summary>
public static class RectTweenHelper
{
    private const float DefaultTime = 0.3f;

    /// <summary>
    /// A negative time takes the default 0.3 s; a negative delay starts at once.
    /// </summary>
    public static void Tween(RectTransform rect, Vector2 to, RectTweenType type, float time, AY_Tween.EaseType easeType, float delay)
    {
        if (time < 0)
        {
            time = DefaultTime;
        }
        if (delay < 0)
        {
            delay = 0;
        }
        switch (type)
        {
            case RectTweenType.LocalScale:
                AY_Tween.ScaleTo(rect.gameObject, AY_Tween.Hash("x", to.x, "y", to.y, "time", time, "delay", delay, "easetype", easeType));
                break;
        }
    }
}
