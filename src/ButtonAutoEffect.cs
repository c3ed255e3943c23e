using UnityEngine;

/// <summary>
/// Draws attention to a button by itself: after every m_Interval seconds of rest it wobbles about
/// its z axis for m_ShakeTime seconds, the swing dying away to its own rotation.
/// </summary>
public class ButtonAutoEffect : MonoBehaviour
{
    [SerializeField] private float m_Interval = 2f;
    [SerializeField] private float m_ShakeTime = 0.6f;
    [SerializeField] private float m_Angle = 10f;

    private Quaternion origRotation;
    private bool autoAnim;
    private float time;

    void Awake()
    {
        origRotation = transform.localRotation;
    }

    /// <summary>
    /// true starts the cycle with a rest; false stops it at the button's own rotation.
    /// </summary>
    public void SetAutoAnim(bool auto)
    {
        autoAnim = auto;
        time = 0;
        transform.localRotation = origRotation;
    }

    public void CancelAutoAnim()
    {
        SetAutoAnim(false);
    }

    void Update()
    {
        if (!autoAnim)
        {
            return;
        }
        time += Time.deltaTime;
        float t = time % (m_Interval + m_ShakeTime);
        float angle = 0;
        if (t > m_Interval)
        {
            // Two full swings, shrinking linearly to nothing.
            float p = (t - m_Interval) / m_ShakeTime;
            angle = Mathf.Sin(p * Mathf.PI * 4f) * m_Angle * (1f - p);
        }
        transform.localRotation = origRotation * Quaternion.Euler(0, 0, angle);
    }
}
