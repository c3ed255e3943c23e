/*
 * Makes a UI element drift around a circle of radius 40 centred on its starting local position.
 * PlayEnter must come first, because it stores the owning SwingEffectGroup and the index used to
 * read the group's per-index offset, delay, entry time and curves. The element scales up and
 * tweens in from its offset, and each finished tween then starts the next swing. This chain
 * continues until StopSwing kills the tweens tagged "swing" plus the index.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class SwingEffect : MonoBehaviour {
    float curAngle;
    float range = 40;
    float maxDelay = 0.5f;
    float rangeTime = 3;
    private SwingEffectGroup ownerGroup;

    private int id;
    private bool inited;
    private Vector3 origPos;
    private Vector3 curPos;

    float fromScale = 0.4f;
    float toScale = 0.6f;
    float scaleTime = 0.3f;
    float moveTime = 0.8f;

    private Coroutine swingCor;
    private bool isFirstSwing = true;

    public void PlayEnter(SwingEffectGroup group, int i) {
        ownerGroup = group;
        id = i;
        InitPos();
        PlayFirstEnter();
    }

    public void PlayFirstEnter() {
        transform.DOScale(Vector3.one * toScale, scaleTime);
        
        float angle = Random.Range(0, 360);
        curAngle = angle;
        float time = 0;
        Vector3 target = GetTargetPos(origPos, angle, out time);
        // The duration from GetTargetPos is replaced by the group's per-index entry time.
        // Vector3.Angle gives 0 to 180, so the first swing uses this angle instead of a random
        // one.
        time = ownerGroup.firstTimeArr[id];
        angle = Vector3.Angle(origPos + Vector3.up, (origPos + ownerGroup.offsetArr[id] - target));
        
        TweenCallback tb = () => {
            curPos = target;
            swingCor = StartCoroutine(PlayNextSwing(angle));            
        };
        transform.DOLocalMove(target, time).SetEase(ownerGroup.firstCurve).SetDelay(ownerGroup.delayArr[id]).OnComplete(tb).SetId("swing" + id);
    }

    IEnumerator PlayNextSwing(float angle = -1, bool loop = true) {
        // A negative angle means a random pick on the opposite half of the circle from the last
        // angle; for example, a last angle of 250 gives 0 to 180.
        if (angle < 0) {
            if (curAngle > 180) {
                angle = Random.Range(0, 180);
            } else {
                angle = Random.Range(180, 360);
            }
        }
        curAngle = angle;
        float time = 0;
        Vector3 target = GetTargetPos(origPos, angle, out time);
        TweenCallback tb = () => {
            curPos = target;
            if (loop) {
                swingCor = StartCoroutine(PlayNextSwing());
            }
        };
        if (isFirstSwing) {
            transform.DOLocalMove(target, time).OnComplete(tb).SetId("swing" + id).SetEase(ownerGroup.firstSwingCurve);
            isFirstSwing = false;
        } else {
            transform.DOLocalMove(target, time).OnComplete(tb).SetId("swing" + id).SetEase(Ease.InOutCubic);
        }

        yield return null;
    }

    public void StopSwing() {
        DOTween.Kill("swing" + id);
        isFirstSwing = true;

        if (swingCor != null) {
            StopCoroutine(swingCor);
            swingCor = null;
        }
    }

    Vector3 GetTargetPos(Vector3 origPos, float angle, out float time) {
        float rad = angle / 180 * Mathf.PI;
        Vector3 vec = new Vector3(Mathf.Cos(rad) * range, Mathf.Sin(rad) * range, 0);
        Vector3 target = vec + origPos;
        // Time scales with the distance from the current point: moving from the centre to the rim
        // (40) takes 3 seconds, and crossing the full diameter takes 6.
        float distance = Vector2.Distance(target, curPos);
        float percent = distance / range;
        time = distance / range * rangeTime;
        return target;
    }

    public void InitPos() {
        // The unshifted position is recorded before the offset is applied, so ResetPos must
        // restore it before a replay, or the shifted spot becomes the new centre.
        origPos = transform.localPosition;
        curPos = origPos;
        transform.localPosition = origPos + ownerGroup.offsetArr[id];
        transform.localScale = Vector3.one * fromScale;
        inited = true;
    }

    public void Instansiate(GameObject prefab, Vector3 pos) {
        GameObject obj = Instantiate(prefab);
        obj.transform.SetParent(ownerGroup.transform);
        obj.transform.localPosition = pos;
        obj.transform.localScale = Vector3.one;        
    }

    internal void ResetPos() {
        if (!inited) return;
        transform.localPosition = origPos;
    }
}
