/*
 * Shows the settings dialog. On init it copies the sound and music mute flags, the notification
 * state and a version string into the toggles and text, wires the toggle clicks, and sizes the
 * main buttons by platform. Facebook connect and disconnect events swap the disconnect button and
 * the data-sync button. A connect with a finished sync and an available CoinsFBSync task completes
 * the task and flies reward coins. A static cheat flag, seeded from the debug setting, controls
 * the cheat button; repeated cheat clicks inside a time window can also turn it on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using DevelopEngine;
using RalbeVex.Public;
using SYVORIX.UIFrame;

/// <summary>
/// 设置界面
/// </summary>
public class SettingDialog : AY_DialogView
{
    /// <summary>
    /// 主面板按钮
    /// </summary>
    public RectTransform[] btns;

    /// <summary>
    /// 作弊按钮
    /// </summary>
    public GameObject CheatBtn;

    /// <summary>
    /// 注销按钮
    /// </summary>
    public GameObject DisconnectBtn;

    /// <summary>
    /// 数据同步按钮
    /// </summary>
    public GameObject DataSyncBtn;

    /// <summary>
    /// 数据同步小红点
    /// </summary>
    public GameObject DataSyncReward;

    /// <summary>
    /// Redeem按钮
    /// </summary>
    public GameObject RedeemBtn;

    /// <summary>
    /// 作弊点击次数
    /// </summary>
    public int ShowCheatClickCount = 30;

    /// <summary>
    /// 数据同步金币Transform
    /// </summary>
    public Transform DataSyncCoinTF;

    /// <summary>
    /// 声音开关
    /// </summary>
    public AY_Toggle SoundToggle;

    /// <summary>
    /// 通知开关
    /// </summary>
    public AY_Toggle NotificationToggle;

    /// <summary>
    /// 背景音乐开关
    /// </summary>
    public AY_Toggle BGMToggle;

    /// <summary>
    /// 声音文字
    /// </summary>
    public Text SoundText;

    /// <summary>
    /// 版本文字
    /// </summary>
    public Text VerText;

    //数据同步奖励是否可领取
    private bool rewardCanReceived = false;

    //是否正在分享
    private bool isShare = false;

    //是否开启作弊模式
    private static bool ifCheat = RalbeVex.Private.RalbeVexSettings.GetDebug();

    //作弊点击计数
    private int cheatCount = 0;

    //开始时间
    private float timer = 0.0f;

    public override void OnInit()
    {
        base.OnInit();

        //设置作弊模式
        SetCheatMode();

        //VerText
        VerText.text = string.Format(AY_Localization.GetViewText(viewName, "SettingVer"), AY_Data.GetString("appcfg", "ver_string"));

        //SoundToggle
        SoundToggle.isOn = !AY_AudioMgr.soundMute;

        //NotificationToggle
        NotificationToggle.isOn = (AY_Notification.GetEnable() == 1);

        // BGMToggle
        BGMToggle.isOn = !AY_AudioMgr.musicMute;

        //SoundText
        UpdateSoundText();

        SoundToggle.onClick.AddListener(OnSoundToggleClick);
        NotificationToggle.onClick.AddListener(OnNotificationToggleClick);
        BGMToggle.onClick.AddListener(OnBGMToggleClick);

        //若连接，隐藏数据同步按钮
        SetLogoutByConnected();
        // The initial button layout was set just above from stored sync IDs; these static event
        // listeners keep it in step with later connect and disconnect events and are removed in
        // OnUnload.
        FBHelper.onFBConnect.AddListener(OnFBConnect);
        FBHelper.onFBDisconnect.AddListener(OnFBDisconnect);
        // A target type of 1 counts as iOS (see IsPlatformIos): iOS gets 200-high buttons and no
        // Redeem button, while every other target gets 160-high buttons with Redeem shown.
        if (!IsPlatformIos())
        {
            SetBtnHeight(160f);
        }
        else
        {
            SetBtnHeight(200f);
        }
        RedeemBtn.SetActive(!IsPlatformIos());
    }

    /// <summary>
    /// 设置btn高度
    /// </summary>
    /// <param name="height">Height.</param>
    private void SetBtnHeight(float height)
    {
        // Only the height changes; each button keeps its current width.
        foreach (var btn in btns)
        {
            var size = btn.sizeDelta;
            btn.sizeDelta = new Vector2(size.x, height);
        }
    }

    //是否ios平台
    private bool IsPlatformIos()
    {
        var targetType = AY_Utils.GetTargetType();
        bool isPlatformIos = (targetType == 1);
        return isPlatformIos;
    }

    /// <summary>
    /// On Load.
    /// </summary>
    /// <param name="args">Arguments.</param>
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // OnClose detaches itself when the dialog closes, so each load adds one handler and the
        // close removes it.
        this.onClose.AddListener(OnClose);

        //数据同步可用的时候，显示红点
        if (TaskManager.Instance.CheckTaskAvailable("CoinsFBSync", true))
        {
            rewardCanReceived = true;
            if (DataSyncReward != null)
            {
                DataSyncReward.SetActive(true);
            }
        }
        else if (DataSyncReward != null)
        {
            DataSyncReward.SetActive(false);
        }
    }

    //关闭事件中的关闭按钮点击事件
    protected override void OnBtnCloseDialogClick()
    {
        base.OnBtnCloseDialogClick();
        AY_GTA.TrackeventSet("btn_CloseDialog");
    }

    //android返回
    protected override void OnAndroidBackClick()
    {
        // Back is ignored while the loading HUD is visible, so the dialog cannot close under it;
        // the cast gives null if the loading instance is another type, and back then proceeds.
        var loadingHud = AY_ViewManager.loadingInstance as LoadingHud;
        if (loadingHud != null && loadingHud.gameObject.activeSelf)
        {
            return;
        }

        base.OnAndroidBackClick();
        AY_GTA.TrackeventSet("btn_back");
    }

    //Close
    void OnClose(int detail)
    {
        this.onClose.RemoveListener(OnClose);
    }

    /// <summary>
    /// On Unload.
    /// </summary>
    public override void OnUnload()
    {
        // Unhooks the FBHelper events added in OnInit before base unload, so later connect or
        // disconnect events no longer call into this dialog.
        FBHelper.onFBConnect.RemoveListener(OnFBConnect);
        FBHelper.onFBDisconnect.RemoveListener(OnFBDisconnect);
        base.OnUnload();
    }

    /// <summary>
    /// On Enter Begin.
    /// </summary>
    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
    }

    //设置通知开关状态
    private void SetNotificationEnable(bool isEnable)
    {
        // Callback for AY_Notification.SetEnable. After 0.1 seconds it unlocks the toggle and the
        // view manager. It then sets the toggle from the result: a positive ret turns it on, and
        // zero or negative turns it off.
        System.Action<int> func = delegate(int ret)
        {
            WaitForSecondsDo(0.1f, () =>
            {
                //开关解锁
                NotificationToggle.enabled = true;
                //ViewManager可被点击
                viewManager.SetEnable();
            });

            //#ntfregok#
            if (ret > 0)
            {
                NotificationToggle.isOn = true;
            }
            else
            {
                NotificationToggle.isOn = false;
            }
        };

        //点击开启时；且注册了本地通知request提示，且当前并未打开本地通知
        if (isEnable && AY_Notification.IsRegisterLocalRequestShown() > 0 && AY_Notification.IsLocalRegistered() <= 0)
        {
            //开关上锁,防止打断通知
            NotificationToggle.enabled = false;
            //ViewManager不可被点击
            viewManager.SetDisable();
            //重置通知开关状态
            NotificationToggle.isOn = !NotificationToggle.isOn;
        }

        // The callback's unlock runs whether or not the lock above was applied.
        AY_Notification.SetEnable(isEnable ? 1 : 0, func);
    }

    //FB连接后回调
    void OnFBConnect()
    {
        // Final step shared by both connect paths: show the disconnect button, hide the data-sync
        // button, and re-enable input, which also undoes the SetDisable used on the reward path.
        UnityAction onConnectDo = delegate ()
        {
            //处理FB按钮
            if (this.DisconnectBtn != null)
            {
                this.DisconnectBtn.SetActive(true);
            }
            if (this.DataSyncBtn != null)
            {
                this.DataSyncBtn.SetActive(false);
            }

            SetEnable();
        };

        // The reward path needs three things: the task is still available, Facebook is connected,
        // and the stored begin and success sync IDs are equal and positive. For example, 3 and 3
        // qualifies, but 0 and 0 or 3 and 4 does not.
        if (TaskManager.Instance.CheckTaskAvailable("CoinsFBSync", true))
        {
            //是否已完成FB同步数据
            var hasSync = AY_Data.GetInt("taskrecorder", "begin_sync_id", 0);
            var syncSuccessId = AY_Data.GetInt("taskrecorder", "sync_success_id", 0);
            if (AY_Facebook.IsConnected() && hasSync == syncSuccessId && syncSuccessId > 0)
            {
                // Input stays disabled until the coin animation's completion runs onConnectDo, or
                // until the fallback below calls SetEnable when no success dialog is found.
                SetDisable();
                if (TaskManager.Instance.CheckTaskAvailable("CoinsFBSync", true))
                {
                    TaskManager.Instance.CompleteTask("CoinsFBSync", true);
                }
                // The reward amount is looked up by task name after the task is completed.
                int reward = TaskManager.Instance.GetRewardByName("CoinsFBSync");
                // After two frames it looks for FBSuccessDialog; if found, the coin flight from
                // DataSyncCoinTF and then onConnectDo run when that dialog closes.
                GameUtils.WaitForFramesDo(2, () =>
                {
                    var fbSuccessDialog = viewManager.GetDialog("FBSuccessDialog");
                    if (fbSuccessDialog != null)
                    {
                        fbSuccessDialog.onClose.AddListener((detail) =>
                        {
                            CoinGroupManager.Instance.CoinIncrease(DataSyncCoinTF, reward, true, onConnectDo);
                        });
                    }
                    else
                    {
                        SetEnable();
                    }
                });

            }
        }
        else
        {
            // Without a reward, the button swap still waits for FBSuccessDialog to close if it is
            // open; otherwise it runs after the two-frame wait.
            GameUtils.WaitForFramesDo(2, () =>
            {
                var fbSuccessDialog = viewManager.GetDialog("FBSuccessDialog");
                if (fbSuccessDialog != null)
                {
                    fbSuccessDialog.onClose.AddListener((detail) =>
                    {
                        onConnectDo();
                    });
                }
                else
                {
                    onConnectDo();
                }
            });
        }
    }

    //FB断开后回调
    void OnFBDisconnect()
    {
        //处理FB按钮
        if (this.DisconnectBtn != null)
        {
            this.DisconnectBtn.SetActive(false);
        }
        if (this.DataSyncBtn != null)
        {
            this.DataSyncBtn.SetActive(true);
            // The red dot appears only while the data-sync button is shown and the CoinsFBSync
            // task is still available.
            var available = TaskManager.Instance.CheckTaskAvailable("CoinsFBSync", true);
            if (this.DataSyncReward != null)
            {
                this.DataSyncReward.SetActive(available);
            }
        }
    }

    //根据连接FB情况设置按钮显示
    void SetLogoutByConnected()
    {
        //是否已进行FB同步并成功
        var hasSync = AY_Data.GetInt("taskrecorder", "begin_sync_id", 0);
        var syncSuccessId = AY_Data.GetInt("taskrecorder", "sync_success_id", 0);
        // Being connected is not enough: the stored sync IDs must also match and be positive,
        // otherwise the disconnected layout is shown.
        if (AY_Facebook.IsConnected() && hasSync == syncSuccessId && syncSuccessId > 0)
        {
            OnFBConnect();
        }
        else
        {
            OnFBDisconnect();
        }
    }

    //更新声音文字
    void UpdateSoundText()
    {
        if (SoundText != null)
        {
            if (AY_AudioMgr.soundMute)
            {
                // The third argument is the text used when no localized entry is found.
                SoundText.text = AY_Localization.GetViewText(viewName, "SettingSoundOff", "SOUND OFF");
            }
            else
            {
                SoundText.text = AY_Localization.GetViewText(viewName, "SettingSoundOn", "SOUND ON");
            }
        }
    }

    //声音开关Click
    void OnSoundToggleClick(string name)
    {
        // isOn is read after the click, so on means unmuted. The click sound plays only when
        // unmuting, and muting also stops any sound already playing.
        AY_AudioMgr.soundMute = !SoundToggle.isOn;
        UpdateSoundText();
        if (!AY_AudioMgr.soundMute)
            AudioHelper.PlaySound("OnButtonClick");
        else
            AY_AudioMgr.StopSound();
        AY_GTA.TrackeventSet("SoundToggle");
    }

    //通知开关Click
    void OnNotificationToggleClick(string name)
    {
        // The click sound respects the sound mute; the toggle's new isOn is passed on as the
        // requested notification state.
        if (!AY_AudioMgr.soundMute)
            AudioHelper.PlaySound("OnButtonClick");
        SetNotificationEnable(NotificationToggle.isOn);
        AY_GTA.TrackeventSet("NotificationToggle");
    }

    /// <summary>
    /// Locks the notification toggle for 0.3 seconds, then unlocks it; it only runs when started
    /// with StartCoroutine.
    /// </summary>
    IEnumerator SetNotiToggleDelay()
    {
        //锁，防止013的点击影响toggle
        NotificationToggle.enabled = false;
        //延时
        yield return new WaitForSeconds(0.3f);
        //解锁
        NotificationToggle.enabled = true;
    }

    //背景音乐开关Click
    void OnBGMToggleClick(string name)
    {
        // The click sound here does not depend on the music flag. Game music fades back in only
        // when both music and sound are unmuted.
        AY_AudioMgr.musicMute = !BGMToggle.isOn;
        AudioHelper.PlaySound("OnButtonClick");
        if (!AY_AudioMgr.musicMute && !AY_AudioMgr.soundMute)
        {
            AudioHelper.PlayResMusicFadein("MusicGame");
        }
        AY_GTA.TrackeventSet("BGMToggle");
    }

    //统一退出设置按钮Click
    void OnBtnOutSettingClick()
    {
        viewManager.GotoScreen("HomeScreen",
            GetEffectParam("HomeScreen", viewName, SCREEN_FORWARD));
        AY_GTA.TrackeventSet("BtnOutSetting");
    }

    //作弊按钮Click
    void OnBtnCheatClick()
    {
        DealCheat();
    }

    //分享Click
    void OnBtnAskfriendsClick()
    {
        AudioHelper.PauseMusic();
        // isShare blocks overlapping captures. Input is disabled during the 0.2 second wait and
        // re-enabled right after the share call.
        if (!isShare)
        {
            SetDisable();
            WaitForSecondsDo(0.2f, () =>
            {
                isShare = true;
                // The dialog's parent is hidden only for the capture, so the screenshot shows the
                // screen behind it; it is shown again before sharing.
                var bg = this.transform.parent;
                bg.gameObject.SetActive(false);
                var screenshot = ScreenshotCapturer.instance.CaptureCamera(Camera.main, AY_ViewManager.main.MainCanvas.pixelRect, null);
                bg.gameObject.SetActive(true);

                //Share
                AY_Share.ShareTexture("Can you help me solve this puzzle?  #wordcrossygame", screenshot, null);
                isShare = false;
                SetEnable();

                // Music, paused at the start of the click, resumes 0.2 seconds after the share
                // call returns.
                GameUtils.WaitForSecondsDo(0.2f, () =>
                {
                    AudioHelper.ResumeMusic();
                });
            });
        }
    }

    //游戏名称点击
    void OnBtnNameClick()
    {
        viewManager.PopupDialogByDef("LevelSceneTutorialDialog", "false");//游戏名对话框
        viewManager.GetDialog("LevelSceneTutorialDialog").onClose.AddListener((detail) =>
         {
             // A close detail of 1 is stored in closeDetail. The ad banner is shown again only if
             // the current screen uses a banner and has room for the banner's height.
             if (detail == 1)
             {
                 closeDetail = 1;
             }
             var screen = AY_ViewManager.main.GetCurrScreen();
             if (screen.GetAdBannerMode() == ADBannerMode.show && screen.GetAdBannerMaxHeight() >= AY_AdsUtils.GetADBannerHeight())
             {
                 AY_AdsUtils.ShowADBanner("default");
             }
         });
        AY_GTA.TrackeventSet("BtnName");
    }

    //怎么玩按钮设置按钮Click
    void OnBtnHTPSettingClick()
    {
        StartCoroutine(BtnHTPSettingScale());
        AY_GTA.TrackeventSet("BtnHTPSetting");
    }
    IEnumerator BtnHTPSettingScale()
    {
        // The 0.1 second delay comes before the how-to-play dialog opens; the click is tracked
        // right away.
        yield return new WaitForSeconds(0.1f);
        viewManager.PopupDialogByDef("HowToPlayDialog");
    }


    //公司logo点击
    void OnBtnToAppConfigClick()
    {
        StartCoroutine(ToShowRate());
    }
    /// <summary>
    /// Waits 150 ms so the rate prompt does not clash with the popup animation, then hands the
    /// click to RateHelper and tracks it.
    /// </summary>
    IEnumerator ToShowRate()
    {
        //延时150ms，防止和弹窗动画冲突
        yield return new WaitForSeconds(0.15f);
        RateHelper.HandleRateBtnClicked("btn_ToAppConfig");
        AY_GTA.TrackeventSet("RateInSetting");
    }

    //客服支持按钮
    void OnBtnSupportClick()
    {
        AY_RalbeVex.SendSupportMail();
        AY_GTA.TrackeventSet("BtnSupport");
    }

    //Redeem按钮
    void OnBtnRedeemClick()
    {
        StartCoroutine(DelayShowRedeemDialog());
        AY_GTA.TrackeventSet("BtnRedeem");
    }

    //延时打开Redeem框
    IEnumerator DelayShowRedeemDialog()
    {
        // Redeem opens after 0.1 seconds, while the click is tracked at once in OnBtnRedeemClick.
        yield return new WaitForSeconds(0.1f);
        viewManager.PopupDialogByDef("RedeemDialog");
    }

    //客服邮箱按钮
    void OnBtnSendEmailConfigClick()
    {
        AY_RalbeVex.SendSupportMail();
        AY_GTA.TrackeventSet("BtnSendEmailConfig");
    }

    //注销按钮Click
    void OnBtnDisconnectClick()
    {
        viewManager.PopupDialogByDef("LogoutDialog");
        AY_GTA.TrackeventSet("BtnDisconnect");
    }

    //数据同步
    void OnBtnDataSyncClick()
    {
        viewManager.PopupDialogByDef("DataSyncDialog");
        viewManager.GetDialog("DataSyncDialog").onClose.AddListener((detail) =>
        {
            // A close detail of 1 confirms the sync and starts the Facebook connect; any other
            // detail leaves things unchanged.
            if (detail == 1)
            {
                FBHelper.ConnectFBAndDoStackedOperation(FBHelper.ConnectCallback);
            }
        });
        AY_GTA.TrackeventSet("BtnDataSync");
    }

    //作弊弹窗按钮Click
    void OnBtnCheatDialogClick()
    {
        viewManager.PopupDialogByDef("CheatDialog");
        viewManager.GetDialog("CheatDialog").onClose.AddListener((detail) =>
            {
                if (detail == 1)
                {
                    // A close detail of 1 clears the static flag, hiding the cheat button in this
                    // and later dialogs until it is unlocked again.
                    ifCheat = false;
                    CheatBtn.SetActive(false);
                }
            });
    }

    //处理cheat
    private void DealCheat()
    {
        // The first click starts a 15 second window and every click inside it counts. A click
        // after the window resets the count to 0, and that click itself is not counted. With the
        // default 30, the 30th click within 15 seconds turns cheat mode on.
        if (!ifCheat)
        {
            if (cheatCount == 0)
            {
                cheatCount += 1;
                timer = Time.time;
            }
            else if (Time.time - timer <= 15 && Time.time - timer >= 0)
            {
                cheatCount += 1;
            }
            else
            {
                cheatCount = 0;
            }
            // The static ifCheat keeps the unlock for later dialog instances, and the guard above
            // stops further counting once it is set.
            if (cheatCount >= ShowCheatClickCount)
            {
                ifCheat = true;
                SetCheatMode();
            }
        }
    }

    //设置作弊功能
    private void SetCheatMode()
    {
        // Called from OnInit and after an unlock, so the cheat button always follows the static
        // flag.
        if (ifCheat)
        {
            OpenCheatMode();
        }
        else
        {
            CloseCheatMode();
        }
    }

    //关闭作弊功能
    private void CloseCheatMode()
    {
        CheatBtn.SetActive(false);
    }

    //开启作弊功能
    private void OpenCheatMode()
    {
        CheatBtn.SetActive(true);
    }
}
