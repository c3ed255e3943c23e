/*
 * Coordinates a set of child SwingEffect components and supplies the per-index delays, entry
 * times, offsets and curves they read. Play with the name "swing" starts each child's entry with
 * its array index, so every array must be at least as long as effects.
 */
using SYVORIX.UIFrame;
using DG.Tweening;
using UnityEngine;
using SYVORIX;

public class SwingEffectGroup : MonoBehaviour, IAY_AnimClip {
    float curAngle;
    public const string animNameID = "swing";
    Vector3 origPos;
    Vector3 curPos;
    float range = 30;
    float maxDelay = 0.5f;
    float rangeTime = 4;

    [SerializeField]
    SwingEffect[] effects;
    [SerializeField]public float[] delayArr;
    [SerializeField] public float[] firstTimeArr;
    [SerializeField] public Vector3[] offsetArr;

    public AnimationCurve firstCurve;
    public AnimationCurve firstSwingCurve;
    public AnimationCurve TimeCurve;

    private Coroutine swingCor;

    public void Play(string animName) {
        if (animName == animNameID) {
            Debug.Log("Play " + animName);
            for (int i = 0; i < effects.Length; i++) {
                effects[i].PlayEnter(this, i);
            }

        }
    }
    public void PlayAnim() {
        // On replay this shows the group, then stops and recentres every child, then runs Play
        // through GameUtils.WaitForFramesDo with a count of 1.
        transform.GetComponent<CanvasGroup>().alpha = 1;
        ResetPos();
        GameUtils.WaitForFramesDo(1, delegate {
            Play(animNameID);
        });
    }

    void ResetPos() {
        for (int i = 0; i < effects.Length; i++) {
            effects[i].StopSwing();
            effects[i].ResetPos();
        }
    }

    [ContextMenu("setEffectArr")]
    void SetEffectArr() {
        effects = GetComponentsInChildren<SwingEffect>();
        // Context-menu helper that fills seven delays and seven offsets, the first four at (200,
        // -200) and the rest at (-200, -200); firstTimeArr is not touched here.
        delayArr = new float[] { 0.05f, 0.1f, 0.05f, 0.1f,0.0f, 0.15f,0.1f };
        if (effects.Length > 7) {
            Debug.LogError("LengthError");
        }
        offsetArr = new Vector3[7];
        for (int i = 0; i < offsetArr.Length; i++) {
            if (i < 4) {
               offsetArr[i] = new Vector3(200, -200, 0);
            } else {
                offsetArr[i] = new Vector3(-200, -200, 0);
            }            
        }
    }
}
