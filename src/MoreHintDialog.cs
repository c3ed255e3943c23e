/*
 * Offers hint coins for sharing to Twitter or Facebook, plus a link to the shop. OnInit hides both
 * share buttons, then shows each again unless the player data flag for that platform is set. A
 * share click waits one frame, blocks input for setBtnDelay and calls ShareHelper.Share. On
 * success the button is swapped for its mask after the delay, and if a reward is due the
 * sa_gift_hint amount is added as coins. OnLoad writes that amount into the texts.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class MoreHintDialog : AY_DialogView
{
    public GameObject FBShareMask;
    public GameObject FBSharebtn;
    public GameObject TwitterShareMask;
    public GameObject TwitterSharebtn;
    [SerializeField]
    private Text m_Share_FB_Gift;
    [SerializeField]
    private Text m_Share_TW_Gift;
    [SerializeField]
    private Text m_Info;

    private static System.Action rx;
    private static System.Action ry;

    public override void OnInit()
    {
        base.OnInit();
        AY_ViewUtil.TransformFullParent(this.rectTransform);
        SetTWShareBtnEnable(false);
        SetFBShareBtnEnable(false);
        UpdateFBShareBtn();
        UpdateTWShareBtn();
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        UpdateView();
    }

    private void OnBtnShopClick()
    {
        // Closes this dialog first, then opens ShopDialog with no argument.
        AY_ViewManager.main.CloseCurrDialog();
        AY_ViewManager.main.PopupDialogByDef("ShopDialog", null);
    }

    /// <summary>
    /// Shared by both share flows: the length of the input block and the wait, in seconds, before
    /// the button swap and the coin grant.
    /// </summary>
    private static float setBtnDelay = 1f;
    public void OnBtnShareTClick()
    {
        GameUtils.WaitForFramesDo(1, () =>
        {
            AY_ViewManager.main.SetDisable(setBtnDelay);

            ShareHelper.Share(ShareHelper.Platform.Twitter, true, (success, hasReward) =>
            {
                // Success blocks input again for the delay; failure re-enables it at once.
                if (success)
                {
                    AY_ViewManager.main.SetDisable(setBtnDelay);
                    GameUtils.WaitForSecondsDo(setBtnDelay, () =>
                    {
                        SetTWShareBtnEnable(false);
                    });
                    if (hasReward)
                    {
                        GameUtils.WaitForSecondsDo(setBtnDelay, () =>
                        {
                            // The reward is read again at grant time from app params, falling back
                            // to the param's default.
                            int gold = AY_Data.GetInt("appparams", "sa_gift_hint", ParamsUtils.GetDefault<int>("sa_gift_hint"));
                            GoodsManager.IncreaseCoin(gold, 3, gold + "_0", 0.017f, true);
                        });
                    }
                }
                else
                {
                    AY_ViewManager.main.SetEnable();
                }
            });
        });
    }

    public void OnBtnShareFClick()
    {
        GameUtils.WaitForFramesDo(1, () =>
        {
            AY_ViewManager.main.SetDisable(setBtnDelay);

            ShareHelper.Share(ShareHelper.Platform.Facebook, true, (success, hasReward) =>
            {
                if (success)
                {
                    AY_ViewManager.main.SetDisable(setBtnDelay);
                    GameUtils.WaitForSecondsDo(setBtnDelay, () =>
                    {
                        SetFBShareBtnEnable(false);
                    });
                    if (hasReward)
                    {
                        GameUtils.WaitForSecondsDo(setBtnDelay, () =>
                        {
                            int gold = AY_Data.GetInt("appparams", "sa_gift_hint", ParamsUtils.GetDefault<int>("sa_gift_hint"));
                            GoodsManager.IncreaseCoin(gold, 3, gold + "_0", 0.017f, true);
                        });
                    }
                }
                else
                {
                    viewManager.SetEnable();
                }
            });
        });
    }

    /// <summary>
    /// true shows the button and hides its mask, and false does the reverse, so exactly one of the
    /// pair is active.
    /// </summary>
    private void SetTWShareBtnEnable(bool enabled)
    {
        this.TwitterShareMask.SetActive(!enabled);
        this.TwitterSharebtn.SetActive(enabled);
    }

    private void SetFBShareBtnEnable(bool enabled)
    {
        this.FBShareMask.SetActive(!enabled);
        this.FBSharebtn.SetActive(enabled);
    }

    private void UpdateTWShareBtn()
    {
        // A stored true means this share was already done, so the button stays masked.
        bool row = GameApp.player.GetMeData<bool>("apprecorder", "TwitterShare", false);
        SetTWShareBtnEnable(!row);
    }

    private void UpdateFBShareBtn()
    {
        bool row = GameApp.player.GetMeData<bool>("apprecorder", "FBShare", false);
        SetFBShareBtnEnable(!row);
    }

    private void UpdateView()
    {
        int fixHint = AY_Data.GetInt("appparams", "sa_gift_hint", ParamsUtils.GetDefault<int>("sa_gift_hint"));
        // A value of 1 or less uses the singular text; larger values use the plural.
        if (fixHint <= 1)
        {
            m_Share_FB_Gift.text = string.Format(AY_Localization.GetViewText(viewName, "MoreHints3_Single"), fixHint);
            m_Share_TW_Gift.text = string.Format(AY_Localization.GetViewText(viewName, "MoreHints3_Single"), fixHint);
        }
        else
        {
            m_Share_FB_Gift.text = string.Format(AY_Localization.GetViewText(viewName, "MoreHints3_Plural"), fixHint);
            m_Share_TW_Gift.text = string.Format(AY_Localization.GetViewText(viewName, "MoreHints3_Plural"), fixHint);
        }
        // The info line shows twice the per-share amount, e.g. 3 becomes 6.
        m_Info.text = string.Format(AY_Localization.GetViewText(viewName, "MoreHints1"), fixHint + fixHint);
    }
}
