/*
 * Runs the dialog shown after a main level is won. OnLoad takes a Player.LevelWinInfo and fills in
 * the titles, grade text, pack icon and reward labels. It sets button layout and visibility from
 * whether the whole game is finished and from the "reward_ad_btn" value read in OnInit, and it
 * starts the win audio. OnEnterEnd shows an interstitial ad and flies coins for a new level's
 * reward. The next, complete, close and back buttons and the balloon-flow callback all end in the
 * same close sequence: disable input, force closeDetail to 5 when the game is finished, raise
 * onBeginClose for accepted details, play the screen mask, and close one second later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using DevelopEngine;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WinMainLevelDialog : AY_DialogView
{
    [SerializeField]
    private UnityEngine.UI.Text m_GradeTitleText;
    [SerializeField]
    private TMPro.TextMeshProUGUI m_RewardInfo;
    [SerializeField]
    private TMPro.TextMeshProUGUI m_RewardBtnShow;
    
    [SerializeField]
    private TMPro.TextMeshProUGUI m_PackText;

    [SerializeField] private bool m_LoadPackIcon = true;

    [SerializeField]
    private UnityEngine.UI.Text m_GradeText;
    [SerializeField]
    private TMPro.TextMeshProUGUI m_GradeMeshText;
    [SerializeField]
    private TMPro.TextMeshProUGUI m_GradeRepeatText;
    
    [SerializeField]
    private GameObject m_Btn2;
    [SerializeField]
    private GameObject m_RateBtn;
    [SerializeField]
    private GameObject m_VideoBtn;
    [SerializeField]
    private GameObject m_NextMainBtn;
    [SerializeField]
    private GameObject m_CompleteBtn;

    [SerializeField]
    private GameObject m_DicBtn;

    [SerializeField]
    private GameObject m_BtnGrid;
    [SerializeField]
    private GameObject m_BtnGridBg;
    
    [SerializeField]
    private Image m_PackIconImage;

    [SerializeField]
    private BallonGroupFlowAnim animGroup;

    private string m_EnterBeginAudio = "AfterSub";
    [NonSerialized]
    public string scoreFormat;
    [NonSerialized]
    public int scoreFrom;
    [NonSerialized]
    public int scoreTo;
    [NonSerialized]
    public Player.LevelWinInfo winInfo;
    /// <summary>
    /// Copied from winInfo in OnLoad. isMainCompl can select the "AfterMain" sound, and
    /// isFinishGame switches the layout and forces closeDetail to 5 on every close path.
    /// </summary>
    [NonSerialized]
    private bool isMainCompl;
    [NonSerialized] 
    private bool isBoardCompl;
    [NonSerialized]
    private bool isFinishGame;
    /// <summary>
    /// Grade titles split from the '&gt;'-separated "WinSubLevel1" view text; UpdateView picks one
    /// at random on each load.
    /// </summary>
    private string[] titles;

    [SerializeField]
    private UnityEngine.UI.Text m_UserNameText;

    [SerializeField]
    private AnimationCurve curve = null;

    [SerializeField]
    private TextMeshProUGUI m_RewardText = null;

    [SerializeField]
    private TextMeshProUGUI m_ContinueText = null;
    
    [SerializeField]
    private TextMeshProUGUI m_VedioText = null;

    [SerializeField]
    private Transform startTF = null;

    [SerializeField]
    private Transform m_LogoGroup;

    [SerializeField]
    private BtnWinDiaAnim m_BtnEnterAnim;

    [SerializeField]
    private GameObject m_LevelRewardGroup;
    [SerializeField]
    private GameObject m_BonusAnimGroup;
    [SerializeField]
    private GameObject[] m_BonusCoinsGroup;
    [SerializeField]
    private AnimationCurve m_BonusScaleCurve = AnimationCurve.Linear(0, 0, 1, 1);
    [SerializeField]
    private TextMeshProUGUI m_BonusRewardText;

    [SerializeField]
    private GameObject m_ExtraBtnObj; // determine extra btn is show
    [SerializeField]
    private UnityEngine.UI.Text m_ExtraBtnText;

    /// <summary>
    /// Shortcuts to the shared GameApp instances, read again on every access.
    /// </summary>
    private LevelMgr levelMgr => GameApp.levelMgr;

    private Player player => GameApp.player;

    private Coroutine soundCoroutine;

    /// <summary>
    /// Works only if animGroup carries a SwingEffectGroup component.
    /// </summary>
    public void PlayAnim() => animGroup.GetComponent<SwingEffectGroup>().Play("swing");

    public override void OnInit()
    {
        base.OnInit();

        // 0 means no video offer and SetStartBtn2ShowState hides the second button; any positive
        // value shows it. SetBtn2State additionally reveals the video button only when the value
        // is exactly 2.
        videoShowState = AY_Data.GetInt("appparams", "reward_ad_btn", 0);

        AY_GTA.TrackeventRewardBtnShow("WinMainLevelDialog");
    }
    
    public override void OnUnload()
    {
        base.OnUnload();

        // Removes the listener that OnLoad adds, so a dialog loaded again doesn't call
        // ChangeScreen twice per balloon flow.
        if (animGroup)
        {
            animGroup.onAllBalloonFlow.RemoveListener(ChangeScreen);
        }
        if (soundCoroutine != null)
            StopCoroutine(soundCoroutine);
        
        AudioHelper.StopSound();
        soundCoroutine = null;
    }
    
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // OnClose removes itself when it runs, so it handles at most one close per load.
        onClose.AddListener(OnClose);

        if (animGroup)
        {
            animGroup.onAllBalloonFlow.AddListener(ChangeScreen);
        }

        var userName = AY_Data.GetString("taskrecorder", "UserName", string.Empty);
        // titles must be filled before UpdateWinInfo runs, because UpdateView indexes into it.
        titles = AY_Localization.GetViewText(viewName, "WinSubLevel1").Split('>');
        ChangeNameText(userName);
        
        
        // args must be a Player.LevelWinInfo, since winInfo is read right away here and later by
        // every button handler.
        winInfo = args as Player.LevelWinInfo;
        UpdateWinInfo(winInfo);

        isMainCompl = winInfo.IsMainLevelFinished;
        isBoardCompl = winInfo.IsBoardFinished;
        isFinishGame = winInfo.IsAllLevelFinished;
        IsShowRateButton();


        // A finished game has no video offer, so the button grid moves up to y 60 over a
        // background at -600. Otherwise the grid sits at -60 over a background at -490.
        // SetStartBtn2ShowState applies the finished layout again when the video offer is off.
        if (isFinishGame) {
            m_BtnGridBg.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(-43, -600f, 0);
            m_BtnGrid.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(43, 60, 0); 
        } else {
            m_BtnGridBg.transform.GetComponent<RectTransform>().anchoredPosition =  new Vector3(-43, -490, 0);
            m_BtnGrid.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(43, -60f, 0);
        }

        // The video reward equals the level reward; SetBtn2State's label shows twice that amount.
        videoReward = winInfo.Reward;
        if (!isFinishGame) {
            SetStartBtn2ShowState();
        }


        if (m_NextMainBtn != null)
        {
            m_NextMainBtn.SetActive(true);
            if (m_RewardText)
            {
                SetTMPText(m_RewardText, winInfo.Reward.ToString());
            }
            IsShowCompleteBtn();
        }
        
        if (m_ContinueText)
        {
            SetTMPText(m_ContinueText, winInfo.Reward.ToString());
        }

        // The test flags take priority: the all-levels flag plays "FinishGame", and the main-level
        // flag or a completed main level plays "AfterMain".
        if (GameApp.player._win_all_panel_test)
        {
            AudioHelper.PlaySound("FinishGame");
        }
        else if (GameApp.player._win_main_panel_test || isMainCompl)
        {
            AudioHelper.PlayLongSound("AfterMain");
        }
        
        // Started on viewManager, so this coroutine's lifetime follows the view manager, not this
        // dialog.
        viewManager.StartCoroutine(SetDefaultVolume());

        if (!isFinishGame)
        {
            // For example, a reward of 20 shows "+20".
            m_RewardBtnShow.text = "+" + videoReward;
        }
          else
         {
            m_Btn2.SetActive(false);
            // A reward of exactly 1 or less takes the _Single text, and anything above 1 takes
            // _Plural; a replayed level gets the repeat text.
            if (winInfo.IsNewLevel)
            {
                if(videoReward > 1)
                    m_RewardInfo.text = string.Format(AY_Localization.GetViewText(viewName, "RewardCompText_Plural"),videoReward);
                else
                    m_RewardInfo.text = string.Format(AY_Localization.GetViewText(viewName, "RewardCompText_Single"),videoReward);
            }
            else
                m_RewardInfo.text = string.Format(AY_Localization.GetViewText(viewName, "RepeatCompText"));
            
            
        } 
    }

    private void SetStartBtn2ShowState()
    {
        // The reward-info format gets the level reward and the video reward as its two arguments.
        // Without a video offer, only the video reward is passed, and the info text and buttons
        // move to the compact layout.
        if (videoShowState > 0)
        {   
            if(videoReward>1)
                m_RewardInfo.text = string.Format(AY_Localization.GetViewText(viewName, "RewardInfoText_Plural"),winInfo.Reward, videoReward);
            else
                m_RewardInfo.text = string.Format(AY_Localization.GetViewText(viewName, "RewardInfoText_Single"),winInfo.Reward, videoReward);
            m_Btn2.SetActive(true);
        }
        else
        {
            if(videoReward>1)
                m_RewardInfo.text = string.Format(AY_Localization.GetViewText(viewName, "NoVedioInfo_Plural"), videoReward);
            else
                m_RewardInfo.text = string.Format(AY_Localization.GetViewText(viewName, "NoVedioInfo_Single"), videoReward);
            m_Btn2.SetActive(false);
            m_RewardInfo.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 110f, 0);
            
            m_BtnGridBg.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(-43, -600f, 0);
            m_BtnGrid.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(43, 60, 0);
        }
    }

    private void OnClose(int detail)
    {
        onClose.RemoveListener(OnClose);
        if (winInfo.HasMainLevelReward)
        {

        }
    }
    
    /// <summary>
    /// isClickNext is ignored, so every balloon-flow completion closes through OnClickBalloom.
    /// </summary>
    private void ChangeScreen(bool isClickNext)
    {
        OnClickBalloom();
    }

    private void OnClickBalloom()
    {
        if (isFinishGame)
        {
            closeDetail = 5;
        }
        SetDisable();
           
        // This path raises onBeginClose for details 0, 1 and 5, while the button paths accept only
        // 0 and 5.
        if (closeDetail == 0 || 
            closeDetail == 1 ||
            closeDetail == 5)
        {
            onBeginClose.Invoke(closeDetail);
        }
        AY_ViewManager.SetScreenMaskAnim();
        // Waits one second so the screen mask animation runs before the dialog is closed.
        WaitForSecondsDo(1f, () =>
        {
            viewManager.CloseCurrDialog();
        });
    }

    /// <summary>
    /// Waits two frames so the sound started in OnLoad is already playing, then waits until no
    /// sound plays, and only then lowers the music volume to 0.5.
    /// </summary>
    private IEnumerator SetDefaultVolume()
    {
        yield return null;
        yield return null;
        while (AudioHelper.IsPlaying())
        {
            yield return null;
        }
        AudioHelper.SetMusicVolume(0.5f);
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        ADHelper.ShowADInterstitial();

        // Coins fly only for a first-time win with a positive reward; replays get no coin
        // animation here.
        if (winInfo.IsNewLevel && winInfo.Reward > 0)
        {
            CoinGroupManager.Instance.CoinIncrease(m_LogoGroup.transform, winInfo.Reward);
        }

    }
    
    private void ChangeNameText(string name)
    {
        if (m_UserNameText == null)
        {
            return;
        }

        // An empty name shows "-Welcome-"; otherwise the name "X" becomes "-X's-".
        if (string.IsNullOrEmpty(name))
        {
            m_UserNameText.text = "-Welcome-";
        }
        else
        {
            m_UserNameText.text = $"-{name}'s-";
        }
    }
    
    private void UpdateWinInfo(Player.LevelWinInfo winInfo)
    {
        UpdateView(winInfo.IsNewLevel, winInfo.SelectedSubLevel,
            winInfo.SelectedMainLevel,
            levelMgr.GetMainLevelTitle(winInfo.SelectedMainLevel));
    }

    /// <summary>
    /// Uses the cached texture when there is one. Otherwise it starts from the loader's default
    /// texture and passes it by ref to LoadTexture, which may replace it. The sprite covers the
    /// whole texture with a centred pivot, and setting the colour to white removes any tint.
    /// </summary>
    private void SetImageSprite(Image img, string path, bool setNativeSize = true)
    {
        Texture2D tex = StreamTextureLoader.FetchTexture(path);
        if (tex == null)
        {
            tex = StreamTextureLoader.GetTextureDefault();
            StreamTextureLoader.LoadTexture(path, ref tex, true, true);
        }
        img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        if (setNativeSize)
            img.SetNativeSize();
        img.color = Color.white;
    }
    
    private void UpdateView(bool isNewLevel, int subLevel, int mainLevel, string mainLevelName)
    { 
        string mainLevelTitle = GameApp.levelMgr.GetMainLevelTitle(mainLevel);
        if (m_GradeTitleText)
        {
            m_GradeTitleText.text = string.Format(AY_Localization.GetViewText(viewName, "WinMainLevel1"), mainLevelTitle);
        }
        
        //The grade text
        string gradeTitle = titles[UnityEngine.Random.Range(0, titles.Length)];
        if (m_GradeText)
        {
            m_GradeText.text = gradeTitle;
        }
        
        if (m_GradeMeshText != null) SetTMPText(m_GradeMeshText, gradeTitle);
        if (m_GradeRepeatText != null) SetTMPText(m_GradeRepeatText, gradeTitle);

        if (m_PackIconImage != null && m_LoadPackIcon)
        {
            //logo
            string address = mainLevel > 9 ? "GameSprite/PackIcon/0" + mainLevel : "GameSprite/PackIcon/00" + mainLevel;
            SetImageSprite(m_PackIconImage, address);
        }

        UpdateWinMainText();
    }

    private void UpdateWinMainText()
    {
        if (m_PackText == null) return;

        int mainLevel = GameApp.player.SelectedMainLevel - 1;
        if (GameApp.player.SelectedLevel >= levelMgr.levelCount)
            mainLevel = GameApp.player.SelectedMainLevel;
    }

    private bool isShowRate;
    private bool isDicClick = false;
    private int videoShowState;
    private int videoReward = 0;

    private void IsShowRateButton()
    {
        // RateHelper decides, from the selected main level, whether the rate button is shown.
        isShowRate = RateHelper.RequireShowRate(winInfo.SelectedMainLevel);
        m_RateBtn.SetActive(isShowRate);
    }

    private void IsShowCompleteBtn()
    {
        if (m_CompleteBtn == null)
        {
            return;
        }
        // The Complete button replaces Next only after all levels are finished; otherwise Complete
        // stays hidden and Next keeps the state OnLoad gave it.
        if (winInfo.IsAllLevelFinished == false)
        {
            m_CompleteBtn.SetActive(false);
            return;
        }
        m_NextMainBtn.SetActive(false);
        m_CompleteBtn.SetActive(true);
    }
    
    private void OnBtnCompleteClick()
    {
        OnBtnNextMainClick();
    }

    private void OnBtnNextMainClick()
    {
        SetDisable();
        SetDisableEffect();
        OnBtnNextClick();
    }

    private void OnBtnVideoClick()
    {
        AY_GTA.TrackeventRewardBtnClick("WinMainLevelDialog");

        // Result 0 counts as a finished ad. It grants videoReward coins, shows the completion
        // text, hides the second button, and briefly hides the button grid, which reappears 0.1 s
        // later with a shake. Any other result only replays the shake two frames later.
        AY_AdsUtils.ShowRewardAd(detail =>
        {
            m_BtnEnterAnim.CloseAnim();
            if (detail == 0)
            {
                if (winInfo.Reward > 0)
                {
                    GoodsManager.IncreaseCoin(videoReward, 118);
                }
                if(videoReward > 1)
                    m_RewardInfo.text = string.Format(AY_Localization.GetViewText(viewName, "VedioCompTextt_Plural"),videoReward);
                else
                    m_RewardInfo.text = string.Format(AY_Localization.GetViewText(viewName, "VedioCompTextt_Single"),videoReward);

                m_BtnGrid.SetActive(false);
                m_Btn2.SetActive(false);
                WaitForSecondsDo(0.1f, () =>
                {
                    m_BtnGrid.SetActive(true);
                    m_BtnEnterAnim.Play("btnshake");
                });
                PressVideoPassLevel(true);
            }
            else
            {
                WaitForFramesDo(2, () =>
                {
                    m_BtnEnterAnim.Play("btnshake");
                });
            }
        }, "WinMainLevelDialog");
    }

    /// <summary>
    /// The coin fly runs only after a successful ad and only when a CoinGroupManager instance
    /// exists.
    /// </summary>
    private void PressVideoPassLevel(bool Success = false)
    {
        if (CoinGroupManager.Instance != null && Success)
        {
            CoinGroupManager.Instance.CoinIncrease(m_LogoGroup, videoReward);
        }
    }

    private void OnBtnNextClick()
    {
        SetDisableEffect();

        if (isFinishGame) 
        {
            closeDetail = 5;
        }
        // The extra button is hidden before the close sequence starts, so it can't be pressed
        // during the one-second delay.
        m_ExtraBtnObj.SetActive(false);
        SetDisable();
        
        // Detail 1 is excluded on this path, unlike OnClickBalloom.
        if (closeDetail == 0 || 
            closeDetail == 5 )
        {
            onBeginClose.Invoke(closeDetail);
        }
        
        AY_ViewManager.SetScreenMaskAnim();
        WaitForSecondsDo(1f, () =>
        {
            viewManager.CloseCurrDialog();
        });
    }

    private void OnBtnRateClick()
    {
        RateHelper.HandleRateBtnClicked("btn_Rate");
        AY_GTA.TrackeventSet("RateInWinMain");
        // After a 0.5 s delay, the rate button gives way to the video or second-button state.
        WaitForSecondsDo(0.5f, () =>
        {
            SetBtn2State();
        });
    }

    private void SetBtn2State()
    {
        m_RateBtn.SetActive(false);
        if (videoShowState == 2)
        {
            m_VideoBtn.SetActive(true);
            // Shows double the level reward; for example, 20 becomes 40.
            SetTMPText(m_VedioText, (winInfo.Reward * 2).ToString());
        }
        else
        {
            m_Btn2.SetActive(false);
        }

    }

    protected override void OnBtnCloseDialogClick()
    {
        SetDisable();
        SetDisableEffect();
        BtnCloseDialogClick();
    }

    /// <summary>
    /// Needs a BreathEffect on m_NextMainBtn, and pauses it only while that button is active.
    /// </summary>
    private void SetDisableEffect()
    {
        //next button breath effect pause
        if (m_NextMainBtn.activeSelf)
        {
            m_NextMainBtn.GetComponent<BreathEffect>().enabled = false;
        }
    }
    
    private void BtnCloseDialogClick()
    {
        
        if (isFinishGame)
        {
            closeDetail = 5;
        }

        // Same close sequence as OnBtnNextClick, used by the close button and by Android back.
        m_ExtraBtnObj.SetActive(false);
        SetDisable();
        
        if (closeDetail == 0 ||
            closeDetail == 5)
        {
            onBeginClose.Invoke(closeDetail);
        }
        AY_ViewManager.SetScreenMaskAnim();
        WaitForSecondsDo(1f, () =>
        {
            viewManager.CloseCurrDialog();
        });
    }

    protected override void OnAndroidBackClick()
    {
        OnBtnCloseDialogClick();
    }

    public override ADBannerMode GetAdBannerMode()
    {
        // While this dialog is open, a banner taller than 230 is hidden; otherwise the base mode
        // applies.
        if (AY_AdsUtils.GetADBannerHeight() > 230) return ADBannerMode.hide;
        return base.GetAdBannerMode();
    }
}
