/*
 * Animates a title box whose width fits its text plus horizontal padding. "enter" starts the box
 * square and widens it with overshoot while fading in, and "exit" narrows it back to square while
 * fading out. AnimWithSize re-fits the width after the text changes, fading the text in when the
 * box grows a lot.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleAnim : ITitleAnim, SYVORIX.UIFrame.IAY_AnimClip
{
    [SerializeField]
    private RectTransform m_Box;

    [SerializeField]
    private Text m_ContentText;

    [SerializeField]
    private RectOffset m_Padding = new RectOffset(50, 50, 38, 38);

    /// <summary>
    /// This is both the lower bound for AnimWithSize's target width and the growth beyond which the
    /// text is faded in again.
    /// </summary>
    private float miniWidth = 146;    // 如果比本身小它不处理

    /// <summary>
    /// The tweens call this by its name string, so renaming it would silently stop the width
    /// updates.
    /// </summary>
    void OnValueUpdate(float value)
    {
        m_Box.sizeDelta = new Vector2(value, m_Box.sizeDelta.y);
    }

    override public void Play(string animName)
    {
        if (animName == "enter")
        {
            // The width is set to the height, so the box starts square. With the default padding
            // of 50 on each side, text 200 wide makes the target width 300.
            m_Box.sizeDelta = new Vector2(m_Box.sizeDelta.y, m_Box.sizeDelta.y);
            float width = m_ContentText.preferredWidth + m_Padding.left + m_Padding.right;
            AY_Tween.UGUIFadeFrom(gameObject, AY_Tween.Hash("time", 0.3f, "alpha", 0f));
            AY_Tween.ValueTo(gameObject, AY_Tween.Hash("time", 0.6f, "from", m_Box.sizeDelta.y, "to", width, "easetype", AY_Tween.EaseType.easeOutBack, "onupdate", "OnValueUpdate"));
            AY_Tween.UGUIFadeFrom(m_ContentText.gameObject, AY_Tween.Hash("time", 0.6f, "alpha", 0, "easetype", AY_Tween.EaseType.easeOutBack));
        }
        else if (animName == "exit")
        {
            AY_Tween.ValueTo(gameObject, AY_Tween.Hash("time", 0.3f,"from", m_Box.sizeDelta.x, "to", m_Box.sizeDelta.y, "easetype", AY_Tween.EaseType.easeInBack, "onupdate", "OnValueUpdate"));
            AY_Tween.UGUIFadeTo(m_ContentText.gameObject, AY_Tween.Hash("time", 0.3f, "alpha", 0, "easetype", AY_Tween.EaseType.easeInBack));
            // The whole title fades out 0.1 seconds after the box starts shrinking.
            AY_Tween.UGUIFadeTo(gameObject, AY_Tween.Hash("time", 0.3f, "delay", 0.1f,  "alpha", 0));
        }
    }

    override public void AnimWithSize()
    {
        float orignal = m_Box.sizeDelta.x;
        float current = m_ContentText.preferredWidth + m_Padding.left + m_Padding.right;
        current = Mathf.Max(current, miniWidth);
        // For example, from 146 to text needing 400, growth is 254, so the text is hidden and
        // faded in over 0.1 seconds; growth of 146 or less skips the fade.
        if (current - orignal > miniWidth)
        {
            CanvasGroup cg = m_ContentText.GetComponent<CanvasGroup>();
            if (cg == null)
            {
                cg = m_ContentText.gameObject.AddComponent<CanvasGroup>();
            }

            cg.alpha = 0;
            AY_Tween.UGUIFadeTo(m_ContentText.gameObject, AY_Tween.Hash("time", 0.1f, "alpha", 1));
        }
        // The tween also runs when the new width is smaller, so the box can shrink.
        AY_Tween.ValueTo(gameObject, AY_Tween.Hash("time", 0.3f, "from", orignal, "to", current, "easetype", AY_Tween.EaseType.easeOutBack, "onupdate", "OnValueUpdate"));
    }
}
