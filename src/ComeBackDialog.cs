/*
 * Shows a coin reward and credits it when the player closes the dialog. The reward is 300 unless
 * OnLoad receives an int argument, and it fills the {0} slot of both localized texts. On close,
 * input is disabled, coins are added to the balance, and a coin-fly animation starts from
 * m_ClaimCoinTran. The real close and re-enable happen only in the animation's completion
 * callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SYVORIX.UIFrame;

///<summary>
///升级奖励界面UI逻辑
///</summary>
public class ComeBackDialog : AY_DialogView
{


    [SerializeField] private Text m_RewardText;
    [SerializeField] private Text m_RewardInfoText;
    [SerializeField] private Transform m_ClaimCoinTran;

    private int reward = 300;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        if (args != null)
        {
            // The argument must be a boxed int; any other non-null type fails this cast.
            reward = (int)args;
        }
        if (m_RewardInfoText)
        {
            m_RewardInfoText.text = string.Format(AY_Localization.GetViewText(this.viewName, "Info"), reward);
        }
        if (m_RewardText)
        {
            m_RewardText.text = string.Format(AY_Localization.GetViewText(this.viewName, "RewardCount"), reward);
        }
    }

    /// <summary>
    /// 领取离线奖励
    /// </summary>
    protected override void NormalClose()
    {
        // Input stays off until the animation callback, so repeated taps cannot credit the reward
        // more than once.
        SetDisable();
        GoodsManager.IncreaseCoin(reward, TrackEventGoldSrc.Level_up);
        DevelopEngine.MonoSingleton<CoinGroupManager>.Instance.CoinIncrease(m_ClaimCoinTran, reward, true, () =>
        {
            base.NormalClose();
            SetEnable();
        });
    }

    /// <summary>
    /// This empty override makes the Android back key neither close the dialog nor claim the
    /// reward.
    /// </summary>
    protected override void OnAndroidBackClick()
    {
    }
}
