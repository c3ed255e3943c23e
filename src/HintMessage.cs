/*
 * Message view that shows a text bar, slides it in and out with a TweenPosition, then reports
 * completion with its view name.
 */
using System.Collections;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class HintMessage : SYVORIX.UIFrame.AY_MessageView
{
    public GameObject MessageBar;
    public Text Message;
    public TweenPosition mEffect;
    
    public float delay = 2f;

    public override void OnInit()
    {
        AY_ViewUtil.TransformFullParent(rectTransform);
        base.OnInit();
        MessageBar.SetActive(false);
    }

    public override void Show(string msg, string title = null, object args = null)
    {
        MessageBar.SetActive(true);
        Message.text = msg;
        StartCoroutine(DoEffect());
    }

    /// <summary>
    /// With the default delay of 2 the sequence runs 0.6 s idle, forward play, a 2 s hold, reverse
    /// play and 0.2 s before onAnimComplete fires, 2.8 s in all.
    /// </summary>
    IEnumerator DoEffect()
    {
        yield return new WaitForSeconds(0.6f);
        mEffect.PlayForward();
        yield return new WaitForSeconds(delay);
        mEffect.PlayReverse();
        yield return new WaitForSeconds(0.2f);
        onAnimComplete.Invoke(viewName);
    }
}
