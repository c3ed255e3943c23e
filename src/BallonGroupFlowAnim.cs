using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// The swinging balloons of the win dialog. A click on the group sends every balloon flying up
/// out of sight, one after another; when the last is gone onAllBalloonFlow fires with true (the
/// player clicked to go on).
/// </summary>
public class BallonGroupFlowAnim : MonoBehaviour, IPointerClickHandler
{
    [Serializable]
    public class BalloonFlowEvent : UnityEvent<bool> { }

    public BalloonFlowEvent onAllBalloonFlow = new BalloonFlowEvent();

    [SerializeField] private float m_FlowTime = 1f;
    [SerializeField] private float m_FlowInterval = 0.1f;
    [SerializeField] private float m_FlowHeight = 2400f;

    private bool flowing;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (flowing)
        {
            return;
        }
        flowing = true;
        SwingEffect[] balloons = GetComponentsInChildren<SwingEffect>();
        int left = balloons.Length;
        for (int i = 0; i < balloons.Length; i++)
        {
            balloons[i].StopSwing();
            Transform trans = balloons[i].transform;
            trans.DOLocalMoveY(trans.localPosition.y + m_FlowHeight, m_FlowTime).SetDelay(i * m_FlowInterval).OnComplete(() =>
            {
                left--;
                if (left == 0)
                {
                    flowing = false;
                    onAllBalloonFlow.Invoke(true);
                }
            });
        }
    }
}
