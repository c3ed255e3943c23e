// Stand-in for NGUI's tweener family: UITweener, the base. While enabled, once its delay has passed,
// each Update moves it between from (0) and to (1) by Time.deltaTime / duration, shaped by
// animationCurve; at the end it disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once }

    public Style style = Style.Once;
    public AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public float delay = 0f;
    public float duration = 1f;

    bool m_Begun;
    float m_DelayLeft;
    float m_Place;
    float m_Direction = 1f;

    void Update()
    {
        float dt = Time.deltaTime;
        if (!m_Begun)
        {
            m_Begun = true;
            m_DelayLeft = delay;
        }
        if (m_DelayLeft > 0f)
        {
            m_DelayLeft -= dt;
            if (m_DelayLeft > 0f) return;
            // Only the part of the frame after the delay counts.
            dt = -m_DelayLeft;
        }
        m_Place = Mathf.Clamp01(m_Place + (duration > 0f ? dt / duration : 1f) * m_Direction);
        Apply();
        if (m_Place == (m_Direction > 0f ? 1f : 0f)) enabled = false;
    }

    void Apply()
    {
        OnUpdate(animationCurve != null ? animationCurve.Evaluate(m_Place) : m_Place);
    }

    // Back to the start of the current direction (from when playing forward, to when reversed),
    // with the delay to wait again.
    public void ResetToBeginning()
    {
        m_Begun = false;
        m_Place = m_Direction < 0f ? 1f : 0f;
        Apply();
    }

    public void PlayForward()
    {
        m_Direction = 1f;
        enabled = true;
    }

    public void PlayReverse()
    {
        m_Direction = -1f;
        enabled = true;
    }

    // Sets the animated value for the curve's value (0 = from, 1 = to).
    protected abstract void OnUpdate(float factor);
}
