/*
 * Loading overlay that can be cancelled with the Android back key. A cancel sets a flag that
 * callers poll through IsCancelled, fires onCanceledDo, hides the HUD and re-enables the main
 * view. OnLoad resets the timer and reads the cancel settings.
 */
using System.Collections.Generic;
using UnityEngine;
using SYVORIX.UIFrame;
using UnityEngine.Events;
using RalbeVex.Public;

public class LoadingHud : AY_HudView
{
    public UnityEvent onCanceledDo;
    private bool _cancelled = false;
    float start_loading_time = 0f;
    public bool ignore_manager_control = false;
    float cancel_time = 8f;
    bool allow_android_back_directly = true;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        AY_ViewUtil.TransformFullParent(rectTransform);
        // args must be a Dictionary holding a boxed float "cancel_time" and a bool
        // "allow_android_back_directly"; a missing key or any other boxed type throws.
        var dict = (Dictionary<string, object>)args;
        cancel_time = (float)dict["cancel_time"];
        allow_android_back_directly = (bool)dict["allow_android_back_directly"];
        start_loading_time = Time.time;
        _cancelled = false;
    }

    public bool IsCancelled()
    {
        return _cancelled;
    }

    private void OnBtnStopLoadingClick()
    {
        // A cancel_time of 0 blocks this path entirely; otherwise, with cancel_time 8, a press 5 s
        // after loading began is ignored and one at 9 s cancels.
        if (cancel_time == 0f
            || Time.time - start_loading_time < cancel_time)
        {
            return;
        }
        CancelLoading();
    }

    void OnAndroidBackClick()
    {
        Debug.LogError("OnAndroidBackClick");
        if (!allow_android_back_directly)
        {
            OnBtnStopLoadingClick();
        }
        else
        {
            CancelLoading();
        }
    }

    protected override void Update()
    {
        base.Update();
        // Polls Escape itself only when ignore_manager_control is set and
        // AY_RalbeVex.OnAndroidBack() returns false.
        if (ignore_manager_control && Input.GetKeyDown(KeyCode.Escape) && !AY_RalbeVex.OnAndroidBack())
        {
            OnAndroidBackClick();
        }
    }

    /// <summary>
    /// The flag is set before onCanceledDo runs, so listeners already see IsCancelled return true.
    /// </summary>
    private void CancelLoading()
    {
        Debug.Log("CancelLoading........" + (onCanceledDo == null));
        _cancelled = true;
        AudioHelper.PlaySound(buttonClickAudio);
        if (onCanceledDo != null)
        {
            onCanceledDo.Invoke();
        }
         AY_ViewManager.SetLoadingHud(false);
        AY_ViewManager.main.SetEnable();
    }
}
