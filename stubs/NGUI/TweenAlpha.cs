// Stand-in for NGUI's TweenAlpha: tweens the alpha of the CanvasGroup on this GameObject, or else
// of its Graphic, from `from` to `to`.
using UnityEngine;
using UnityEngine.UI;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        float alpha = Mathf.Lerp(from, to, factor);
        CanvasGroup group = GetComponent<CanvasGroup>();
        if (group != null)
        {
            group.alpha = alpha;
            return;
        }
        Graphic graphic = GetComponent<Graphic>();
        if (graphic != null)
        {
            Color c = graphic.color;
            c.a = alpha;
            graphic.color = c;
        }
    }
}
