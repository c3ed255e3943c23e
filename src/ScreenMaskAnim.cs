/*
 * Full-screen transition view that disables the main view on entry, shrinks the material's _Radius
 * from 0.56 to 0, pauses, grows it back to 0.56 and then closes itself and re-enables the main
 * view. SetAnimStart must be called to begin the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SYVORIX.UIFrame;
using DG.Tweening;

public class ScreenMaskAnim : AY_UIView
{
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        AY_ViewUtil.TransformFullParent(rectTransform);
    }

    void OnAndroidBackClick()
    {

    }

    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
        AY_ViewManager.main.SetDisable();
    }

    [SerializeField]
    private Material m_Target = null;
    [SerializeField]
    private float m_AnimDurTime = 0f;
    /// <summary>
    /// Tweened value that mirrors _Radius; both tweens read and write it.
    /// </summary>
    float number = 0f;
    public void SetAnimStart()
    {
        SetMaskAnim();
    }

    void SetMaskAnim()
    {
        m_Target.SetFloat("_Radius", 0.56f);
        number = 0.56f;
        StartCoroutine(startCloseAnim());
    }

    IEnumerator startCloseAnim()
    {
        yield return new WaitForSeconds(0.1f);
        // Timeline: 0.1 s wait, a linear close tween of m_AnimDurTime, 0.5 s wait, then a linear
        // open tween of the same length.
        Tween tween = DOTween.To(() => number, x => number = x, 0f, m_AnimDurTime).SetEase(Ease.Linear);
        tween.OnUpdate(delegate ()
        {
            UpdateTweenED(number);
        });
        tween.OnComplete(delegate ()
        {
            OnComplete();
        });
    }

    void OnComplete()
    {
        StartCoroutine(StartOpenAnim());
    }

    IEnumerator StartOpenAnim()
    {
        yield return new WaitForSeconds(0.5f);
        Tween tween = DOTween.To(() => number, x => number = x, 0.56f, m_AnimDurTime).SetEase(Ease.Linear);
        tween.OnUpdate(delegate ()
        {
            UpdateTweenED(number);
        });
        tween.OnComplete(delegate ()
        {
            OnAnimComComplete();
        });
    }

    void UpdateTweenED(float number)
    {
        m_Target.SetFloat("_Radius", number);
    }

    void OnAnimComComplete()
    {
        // Closing and re-enabling run only after the open tween completes, so the main view stays
        // disabled throughout the transition.
        AY_ViewManager.CloseScreenMaskAnim();
        AY_ViewManager.main.SetEnable();
    }
}
