/*
 * Shows the coins earned from the CoinsLucky1 task. OnLoad unboxes args as an int count, and
 * UpdateText multiplies the task reward by it, e.g. reward 50 and count 3 give 150.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class Lucky1DialogCompleteDialog : AY_DialogView
{
    [SerializeField]
    private Text m_RewardText;
    private int reward;
    
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        int m_count = (int)args;
        UpdateText(m_count);
    }

    private void UpdateText(int detail)
    {
        reward = TaskManager.Instance.GetRewardByName("CoinsLucky1") * detail;
        if (m_RewardText != null)
        {
            m_RewardText.text = string.Format(AY_Localization.GetViewText(viewName, "Lucky1CmplContent"),reward);
        }
    }
}
