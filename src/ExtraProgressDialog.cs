using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opened from the play screen's bonus-words button once the bonus words found reach the
/// CoinsExtraWords task's current goal. The task's reward is claimed as it opens (the task pays
/// only while TaskCanComplete holds) and it shows the coins and the bonus words' progress toward
/// the next goal; closed with its close button or the back key.
/// </summary>
public class ExtraProgressDialog : AY_DialogView
{
    [SerializeField]
    private Text m_InfoText;

    [SerializeField]
    private Text m_ProgressText;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        int reward = TaskManager.Instance.CompleteTaskAndGetReword(TaskParams.COINS_EXTRA_WORDS);
        m_InfoText.text = string.Format(AY_Localization.GetViewText(viewName, "Info"), reward);
        int goal;
        int found = TaskManager.Instance.CalculateExtraWords(AnswerWordsMgr.AllExtraWords, out goal);
        m_ProgressText.text = found + "/" + goal;
    }
}
