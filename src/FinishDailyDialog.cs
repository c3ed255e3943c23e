/*
 * Dialog shown after a daily level. At init it fills its parent and splits the localized
 * DailyFinished1 text on '>' into candidate titles, which must happen before OnLoad picks one.
 * Loading stores the win info and fills the title and bonus texts, entering plays
 * m_EnterBeginAudio unless it is empty, and the button closes the dialog normally.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class FinishDailyDialog : AY_DialogView
{
    [SerializeField]
    private Text m_GradeText;

    [SerializeField]
    private Text m_BonuesText;

    [SerializeField]
    private string m_EnterBeginAudio = "AfterMain";

    private string[] Titles;

    private Player.LevelWinInfo winInfo;

    public override void OnInit()
    {
        base.OnInit();

        AY_ViewUtil.TransformFullParent(this.rectTransform);
        Titles = AY_Localization.GetViewText(viewName, "DailyFinished1").Split('>');
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        winInfo = args as Player.LevelWinInfo;

        UpdateView();
    }

    public override void OnEnterBegin()
    {
        base.OnEnterBegin();

        if (!string.IsNullOrEmpty(m_EnterBeginAudio))
        {
            AudioHelper.PlaySound(m_EnterBeginAudio);
        }
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
    }

    void OnBtnAfterFinishDailyClick()
    {
        NormalClose();
    }

    private void UpdateView()
    {
        // Random.Range with ints excludes the upper bound, so any title can be picked; a text
        // without '>' yields a single title.
        if (m_GradeText != null)
            m_GradeText.text = Titles[Random.Range(0, Titles.Length)];
        
        int reward_hint = AY_Data.GetInt("appparams", "dp_reward_hint", ParamsUtils.GetDefault<int>("dp_reward_hint"));
        // The dp_reward_hint value comes from app params or its default. Below 1 clears the bonus
        // text, exactly 1 uses the singular format, and 2 or more use the plural; for example, 3
        // is inserted into DailyFinished3_Plural.
        if (reward_hint < 1)
        {
            m_BonuesText.text = string.Empty;
        }
        else if (reward_hint == 1)
        {
            m_BonuesText.text = string.Format(AY_Localization.GetViewText(viewName, "DailyFinished3_Single"), reward_hint);
        }
        else
        {
            m_BonuesText.text = string.Format(AY_Localization.GetViewText(viewName, "DailyFinished3_Plural"), reward_hint);
        }
    }
}
