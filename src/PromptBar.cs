/*
 * Shows and hides a UI bar with tweened animations chosen by m_AnimType: a slide plus fade, a
 * slide alone, or a fade plus scale pop. Awake stores the resting local position. Open snaps the
 * bar to an offset or to zero scale and tweens it back to rest, and OnOpenComplete can then
 * schedule an automatic close. Close runs the CloseBar coroutine, which plays the reverse
 * animation, waits for it, restores the rest position and ends in CloseNow. CloseNow stops pending
 * work, strips every AY_Tween component and deactivates the object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class PromptBar : MonoBehaviour
{

    enum AnimType
    {
        Origin,
        Position,
        Encourage
    }

    [SerializeField]
    private Vector2 m_MoveFrom = new Vector2(0, 50);
    [SerializeField]
    private bool m_AutoClose = false;
    [SerializeField]
    private AnimType m_AnimType = AnimType.Origin;
    [SerializeField]
    private float m_OpenDuration = 0.3f;
    [SerializeField]
    private float m_CloseDuration = 0.2f;
    [SerializeField]
    private float m_AutoCloseDelay = 0.1f;

    /// <summary>
    /// Handle of the close coroutine started by Close, so that Open and CloseNow can stop it.
    /// </summary>
    private Coroutine coroutine;
    private Vector2 origPos;
    private Vector2 starPos;
    /// <summary>
    /// False from Open until CloseNow runs, including the whole time the bar is shown.
    /// </summary>
    public bool isAnimComplete = true;
    /// <summary>
    /// Eases the Encourage scale-up from 0 to 1; linear by default.
    /// </summary>
    public AnimationCurve scaleOpenAnim = AnimationCurve.Linear(0, 0, 1, 1);

    void Awake()
    {
        // Captured once, so Open always returns the bar to this position even if it was moved
        // elsewhere.
        starPos = this.gameObject.transform.localPosition;
    }

    /// <summary>
    /// Named by string as the oncomplete callback in Open. With m_AutoClose it starts a close after
    /// m_AutoCloseDelay, unless a close is already pending.
    /// </summary>
    void OnOpenComplete()
    {
        if (m_AutoClose && coroutine == null)
        {
            StartCoroutine(CloseBar(m_AutoCloseDelay));
        }
    }

    public bool Open()
    {
        isAnimComplete = false;
        // Cancels a close in progress so that it cannot deactivate the bar while it reopens.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        gameObject.SetActive(true);
        origPos = starPos;
        if (m_AnimType == AnimType.Origin)//渐显
        {
            gameObject.transform.localPosition = new Vector2(origPos.x + m_MoveFrom.x, origPos.y + m_MoveFrom.y);
            AY_Tween.MoveTo(gameObject, AY_Tween.Hash(
                "x", origPos.x,
                "y", origPos.y,
                "time", m_OpenDuration,
                "islocal", true,
                "easetype", AY_Tween.EaseType.easeOutSine
                ));
            CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            // Starting at alpha 0 makes the fade run from invisible; the oncomplete callback sits
            // on the fade, and both tweens last m_OpenDuration.
            canvasGroup.alpha = 0;
            AY_Tween.UGUIFadeTo(gameObject, AY_Tween.Hash(
                "alpha", 1,
                "time", m_OpenDuration,
                "easetype", AY_Tween.EaseType.easeOutSine,
                "oncomplete", "OnOpenComplete"
                ));
        }
        else if (m_AnimType == AnimType.Position)//位移
        {
            gameObject.transform.localPosition = new Vector2(origPos.x + m_MoveFrom.x, origPos.y + m_MoveFrom.y);
            AY_Tween.MoveTo(gameObject, AY_Tween.Hash(
                "x", origPos.x,
                "y", origPos.y,
                "time", m_OpenDuration,
                "islocal", true,
                "easetype", AY_Tween.EaseType.easeOutSine,
                "oncomplete", "OnOpenComplete"
                ));
        }else if(m_AnimType == AnimType.Encourage)//鼓励弹窗
        {
            // Encourage has no slide: the bar fades in and scales up from zero while staying at
            // rest.
            gameObject.transform.localPosition = origPos;
            CanvasGroup canvasGroup = gameObject.GetAddComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            AY_Tween.UGUIFadeTo(gameObject, AY_Tween.Hash(
                "alpha", 1,
                "time", m_OpenDuration
                ));

            gameObject.transform.localScale = Vector3.zero;
            AY_Tween.ScaleTo(gameObject, AY_Tween.Hash(
                "time", m_OpenDuration,
                "x", 1,
                "y", 1,
                "islocal", true,
                "easetype", scaleOpenAnim,
                "oncomplete", "OnOpenComplete"
                ));
        }
        return true;
    }

    public void Close()
    {
        if (gameObject.activeSelf)
        {
            // Only an active bar is closed, since StartCoroutine cannot run on an inactive object.
            coroutine = StartCoroutine(CloseBar(0));
        }
    }

    public void CloseNow()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        //还有id超界的问题，可以用异常处理。目前删除对象上的AY_Tween实现方式。
        var tweens = this.transform.GetComponents<AY_Tween>();
        System.Collections.Generic.List<AY_Tween> listTemp = new System.Collections.Generic.List<AY_Tween>(tweens);
        while (listTemp.Count > 0)
        {
            listTemp[0].enabled = false;
            Destroy(listTemp[0]);
            listTemp.RemoveAt(0);
        }
        tweens = null;
        gameObject.SetActive(false);
        isAnimComplete = true;
    }

    IEnumerator CloseBar(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Checked again after the delay, because the bar may have been hidden meanwhile.
        if (this.gameObject.activeSelf)
        {
            if (m_AnimType == AnimType.Origin)//渐隐
            {
                AY_Tween.UGUIFadeTo(this.gameObject, AY_Tween.Hash(
                    "alpha", 0,
                    "time", m_CloseDuration,
                    "easetype", AY_Tween.EaseType.easeInSine
                    ));
                yield return new WaitForSeconds(m_CloseDuration);
            }
            else if (m_AnimType == AnimType.Position)//位移
            {
                AY_Tween.MoveTo(this.gameObject, AY_Tween.Hash(
                    "x", origPos.x + m_MoveFrom.x,
                    "y", origPos.y + m_MoveFrom.y,
                    "time", m_CloseDuration,
                    "islocal", true,
                    "easetype", AY_Tween.EaseType.easeOutSine
                    ));
                yield return new WaitForSeconds(m_CloseDuration);
            }else if (m_AnimType == AnimType.Encourage)//鼓励弹窗
            {
                // Encourage closes over doubled durations. With the defaults, the shrink to 0.9
                // lasts 0.6 s because it uses m_OpenDuration, while the slide and fade last 0.4 s,
                // which is also how long the coroutine waits.
                AY_Tween.ScaleTo(this.gameObject, AY_Tween.Hash(
                    "x", 0.9f,
                    "y", 0.9f,
                    "time", m_OpenDuration * 2
                    ));
                AY_Tween.MoveTo(this.gameObject, AY_Tween.Hash(
                    "x", origPos.x + m_MoveFrom.x,
                    "y", origPos.y + m_MoveFrom.y,
                    "time", m_CloseDuration * 2,
                    "islocal", true,
                    "easetype", AY_Tween.EaseType.easeOutSine
                    ));
                AY_Tween.UGUIFadeTo(this.gameObject, AY_Tween.Hash(
                    "alpha", 0,
                    "time", m_CloseDuration * 2,
                    "easetype", AY_Tween.EaseType.easeOutQuint
                    ));
                yield return new WaitForSeconds(m_CloseDuration * 2);
            }
            // Restores the rest position before hiding, so the next Open starts from a known
            // place.
            this.gameObject.transform.localPosition = origPos;
            CloseNow();
        }
        coroutine = null;
    }
}
