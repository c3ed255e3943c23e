/*
 * Claim dialog for the CoinsRemoveAds task reward: on load it puts the reward amount into the
 * texts, and claiming completes the task, plays the coin gain animation and closes when that
 * finishes.
 */
using SYVORIX.UIFrame;
using UnityEngine;
using TMPro;
using DevelopEngine;
using UnityEngine.Events;

public class RemoveAdsRewardDialog : AY_DialogView
{
    [SerializeField]
    private Transform m_CoinStartTF;
    [SerializeField]
    private TextMeshProUGUI m_RewardText;
    [SerializeField]
    private TextMeshProUGUI m_RewardInfoText;

    int reward = 0;
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        UpdateText();
    }

    void UpdateText()
    {
        reward = TaskManager.Instance.GetRewardByName("CoinsRemoveAds");
        if (m_RewardText != null)
        {
            m_RewardText.text = "x " + reward;
        }

        if (m_RewardInfoText != null)
        {
            m_RewardInfoText.text = string.Format(AY_Localization.GetViewText(viewName, "Info"), reward);
        }
    }
    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
    }

    void OnBtnClaimClick()
    {
        // If the task is not available, nothing happens and the dialog stays open.
        if (TaskManager.Instance.CheckTaskAvailable("CoinsRemoveAds", true))
        {
            TaskManager.Instance.CompleteTask("CoinsRemoveAds", true, false, true, 1);
            // The dialog stays disabled until the coin animation's callback closes it.
            SetDisable();
            UnityAction callBack = () =>
            {
                OnBtnCloseDialogClick();
            };
            CoinGroupManager.Instance.CoinIncrease(m_CoinStartTF, reward, true, callBack, false, false);
        }
    }

    /// <summary>
    /// Left empty, so Android back neither closes the dialog nor claims the reward.
    /// </summary>
    protected override void OnAndroidBackClick()
    {
        
    }
}
