/*
 * Drives the screen shown after a level is won. OnLoad keeps the passed win info, and OnEnterBegin
 * hides the banner ad when a rating or questionnaire prompt may appear, then plays the entry
 * sound. OnEnterEnd blocks input, may schedule a dialog, and re-enables input either at once or
 * one second later. Buttons share to social platforms, open the rate dialog, or return home.
 */
using SYVORIX.UIFrame;
using UnityEngine;
using RalbeVex.Public;
using UnityEngine.UI;

public class FinishGameScreen : AY_ScreenView
{
    Player.LevelWinInfo winInfo;
    bool isShowRate;


    [SerializeField]
    string m_EnterBeginAudio = "FinishGame";

    public override void OnInit()
    {
        base.OnInit();

        AY_ViewUtil.TransformFullParent(rectTransform);
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // The as cast leaves winInfo null when args is not a LevelWinInfo.
        winInfo = args as Player.LevelWinInfo;
    }

    public override void OnEnterBegin()
    {
        base.OnEnterBegin();

        // Either prompt condition, checked against the pack count, hides the banner so it does not
        // sit under the dialog.
        if (RateHelper.RequireShowQuestionnaire(GameApp.levelMgr.packCount) || RateHelper.RequireShowRate(GameApp.levelMgr.packCount))
        {
            mADBannerMode = ADBannerMode.hide;
        }
        else
        {
            mADBannerMode = ADBannerMode.show;
        }

        if (!string.IsNullOrEmpty(m_EnterBeginAudio))
        {
            AY_AudioMgr.PlayLongSound(m_EnterBeginAudio);
        }
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        // Input stays disabled while ShowRate decides; when a dialog is scheduled, isShowRate is
        // set and re-enabling is left to the one second delayed callback.
        SetDisable();
        isShowRate = false;
        ShowRate();
        if(!isShowRate)
        {
            SetEnable();
        }
    }

    void OnAndroidBackClick()
    {
        OnBtnAfterFinishClick();
    }

    void ShowRate()
    {
        if (RateHelper.RequireShowRate(GameApp.levelMgr.packCount))
        {
            PopupRateDialog();
        }
    }

    void PopupQuDialog()
    {
        isShowRate = true;
        // The dialog opens one frame later rather than during the screen's enter callback.
        GameUtils.WaitForFramesDo(1, () =>
        {
            viewManager.PopupDialogByDef("QuestionnaireDialog");
        });
        // 委托关掉遮罩可能的完成时间太短了
        GameUtils.WaitForSecondsDo(1, () =>
        {
            this.SetEnable();
        });
    }

    void PopupRateDialog()
    {
        isShowRate = true;
        GameUtils.WaitForFramesDo(1, () =>
        {
            viewManager.PopupDialogByDef("QuestionnaireDialog");
        });
        GameUtils.WaitForSecondsDo(1, () =>
        {
            this.SetEnable();
        });
    }


    void OnBtnShareTClick()
    {
        ShareHelper.Share(ShareHelper.Platform.Twitter, false, (success, hasReward) =>
        {
        });
    }

    void OnBtnShareFClick()
    {
        ShareHelper.Share(ShareHelper.Platform.Facebook, false, (success, hasReward) =>
        {
        });
    }
	
	void OnBtnAfterFinishClick()
	{
		// Returns to HomeScreen using the back transition effect for this view.
		viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, SCREEN_BACK));
	}

    void OnBtnRateClick()
    {
        // The current dialog closes with no effect before the rate dialog opens, so they never
        // overlap.
        viewManager.CloseCurrDialog(AY_EffectType.None);
        viewManager.PopupDialogByDef("RateAppDialog");
    }
}
