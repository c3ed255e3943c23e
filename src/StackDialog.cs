using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The help dialog's "I'm stuck" tips; closed with its close button or the back key.
/// </summary>
public class StackDialog : AY_DialogView
{
    [SerializeField]
    private Text m_InfoText;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        m_InfoText.text = AY_Localization.GetViewText(viewName, "Info");
    }
}
