/*
 * Shows progress toward the CoinsLucky2 task and pays its coin reward. OnLoad reads the task info
 * from TaskManager. Below the goal, only the close button and a remaining-count message show. At
 * the goal, the claim button shows, plus a video button when the reward_btn_double param has the
 * lucky2 bit set. Claiming completes the task and plays a coin animation before NormalClose. A
 * watched rewarded ad completes the task, adds coins and plays a coin animation for twice the
 * reward. The progress bar moves up or down depending on whether one or two buttons show.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class Lucky2Dialog : AY_DialogView
{
    [SerializeField]
    private TextMeshProUGUI m_RewardText;

    [SerializeField]
    private TextMeshProUGUI m_VideoRewardText;

    [SerializeField]
    private Text m_ContentText;

    [SerializeField]
    private GameObject m_BtnClose;

    [SerializeField]
    private GameObject m_BtnClaim;

    [SerializeField]
    private GameObject m_BtnVideo;
    

    private int reward;

    [SerializeField]
    private MaskProgressBar progressBar;
    [SerializeField]
    private Text PrgressText;

    private bool rewardCanReceived = false;

    [SerializeField]
    private Transform m_VideoCoinTran;
    [SerializeField]
    private Transform m_ClaimCoinTran;

    private bool ShowVideoBtn = false;
    [SerializeField]
    private GameObject processBar;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        if (m_RewardText)
        {
            m_RewardText.text = TaskManager.Instance.GetRewardByName("CoinsLucky2").ToString();
        }
        
        TaskManager.TaskInfo info = TaskManager.Instance.GetTaskInfoByName("CoinsLucky2");
        reward = info.reward;
        // The video button text shows double the task reward, e.g. a reward of 50 shows "100".
        SetTMPText(m_VideoRewardText, (reward * 2).ToString());

        if (PrgressText)
        {
            PrgressText.text = info.curLevel + "/" + info.goal;
        }
        // Fraction of the goal reached, e.g. level 3 of goal 5 gives 0.6.
        progressBar.SetProgress((float)info.curLevel / (float)info.goal);
        if (info.curLevel < info.goal)
        {
            m_BtnClose.SetActive(true);
            AdustProcessBarPos(true);
            m_BtnClaim.SetActive(false);
            m_BtnVideo.SetActive(false);

            if (m_ContentText)
            {
                // num counts the levels left, e.g. goal 5 and level 3 give 2, which picks the
                // plural text; 1 or less picks the singular.
                int num = info.goal - info.curLevel;
                string text;
                if (num <= 1)
                {
                    text = AY_Localization.GetViewText(viewName, "Lucky2Content_Single");
                }
                else
                {
                    text = AY_Localization.GetViewText(viewName, "Lucky2Content_Plural");
                }
                if (!string.IsNullOrEmpty(text))
                {             
                    m_ContentText.text = string.Format(text, num);
                }
            }
        }
        else
        {
            rewardCanReceived = true;
            m_BtnClose.SetActive(false);
            m_BtnClaim.SetActive(true);
            UpdateVideoBtnState();
            if (m_ContentText)
            {
                m_ContentText.text = AY_Localization.GetViewText(viewName, "Lucky2ContentCmpl");
            }
        }
    }

    private void UpdateVideoBtnState()
    {
        int L_btn_switch = AY_Data.GetInt("appparams", "reward_btn_double", 0);

        // reward_btn_double is read as bit flags, and the bit worth 8 controls this dialog, e.g. 9
        // (binary 1001) shows the video button while 7 hides it.
        if ((L_btn_switch & reward_btn_lucky2) > 0)
        {
            AdustProcessBarPos();
            m_BtnVideo.SetActive(true);
        }
        else
        {
            AdustProcessBarPos(true);
            m_BtnVideo.SetActive(false);
        }

    }

    /// <summary>
    /// Y is set to -130 when a single button shows and -90 when both claim and video show; x is
    /// kept.
    /// </summary>
    void AdustProcessBarPos(bool onlyOneBtn = false)
    {
        var _trans = processBar.GetComponent<Transform>();
        Vector3 m_localpos = _trans.localPosition;
        if (onlyOneBtn)
        {
            _trans.localPosition = new Vector3(m_localpos.x, -130, 0);
        }
        else
        {
            _trans.localPosition = new Vector3(m_localpos.x, -90, 0);
        }
    }


    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
    }

    private void OnBtnClaimClick()
    {
        if (TaskManager.Instance.TaskCanComplete("CoinsLucky2"))
        {
            // The task is completed only when TaskManager allows it, but the coin animation and
            // NormalClose run either way.
            TaskManager.Instance.CompleteTask("CoinsLucky2", true, false, true, 1);
        }
        closeDetail = 1;
        AY_ViewManager.main.SetDisable();
        CoinGroupManager.Instance.CoinIncrease(m_ClaimCoinTran, reward, true, NormalClose);
    }

    private const int reward_btn_lucky2 = 8;

    private void OnBtnWatchVideoClick()
    {
        closeDetail = 2;
        SetDisable();
        // Input stays disabled while the ad runs; a detail of 0 grants the reward and any other
        // value re-enables input.
        AY_AdsUtils.ShowRewardAd((detail) =>
        {
            if (detail == 0)
            {
                PressVideoPassLevel(true);
            }
            else
            {
                SetEnable();
            }
        }, "Default");
    }

    /// <summary>
    /// On success, adds reward coins with source 118 and animates reward * 2 from the video anchor;
    /// otherwise animates reward from the claim anchor. Both paths close through the method below.
    /// </summary>
    private void PressVideoPassLevel(bool Success = false)
    {
        if (Success)
        {
            if (TaskManager.Instance.TaskCanComplete("CoinsLucky2"))
            {
                TaskManager.Instance.CompleteTask("CoinsLucky2", true, false, true, 1);
            }
            GoodsManager.IncreaseCoin(reward, 118, null, 0f);
            CoinGroupManager.Instance.CoinIncrease(m_VideoCoinTran, reward * 2, true, () =>
            {
                OnBtnCloseDialogClick();
            });
        }
        else
        {
            GoodsManager.IncreaseCoin(reward, 118, null, 0f);
            CoinGroupManager.Instance.CoinIncrease(m_ClaimCoinTran, reward, true, () =>
            {
                OnBtnCloseDialogClick();
            });
        }
    }



    /// <summary>
    /// Declared with new, so it hides rather than overrides: calls made in this class reach
    /// NormalClose, while calls through an AY_DialogView reference reach the base method.
    /// </summary>
    private new void OnBtnCloseDialogClick()
    {
        NormalClose();
    }
}
