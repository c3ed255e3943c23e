using DevelopEngine;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Knows the coin counter text of the screen being shown (each screen registers its own on load)
/// and lights it up with a short pulse when coins land on it.
/// </summary>
public class GetHintLightAnim : MonoSingleton<GetHintLightAnim>
{
    private GameObject m_HintText;

    public GameObject hintText
    {
        get { return m_HintText; }
    }

    public void InitHintText(GameObject hintText)
    {
        m_HintText = hintText;
        m_HintText.transform.localScale = Vector3.one;
    }

    public void PlayLight()
    {
        Transform trans = m_HintText.transform;
        trans.DOKill();
        trans.localScale = Vector3.one;
        trans.DOScale(1.2f, 0.15f).SetLoops(2, LoopType.Yoyo);
    }
}
