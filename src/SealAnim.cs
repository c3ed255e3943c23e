/*
 * Plays a stamp-like landing when asked for "seal". One frame later, it activates the object,
 * places it 300 units above its current spot at double scale, and tweens it back down and to
 * normal size over 0.3 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class SealAnim : MonoBehaviour, SYVORIX.UIFrame.IAY_AnimClip
{
    [SerializeField]
    private AnimationCurve curve;
    [SerializeField]
    private Vector3 posOffset = new Vector3(100, -300, 0);
    [SerializeField]
    private float time = 3;

    #region IAY_AnimClip implementation
    public void Play(string animName)
    {
        if (animName == "seal")
        {
            StartCoroutine(PlayAnim());
        }
    }

    IEnumerator PlayAnim()
    {
        yield return null;

        {
            gameObject.transform.gameObject.SetActive(true);
            // The target is read at play time, so a replay during a running drop lands at the
            // mid-tween position.
            var origPos = transform.localPosition;
            transform.localScale = 2 * Vector3.one;
            transform.localPosition = new Vector3(origPos.x, origPos.y + 300, origPos.z);
            transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutSine);
            // The serialized curve shapes the fall, while scaling uses a fixed OutSine ease.
            transform.DOLocalMoveY(origPos.y, 0.3f).SetEase(curve);
        }
    }
    #endregion
}
