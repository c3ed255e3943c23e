using DevelopEngine;
using UnityEngine;

/// <summary>
/// Coins granted without updating the counters (GoodsManager.IncreaseCoin with updateBtn off)
/// wait here until a coin animation shows them.
/// </summary>
public class HintAnim : MonoSingleton<HintAnim>
{
    private int m_IncreaseCount = 0;

    public int GetHintIncreaseCount()
    {
        return m_IncreaseCount;
    }

    public void IncreaseHint(int count)
    {
        m_IncreaseCount += count;
    }

    /// <summary>
    /// An animation has shown `count` of the waiting coins.
    /// </summary>
    public void DecreaseHint(int count)
    {
        m_IncreaseCount = Mathf.Max(0, m_IncreaseCount - count);
    }
}
