/*
 * Plays a screen entrance in which a cloud prefab rises from the bottom edge while a RectMask2D
 * clips the screen content. Play("screenUp") blocks input, brings this screen to the front, waits
 * a few frames, spawns the cloud, and calls MaskUp. MaskUp wraps the first child in a top-anchored
 * mask, and a coroutine resizes the mask each frame from the cloud's mask target position. When
 * the duration ends, the content is re-centred, the view manager restores the screen's layer, and
 * onPlayComplete fires. Start must already have run, because it captures the content transform
 * that AddMask moves.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScreenChangeByMaskAnim : MonoBehaviour, SYVORIX.UIFrame.IAY_AnimClip
{
    [SerializeField]
    public GameObject cloudPrefab;

    private Transform contTrans;
    private Transform maskTrans;

    private GameObject cloudGo;
    private GameObject maskcloudGo;
    private GameObject balloonGo;
    private BalloonCloudEffect effect;

    private float time;

    public float duration = 2.0f;

    /// <summary>
    /// Holds the content rect in the fixed order anchorMin, anchorMax, offsetMax, offsetMin, pivot,
    /// which RestoreContRCTransData reads back by index.
    /// </summary>
    private List<Vector2> contTransData = new List<Vector2>();

    public UnityEngine.Events.UnityEvent onPlayStart;
    public UnityEngine.Events.UnityEvent onPlayComplete;

    private void DoMaskEffect()
    {
        RectTransform screenRectTF = this.transform as RectTransform;

        var screen = GetComponent<SYVORIX.UIFrame.AY_ScreenView>();
        // Input stays off for the animation; it is not re-enabled in this class.
        screen.interactable = false;
        this.transform.SetAsLastSibling();

        var delayFrames = 2;
        if (GameApp.Mode == GameMode.Master)
        {
            delayFrames += 2;
        }

        // 因为HomeScreen无法一次请求网络 故等两帧让它请求完网络 再播动效
        GameUtils.WaitForFramesDo(delayFrames, () =>
        {
            if (cloudPrefab)
            {
                this.cloudGo = GameObject.Instantiate(this.cloudPrefab) as GameObject;
                this.cloudGo.transform.SetParent(this.transform);
                this.cloudGo.transform.SetAsLastSibling();

                var screenHeight = screenRectTF.rect.height;
                // With a centred pivot, -height/2 puts the cloud at the bottom edge; for a height
                // of 1920, it sits at y = -960.
                this.cloudGo.transform.localPosition = new Vector3(0, -screenHeight / 2, 0);
                this.cloudGo.transform.localScale = Vector3.one;
                // Its own Canvas with override sorting at order 500 draws the cloud above UI with
                // a lower order.
                var cloudCanvas = this.cloudGo.AddComponent<Canvas>();
                cloudCanvas.overrideSorting = true;
                cloudCanvas.sortingOrder = 500;
                var cloudRect = this.cloudGo.transform as RectTransform;
                cloudRect.sizeDelta = new Vector2(0, 100);
                this.effect = this.cloudGo.GetComponent<BalloonCloudEffect>();
                this.maskcloudGo = this.effect.maskTransTarget.gameObject;
                effect.Play("balloonMove");
            }

            MaskUp();
        });

    }

    private void Start()
    {
        time = Time.time;

        // The content must be the first child here, because AddMask later inserts the Mask2D
        // object as the first sibling and reparents the content under it.
        this.contTrans = this.transform.GetChild(0);
        CopyContRCTransData();
    }

    private void CopyContRCTransData()
    {
        var contRect = this.contTrans as RectTransform;
        contTransData.Add(contRect.anchorMin);
        contTransData.Add(contRect.anchorMax);
        contTransData.Add(contRect.offsetMax);
        contTransData.Add(contRect.offsetMin);
        contTransData.Add(contRect.pivot);
    }

    /// <summary>
    /// Keeps the content's current size but moves its anchors and pivot to the centre, so it no
    /// longer follows the mask's shrinking rect.
    /// </summary>
    private void SetContRCTrans()
    {
        var contRect = this.contTrans as RectTransform;
        var rectSize = contRect.rect.size;

        contRect.anchorMin = Vector2.one * 0.5f;
        contRect.anchorMax = Vector2.one * 0.5f;
        contRect.pivot = Vector2.one * 0.5f;
        contRect.sizeDelta = rectSize;
    }

    private void RestoreContRCTransData()
    {
        // Exactly five entries are expected, matching CopyContRCTransData.
        if (contTransData.Count != 5)
        {
            Debug.LogError("contTransData is not valid ..");
            return;
        }

        var contRect = this.contTrans as RectTransform;
        contRect.anchorMin = contTransData[0];
        contRect.anchorMax = contTransData[1];
        contRect.offsetMax = contTransData[2];
        contRect.offsetMin = contTransData[3];
        contRect.pivot = contTransData[4];
    }

    public void MaskDown()
    {
        this.maskTrans = AddMask();
        StartCoroutine(ChangeMaskOffset(this.duration, false));
    }

    public void MaskUp()
    {
        this.maskTrans = AddMask();
        StartCoroutine(ChangeMaskOffset(this.duration, false));
    }

    /// <summary>
    /// toUp is ignored; the loop runs for duration seconds, then runs the callback and
    /// onPlayComplete.
    /// </summary>
    IEnumerator ChangeMaskOffset(float duration, bool toUp = false)
    {
        // Runs after the loop so the content is detached from the mask layout before the screen
        // returns to its previous layer.
        TweenCallback callback = () =>
        {
            SetContRCTrans();
            SYVORIX.UIFrame.AY_ViewManager.main.BackToPreLayer(transform);
        };

        // This local timer shadows the time field and counts only this coroutine's frames.
        float time = 0;
        var maskRCTrans = this.maskTrans.transform as RectTransform;
        var transHeight = maskRCTrans.rect.height;
        var origRect = maskRCTrans.rect;
        var sizeDelta = new Vector2(origRect.width, origRect.height);

        // The loop ends by elapsed time, not by mask height, so the last resize may leave the mask
        // partly open.
        while (time < duration)
        {
            time += Time.deltaTime;
            Vector3 localPos = this.transform.InverseTransformPoint(this.maskcloudGo.transform.position);

            // Offset is how far the cloud's target has risen above a point half the mask height
            // below this origin. For a mask height of 1920, a target at y = 0 gives 960, so the
            // mask is cut to 960.
            var offset = localPos.y + transHeight * 0.5f;

            // While the target is still below that point, the frame leaves the mask untouched.
            if (offset < 0)
            {
                yield return null;
                continue;
            }
            float sizeY = sizeDelta.y - offset;

            if (sizeY <= 0.1f)
            {
                // The height is clamped to 0.1 rather than 0 to keep the rect non-empty.
                sizeY = 0.1f;
            }

            maskRCTrans.sizeDelta = new Vector2(sizeDelta.x, sizeY);

            yield return null;
        }

        callback();
        this.onPlayComplete.Invoke();
    }

    private Transform AddMask(bool toTop = true)
    {
        // Every existing RectMask2D below this transform is disabled, including masks from earlier
        // calls, so only the new one clips.
        var maskCmpnts = this.transform.GetComponentsInChildren<RectMask2D>();

        for (int i = 0; i < maskCmpnts.Length; i++)
        {
            maskCmpnts[i].enabled = false;
        }

        var go = new GameObject("Mask2D");
        go.AddComponent<RectMask2D>();
        go.transform.SetParent(this.transform);
        // As first sibling, the mask and the content draw beneath later siblings such as the
        // cloud.
        go.transform.SetAsFirstSibling();

        var goRect = go.transform as RectTransform;
        var thisRect = this.transform as RectTransform;
        var rectSize = new Vector2(thisRect.rect.width, thisRect.rect.height);
        goRect.localScale = Vector3.one;
        goRect.pivot = new Vector2(0.5f, 1.0f);
        goRect.anchorMin = new Vector2(0.5f, 1.0f);
        goRect.anchorMax = new Vector2(0.5f, 1.0f);
        goRect.offsetMax = Vector2.zero;
        goRect.offsetMin = Vector2.zero;
        goRect.sizeDelta = rectSize;
        goRect.anchoredPosition = Vector2.zero;

        // Passing false keeps local values, which are then overwritten so the content fills the
        // mask from its top edge at the full screen size.
        this.contTrans.SetParent(go.transform, false);
        var contRect = this.contTrans as RectTransform;
        contRect.localScale = Vector3.one;
        contRect.anchorMin = new Vector2(0.5f, 1.0f); ;
        contRect.anchorMax = new Vector2(0.5f, 1.0f);;
        contRect.pivot = new Vector2(0.5f, 1.0f);
        contRect.offsetMax = Vector2.zero;
        contRect.offsetMin = Vector2.zero;
        contRect.sizeDelta = rectSize;
        contRect.anchoredPosition = Vector3.zero;

        return go.transform;
    }

    /// <summary>
    /// Undoes only the most recent AddMask, since maskTrans holds the latest mask object.
    /// </summary>
    private void RemoveMask()
    {
        this.contTrans.SetParent(this.transform);
        this.contTrans.localScale = Vector3.one;
        this.contTrans.localPosition = Vector3.zero;
        GameObject.Destroy(this.maskTrans.gameObject);
    }

    #region IAY_AnimClip implementation

    public void Play(string animName)
    {
        // onPlayStart fires for any name, but only "screenUp" starts the effect.
        onPlayStart.Invoke();

        if (animName == "screenUp")
        {
            DoMaskEffect();
            return;
        }
    }

    #endregion
}
