/*
 * Shows the pack-unlock screen: a greeting built from the stored user name, the unlocked pack
 * name, and the previous pack from the localized list as completed. A reward-video button appears
 * only when an app parameter enables it. Watching the video grants 20 coins and then continues.
 * Continue and back both play the exit animation before closing.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;
using DevelopEngine;
using DG.Tweening;
using System.Collections;
using SYVORIX;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ShopUpgradeDialog : AY_DialogView
{
    [SerializeField]
    private Transform m_VideoCoinTran;
    [SerializeField]
    private Text m_TitleText;
    [SerializeField]
    private Text m_UserNameText;//姓名Welcome
    [SerializeField]
    private Text m_InfoText;//Puzzle<packet> unlocked!
    [SerializeField]
    private Text m_CompleteText;//Puzzle<packet-1> completed!
    [SerializeField]
    private GameObject m_VideoBtn;

    public override void OnInit()
    {
        base.OnInit();
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        UpdateVideoBtnState();
        UpdateText(args);
    }

    private void UpdateText(object args)
    {
        string currentUsaName = AY_Data.GetString("taskrecorder", "UserName");
        ChangeNameText(currentUsaName);

        // args must be the unlocked pack name as a string.
        string nowBoardName = (string)args;
        m_InfoText.text = nowBoardName + " Unlocked!";
        AdaptTextWidth(m_InfoText, nowBoardName);

        m_CompleteText.text = GetPriviousBoardName(nowBoardName) + " Completed!";
        AdaptTextWidth(m_CompleteText, GetPriviousBoardName(nowBoardName), "Completed!");
    }

    /// <summary>
    /// The width check always measures m_InfoText's preferred size. When that is over 800, the
    /// given label is rewritten as title and last word on two lines and moved down by half the
    /// height it gained. For example, a height of 60 growing to 120 moves it down 30.
    /// </summary>
    private void AdaptTextWidth(Text text, string boardTitle, string lastWord = "Unlocked!")
    {
        float heightOld = m_InfoText.preferredHeight;
        float widthOld = m_InfoText.preferredWidth;

        if (widthOld > 800)
        {
            text.text = boardTitle + "\n" + lastWord;
            float delta = text.preferredHeight - heightOld;
            Vector3 newPos = text.transform.localPosition - new Vector3(0, delta/2, 0);
            text.transform.localPosition = newPos;
        }
    }

    /// <summary>
    /// Pack names come from a localized list separated by '&gt;'. An unknown or first name gives
    /// index 0, and then the first name in the list is returned.
    /// </summary>
    private string GetPriviousBoardName(string nowBoardName)
    {
        var titleStr = AY_Localization.GetViewText("Others", "PackBoardItemTitle");
        var result = titleStr.Split('>');
        int nowIndex = 0;
        for (int i = 0; i < result.Length; i++)
        {
            if (nowBoardName == result[i])
            {
                nowIndex = i;
                break;
            }
        }

        // With list "A>B>C" and "C", the index is 2, so "B" is returned.
        return result[Mathf.Max(nowIndex - 1, 0)];
    }

    /// <summary>
    /// An empty name gives "-Welcome-". Otherwise the name is lowercased and its first letter
    /// capitalized, so "pLAYER" becomes "-Player's-".
    /// </summary>
    void ChangeNameText(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            m_UserNameText.text = "-Welcome-";
        }
        else
        {
            string txtName = text.ToLower();
            if (txtName.Length >= 1)
            {
                txtName = char.ToUpper(txtName[0]) + txtName.Substring(1);
            }

            string txtStyle = "-{0}'s-";
            string finalTxt = string.Format(txtStyle, txtName);
            m_UserNameText.text = finalTxt;
        }
    }

    /// <summary>
    /// Waits one frame, disables main input, waits stayTime, then plays "exit" for its timeline
    /// duration before closing. An AY_ViewAnim component must be present.
    /// </summary>
    IEnumerator DoExitAnim(float stayTime = 3f)
    {
        yield return null;
        AY_ViewManager.main.SetDisable();
        yield return new WaitForSeconds(stayTime);
        var viewAnim = this.GetComponent<AY_ViewAnim>();
        viewAnim.Play("exit");
        yield return new WaitForSeconds(viewAnim.runningInfo.timeline.duration);
        this.NormalClose();
    }

    void OnBtnContinueClick()
    {
        // Ignored while a DailyRewardDialog is open.
        if (viewManager.GetDialog("DailyRewardDialog") != null)
            return;
        AudioHelper.PlaySound("OnButtonClick");
        StartCoroutine(DoExitAnim(0));
    }

    protected override void OnAndroidBackClick()
    {
        AudioHelper.PlaySound("OnButtonClick");
        StartCoroutine(DoExitAnim(0));
    }

    void OnBtnWatchVideoClick()
    {
        // closeDetail is set to 2 before the ad shows, whatever the ad result.
        closeDetail = 2;
        AY_AdsUtils.ShowRewardAd((detail) =>
        {
            this.SetDisable();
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

    private void PressVideoPassLevel(bool Success = false)
    {
        // The reward is a fixed 20 coins. The dialog continues only after the coin animation
        // completes.
        int videoValue = 20;

        if (Success)
        {
            GoodsManager.IncreaseCoin(videoValue);

            CoinGroupManager.Instance.CoinIncrease(m_VideoCoinTran, videoValue, true, () => {
                OnBtnContinueClick();
            }, false, false);
        }
        else
        {
            OnBtnContinueClick();
        }
    }

    /// <summary>
    /// The "reward_btn_dir" parameter is split on '|', and its second field is parsed as an int.
    /// For example, "x|1" shows the button, while "x|0", "x", empty or non-numeric text hides it.
    /// </summary>
    private void UpdateVideoBtnState()
    {
        var reward_btn_arr = AY_Data.GetString("appparams", "reward_btn_dir", string.Empty);
        string[] info_arr = reward_btn_arr.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
        int reward_btn_state = 0;
        if (info_arr.Length > 1)
            int.TryParse(info_arr[1], out reward_btn_state);
        if (reward_btn_state > 0)
        {
            this.m_VideoBtn.SetActive(true);
        }
        else
        {
            this.m_VideoBtn.SetActive(false);
        }
    }

}
