using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opened from the shop when no rewarded video can be watched (none is ready, or there is no
/// network); closed with its close button or the back key.
/// </summary>
public class VideoWatchErrorDialog : AY_DialogView
{
    [SerializeField]
    private Text m_InfoText;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        m_InfoText.text = AY_Localization.GetViewText(viewName, "Info");
    }
}
