/*
 * Pause dialog with two audio toggles, help and tutorial buttons, quit, sharing and a hidden cheat
 * button. On init the toggles take their state from the audio manager's sound and music mute
 * flags, and each toggle click writes back to those flags, refreshing the sound label and starting
 * or stopping audio to match. The other buttons open the how-to-play, tutorial or cheat dialogs,
 * close with a quit result, or share a screenshot taken with the dialog's parent hidden. Clicks
 * counted within a 15-second window can set a static flag that shows the cheat button object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using RalbeVex.Public;
using SYVORIX.UIFrame;
using SimpleJSON;
using DG.Tweening;
using UnityEngine.Events;

/// <summary>
/// 暂停 风格1对话框
/// </summary>
public class PausedDialog : AY_DialogView
{
    /// <summary>
    /// 作弊按钮的物体
    /// </summary>
    public GameObject CheatBtn = null;
    private static UnityAction<int> sl;
    /// <summary>
    /// Guards sharing so a click made while a capture is pending is ignored.
    /// </summary>
    private bool isShare = false;
    /// <summary>
    /// 声音开关
    /// </summary>
    public AY_Toggle SoundToggle = null;
    /// <summary>
    /// bgm开关
    /// </summary>
    public AY_Toggle BGMToggle = null;
    public Text SoundText = null;
    /// <summary>
    /// Static, so its value is shared by every instance and kept when the dialog is reopened;
    /// DealCheat counts clicks only while it is false.
    /// </summary>
    private static bool ifCheat = true;
    private int cheatCount = 0;
    /// <summary>
    /// Time.time of the first counted click, which starts the counting window.
    /// </summary>
    private float timer;
    /// <summary>
    /// 显示Cheat界面的快捷键,连按XX次,默认30次
    /// </summary>
    public int ShowCheatClickCount = 30;

    public override void OnInit()
    {
        base.OnInit();
        UpdateSoundText();
        // A toggle that is on means not muted, so the flag is inverted here and inverted again in
        // the click handlers.
        SoundToggle.isOn = AY_AudioMgr.soundMute == false;
        SoundToggle.onClick.AddListener(OnSoundToggleClick);
        BGMToggle.isOn = AY_AudioMgr.musicMute == false;
        BGMToggle.onClick.AddListener(OnBGMToggleClick);
    }


    void UpdateSoundText()
    {
        if (SoundText != null)
        {
            if (AY_AudioMgr.soundMute)
                SoundText.text = AY_Localization.GetViewText(viewName, "SettingSoundOff", "SOUND OFF");
            else
                SoundText.text = AY_Localization.GetViewText(viewName, "SettingSoundOn", "SOUND ON");
        }
    }

    /// <summary>
    /// 点击声音开关
    /// </summary>
    private void OnSoundToggleClick(string name)
    {
        // The mute flag is set first because UpdateSoundText and the play or stop choice below
        // both read it.
        AY_AudioMgr.soundMute = !SoundToggle.isOn;
        UpdateSoundText();
        if (!AY_AudioMgr.soundMute)
            AudioHelper.PlaySound("OnButtonClick");
        else
            AY_AudioMgr.StopSound();
    }

    /// <summary>
    /// 点击BGM开关
    /// </summary>
    private void OnBGMToggleClick(string name)
    {
        AY_AudioMgr.musicMute = !BGMToggle.isOn;
        AudioHelper.PlaySound("OnButtonClick");
        // Music fades back in only when both music and sound are unmuted.
        if (!AY_AudioMgr.musicMute && !AY_AudioMgr.soundMute)
            AudioHelper.PlayResMusicFadein("MusicGame", string.Empty, true, 0.7f);
    }

    void OnBtnHowPlayClick()
    {
        StartCoroutine(BtnHowPlayScale());
    }

    private IEnumerator BtnHowPlayScale()
    {
        // A short delay before tracking the event and opening the how-to-play dialog.
        yield return new WaitForSeconds(0.1f);
        AY_GTA.TrackeventTutorialView("howtoplay", "btn_HTPSetting");
        viewManager.PopupDialogByDef("HowToPlayDialog");
    }

    void OnBtnThemesClick()
    {
    }

    void OnBtnAskfriendsClick()
    {
        if (!isShare)
        {
            SetDisable();
            WaitForSecondsDo(0.1f, () =>
          {
              isShare = true;
              // The parent is hidden during the capture so the dialog itself is not in the
              // screenshot, then shown again before sharing.
              Transform pt = gameObject.transform.parent;
              pt.gameObject.SetActive(false);
              Texture2D t = ScreenshotCapturer.instance.CaptureCamera(Camera.main, AY_ViewManager.main.MainCanvas.pixelRect);
              pt.gameObject.SetActive(true);

              AY_Share.ShareTexture("Can you help me solve this puzzle?  #wordshopgame", t, null);
              isShare = false;
              SetEnable();
          });
        }
    }

    IEnumerator ShareLevel()
    {
        if (!isShare)
        {
            isShare = true;
            Transform pt = gameObject.transform.parent;
            pt.gameObject.SetActive(false);
            Texture2D t = ScreenshotCapturer.instance.CaptureCamera(Camera.main, AY_ViewManager.main.MainCanvas.pixelRect);
            pt.gameObject.SetActive(true);

            // The screenshot is taken before this one-frame wait, and the share happens after it.
            yield return new WaitForEndOfFrame();

            AY_Share.ShareTexture("Can you help me solve this puzzle?  #wordshopgame", t, null);
            isShare = false;
        }
    }

    void OnBtnNameClick()
    {
        viewManager.PopupDialogByDef("LevelSceneTutorialDialog", "false");
        // The listener is added after the popup, so it attaches to the dialog just shown; on
        // close, the banner is shown again if the current screen wants it and has room for its
        // height.
        viewManager.GetDialog("LevelSceneTutorialDialog").onClose.AddListener(delegate (int detail)
            {
                var cs = AY_ViewManager.main.GetCurrScreen();
                if (cs.GetAdBannerMode() == ADBannerMode.show && cs.GetAdBannerMaxHeight() >= AY_AdsUtils.GetADBannerHeight())
                    AY_AdsUtils.ShowADBanner();
            });
        AY_GTA.TrackeventSet("BtnName");

    }

    void OnBtnQuitClick()
    {
        // closeDetail is set before NormalClose so the close reports the Quit result.
        closeDetail = (int)EResultType.Quit;
        NormalClose();
    }

    void OnBtnCheatDialogClick()
    {
        viewManager.PopupDialogByDef("CheatDialog");
        viewManager.GetDialog("CheatDialog").onClose.AddListener(delegate (int detail)
        {
            // If the current screen is not a PlayScreen, the cast gives null and nothing is done.
            PlayScreen currscreen = viewManager.GetCurrScreen() as PlayScreen;
            if (currscreen != null)
            {
                currscreen.SetOnkeyBtn();
            }
        });
    }

    /// <summary>
    /// 处理这个快捷键的过程
    /// </summary>
    private void DealCheat()
    {
        if (!ifCheat)
        {
            // The window is measured from the first click, not the last. With the default of 30,
            // the first click at t=100 sets timer, and clicks up to t=115 count. The 30th click
            // inside the window shows the button. A click at t=116 only resets the count to 0, and
            // the next click starts a new window.
            if (cheatCount == 0)
            {
                cheatCount++;
                timer = Time.time;
            }
            else if (Time.time - timer <= 15 && Time.time - timer >= 0)
            {
                cheatCount++;
            }
            else
            {
                cheatCount = 0;
            }
            if (cheatCount >= ShowCheatClickCount)
            {
                ifCheat = true;
                SetCheatMode();
            }
        }
    }
    /// <summary>
    /// 设置cheat界面的开关
    /// </summary>
    private void SetCheatMode()
    {
        // Shows or hides the cheat button according to the static flag.
        if (ifCheat)
        {
            OpenCheatMode();
        }
        else
        {
            CloseCheatMode();
        }
    }
    /// <summary>
    /// 关闭cheat界面的开关
    /// </summary>
    private void CloseCheatMode()
    {
        CheatBtn.SetActive(false);
    }

    private void OpenCheatMode()
    {
        CheatBtn.SetActive(true);
    }

    void OnBtnCheatClick()
    {
        DealCheat();
    }

}
