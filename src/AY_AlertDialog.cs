using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;

/// <summary>
/// The SDK's alert where no native dialog exists (AY_Utils.OpenAlertDialog). args is a Hashtable
/// with "title", "message", "okLabel", "cancelLabel", "actionOK" and "actionCancel". The cancel
/// button shows only with a cancel label. The chosen action runs after the dialog starts closing,
/// and a back press counts as cancel.
/// </summary>
public class AY_AlertDialog : AY_DialogView
{
    public const string VIEW_NAME = "AY_AlertDialog";

    public Text m_TitleText;
    public Text m_MessageText;
    public Text m_OKText;
    public Text m_CancelText;
    public GameObject btn_Cancel;

    private Action actionOK;
    private Action actionCancel;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        Hashtable ht = args as Hashtable;
        m_TitleText.text = ht["title"] as string;
        m_MessageText.text = ht["message"] as string;
        m_OKText.text = ht["okLabel"] as string;
        string cancelLabel = ht["cancelLabel"] as string;
        m_CancelText.text = cancelLabel;
        btn_Cancel.SetActive(!string.IsNullOrEmpty(cancelLabel));
        actionOK = ht["actionOK"] as Action;
        actionCancel = ht["actionCancel"] as Action;
    }

    protected override void OnAndroidBackClick()
    {
        Choose(actionCancel);
    }

    void OnBtnOKClick()
    {
        Choose(actionOK);
    }

    void OnBtnCancelClick()
    {
        Choose(actionCancel);
    }

    /// <summary>
    /// Only the first choice counts; NormalClose ignores repeats while the dialog closes.
    /// </summary>
    private void Choose(Action action)
    {
        if (closing)
        {
            return;
        }
        NormalClose();
        if (action != null)
        {
            action();
        }
    }
}
