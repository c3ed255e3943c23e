using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;
using RalbeVex.Utils;

/// <summary>
/// The SDK's alert where no native dialog exists (AY_Utils.OpenAlertDialog). args is a Hashtable
/// with "title", "message", "okLabel", "cancelLabel", "actionOK" and "actionCancel". It builds its
/// own title, message and buttons; the cancel button shows only with a cancel label. The chosen
/// action runs after the dialog starts closing, and a back press counts as cancel.
/// </summary>
public class AY_AlertDialog : AY_DialogView
{
    public const string VIEW_NAME = "AY_AlertDialog";

    public Text m_TitleText;
    public Text m_MessageText;
    public Button m_BtnOK;
    public Button m_BtnCancel;

    private Action actionOK;
    private Action actionCancel;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        if (m_BtnOK == null)
        {
            BuildContent();
        }
        Hashtable ht = args as Hashtable;
        m_TitleText.text = ht["title"] as string;
        m_MessageText.text = ht["message"] as string;
        m_BtnOK.GetComponentInChildren<Text>().text = ht["okLabel"] as string;
        string cancelLabel = ht["cancelLabel"] as string;
        m_BtnCancel.GetComponentInChildren<Text>().text = cancelLabel;
        m_BtnCancel.gameObject.SetActive(!string.IsNullOrEmpty(cancelLabel));
        actionOK = ht["actionOK"] as Action;
        actionCancel = ht["actionCancel"] as Action;
    }

    protected override void OnAndroidBackClick()
    {
        Choose(actionCancel);
    }

    private void BuildContent()
    {
        m_TitleText = AY_GameObjectUtils.CreateUIObject("Title", gameObject).AddComponent<Text>();
        m_MessageText = AY_GameObjectUtils.CreateUIObject("Message", gameObject).AddComponent<Text>();
        m_BtnOK = CreateButton("BtnOK");
        m_BtnOK.onClick.AddListener(() => Choose(actionOK));
        m_BtnCancel = CreateButton("BtnCancel");
        m_BtnCancel.onClick.AddListener(() => Choose(actionCancel));
    }

    private Button CreateButton(string name)
    {
        GameObject buttonGo = AY_GameObjectUtils.CreateUIObject(name, gameObject);
        buttonGo.AddComponent<Image>();
        Button button = buttonGo.AddComponent<Button>();
        AY_GameObjectUtils.CreateUIObject("Text", buttonGo).AddComponent<Text>();
        return button;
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
