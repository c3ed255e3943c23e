/*
 * Runs the home screen. On load it reads config and player state to choose which buttons are
 * visible: video, no-ads, master level, data sync, collection and daily puzzle. It also fills the
 * name, coin and score texts and subscribes to goods, FB connect and buy-result events, which
 * OnUnload removes again. Entering starts the music and tiles the background; enter end runs the
 * once-per-version check and may pop the finish-game dialog. Button handlers open dialogs or
 * switch screens through viewManager, while Update uses the IsBreathing, ResetBreath and
 * StopBreath flags set by the level buttons to start or stop a delayed breathing effect on the
 * main level button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using DevelopEngine;
using System;
using UnityEngine.Events;

public class HomeScreen : AY_ScreenView,CollectionMoveDestElement
{
	public string m_PackScreenName = "MainLevelScreen";
	public Text HintCount;
	public Text ScoreCount;
	public GameObject btnDaily;
	public GameObject logoDaily;

	[SerializeField] private GameObject m_DatasyncBtn;
	[SerializeField] private GameObject m_DataSyncReward;
	public GameObject BgGird;
	public GameObject BgPrefab;

	public GameObject btn_MainLevel;
	public BoardDisplay boardDisplay;
	[SerializeField] private Text m_UserNameText;

	/// <summary>
	/// True while the settings dialog opened from this screen is showing; OnFBConnect then only
	/// refreshes the board instead of paying the sync reward.
	/// </summary>
	private bool isSettingOpen ;
	public AY_ViewType m_SettingViewType;
	private bool rewardCanReceived = false;
	private const string clickSoundPath = "OnButtonClick/1";
	private bool hasAddAction;
	/// <summary>
	/// Set in OnLoad when the argument is a non-empty string containing '|'; OnEnterEnd then pops
	/// FinishGameDialog.
	/// </summary>
	private bool needShowFinishGame ;
	/// <summary>
	/// Set when OnLoad receives exactly the string "delay"; OnEnterBegin then starts the music one
	/// frame later.
	/// </summary>
	private bool hasBeginDelay ;
	private float dailySurplusTime = -1;
	#region  ==== life cycle ====
	public override void OnInit()
	{
		base.OnInit();
	}

	/// <summary>
	/// Seconds BreathCorAnim waits after a reset before the main level button breathes again.
	/// </summary>
	private float delayBreathTime = 2.5f;

	/// <summary>
	/// Captured in OnLoad; gates both the no-ads button and whether AddBuyAction subscribes to buy
	/// results.
	/// </summary>
	private bool willShowAdsBtn = false;
	[SerializeField]
	private GameObject m_NoAdsBtn;


	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		// A non-string argument casts to null, so it neither delays nor shows the finish dialog.
		hasBeginDelay = (args as string) == "delay";
		needShowFinishGame = false;
		if (!hasBeginDelay)
		{
			string sArg = args as string;
			// For example "3|5" sets the flag and "3" does not; a delayed load never reaches this
			// check.
			if (!sArg.IsNullOrEmpty()  &&  sArg.Contains("|"))
			{
				needShowFinishGame = true;
			}
		}
		// Must be set before UpdateVideoBtnState and AddBuyAction below, which both read it.
		willShowAdsBtn = !RalbeVex.Public.AY_AdsUtils.IsRemoveAds();
		UpdateMasterDataSyncBtnState();
		UpdateVideoBtnState();
		UpdateCollectionBtn();
		UpdateNameText();
		UpdateDataShow();

		// Every subscription here is removed in OnUnload; a new one needs its matching removal
		// there, or the screen keeps handling events after unload.
		GoodsManager.onGoodsIncrease.AddListener(OnGoodsCountChanged);
		GoodsManager.onGoodsDecrease.AddListener(OnGoodsCountChanged);
		if (HintCount != null)
		{
			GetHintLightAnim.Instance.InitHintText(HintCount.gameObject);
		}

		UpdateDailyPuzzleBtn();

		FBHelper.onFBConnect.AddListener(OnFBConnect);
		FBHelper.onFBDisconnect.AddListener(OnFBDisconnect);
		AddBuyAction();
	}

	private void UpdateVideoBtnState()
	{

		string cfg = AY_Data.GetString("appparams", "reward_btn_dir", string.Empty);


		// Empty fields are dropped, so positions shift: "a|b|3" yields 3, but "a||3" has only two
		// fields and yields 0.
		string[] re = cfg.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);


		int remainder = 0;
		if (re.Length > 2)
		{
			int.TryParse(re[2], out remainder);
		}
		// With no video button, the no-ads button takes its place only while ads are not removed.
		if (remainder > 0)
		{
			m_VideoBtn.SetActive(true);
			m_NoAdsBtn.SetActive(false);
		}
		else
		{
			m_VideoBtn.SetActive(false);
			if (willShowAdsBtn)
			{
				m_NoAdsBtn.SetActive(true);
			}
			else
			{
				m_NoAdsBtn.SetActive(false);
			}
		}
	}

	private void UpdateMasterDataSyncBtnState()
	{
		int activeLevel = GameApp.player.TopLevel;
		int showLevel = AY_Data.GetInt("gameparams", "show_master_level", 100);
		bool show = AY_Data.GetBool("gameparams", "show_master_on", false);
		// The switch must be on and the top level strictly above the threshold (default 100), so
		// level 100 itself does not qualify; otherwise the data sync button state is refreshed
		// instead.
		if (show == true && activeLevel > showLevel)
		{
			m_MasterBtn.SetActive(true);
			m_BtnVideo.SetActive(false);
		}
		else
		{
			m_MasterBtn.SetActive(false);
			UpdateDatasyncBtn();
		}
	}

	private void UpdateCollectionBtn()
	{
		// Visible only when the parsed list is non-null and non-empty.
		List<string> collectionId = CollectionManager.Instance.ParseCollectionInfo();
		if ((collectionId != null) && (collectionId.Count > 0))
		{
			m_CollectionBtn.SetActive(true);
		}
		else
		{
			m_CollectionBtn.SetActive(false);
		}
	}

	private void UpdateNameText()
	{
		string name = AY_Data.GetString("taskrecorder", "UserName", string.Empty);
		ChangeNameText(name);
	}

	private void ChangeNameText(string name)
	{
		if (m_UserNameText == null)
		{
			return;
		}
		// An empty or missing name shows the generic welcome; a name "X" becomes "-X's-".
		if (name.IsNullOrEmpty())
		{
			m_UserNameText.text = "-Welcome-";
		}
		else
		{
			m_UserNameText.text = string.Format("-{0}'s-", name);
		}
	}

	private void OnNewVersionOnce()
	{
		int newVersion = AY_Data.GetInt("appcfg", "ver", 0);
		// The key includes the version, so the body runs once per version: version 23 writes
		// "VersionRun23" and later loads skip it.
		if (!AY_Data.GetBool("apprecorder", "VersionRun" + newVersion, false))
		{
			AY_Data.SetBool("apprecorder", "VersionRun" + newVersion, true);
			GameApp.player.TryFixProcess();
			int befer = AY_RalbeVex.GetVersionBeforeUpdate();
			// The dialog appears only when the tens bucket grows: from 19 to 21 compares 1 with 2
			// and shows it, from 21 to 23 compares 2 with 2 and does not.
			if (Mathf.FloorToInt(newVersion / 10f) > Mathf.FloorToInt(befer / 10f))
			{
				string dlgName = string.Empty;
				dlgName = "NewVersionDialog";
				viewManager.PopupDialogByDef(dlgName);
				// On close, canDoCheck is turned back on and "enterEnd" is dispatched one frame
				// later.
				viewManager.GetDialog(dlgName).onClose.AddListener((int detail) =>
				{
					GameApp.Instance.canDoCheck = true;
					GameUtils.WaitForFramesDo(1, () =>
					{
						viewManager.Dispatch("enterEnd");
					});
				});
			}
		}
	}
	public override void OnUnload()
	{
		// Mirrors the subscriptions made in OnLoad and AddBuyAction.
		GoodsManager.onGoodsIncrease.RemoveListener(OnGoodsCountChanged);
		GoodsManager.onGoodsDecrease.RemoveListener(OnGoodsCountChanged);
		FBHelper.onFBConnect.RemoveListener(OnFBConnect);
		FBHelper.onFBDisconnect.RemoveListener(OnFBDisconnect);
		RemoveBuyAction();
		base.OnUnload();
	}

	public override void OnEnterBegin()
	{
		base.OnEnterBegin();
		if (!hasBeginDelay)
		{
			AudioHelper.PlayResMusicFadein("Music");
		}
		else
		{
			// With the delay argument the music start waits one frame.
			WaitForFramesDo(1, () =>
		{
			AudioHelper.PlayResMusicFadein("Music");
		});
		}
		ProduceHomeBg();
	}

	public override void OnEnterEnd()
	{
		base.OnEnterEnd();
		OnNewVersionOnce();
		if (needShowFinishGame)
		{
			viewManager.PopupDialogByDef("FinishGameDialog");
		}
	}

	#endregion
	private void ProduceHomeBg()
	{
		float canvasHeight = RalbeVex.Public.AY_Utils.GetCanvasRoot().GetComponent<RectTransform>().rect.height;
		// Rounds up to cover the canvas: a 1920-high canvas with 700-high tiles gives ceil(2.74) =
		// 3 tiles.
		int count = Mathf.CeilToInt(canvasHeight / BgPrefab.GetComponent<RectTransform>().rect.height);
		for (int i = 0; i < count; i++)
		{
			GameObject one = GameObject.Instantiate(BgPrefab);
			one.SetActive(true);
			// Keeps the instantiated world position, then resets the scale to 1.
			one.transform.SetParent(BgGird.transform,true);
			one.transform.localScale = Vector3.one;
		}
	}

	#region  ==== button pressed ====

	System.Collections.IEnumerator AudioPlay()
	{
		yield return new WaitForSeconds(0.5f);
	}

	private void UpdateDataShow()
	{
		if (HintCount != null)
		{
			// HintCount shows GoodsManager's coin count.
			HintCount.text = GoodsManager.coinCount.ToString();
		}
		if (ScoreCount != null)
		{
			ScoreCount.text = GameApp.player.GameScore.ToString();
		}
	}

	private void OnBtnDataSyncClick()
	{
		viewManager.PopupDialogByDef("DataSyncDialog");
		// Result 1 from the sync dialog starts an FB connect; other results do nothing.
		viewManager.GetDialog("DataSyncDialog").onClose.AddListener((int detail) =>
		{
			if (detail == 1)
			{
				FBHelper.ConnectFBAndDoStackedOperation(FBHelper.ConnectCallback);
			}
		});
		AY_GTA.TrackeventSet("BtnDataSyncHome");
	}

	private void OnBtnFetchPuzzleClick()
	{
		viewManager.PopupDialogByDef("FetchPuzzleDialog");
	}

	private void OnBtnCreatePuzzleClick()
	{
		viewManager.GotoScreenForward("CreatePuzzleScreen");
	}

	private void OnBtnGoldClick()
	{
		viewManager.PopupDialogByDef("ShopDialog");
	}

	private void OnBtnCollectionClick()
	{
		viewManager.PopupDialogByDef("CollectionDisplayDialog");
	}

	private void OnBtnContactClick()
	{
		RalbeVex.Public.AY_WebView.ShowSupport();
	}

	private void OnBtnRemoveAdsClick()
	{
		string itemId = "noads";
		// Input is blocked and the loading HUD shown, then the purchase starts one frame later;
		// OnBuyResult re-enables both.
		viewManager.SetDisable();
		AY_ViewManager.SetLoadingHud(true, 8);
		GameUtils.WaitForFramesDo(1, () =>
		{
			GoodsManager.BuyCoin(itemId, true);
		});
	}

	private void OnBtnLeaderBoardClick()
	{
		FBHelper.ShowLeaderBoard();
	}

	private void OnBtnSettingClick()
	{
		// The setting view type chooses between a dialog over this screen and a separate screen.
		if (m_SettingViewType == AY_ViewType.Dialog)
		{
			isSettingOpen = true;
			viewManager.PopupDialogByDef("SettingDialog", GetEffectParam("SettingDialog", viewName, DIALOG_OPEN));
			// On close the board always refreshes, the name only when the result is 1, and
			// isSettingOpen is cleared.
			viewManager.GetDialog("SettingDialog").onClose.AddListener((int detail) =>
			{
				if (boardDisplay != null)
				{
					boardDisplay.UpdateBoard();
				}
				if (detail == 1)
				{
					UpdateNameText();
				}
				isSettingOpen = false;
			});
		}
		else
		{
			viewManager.GotoScreen("SettingScreen", GetEffectParam("SettingScreen", viewName, SCREEN_BACK));
		}
	}

	private void OnBtnShopClick()
	{
		viewManager.PopupDialogByDef("ShopDialog");
	}


	public void RemoveBuyAction()
	{
		// The flag prevents removing a listener that AddBuyAction never added.
		if (hasAddAction)
		{
			hasAddAction = false;
			GoodsManager.onBuyResult.RemoveListener(OnBuyResult);
		}
	}
	public void AddBuyAction()
	{
		if (willShowAdsBtn)
		{
			// The listener is added only while ads are still shown and no ShopDialog is currently
			// open.
			ShopDialog dlg = (viewManager.GetDialog("ShopDialog") as ShopDialog);
			if (dlg == null)
			{
				GoodsManager.onBuyResult.AddListener(OnBuyResult);
				hasAddAction = true;
			}
		}
	}
	private void OnBtnMainLevelClick()
	{
		IsBreathing = false;
		// ResetBreath makes the next Update restart the delayed breath on this button.
		ResetBreath = true;
		AY_GTA.TrackeventStartClick("btn_MainLevel");
		// The click sound is attached to the mask transition and plays when that animation starts.
		UnityAction eVe = delegate() {
			AY_AudioMgr.PlaySound(clickSoundPath);
		}; GetComponent<ScreenChangeByMaskAnim>().onPlayStart.AddListener(eVe);
		GameApp.player.UpdateMianLevel();
		// A finished main game goes to PackScreen instead of PlayScreen.
		if (GameApp.player.IsFinishGame())
		{
			viewManager.GotoScreen("PackScreen", GetEffectParam("PackScreen", viewName, SCREEN_FORWARD));
		}
		else
		{
			viewManager.GotoScreen("PlayScreen", GetEffectParam("PlayScreen", viewName, SCREEN_FORWARD));
		}
	}

	private void OnBtnMasterLevelClick()
	{
		IsBreathing = false;
		ResetBreath = false;
		// StopBreath makes Update return before any breath handling.
		StopBreath = true;
		btn_MainLevel.SetActive(false);
		btn_MainLevel.SetActive(true);
		m_MasterBtn.SetActive(false);
		m_MasterBtn.SetActive(true);
		AY_GTA.TrackeventStartClick("btn_MasterLevel");
		AY_AudioMgr.PlaySound(clickSoundPath);
		GameApp.player.UpdateMasterLevel();
		// When master mode is already finished, only tracking and the sound happen.
		if (!GameApp.player.IsFinishMasterModeGame())
		{
			viewManager.GotoScreen("PlayScreen", GetEffectParam("PlayScreen", viewName, SCREEN_FORWARD));
		}
	}

	private void OnBtnDailyLevelClick()
	{
		// Refreshes the daily button first; an ineffective daily level shows DailyFailedDialog
		// instead.
		UpdateDailyPuzzleBtn();
		AY_GTA.TrackeventDailyLevelEnter(GameApp.player.GetDailyLevelState(), "HomeScreen");
		GameApp.player.SaveDailyTopReachedLevel();
		if (GameApp.levelMgr.IsEffectiveDailyLevel)
		{
			GameApp.Mode = GameMode.Daily;
			viewManager.GotoScreen("PlayScreen", GetEffectParam("PlayScreen", viewName, SCREEN_FORWARD));
		}
		else
		{
			viewManager.PopupDialogByDef("DailyFailedDialog");
		}
	}

	private void OnBtnWatchVideoClick()
	{
		// Result 0 counts as success and any other value as failure; either way SetDisable is
		// followed by SetEnable in PressVideoPassLevel.
		AY_AdsUtils.ShowRewardAd((detail) =>
			{
				SetDisable();
				if (detail == 0)
				{
					PressVideoPassLevel(true);
				}
				else
				{
					PressVideoPassLevel(false);
				}
			}, "Default");

	}

	private void PressVideoPassLevel(bool Success = false)
	{
		if (Success)
		{
			Debug.LogError("reward ad show success .. ");
		}
		else
		{
			Debug.LogError("reward ad show failed .. ");
		}

		SetEnable();
	}

	private void OnAndroidBackClick()
	{
		viewManager.PopupDialogByDef("QuitGameDialog");
	}
	#endregion

	#region  === Callback  ====

	private void OnGoodsCountChanged(int count, string itemID)
	{
		if (HintCount != null)
		{
			Debug.LogError("before OnGoodsCountChanged hintcount = " + HintCount.text + ", after hintcount = " + HintCount.text);
			// Reads coinCount rather than the passed count, so increase and decrease share this
			// handler.
			HintCount.text = GoodsManager.coinCount.ToString();
		}
	}

	public void UpdateDailyPuzzleBtn()
	{
		if (logoDaily != null)
		{
			// The logo follows the effective flag and the button the separate reasonable flag, so
			// the button can show without the logo.
			logoDaily.SetActive(GameApp.levelMgr.IsEffectiveDailyLevel);
		}
		if (btnDaily != null)
		{
			if (!GameApp.levelMgr.IsReasonableDailyLevel)
			{
				btnDaily.SetActive(false);
			}
			else
			{
				btnDaily.SetActive(true);
			}
		}
	}

	private void UpdateDatasyncBtn()
	{
		if (TaskManager.Instance.CheckTaskAvailable("CoinsFBSync", true))
		{
			rewardCanReceived = true;
			m_DataSyncReward.SetActive(true);
		}
		else
		{
			m_DataSyncReward.SetActive(false);
		}
		int inSyncTaskId = AY_Data.GetInt("taskrecorder", "begin_sync_id", 0);
		int syncedTaskId = AY_Data.GetInt("taskrecorder", "sync_success_id", 0);
		// The sync counts as done only when begin and success ids match and are positive: 4 and 4
		// pass, 0 and 0 do not; with FB connected this takes the connect path.
		if (AY_Facebook.IsConnected() && inSyncTaskId == syncedTaskId && syncedTaskId > 0)
		{
			OnFBConnect();
		}
		else
		{
			OnFBDisconnect();
		}
	}

	private void OnFBConnect()
	{
		// Shared ending that hides the sync button and re-enables input, run after the coin
		// animation or the dialog close.
		UnityAction onConnectDo = () => {
			if (m_DatasyncBtn)
			{
				m_DatasyncBtn.SetActive(false);
			}
			SetEnable();
		};
		if (TaskManager.Instance.CheckTaskAvailable("CoinsFBSync", true))
		{
			int inSyncTaskId = AY_Data.GetInt("taskrecorder", "begin_sync_id", 0);
			int syncedTaskId = AY_Data.GetInt("taskrecorder", "sync_success_id", 0);
			if (AY_Facebook.IsConnected() && inSyncTaskId == syncedTaskId && syncedTaskId > 0)
			{
				// With settings open no reward is paid here; only the button and board update.
				if (isSettingOpen)
				{
					if (m_DatasyncBtn)
					{
						m_DatasyncBtn.SetActive(false);
					}
					UpdateBoardInfo();
				}
				else
				{
					// Input stays disabled until the coin animation ends, or until the two-frame
					// check finds no FBSuccessDialog.
					SetDisable();
					if (TaskManager.Instance.CheckTaskAvailable("CoinsFBSync", true))
					{
						TaskManager.Instance.CompleteTask("CoinsFBSync", true, false, true);
					}
					// Read after completion and captured for the coin animation.
					int reward = TaskManager.Instance.GetRewardByName("CoinsFBSync");
					GameUtils.WaitForFramesDo(2, () =>
					{
						AY_DialogView dlg = viewManager.GetDialog("FBSuccessDialog");
						if (dlg != null)
						{
							dlg.onClose.AddListener((int detail) => {
								CoinGroupManager.Instance.CoinIncrease(m_DataSyncReward.transform, reward, true, () =>
								{
									onConnectDo();
								}
								);
								UpdateBoardInfo();
							});
						}
						else
						{
							SetEnable();
						}
					});
				}
			}
		}
		else
		{
			// Without an available task there is no reward; the button hides when the success
			// dialog closes, or at once if none is open.
			GameUtils.WaitForFramesDo(2, () =>
			{
				AY_DialogView dlg = viewManager.GetDialog("FBSuccessDialog");
				if (dlg != null)
				{
					dlg.onClose.AddListener((int detail) => {
						onConnectDo();
						UpdateBoardInfo();
					});
				}
				else
				{
					onConnectDo();
				}
			});
		}
	}

	private void OnFBDisconnect()
	{
		if (m_DatasyncBtn)
		{
			m_DatasyncBtn.SetActive(true);
			bool canReward = TaskManager.Instance.CheckTaskAvailable("CoinsFBSync", true);
			// The reward badge follows task availability even while disconnected.
			m_DataSyncReward.SetActive(canReward);
		}
	}

	private void UpdateBoardInfo()
	{
		if (boardDisplay != null)
		{
			boardDisplay.UpdateBoard();
		}
		UpdateNameText();
	}

	#endregion
	[SerializeField]
	private GameObject m_VideoBtn;
	[SerializeField]
	private GameObject m_MasterBtn;
	[SerializeField]
	private GameObject m_CollectionBtn;
	private string timeShow;
	[SerializeField] Text m_TimeText ;
	[SerializeField] GameObject m_BtnVideo;
	private bool IsBreathing = false;
	private bool ResetBreath = false;
	private bool StopBreath = false;
	Coroutine breathCor = null;
	/// <summary>
	/// Full opacity with the timer text visible, or half opacity with it hidden; GetAddComponent
	/// provides the CanvasGroup.
	/// </summary>
	void SetWatchVideoBtnState(bool state = true)
	{
		if (state == true)
		{
			m_BtnVideo.GetAddComponent<CanvasGroup>().alpha = 1;
			m_TimeText.gameObject.SetActive(true);

		}
		else
		{
			m_BtnVideo.GetAddComponent<CanvasGroup>().alpha = 0.5f;
			m_TimeText.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Seconds left until local midnight: at 23:00:00 this is 3600.
	/// </summary>
	public static float DailySurplusTime()
	{
		System.DateTime cur = System.DateTime.Now;
		
		System.DateTime dt = cur.Date;

		System.DateTime ndt = dt.AddDays(1);
		
		return (float)(ndt - cur).TotalSeconds;
	}
	/// <summary>
	/// Formats seconds as hh:mm:ss with two-digit parts, hours wrapping at 24; negative input gives
	/// zeros, and 3725.4 gives "01:02:05".
	/// </summary>
	string getTime( float time)
	{
		if (time < 0)
		{
			return "00:00:00" ;
		}
		string s = string.Empty;
		int hh = Mathf.FloorToInt(time / 3600 % 24);
		if (hh / 10 >= 1)
		{
			s += string.Empty + hh;
		}
		else
		{
			s += "0" + hh;
		}
		int mm = Mathf.FloorToInt(time / 60 % 60);
		if (mm / 10 >= 1)
		{
			s += ":" + mm;
		}
		else
		{

			s += ":0" + mm;
		}
		int ss = Mathf.FloorToInt(time % 60);
		if (ss / 10 >= 1)
		{
			s += ":" + ss;
		}
		else
		{
	
			s += ":0" + ss;
		}
		return s;
	}
	void OnApplicationFocus(bool isFocus)
	{
		// Refreshes the midnight countdown whenever the app regains focus.
		if (isFocus)
		{
			dailySurplusTime = DailySurplusTime();
		}
	}


	protected override void Update()
	{
		base.Update();
		if (StopBreath)
		{
			return;
		}
		// Order matters: a blocked state stops the effect first, then a pending reset restarts it,
		// then a free screen with no running effect starts one; every restart waits
		// delayBreathTime.
		if ((!CanDoBreath()) && (IsBreathing))
		{
			IsBreathing = false;
			StopHintBtnBreathEffect();
		}

		if (ResetBreath == true)
		{
			ResetHintBtnBreathEffect();
			ResetBreath = false;
			IsBreathing = true;
		}

		if ((CanDoBreath()) && (!IsBreathing))
		{
			IsBreathing = true;
			ResetHintBtnBreathEffect();
		}
	}

	private bool CanDoBreath()
	{
		// Breathing is allowed only with no dialogs open and no tutorial dialog.
		int i = AY_ViewManager.main.GetDialogCount();
		if ((TutorialManager.Instance.dlgView != null) || (i > 0))
		{
			return false;
		}

		return true;
	}
	
	private void ResetHintBtnBreathEffect()
	{
		// Cancelling the pending start first keeps at most one delayed start running.
		if (breathCor != null)
		{
			StopCoroutine(breathCor);
			breathCor = null;
		}
		BreathEffect be = btn_MainLevel.GetComponent<BreathEffect>();
		be.StopBreath(true);
		// The button stops now and breathes again after the delay.
		breathCor = StartCoroutine(BreathCorAnim(be, delayBreathTime));
	}

	private void StopHintBtnBreathEffect()
	{
		if (breathCor != null)
		{
			StopCoroutine(breathCor);
			breathCor = null;
		}
		BreathEffect be = btn_MainLevel.GetComponent<BreathEffect>();
		be.StopBreath(true);

	}

	System.Collections.IEnumerator BreathCorAnim(BreathEffect be, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		be.StartBreath(true);
	}

	[SerializeField]
	private GameObject collectionMoveDest;
	/// <summary>
	/// Returns the serialized collectionMoveDest object.
	/// </summary>
	public GameObject destElement
	{
		get
		{
			return collectionMoveDest;
		}
	}
	#region buy
	void OnBuyResult(int feedback, int buyId, string goodsId, int coinCount)
	{
		// Input and the HUD enabled for the no-ads purchase are released for every feedback value.
		viewManager.SetEnable();
		AY_ViewManager.SetLoadingHud(false, 8);
		// Feedback 0 hides the no-ads button once ads are removed and 1 shows the failure dialog,
		// unless the shop is open and shows its own; other values only release the HUD.
		if (feedback == 0)
		{
			UpdateRemoveAdsBtn();
		}
		else if (feedback == 1 && viewManager.GetDialog("ShopDialog") == null)
		{
			viewManager.PopupDialogByDef("ShopFailedDialog", buyId);
		}
	}


	public void UpdateRemoveAdsBtn()
	{
		if(m_NoAdsBtn)
		{
			// Hidden once ads are removed.
			m_NoAdsBtn.SetActive(!AY_AdsUtils.IsRemoveAds());
		}
	}
	#endregion

}
