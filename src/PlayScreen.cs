using System.Collections;
using RalbeVex.Public;
using SimpleJSON;
using SYVORIX;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gameplay screen. It plays, on its CoreController (the child "Core"), the level GameApp.Mode
/// and the player have chosen: the selected level (Normal, Crossy), the top master level, today's
/// daily level or the fetched puzzle. It gives the core's sounds, star rewards, praise and bonus
/// words their effects, opens the tutorials of this screen, hands a won level to the Player and
/// shows the win dialog, and then starts the next level or goes home. Hint and shuffle go to the
/// core.
/// </summary>
public class PlayScreen : AY_ScreenView
{
    [SerializeField]
    private CoreController m_CoreController;
    /// <summary>
    /// The coin counter; coin rewards land on it.
    /// </summary>
    [SerializeField]
    private Text m_CoinText;
    /// <summary>
    /// Free hint for a rewarded video, shown while such a video can be offered.
    /// </summary>
    [SerializeField]
    private GameObject m_VideoBtn;
    /// <summary>
    /// Debug button that wins the level at once, shown while the onekey test flag is on.
    /// </summary>
    [SerializeField]
    private GameObject m_OnekeyBtn;
    [SerializeField]
    private GameObject m_GoldLetterParticles;
    /// <summary>
    /// The word being swiped.
    /// </summary>
    [SerializeField]
    private Text m_PressedStrText;
    [SerializeField]
    private EncourageEffect m_EncourageEffect;
    [SerializeField]
    private ExtraWordsEffect m_ExtraWordsEffect;

    /// <summary>
    /// Shown once something is collected; opens the collection.
    /// </summary>
    public GameObject m_CollectionBtn;

    /// <summary>
    /// How many letter-press sounds ("OnClickCB/1".."/N") and right-word sounds ("OnCBToHP/1".."/N")
    /// the chosen sound variants have; the sound test dialog sets them.
    /// </summary>
    public int CharClickAudioCount = 7;
    public int WordRightAudioCount = 6;

    /// <summary>
    /// The core forbids leaving while a word or the level is being settled.
    /// </summary>
    private bool m_CanExit = true;
    private Coroutine m_VideoBtnCoroutine;

    public override void OnInit()
    {
        base.OnInit();
        m_CoreController.Init();
        m_CoreController.CharPressedSoundAction = PlayCharClickSound;
        m_CoreController.WordRightSoundAction = PlayWordRightSound;
        m_CoreController.WordRepeatSoundAction = PlayWordRepeatSound;
        m_CoreController.WordErrorSoundAction = PlayWordErrorSound;
        m_CoreController.onStarRewardAction = OnStarReward;
        m_CoreController.onBackInterfaceAction = OnBackInterface;
        m_CoreController.onLevelUp.AddListener(OnLevelUp);
        m_CoreController.onPressedStrChanged.AddListener(OnPressedStrChanged);
        m_CoreController.onPressedStrDisAble.AddListener(OnPressedStrDisAble);
        m_CoreController.onShowEncouragement.AddListener(m_EncourageEffect.Open);
        m_CoreController.onFindHideWord.AddListener(OnFindHideWord);
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        GetHintLightAnim.Instance.InitHintText(m_CoinText.gameObject);
        UpdateCoinText();
        GoodsManager.onGoodsIncrease.AddListener(OnGoodsCountChanged);
        GoodsManager.onGoodsDecrease.AddListener(OnGoodsCountChanged);
        m_CollectionBtn.SetActive(CollectionManager.Instance.ParseCollectionInfo().Count > 0);
        SetOnkeyBtn();
        StartLevel();
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        StartUpdateVideoBtn(true);
    }

    public override void OnExitBegin()
    {
        base.OnExitBegin();
        StopUpdateVideoBtn();
    }

    public override void OnUnload()
    {
        GoodsManager.onGoodsIncrease.RemoveListener(OnGoodsCountChanged);
        GoodsManager.onGoodsDecrease.RemoveListener(OnGoodsCountChanged);
        m_CoreController.UninitLevel();
        base.OnUnload();
    }

    #region level
    private void StartLevel()
    {
        GameMode mode = GameApp.Mode;
        int level;
        JSONNode levelJson;
        switch (mode)
        {
            case GameMode.Master:
                level = GameApp.player.TopMasterLevel;
                levelJson = GameApp.levelMgr.GetLevelInfo(LevelMgr.LEVEL_CATEG_MASTER, level);
                break;
            case GameMode.Daily:
                level = GameApp.levelMgr.CurrentDailyLevel;
                levelJson = GameApp.levelMgr.GetLevelInfo(LevelMgr.LEVEL_CATEG_DAILY, level);
                break;
            case GameMode.Fetched:
                level = GameApp.player.fetchedPuzzleID_Base10;
                levelJson = GetFetchedPuzzleJson(GameApp.player.fetchedPuzzle);
                break;
            default:
                level = GameApp.player.SelectedLevel;
                levelJson = GameApp.levelMgr.GetLevelInfo(LevelMgr.LEVEL_CATEG_NORMAL, level);
                break;
        }
        m_CoreController.InitLevel(mode, levelJson, level);
        m_CoreController.InitCharacters();
        m_CoreController.InitAnswer();
        m_CoreController.PlayCharEnterAnim(0, OnLevelEntered);

        LevelInfo levelInfo = m_CoreController.levelInfo;
        AY_GTA.TrackeventLevelBegin(level, levelInfo.mapSize, string.Join("_", levelInfo.words));
    }

    /// <summary>
    /// A shared puzzle travels as its letters and words only; the letters of its grid, empty cells
    /// left out, make the wheel.
    /// </summary>
    private JSONNode GetFetchedPuzzleJson(LevelInfo puzzle)
    {
        JSONNode json = JSONNode.Parse("{}");
        json["queue"] = puzzle.queue.Replace(LevelInfo.NULL_CHAR.ToString(), string.Empty);
        for (int i = 0; i < puzzle.words.Length; i++)
        {
            json["words"][i] = puzzle.words[i];
        }
        return json;
    }

    private void NextLevel()
    {
        m_CoreController.UninitLevel();
        StartLevel();
    }

    /// <summary>
    /// The win is recorded at once (progress, coins, the "levelUp" check for daily dialogs); the
    /// win dialog follows after the core's `delay`, which leaves its reward animations time.
    /// </summary>
    private void OnLevelUp(float delay)
    {
        int mapSize = m_CoreController.levelInfo.mapSize;
        int tryPressCount = m_CoreController.TryPressCount;
        int extraCount = m_CoreController.CurLevelExtraList.Count;
        Player player = GameApp.player;
        Player.LevelWinInfo winInfo;
        switch (m_CoreController.gameMode)
        {
            case GameMode.Master:
                winInfo = player.HandleMasterLevelUp(tryPressCount, mapSize, extraCount);
                break;
            case GameMode.Daily:
                winInfo = player.HandleDailyLevelWin(m_CoreController.Level, mapSize, tryPressCount);
                break;
            case GameMode.Fetched:
                winInfo = player.HandleFetchedLevelWin(mapSize, tryPressCount);
                break;
            default:
                // The win dialog flies the level reward to the counter, so the counter is not
                // updated here.
                winInfo = player.HandleNormalLevelUp(tryPressCount, mapSize, extraCount, 0.017f, false, m_CoreController.isNewLevel);
                break;
        }
        viewManager.Dispatch("levelUp");
        // The limited sale is offered once, after the first win, behind the win and daily dialogs.
        GameApp.player.ConditionEvent(RecordKey.ShowLimitedSale, () => LimitSale.Instance.QueueSale("auto"));
        WaitForSecondsDo(delay, () =>
        {
            ShowWin(winInfo);
        });
    }

    /// <summary>
    /// A level of a pack shows WinLevelDialog, the last level of a pack WinMainLevelDialog, and the
    /// game goes on with the next level; after the last level of all it goes home, which offers
    /// FinishGameDialog. A daily level shows FinishDailyDialog and goes home. The win dialogs show
    /// pack titles, so master levels show only the dialogs queued by the win (a daily reward) and go
    /// straight on (home after the last one), and a fetched puzzle goes home.
    /// </summary>
    private void ShowWin(Player.LevelWinInfo winInfo)
    {
        switch ((GameMode)winInfo.Mode)
        {
            case GameMode.Master:
                viewManager.ShowSequenceDialogs();
                if (GameApp.player.IsFinishMasterModeGame())
                {
                    GoHome(null);
                }
                else
                {
                    NextLevel();
                }
                break;
            case GameMode.DailyLevel:
                QueueWinDialog("FinishDailyDialog", winInfo, (int detail) =>
                {
                    GoHome(null);
                });
                break;
            case GameMode.Fetched:
                GoHome(null);
                break;
            default:
                string dlgName = winInfo.IsMainLevelFinished ? "WinMainLevelDialog" : "WinLevelDialog";
                QueueWinDialog(dlgName, winInfo, (int detail) =>
                {
                    if (winInfo.IsAllLevelFinished)
                    {
                        // HomeScreen shows FinishGameDialog for an argument holding '|'.
                        GoHome("FinishGame|" + winInfo.SelectedLevel);
                    }
                    else
                    {
                        NextLevel();
                    }
                });
                break;
        }
    }

    /// <summary>
    /// Queued first, ahead of the daily dialogs the level-up check may queue.
    /// </summary>
    private void QueueWinDialog(string dlgName, Player.LevelWinInfo winInfo, System.Action<int> onClose)
    {
        viewManager.AddDialog(dlgName, DialogPriority.First, winInfo, onClose);
        viewManager.ShowSequenceDialogs();
    }

    private void GoHome(object args)
    {
        viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, SCREEN_BACK), args);
    }
    #endregion

    #region core callbacks
    private void PlayCharClickSound(int index)
    {
        AudioHelper.PlaySound("OnClickCB/" + (Mathf.Min(index, CharClickAudioCount - 1) + 1));
    }

    /// <summary>
    /// The core passes the word length less one, so longer words rise in pitch.
    /// </summary>
    private void PlayWordRightSound(int index, bool isLast)
    {
        AudioHelper.PlaySound("OnCBToHP/" + Mathf.Clamp(index, 1, WordRightAudioCount));
    }

    private void PlayWordRepeatSound(int index)
    {
        AudioHelper.PlaySound("Highlight");
    }

    private void PlayWordErrorSound(int index)
    {
        AudioHelper.PlaySound("Error");
    }

    /// <summary>
    /// Star words and the gold letter pay `reward` coins, flown from the word to the counter.
    /// </summary>
    private void OnStarReward(Transform from, int coinCount, int reward, bool isUseHint)
    {
        CoinGroupManager.Instance.CoinIncrease(from, reward);
    }

    private void OnBackInterface(bool canExit)
    {
        m_CanExit = canExit;
    }

    private void OnPressedStrChanged()
    {
        m_PressedStrText.text = m_CoreController.pressedString;
    }

    private void OnPressedStrDisAble()
    {
        m_PressedStrText.text = string.Empty;
    }

    /// <summary>
    /// The first bonus word brings its tutorial, which points at the bonus words button; the core
    /// leaves the word showing while it is open.
    /// </summary>
    private void OnFindHideWord()
    {
        m_ExtraWordsEffect.Open();
        GameApp.player.ConditionEvent(RecordKey.HideWordsShow, () =>
        {
            return TutorialManager.Instance.ShowDialog(this, TutorialManager.DialogType.ExtraWordDlg);
        });
    }
    #endregion

    #region tutorials
    /// <summary>
    /// The letters are in place: the core takes input again (the core leaves that to a given
    /// callback), and the tutorial whose conditions hold opens, one at a time.
    /// </summary>
    private void OnLevelEntered()
    {
        OnBackInterface(true);
        TutorialManager tutorial = TutorialManager.Instance;
        // The first how-to-play; the dialog records its end.
        if (!AY_Data.GetBool("eventrecorder", RecordKey.FirstHTPEnd, false))
        {
            tutorial.ShowDialog(this, TutorialManager.DialogType.HandTutorialDialog, true, m_CoreController.levelInfo);
        }
        tutorial.ShowDialogForPlayScreen(this);
        // The crossword tutorial records its end itself.
        if (!AY_Data.GetBool("eventrecorder", CrossywordSaveDefine.ShowCrossyTutorial, false))
        {
            tutorial.ShowDialog(this, TutorialManager.DialogType.CrossyTutorialDlg);
        }
    }
    #endregion

    #region buttons
    private void OnBtnHintClick(AY_Button button)
    {
        if (!m_CoreController.IsInteractable())
        {
            return;
        }
        int cost = GameApp.UseHintCount;
        if (!m_CoreController.CanUseHint(cost))
        {
            // It offers the shop and hints for sharing.
            viewManager.PopupDialogByDef("MoreHintDialog");
            return;
        }
        // The core takes the coins from the item store itself.
        int before = GoodsManager.coinCount;
        m_CoreController.UseHint(cost);
        int spent = before - GoodsManager.coinCount;
        if (spent > 0)
        {
            GoodsManager.onGoodsDecrease.Invoke(spent, GoodsManager.COIN);
        }
    }

    /// <summary>
    /// The core turns the button's raycast back on when the letters have settled.
    /// </summary>
    private void OnBtnShuffleClick(AY_Button button)
    {
        if (!m_CoreController.IsInteractable())
        {
            return;
        }
        AudioHelper.PlaySound("Shuffle");
        m_CoreController.interactable = false;
        button.GetComponent<Image>().raycastTarget = false;
        m_CoreController.StartCoroutine(m_CoreController.ResetCharPosCor(0.2f, false, true));
    }

    /// <summary>
    /// PausedDialog closes with EResultType.Quit when the player leaves the level.
    /// </summary>
    private void OnBtnPauseClick(AY_Button button)
    {
        if (!m_CanExit)
        {
            return;
        }
        viewManager.PopupDialogByDef("PausedDialog");
        viewManager.GetDialog("PausedDialog").onClose.AddListener((int detail) =>
        {
            if (detail == (int)EResultType.Quit)
            {
                GoHome(null);
            }
        });
    }

    private void OnBtnVideoClick(AY_Button button)
    {
        viewManager.PopupDialogByDef("RefreshDialog");
    }

    private void OnBtnCollectionClick(AY_Button button)
    {
        viewManager.PopupDialogByDef("CollectionDisplayDialog");
    }

    private void OnBtnGoldClick(AY_Button button)
    {
        viewManager.PopupDialogByDef("ShopDialog");
    }

    /// <summary>
    /// The bonus words found in this level; once all the bonus words found reach the CoinsExtraWords
    /// task's goal, the dialog that pays its reward instead.
    /// </summary>
    private void OnBtnExtraClick(AY_Button button)
    {
        if (TaskManager.Instance.TaskCanComplete(TaskParams.COINS_EXTRA_WORDS))
        {
            viewManager.PopupDialogByDef("ExtraProgressDialog");
            return;
        }
        viewManager.PopupDialogByDef("BonusWordsListDialog", m_CoreController.CurLevelExtraList);
    }

    /// <summary>
    /// Definitions of the words found in this level, answers and bonus words.
    /// </summary>
    private void OnBtnDicClick(AY_Button button)
    {
        viewManager.PopupDialogByDef("DicDialog", m_CoreController.LevelWords);
    }

    private void OnBtnOnekeyClick(AY_Button button)
    {
        if (!m_CoreController.IsInteractable())
        {
            return;
        }
        m_CoreController.SkipCourseLevel();
    }
    #endregion

    #region members used by other views
    public void SetOnkeyBtn()
    {
        m_OnekeyBtn.SetActive(GameApp.player._onekey_test);
    }

    /// <summary>
    /// Shows the video button when a free-hint video can be offered; with keepUpdating it is checked
    /// again every second while the screen is shown, since videos load in the background.
    /// </summary>
    public void StartUpdateVideoBtn(bool keepUpdating)
    {
        StopUpdateVideoBtn();
        UpdateVideoBtn();
        if (keepUpdating)
        {
            m_VideoBtnCoroutine = StartCoroutine(UpdateVideoBtnCor());
        }
    }

    /// <summary>
    /// Plays the gold-letter particles drawn at `sortingOrder`, so a tutorial can raise them above
    /// its mask.
    /// </summary>
    public void PopUpGoldLetterParticles(int sortingOrder)
    {
        m_GoldLetterParticles.SetActive(true);
        foreach (Renderer particleRenderer in m_GoldLetterParticles.GetComponentsInChildren<Renderer>(true))
        {
            particleRenderer.sortingOrder = sortingOrder;
        }
        foreach (ParticleSystem particle in m_GoldLetterParticles.GetComponentsInChildren<ParticleSystem>(true))
        {
            particle.Play();
        }
    }
    #endregion

    private void StopUpdateVideoBtn()
    {
        if (m_VideoBtnCoroutine != null)
        {
            StopCoroutine(m_VideoBtnCoroutine);
            m_VideoBtnCoroutine = null;
        }
    }

    private IEnumerator UpdateVideoBtnCor()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(1f);
            UpdateVideoBtn();
        }
    }

    private void UpdateVideoBtn()
    {
        bool show = string.IsNullOrEmpty(AY_AdsUtils.AdRewardVideoShouldShow(AY_AdsUtils.TAG_RewardVideo_RefreshThreeTimes)) && AY_AdsUtils.IsRewardAdAvaliable();
        m_VideoBtn.SetActive(show);
    }

    private void OnGoodsCountChanged(int count, string itemId)
    {
        UpdateCoinText();
    }

    private void UpdateCoinText()
    {
        m_CoinText.text = GoodsManager.coinCount.ToString();
    }
}
