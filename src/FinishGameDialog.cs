/*
 * End-of-game reward dialog. Loading shows the CoinsFinishGame task reward and a heading built
 * from the stored user name. Claiming completes that task, calls SetDisable and runs the coin
 * animation from m_CoinStartTF, closing the dialog in its callback. Entering makes the swing group
 * visible and plays it, and the Android back override is empty.
 */
using SYVORIX.UIFrame;
using DevelopEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using RalbeVex.Public;

public class FinishGameDialog : AY_DialogView
{
    [SerializeField]
    private Transform m_CoinStartTF;

    [SerializeField]
    private TextMeshProUGUI m_RewardText;

    [SerializeField]
    private SwingEffectGroup swingGroup;

    /// <summary>
    /// Set by UpdateText, so the claim animates the same amount that was shown.
    /// </summary>
    int reward = 0;

    [SerializeField] private Text m_UserNameText;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        UpdateText();

        //Name Words
        string name = AY_Data.GetString("taskrecorder", "UserName", string.Empty);
        ChangeNameText(name);
    }

    //Name Words
    private void ChangeNameText(string name) {
        if (m_UserNameText == null)
        {
            return;
        }

        // An empty name shows -Welcome-; a name X shows -X's-.
        if (string.IsNullOrEmpty(name)) {
            m_UserNameText.text = "-Welcome-";
        }
        else {
            m_UserNameText.text = string.Format("-{0}'s-", name);
        }
    }

    private void UpdateText()
    {
        reward = TaskManager.Instance.GetRewardByName("CoinsFinishGame");
        if (m_RewardText != null)
        {
            m_RewardText.text = "x " + reward.ToString();
        }
    }

    //first check the task can claim,complete the task and close the dialog increase the Cointext
    private void OnBtnClaimClick()
    {
        // If the task is not available, the click does nothing.
        if (TaskManager.Instance.CheckTaskAvailable("CoinsFinishGame", true))
        {
            TaskManager.Instance.CompleteTask("CoinsFinishGame", true, false, true, 1);
            SetDisable();

            CoinGroupManager.Instance.CoinIncrease(this.m_CoinStartTF, this.reward, true, () => 
            {
                OnBtnCloseDialogClick();
            }, false, false);
        }
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        // Alpha is set to 1 before playing, so the group is visible during the swing.
        swingGroup.GetComponent<CanvasGroup>().alpha = 1f;
        swingGroup.Play("swing");
    }

    protected override void OnAndroidBackClick()
    {
    }
}
