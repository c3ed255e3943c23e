/*
 * Runs the dialog shown after a sub-level win. OnLoad stores the LevelWinInfo from its arguments
 * in winInfo, positions the grade for repeat plays, starts the win sound and lowers the music once
 * that sound ends. When the enter animation ends, it shows an interstitial, opens the reward box
 * with an animation and shows each reward-video button only if that ad can play. The single video,
 * four-times video and box handlers all finish in SetCloseLevelAnim, which either closes the
 * dialog after timed screen-mask steps or, when every level is finished, plays the completion
 * animation instead.
 */
using System.Collections;
using DevelopEngine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WinLevelDialog : SYVORIX.UIFrame.AY_DialogView
{
    [SerializeField]
    private Text m_CoinCountText;

    [SerializeField]
    private GameObject m_BoxClose;

    [SerializeField]
    private GameObject m_BoxOpen;

    [SerializeField]
    private Image[] m_BoxLights;

    [SerializeField]
    private ButtonAutoEffect m_BoxAnim;

    [SerializeField]
    private GameObject m_NewContent;

    [SerializeField]
    private GameObject m_RepeatContent;

    [SerializeField]
    private GameObject m_CompleteContent;

    [SerializeField]
    private GameObject m_GradePos;

    [SerializeField]
    private GameObject m_GradePosRepeat;

    public GameObject m_FourTimesVideoBtnObj;

    public GameObject m_VideoBtnObj;

    [SerializeField]
    private string m_EnterBeginAudio = "AfterSub";

    /// <summary>
    /// Assigned with `as` in OnLoad, so an argument of another type leaves it null and
    /// UpdateWinInfo then throws; every reward and close path reads it afterwards.
    /// </summary>
    [System.NonSerialized]
    public Player.LevelWinInfo winInfo;

    [SerializeField]
    private GameObject m_LogoGroup;

    [SerializeField]
    private BtnWinDiaAnim m_GradeEffect;

    private string[] titles;

    private LevelMgr levelMgr {
        get {
            return GameApp.levelMgr;
        }
    }

    private Player player {
        get {
            return GameApp.player;
        }
    }

    public override void OnInit()
    {
        base.OnInit();
        // Splits one localized string on '>' into several title variants.
        titles = AY_Localization.GetViewText(viewName, "WinSubLevel1").Split('>');
    }

    private Coroutine soundCoroutine;
    public override void OnUnload() {
        base.OnUnload();
        // Stops any stored coroutine and the current sound so audio does not carry on after the
        // dialog unloads.
        if (soundCoroutine != null) StopCoroutine(soundCoroutine);
        AudioHelper.StopSound();
        soundCoroutine = null;
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // Added on every load and removed in OnClose, so repeated loads do not stack the handler.
        onClose.AddListener(OnClose);

        winInfo = args as Player.LevelWinInfo;
        UpdateWinInfo(winInfo);

        AudioHelper.PlayLongSound("AfterSub", string.Empty);

        // Started on viewManager, so it is tied to that object rather than to this dialog.
        viewManager.StartCoroutine(SetDefaultVolume());
    }
    /// <summary>
    /// 关卡胜利弹窗关闭
    /// </summary>
    /// <param name="detail"></param>
    void OnClose(int detail) {
        onClose.RemoveListener(OnClose);
    }

    IEnumerator SetDefaultVolume() {
        // Waiting two frames gives the sound started in OnLoad time to report as playing; without
        // it the loop could exit at once and lower the music too early.
        yield return null;
        yield return null;
        while (AudioHelper.IsPlaying()) {
            yield return null;
        }
        AudioHelper.SetMusicVolume(0.5f);
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        RalbeVex.Public.AY_AdsUtils.ShowADInterstitial("Interstitial_LevelPass", null);

        // The reward box opens as soon as the dialog finishes entering; no click is needed for
        // this first reveal.
        GetLevelReward();

        UpdateRewardBtnState("RewardVideo_Gameover", m_VideoBtnObj);
        UpdateRewardBtnState("RewardVideo_GameoverFourTimes", m_FourTimesVideoBtnObj);
    }

    void GetLevelReward() {
        // Input stays blocked until GetLevelRewardAnim re-enables it, about 0.5 + 0.8 = 1.3
        // seconds later.
        SetDisable();

        m_BoxClose.SetActive(false);
        // For example, a Reward of 50 shows "× 50".
        m_CoinCountText.text = "× " + winInfo.Reward;

        m_CoinCountText.gameObject.SetActive(true);
        m_BoxOpen.SetActive(true);

        StartCoroutine(GetLevelRewardAnim());
    }

    System.Collections.IEnumerator GetLevelRewardAnim()
    {
        for (int i = 0; i < m_BoxLights.Length; i++)
        {
            // With From(), each light tweens from alpha 0 up to its current alpha over 0.5 s, so
            // the lights fade in; the wait below matches that duration.
            m_BoxLights[i].DOFade(0, 0.5f).From();
        }
        yield return new WaitForSeconds(0.5f);
        // Coins fly only on a first win of a level that has a sub-level reward; a repeat play just
        // shows the count.
        if (winInfo.IsNewLevel && winInfo.HasSubLevelReward)
        {
            CoinGroupManager.Instance.CoinIncrease(
                trans: m_LogoGroup.transform,
                increaseCount: winInfo.Reward,
                useFlyAnim: true,
                onEnd: null,
                isRandom: false,
                useBorder: true
            );
        }
        WaitForSecondsDo(0.8f, () => {
            SetEnable();
        });
    }

    private void UpdateWinInfo(Player.LevelWinInfo winInfo)
    {
        UpdateView(winInfo.IsNewLevel,winInfo.SelectedSubLevel, winInfo.SelectedMainLevel, levelMgr.GetMainLevelTitle(winInfo.SelectedMainLevel));
    }

    private void UpdateView(bool isNewLevel, int subLevel,int mainLevel, string mainLevelName)
    {
        // Reads the field instead of the isNewLevel parameter; both hold the same value because
        // OnLoad assigns the field before UpdateWinInfo runs. On a repeat, the grade moves to the
        // world position of the repeat marker.
        if (winInfo.IsNewLevel)
        {
        }
        else
        {
            m_GradePos.transform.position = m_GradePosRepeat.transform.position;
        }
    }

    private void UpdateRewardBtnState(string rewardType, GameObject btnObj)
    {
        bool enable = false;
        // An empty reason means the video may be offered; any other text keeps the button hidden
        // and is sent to the tracking call below.
        string should_not_show_reason = RalbeVex.Public.AY_AdsUtils.AdRewardVideoShouldShow(rewardType);

        if (string.IsNullOrEmpty(should_not_show_reason))
        {
            bool show_left_limit = true;
            int leftCount = 0, freeCount = 0;
            RalbeVex.Public.AY_AdsUtils.GetRewardVideoLeftCount(rewardType, out show_left_limit, out leftCount, out freeCount);
            // When a daily limit applies, at least one view must remain; in both branches a loaded
            // ad and some network connection are required.
            if (show_left_limit)
            {
                enable = ( RalbeVex.Public.AY_AdsUtils.IsRewardAdAvaliable() && Application.internetReachability != NetworkReachability.NotReachable && leftCount > 0 );
            }
            else
            {
                enable = ( RalbeVex.Public.AY_AdsUtils.IsRewardAdAvaliable() && Application.internetReachability != NetworkReachability.NotReachable);
            }
        }

        btnObj.SetActive(enable);
        // Logs ad availability and button visibility as 0 or 1, together with the reason text.
        EventTrackHelper.LogADV_RDA_ENTRY_SHOW(rewardType, (!RalbeVex.Public.AY_AdsUtils.IsRewardAdAvaliable()) ? 0 : 1, enable ? 1 : 0, should_not_show_reason);
    }

    /// <summary>
    /// 展开宝箱
    /// </summary>
    private void OnBtnOpenBoxClick()
    {
        if (GameApp.player.TopLevel == 2) {
            RalbeVex.Public.AY_GTA.TrackeventTutorialView("howtoplay_5", string.Empty);
        }
        // Once GameApp.isShowNextTripleReward is true, later clicks go straight to
        // SetCloseLevelAnim unless the flag is reset elsewhere; the offer also needs a ready
        // reward ad.
        if (!GameApp.isShowNextTripleReward && RalbeVex.Public.AY_AdsUtils.IsRewardAdAvaliable()) {
            GameApp.isShowNextTripleReward = true;
            m_GradeEffect.CloseGrade();
            viewManager.PopupDialogByDef("TripleRewardNextDialog");
        } else {
            SetCloseLevelAnim();
        }
    }

    private void OnBtnVideoClick()
    {
        RalbeVex.Public.AY_AdsUtils.ShowRewardAd((detail) => {
            // Only results 0 and 3 pay out; both grant winInfo.Reward and close 1.2 s later, while
            // any other result leaves the dialog open and usable.
            if (detail == 0 || detail == 3) {
                SetDisable();

                GoodsManager.IncreaseCoin(winInfo.Reward, 118);

                CoinGroupManager.Instance.CoinIncrease(
                    trans: m_LogoGroup.transform,
                    increaseCount: winInfo.Reward,
                    useFlyAnim: true,
                    onEnd: null,
                    isRandom: false,
                    useBorder: true
                );

                WaitForSecondsDo(1.2f, () => {
                    SetCloseLevelAnim();
                });
            }
        }, "RewardVideo_Gameover");

        // Logged at click time, before the ad result is known.
        EventTrackHelper.LogADV_RDA_ENTRY_CLICK("RewardVideo_Gameover", 1, 1);
    }

    /// <summary>
    /// 4倍奖励宝箱
    /// </summary>
    private void OnBtnFourTimesRewardVideoClick() {
        Debug.LogError("OnBtnFourTimesRewardVideo .. ");
        // Persisted flag; when true, the intermediate dialog is skipped and the ad starts
        // directly.
        bool hideTripleReward = RalbeVex.Public.AY_Data.GetBool("eventrecorder", "HideTripleRewardDialog", false);
        if (hideTripleReward) {
            OnClickTripleReward();
        } else {
            m_GradeEffect.CloseGrade();
            viewManager.PopupDialogByDef("TripleRewardDialog");
        }
    }

    /// <summary>
    /// Same reveal as GetLevelReward, but its coroutine ends by closing the dialog instead of
    /// re-enabling input.
    /// </summary>
    void OnBtnRewardBoxClick()
    {
        SetDisable();

        m_BoxClose.SetActive(false);
        m_CoinCountText.text = "× " + winInfo.Reward;

        m_CoinCountText.gameObject.SetActive(true);
        m_BoxOpen.SetActive(true);

        StartCoroutine(SetGetRewardBoxAnim());
    }

    System.Collections.IEnumerator SetGetRewardBoxAnim()
    {
        for (int i = 0; i < m_BoxLights.Length; i++)
        {
            m_BoxLights[i].DOFade(0, 0.5f).From();
        }
        yield return new WaitForSeconds(0.5f);
        if (winInfo.IsNewLevel && winInfo.HasSubLevelReward)
        {
            CoinGroupManager.Instance.CoinIncrease(
                trans: m_LogoGroup.transform,
                increaseCount: winInfo.Reward,
                useFlyAnim: true,
                onEnd: null,
                isRandom: false,
                useBorder: true
            );
        }
        // Closes 1.2 s after the lights finish, so the whole sequence takes about 1.7 s.
        WaitForSecondsDo(1.2f, () => {
            SetCloseLevelAnim();
        });
    }

    private void SetCloseLevelAnim()
    {
        // Before the final level, the dialog closes on a timer; after it, the dialog stays open
        // and switches to the completion content.
        if (!winInfo.IsAllLevelFinished)
        {
            SetDelayClose();
        }
        else
        {
            StartCoroutine(SetCompleteAnim());
        }
    }

    System.Collections.IEnumerator SetCompleteAnim()
    {
        // Sequence: screen mask, wait 0.8 s, hide the grade and new-level content, wait 0.4 s,
        // then play "enterToWinSubComp" if a view animator is attached.
        SYVORIX.UIFrame.AY_ViewManager.SetScreenMaskAnim();
        yield return new WaitForSeconds(0.8f);

        m_GradeEffect.CloseGrade();
        m_NewContent.SetActive(false);
        yield return new WaitForSeconds(0.4f);
        SYVORIX.UIFrame.AY_ViewAnim viewAnim = this.GetComponent<SYVORIX.UIFrame.AY_ViewAnim>();
        if (viewAnim != null)
        {
            viewAnim.Play("enterToWinSubComp");
        }
        // Input is re-enabled so the completion content can be used.
        SetEnable();
    }

    private void SetDelayClose()
    {
        SetDisable();
        if (winInfo.IsAllLevelFinished)
        {
            closeDetail = 5;
        }
        // Listeners receive closeDetail before the timed close begins.
        onBeginClose.Invoke(closeDetail);

        // Mask at 1.0 s, close at 1.7 s, both counted from this call.
        WaitForSecondsDo(1.0f, () =>
        {
            SYVORIX.UIFrame.AY_ViewManager.SetScreenMaskAnim();
        });
        WaitForSecondsDo(1.7f, () =>
        {
            viewManager.CloseCurrDialog(SYVORIX.UIFrame.AY_EffectType.None);
            m_GradeEffect.CloseGrade();
        });
    }

    private void OnBtnNextClick() {
        SetDisable();
        if (winInfo.IsAllLevelFinished) {
            closeDetail = 5;
        }
        onBeginClose.Invoke(closeDetail);
        SYVORIX.UIFrame.AY_ViewManager.SetScreenMaskAnim();
        // Unlike SetDelayClose, the mask starts at once and the close follows 0.7 s later.
        WaitForSecondsDo(0.7f, () => {
            viewManager.CloseCurrDialog(SYVORIX.UIFrame.AY_EffectType.None);
            m_GradeEffect.CloseGrade();
        });
    }

    /// <summary>
    /// Empty override, so the Android back key does nothing while this dialog is open.
    /// </summary>
    protected override void OnAndroidBack()
    {
        
    }
    /// <summary>
    /// 领取4倍视频广告
    /// </summary>
    public void OnClickTripleReward() {
        RalbeVex.Public.AY_AdsUtils.ShowRewardAd((detail) => {
            // Only result 3 pays out here; the grant is twice winInfo.Reward, so a Reward of 50
            // adds 100 coins.
            if (detail == 3) {
                SetDisable();

                int coin = winInfo.Reward * 2;
                GoodsManager.IncreaseCoin(coin, 118);
                CoinGroupManager.Instance.CoinIncrease(
                    trans: m_LogoGroup.transform,
                    increaseCount: coin,
                    useFlyAnim: true,
                    onEnd: null,
                    isRandom: false,
                    useBorder: true
                );

                WaitForSecondsDo(1.2f, () => {
                    SetCloseLevelAnim();
                });
            }
        }, "RewardVideo_GameoverFourTimes");

        EventTrackHelper.LogADV_RDA_ENTRY_CLICK("RewardVideo_GameoverFourTimes", 1, 1);
    }

    /// <summary>
    /// Public wrapper that runs the same close path from outside this class.
    /// </summary>
    public void OnCloseAnim() {
        SetCloseLevelAnim();
    }
}
