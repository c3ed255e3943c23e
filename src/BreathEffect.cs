using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Breathing highlight: the object grows to m_MaxScale and back to its own scale once every
/// m_Duration seconds. Enabling the component starts its own breath; disabling it stops and resets
/// the scale.
/// </summary>
public class BreathEffect : MonoBehaviour
{
    /// <summary>
    /// Length of one breath, grow and back.
    /// </summary>
    public float m_Duration = 1f;
    /// <summary>
    /// A button that cannot be clicked rests at its own scale instead of breathing.
    /// </summary>
    public bool m_CanClick = true;

    [SerializeField] private float m_MaxScale = 1.1f;
    [SerializeField] private bool m_Loop = true;
    [SerializeField] private bool m_PlayOnEnable = true;

    private Vector3 origScale;
    private bool breathing;
    private bool loop;
    private float delay;
    private float time;
    private UnityAction onComplete;

    void Awake()
    {
        origScale = transform.localScale;
    }

    void OnEnable()
    {
        if (m_PlayOnEnable)
        {
            StartOwnAnim();
        }
    }

    void OnDisable()
    {
        StopBreath(true);
    }

    /// <summary>
    /// Breathes with the component's own settings.
    /// </summary>
    public void StartOwnAnim()
    {
        StartBreath(m_Loop);
    }

    /// <summary>
    /// Starts from the rest scale after delay seconds. A single breath (loop false) calls
    /// onComplete when it ends.
    /// </summary>
    public void StartBreath(bool loop = true, UnityAction onComplete = null, float delay = 0f)
    {
        this.loop = loop;
        this.onComplete = onComplete;
        this.delay = delay;
        time = 0;
        breathing = true;
        transform.localScale = origScale;
    }

    public void StopBreath(bool resetScale)
    {
        breathing = false;
        if (resetScale)
        {
            transform.localScale = origScale;
        }
    }

    void Update()
    {
        if (!breathing)
        {
            return;
        }
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            return;
        }
        if (!m_CanClick)
        {
            transform.localScale = origScale;
            return;
        }

        time += Time.deltaTime;
        if (time >= m_Duration)
        {
            if (!loop)
            {
                StopBreath(true);
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }
            time %= m_Duration;
        }
        // 0 at the start and end of a breath, 1 in its middle.
        float k = Mathf.Sin(time / m_Duration * Mathf.PI);
        transform.localScale = origScale * Mathf.Lerp(1f, m_MaxScale, k);
    }
}
