using DG.Tweening;
using UnityEngine;
using SYVORIX.UIFrame;

/// <summary>
/// The cloud of balloons that rises over a screen during the "screenUp" transition.
/// maskTransTarget is the part of the cloud whose height the transition mask follows.
/// </summary>
public class BalloonCloudEffect : MonoBehaviour, IAY_AnimClip
{
    public Transform maskTransTarget;

    [SerializeField] private float m_Duration = 2f;
    /// <summary>
    /// How far past the parent's height the cloud rises, so its body clears the top edge.
    /// </summary>
    [SerializeField] private float m_CloudHeight = 600f;

    /// <summary>
    /// "balloonMove" lifts the cloud from where it is by its parent's height plus m_CloudHeight,
    /// at an even speed.
    /// </summary>
    public void Play(string animName)
    {
        if (animName == "balloonMove")
        {
            float parentHeight = (transform.parent as RectTransform).rect.height;
            float targetY = transform.localPosition.y + parentHeight + m_CloudHeight;
            transform.DOLocalMoveY(targetY, m_Duration).SetEase(Ease.Linear);
        }
    }
}
