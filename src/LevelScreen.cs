/*
 * Lists every level of the pack in player.SelectedMainLevel as grid items and marks each one done,
 * current or locked against the player's top progress. OnLoad builds the LevelInfo array and picks
 * a scroll target. It can then prefetch thumbnails around that target before the grid is filled,
 * and Update holds back the load-updated callback and OnAfterLoadUpdated until thumbnailsCached is
 * set. During entry the grid can stay hidden, with input disabled, until PlayItemsAnim reveals it;
 * OnEnterEnd then runs the rate, data-sync, tutorial and review checks. Clicking an item opens
 * PlayScreen for that sub-level, and back returns to m_PackScreenName. Every frame, the breathing
 * effect on children named "Arrow" is started or stopped depending on whether any dialog or
 * tutorial is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SYVORIX;
using SYVORIX.UIFrame;
using RalbeVex.Public;


/// <summary>
/// Level screen.
/// 显示一个Pack下的所有关卡
/// </summary>
public class LevelScreen : AY_ScreenView
{
    #region INSPECTOR_FIELDS

    /// <summary>
    /// In view item count. use for sync load thumbnails
    /// </summary>
    [SerializeField]
    int m_InViewItemCount = 9;

    /// <summary>
    /// The m_ grid view.
    /// </summary>
    [SerializeField]
    AY_GridView m_GridView;

    /// <summary>
    /// The m_ deviation.
    /// 值加在item高度和一半偏移
    /// </summary>
    [SerializeField]
    int m_Deviation;

    /// <summary>
    /// whether cache thumbnail data or not
    /// </summary>
    [SerializeField]
    bool m_CacheThumbnail;

    /// <summary>
    /// The m_ pack image.
    /// </summary>
    [SerializeField]
    Image m_PackImage;

    /// <summary>
    /// The m_ level bg.
    /// </summary>
    [SerializeField]
    Sprite m_LevelBg;

    /// <summary>
    /// The m_ title text.
    /// </summary>
    [SerializeField]
    Text m_TitleText;

    /// <summary>
    /// Optional label showing the hint total; OnGoodsCountChanged refreshes it whenever
    /// GoodsManager reports a change.
    /// </summary>
    [SerializeField]
    Text m_HintText;

    /// <summary>
    /// Optional label showing the coin total, refreshed the same way as the hint label.
    /// </summary>
    [SerializeField]
    Text m_CoinText;

    /// <summary>
    /// The m_ level title.
    /// </summary>
    [SerializeField]
    GameObject m_LevelTitle;

    /// <summary>
    /// Progress fills each item's description with GetLevelProgress text; Trace leaves the
    /// description empty.
    /// </summary>
    [SerializeField]
    DescContent m_DescContent;

    /// <summary>
    /// When true, OnLoad sets grid alpha to 0 and disables input, and PlayItemsAnim undoes both
    /// after m_ItemsAnimDelay seconds.
    /// </summary>
    [SerializeField]
    bool m_PlayItemsAnimOnEnter = true;

    [SerializeField]
    float m_ItemsAnimDelay = 0.3f;

    #endregion

    /// <summary>
    /// The m_ need scroll end.
    /// </summary>
    [NonSerialized]
    bool m_needScrollEnd = false;

    /// <summary>
    /// The m_ manu scroll end.
    /// </summary>
    bool m_manuScrollEnd = false;

    /// <summary>
    /// The levels info.
    /// </summary>
    private LevelInfo[] levelsInfo;

    /// <summary>
    /// The level items.
    /// </summary>
    private List<AY_GridView.GridItem> levelItems = new List<AY_GridView.GridItem>();

    /// <summary>
    /// The scroll pos.
    /// </summary>
    private int scrollPos;

    /// <summary>
    /// The m_ init scroll pos.
    /// </summary>
    private float m_InitScrollPos = -1f;

    /// <summary>
    /// The thumbnails cached.
    /// </summary>
    private bool thumbnailsCached;

    /// <summary>
    /// The m_ pack screen name.
    /// </summary>
    [SerializeField]
    string m_PackScreenName = "MainLevelScreen";

    /// <summary>
    /// The request show pack.
    /// </summary>
    private const int requestShowPack = 7;

    /// <summary>
    /// The level scene tutor dlg.
    /// </summary>
    private LevelSceneTutorialDialog levelSceneTutorDlg;

    /// <summary>
    /// The level scene step.
    /// </summary>
    private int levelSceneStep;

    /// <summary>
    /// The delay breath time.
    /// </summary>
    float delayBreathTime = 1.5f;

    /// <summary>
    /// The is breathing.
    /// </summary>
    private bool IsBreathing;

    /// <summary>
    /// The reset breath.
    /// </summary>
    private bool ResetBreath;

    /// <summary>
    /// The stop breath.
    /// </summary>
    private bool StopBreath;

    /// <summary>
    /// The breath cor.
    /// </summary>
    private Coroutine breathCor;

    /// <summary>
    /// The description content.
    /// </summary>
    public enum DescContent
    {
        /// <summary>
        /// 过关进度
        /// </summary>
        Progress,

        /// <summary>
        /// 评分
        /// </summary>
        Trace
    }

    /// <summary>
    /// Gets the level mgr.
    /// </summary>
    /// <value>
    /// The level mgr.
    /// </value>
    private LevelMgr levelMgr
    {
        get { return GameApp.levelMgr; }
    }

    /// <summary>
    /// Gets the player.
    /// </summary>
    /// <value>
    /// The player.
    /// </value>
    private Player player
    {
        get { return GameApp.player; }
    }

    /// <summary>
    /// Raises the initialize event.
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();
        // The grid has to be initialised here because OnLoad adds items to it.
        m_GridView.Init();
    }

    /// <summary>
    /// Raises the load event.
    /// </summary>
    /// <param name="args">Arguments.</param>
    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        if (m_HintText)
        {
            // The arguments are ignored; each call rereads both the hint and coin totals, so
            // either call fills both labels.
            OnGoodsCountChanged(0, "hint");
        }

        if (m_CoinText)
        {
            OnGoodsCountChanged(0, "coin");
        }

        // These three subscriptions are removed again in OnUnload.
        GoodsManager.onGoodsIncrease.AddListener(OnGoodsCountChanged);
        GoodsManager.onGoodsDecrease.AddListener(OnGoodsCountChanged);

        FBHelper.onFBConnect.AddListener(OnFBConnect);


        //没有Title的游戏会为空
        if (m_TitleText != null)
        {
            SetText(m_TitleText, GameApp.levelMgr.GetMainLevelTitle(player.SelectedMainLevel));
        }

        SetPackImage();

        m_GridView.autoItemEnterAnim = false;

        // Pack numbers are 1-based, so pack N reads packs[N-1]; sub-level j+1 is stored at
        // levelsInfo[j].
        int mainLevel = player.SelectedMainLevel;
        int levelCount = levelMgr.packs[mainLevel - 1].levelCount;
        levelsInfo = new LevelInfo[levelCount];
        for (int j = 0; j < levelCount; j++)
        {
            int subLevel = j + 1;
            int level = levelMgr.ConvertToLevel(mainLevel, subLevel);
            LevelInfo li = new LevelInfo();
            li.FromJson(levelMgr.GetLevelInfo("levels", level));
            // levelId is set to the global level number after the JSON has been parsed.
            li.levelId = level;
            levelsInfo[j] = li;
        }

        // In the player's current top pack, the target is the TopSubLevel item, with a 0-based
        // index (TopSubLevel 4 gives index 3). Any other pack targets levelCount, one past the
        // last index, and is flagged for the ScrollToZero handling in FitAdBanner.
        if (mainLevel == player.TopMainLevel)
        {
            scrollPos = player.TopSubLevel - 1;

            //OnAfterLoadUpdated时或许还没有ScrollZero，
            //但当FitAD时会激活m_Scroll滚动，故在FitAD时动画配合滚动
            if (player.TopSubLevel == levelCount)
            {
                // Reaching the last level of the top pack is flagged the same way as a non-top
                // pack.
                m_needScrollEnd = true;
            }
        }
        else
        {
            scrollPos = levelMgr.packs[mainLevel - 1].levelCount;
            m_needScrollEnd = true;
        }

        // Grid building is wrapped in a delegate so it can run either now or after the thumbnails
        // arrive.
        Action initGridView = () =>
        {
            if (m_PlayItemsAnimOnEnter)
            {
                m_GridView.alpha = 0;
                SetDisable();
            }

            InitGridView();
        };

        // Without caching, the flag is set at once so Update can fire the load-updated step. With
        // caching, CacheThumbnails sets it only after the grid has been built.
        if (!m_CacheThumbnail)
        {
            thumbnailsCached = true;
            initGridView();
        }
        else
        {
            CacheThumbnails(initGridView);
        }
    }

    /// <summary>
    /// Fits the ad banner.
    /// </summary>
    /// <param name="forAlreadyShow">If set to <c>true</c> for already show.</param>
    public override void FitAdBanner(bool forAlreadyShow = false)
    {
        // With forAlreadyShow the offset follows the banner actually on screen; without it, the
        // offset follows the prediction from GetAdBannerMode and GetAdBannerMaxHeight. Either way
        // the bottom offset is the banner height or 0.
        Debug.Log("FitAdBanner");
        //与请教我评价方法对齐
        if (forAlreadyShow)
        {
            if (AY_AdsUtils.IsADBannerAlreadyShow())
            {
                rectTransform.TransformSetBottomOffset(AY_AdsUtils.GetADBannerHeight());

                // m_InitScrollPos starts at -1, meaning unset. The first call that finds a banner
                // showing while m_needScrollEnd is set records the current scroll y as a baseline.
                if (m_needScrollEnd && m_InitScrollPos < 0)
                {
                    //获取刷新完成后的scrollpos
                    m_InitScrollPos = m_GridView.GetScrollRectPos().y;
                }
            }
            else
            {
                rectTransform.TransformSetBottomOffset(0);
            }
        }
        //与手动Refresh对齐
        else
        {
            if (AY_AdsUtils.IsADBannerWillShow(GetAdBannerMode(), GetAdBannerMaxHeight()))
            {
                rectTransform.TransformSetBottomOffset(AY_AdsUtils.GetADBannerHeight());
            }
            else
            {
                rectTransform.TransformSetBottomOffset(0);
            }
        }

        if (m_needScrollEnd)
        {
            // While y is at or below the baseline, the grid snaps back with ScrollToZero and the
            // method stops. While the baseline is still -1, only a y of -1 or lower qualifies.
            if (m_GridView.GetScrollRectPos().y <= m_InitScrollPos)
            {
                m_GridView.ScrollToZero();
                return;
            }
        }

        // m_manuScrollEnd is set by the questionnaire close handler in PopupQuDialog.
        if (m_manuScrollEnd)
        {
            m_GridView.ScrollToZero();
        }
    }

    /// <summary>
    /// Raises the unload event.
    /// </summary>
    public override void OnUnload()
    {
        base.OnUnload();

        if (m_CacheThumbnail)
        {
            // The thumbnail cache is cleared only if this screen filled it.
            LevelThumbnailCreater.instance.ClearCache();
        }

        // This removes the click listener that InitGridView added.
        m_GridView.onItemPointerClick.RemoveListener(OnGridItemClick);

        GoodsManager.onGoodsIncrease.RemoveListener(OnGoodsCountChanged);
        GoodsManager.onGoodsDecrease.RemoveListener(OnGoodsCountChanged);

        FBHelper.onFBConnect.RemoveListener(OnFBConnect);
    }

    /// <summary>
    /// Raises the enter begin event.
    /// </summary>
    public override void OnEnterBegin()
    {
        base.OnEnterBegin();

        // Scrolling is blocked during the enter transition and turned back on in OnEnterEnd.
        m_GridView.scrollEnabled = false;
        if (m_PlayItemsAnimOnEnter)
        {
            StartCoroutine(PlayItemsAnim());
        }
    }

    /// <summary>
    /// Raises the enter finish event.
    /// </summary>
    public override void OnEnterEnd()
    {
        m_GridView.scrollEnabled = true;
        m_GridView.autoItemEnterAnim = true;

        // The rate and data-sync checks run first. The tutorial appears only while the
        // ShowLevelSceneTutorial flag in eventrecorder is false, and the review condition runs
        // after base.OnEnterEnd.
        ShowRate();
        ShowDatasync();

        if (!AY_Data.GetBool("eventrecorder", "ShowLevelSceneTutorial", false))
        {
            TutorialManager.Instance.ShowDialog(this, TutorialManager.DialogType.LevelSceneTutorialDlg);
        }

        base.OnEnterEnd();

        // ShowRequestReview is passed as a callback; its return value reports whether a review was
        // requested.
        player.ConditionEvent("ShowRequestReview", ShowRequestReview);
    }

    /// <summary>
    /// Shows the request review.
    /// </summary>
    /// <returns><c>true</c>, if request review was shown, <c>false</c> otherwise.</returns>
    private bool ShowRequestReview()
    {
        //卡片房弹评分条件：
        //第7关卡包（火车卡片房）的第一关完成时
        bool isRetVal = false;
        // Holds only when the selected pack is pack 7 and is also the pack that contains
        // player.TopLevel.
        if (player.SelectedMainLevel == requestShowPack && player.SelectedMainLevel == levelMgr.ConvertToPack(player.TopLevel))
        {
            AY_Review.RequestReview();
            isRetVal = true;
        }
        return isRetVal;
    }

    /// <summary>
    /// Caches the thumbnails.
    /// </summary>
    /// <param name="cachedCallback">Cached callback.</param>
    private void CacheThumbnails(Action cachedCallback)
    {
        // The window holds at most m_InViewItemCount items, starts at scrollPos and is clamped to
        // fit. With 20 levels, 9 in view and scrollPos 15, the start is min(11, 15) = 11, so
        // levels 11 to 19 are fetched. With 5 levels, 5 are fetched starting at 0.
        int cacheCount = m_InViewItemCount;
        cacheCount = Mathf.Min(cacheCount, levelsInfo.Length);

        int index = scrollPos;
        index = Mathf.Max(0, Mathf.Min(levelsInfo.Length - cacheCount, index));

        int cmplCount = 0;
        // Counts finished fetches. When the count reaches cacheCount, the grid is built and then
        // the flag is set. With zero levels the loop never runs, so this callback is never called
        // and thumbnailsCached stays false.
        Action<Sprite> onCaptureCompleted = (sp) =>
        {
            cmplCount++;

            if (cmplCount >= cacheCount)
            {
                cachedCallback();
                thumbnailsCached = true;
            }
        };

        for (int i = index; i < index + cacheCount; i++)
        {
            LevelInfo li = levelsInfo[i];
            LevelThumbnailCreater.instance.FetchThumbnail(li.queue, li.mapSize, true, onCaptureCompleted);
        }
    }

    /// <summary>
    /// Plaies the items anim.
    /// </summary>
    /// <returns>The items anim.</returns>
    IEnumerator PlayItemsAnim()
    {
        // Reveals the grid, plays the item entry animation and re-enables input after the delay.
        yield return new WaitForSeconds(m_ItemsAnimDelay);

        m_GridView.alpha = 1;
        m_GridView.PlayItemsEnterAnim();

        SetEnable();
    }

    /// <summary>
    /// Inits the grid view.
    /// </summary>
    private void InitGridView()
    {
        // Uses the same pack lookup as OnLoad, so levelsInfo must already hold levelCount entries.
        int mainLevel = player.SelectedMainLevel;
        int levelCount = levelMgr.packs[mainLevel - 1].levelCount;
        for (int i = 0; i < levelCount; i++)
        {
            int subLevel = i + 1;
            int level = levelMgr.ConvertToLevel(mainLevel, subLevel);
            LevelInfo li = levelsInfo[i];

            // The canvas width is passed to every item as bgWidth.
            float levelIconBgWidth = AY_Utils.GetCanvasRoot().GetComponent<RectTransform>().rect.width;

            Hashtable ht = new Hashtable();
            ht["level"] = li;
            // All levels of earlier packs are Done. Otherwise each sub-level is compared with
            // TopSubLevel: with TopSubLevel 3, sub-levels 1 and 2 are Done, 3 is Doing and 4
            // onward are Locked.
            if (mainLevel < player.TopMainLevel)
            {
                ht["progressState"] = (int)LevelItem.ProgressState.Done;
            }
            else
            {
                if (subLevel < player.TopSubLevel)
                {
                    ht["progressState"] = (int)LevelItem.ProgressState.Done;
                }
                else if (subLevel > player.TopSubLevel)
                {
                    ht["progressState"] = (int)LevelItem.ProgressState.Locked;
                }
                else
                {
                    ht["progressState"] = (int)LevelItem.ProgressState.Doing;
                }
            }
            ht["bgWidth"] = levelIconBgWidth;
            ht["index"] = i;

            // The caption formats the localized SubLevel1 text with the global level number. The
            // last argument is true for earlier packs, or when the sub-level is at most
            // TopSubLevel.
            AY_GridView.GridItem gi = m_GridView.AddItem(
                                          string.Format(AY_Localization.GetViewText(viewName, "SubLevel1"), level),
                                          null,
                                          m_DescContent == DescContent.Trace ? string.Empty : GetLevelProgress(level),
                                          mainLevel < player.TopMainLevel ? true : subLevel <= player.TopSubLevel, ht);
            // levelItems keeps the same order as the grid items; OnFBConnect relies on this to
            // replace entries by index.
            levelItems.Add(gi);
        }

        SetSubLevelBg();

        // The scroll to the target uses m_Deviation as an offset, and the click listener is
        // attached only after all items exist.
        m_GridView.ScrollTo(scrollPos, true, m_Deviation);
        m_GridView.onItemPointerClick.AddListener(OnGridItemClick);
    }

    /// <summary>
    /// 获取关卡总进度描述
    /// </summary>
    /// <returns>The level progress.</returns>
    /// <param name="level">Level.</param>
    string GetLevelProgress(int level)
    {
        string ret;
        bool ad = false;
        int used = 0;
        int pack;
        int subLevel;
        // The global level is split into pack and sub-level for the hint-usage query.
        levelMgr.ConvertToPackAndSubLevel(level, out pack, out subLevel);
        GameApp.player.HintGetLevelUsedCount(pack, subLevel, out ad, out used);

        // The returned text depends only on this comparison. With TopLevel 15, level 12 gets
        // SubLevelA1 and levels 15 and above get SubLevelA2.
        ad = level < player.TopLevel;

        ret = ad ? AY_Localization.GetViewText(viewName, "SubLevelA1") : AY_Localization.GetViewText(viewName, "SubLevelA2");
        return ret;
    }

    /// <summary>
    /// Sets the pack image.
    /// </summary>
    private void SetPackImage()
    {
        if (m_PackImage != null)
        {
            int mainLevel = GameApp.player.SelectedMainLevel;
            // The pack number is zero-padded to three digits in the path: pack 7 gives 007 and
            // pack 12 gives 012.
            string levelIconName = mainLevel > 9 ? "GameSprite/LevelIconSmall/0" + mainLevel : "GameSprite/LevelIconSmall/00" + mainLevel;

            m_PackImage.enabled = true;
            m_PackImage.sprite = Resources.Load<Sprite>(levelIconName);
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    protected override void Update()
    {
        //async refresh layout info
        if (onInitInvoked)
        {
            // Each layout callback runs once, on the first Update after its flag is raised. The
            // load callback also waits for thumbnailsCached.
            onInitUpdated(this);
            onInitInvoked = false;
        }

        //async refresh layout info
        if (onLoadInvoked && thumbnailsCached)
        {
            onLoadUpdated(this);
            onLoadInvoked = false;
            OnAfterLoadUpdated();
        }

        // The breath state is re-evaluated every frame.
        UpdateBreathState();
    }

    /// <summary>
    /// Raises the android back click event.
    /// </summary>
    private void OnAndroidBackClick()
    {
        // Back is ignored while a tutorial dialog is open.
        if (TutorialManager.Instance.dlgView != null)
        {
            return;
        }
        OnBtnBackClick();
    }

    /// <summary>
    /// Dos the android back response.
    /// </summary>
    private void DoAndroidBackResponse()
    {
        // The tutorial dialog is looked up once and then reused. Step 0 presses its close button,
        // step 1 presses OK1, and later steps only advance the counter.
        if (levelSceneTutorDlg == null)
        {
            levelSceneTutorDlg = TutorialManager.Instance.dlgView as LevelSceneTutorialDialog;
        }
        if (levelSceneStep == 0)
        {
            levelSceneTutorDlg.OnBtnCloseClick();
        }
        else if (levelSceneStep == 1)
        {
            levelSceneTutorDlg.OnBtnOK1Click();
        }
        levelSceneStep++;
    }

    /// <summary>
    /// Raises the grid item click event.
    /// </summary>
    /// <param name="item">Item.</param>
    private void OnGridItemClick(AY_GridView.GridItem item)
    {
        // Any open tutorial loses its dash lines and is closed before play starts.
        if (TutorialManager.Instance.dlgView != null)
        {
            TutorialManager.Instance.DisableDashLines(TutorialManager.Instance.dlgView);
            viewManager.CloseView(TutorialManager.Instance.dlgView);
        }

        AudioHelper.PlaySound("OnButtonClick", string.Empty);
        //修改默认选中关卡
        GameApp.player.SelectedSubLevel = item.itemIndex + 1;
        GameApp.Mode = GameMode.Normal;
        viewManager.GotoScreen("PlayScreen", GetEffectParam("PlayScreen", viewName, SCREEN_FORWARD));
    }

    /// <summary>
    /// Raises the goods count changed event.
    /// </summary>
    /// <param name="count">Count.</param>
    /// <param name="itemID">Item I.</param>
    void OnGoodsCountChanged(int count, string itemID)
    {
        if (m_HintText != null)
        {
            m_HintText.text = GoodsManager.GetItemCount("hint").ToString();
        }

        if (m_CoinText != null)
        {
            m_CoinText.text = GoodsManager.GetItemCount("coin").ToString();
        }
    }


    /// <summary>
    /// On button back click.
    /// </summary>
    void OnBtnBackClick()
    {
        AudioHelper.PlaySound("OnButtonClick", string.Empty);
        //现TutorialManager是单例，不会为空
        if (TutorialManager.Instance.dlgView != null)
        {
            // The screen change waits for the dialog's onClose, so it happens after the dialog has
            // closed.
            TutorialManager.Instance.dlgView.onClose.AddListener((detail) =>
            {
                viewManager.GotoScreen(m_PackScreenName, GetEffectParam(m_PackScreenName, viewName, SCREEN_BACK));
            });
            viewManager.CloseView(TutorialManager.Instance.dlgView);
        }
        else
        {
            viewManager.GotoScreen(m_PackScreenName, GetEffectParam(m_PackScreenName, viewName, SCREEN_BACK));
        }
    }


    /// <summary>
    /// On button gold click.
    /// </summary>
    void OnBtnGoldClick()
    {
        viewManager.PopupDialogByDef("ShopDialog");
    }

    /// <summary>
    /// Shows the rate.
    /// </summary>
    void ShowRate()
    {
        // The questionnaire requires qu_enable above 0, read from appparams and falling back to
        // the default parameter.
        int qu_enable = AY_Data.GetInt("appparams", "qu_enable", ParamsUtils.GetDefault<int>("qu_enable"));
        var isQu_enableOpen = qu_enable > 0;

        // Also requires RateHelper's approval, a selected pack of 5, and player.TopLevel inside
        // pack 5.
        if (isQu_enableOpen && RateHelper.RequireShowRate(GameApp.player.SelectedMainLevel) &&
                player.SelectedMainLevel == 5 && player.SelectedMainLevel == levelMgr.ConvertToPack(player.TopLevel))
        {
            player.ConditionEvent("ShowQuestionareDialog", PopupQuDialog);
        }
    }

    /// <summary>
    /// Popups the qu dialog.
    /// </summary>
    /// <returns><c>true</c>, if qu dialog was popuped, <c>false</c> otherwise.</returns>
    private bool PopupQuDialog()
    {
        // The popup is opened one frame later; this method returns true straight away.
        GameUtils.WaitForFramesDo(1, () =>
        {
            viewManager.PopupDialogByDef("QuestionnaireDialog");
            viewManager.GetDialog("QuestionnaireDialog").onClose.AddListener((detail) =>
            {
                int pack;
                int subLevel;
                levelMgr.ConvertToPackAndSubLevel(GameApp.player.TopLevel, out pack, out subLevel);
                // The flag is set when the top level is in pack 5 and among its last five levels;
                // with 20 levels, that is sub-levels 16 to 20.
                if (pack == 5 && subLevel > levelMgr.packs[pack - 1].levelCount - 5)
                {
                    m_manuScrollEnd = true;
                }
                Debug.Log("Before manu FitAD");
                // Re-runs the banner fit so that a newly set m_manuScrollEnd leads to
                // ScrollToZero.
                FitAdBanner(true);
            });

            SetEnable();
        });
        return true;
    }

    /// <summary>
    /// Shows the datasync.
    /// </summary>
    void ShowDatasync()
    {
        if (player.SelectedMainLevel == 4 && player.SelectedMainLevel == levelMgr.ConvertToPack(player.TopLevel))
        {
            // A sync counts as complete when Facebook is connected and both taskrecorder ids are
            // equal and positive; in that case nothing more happens here.
            int idBegin = AY_Data.GetInt("taskrecorder", "begin_sync_id", 0);
            int idSuccess = AY_Data.GetInt("taskrecorder", "sync_success_id", 0);
            if (AY_Facebook.IsConnected() && idBegin == idSuccess && idSuccess > 0)
            {
                //仅擦出感谢对话说
                return;
            }

            GameUtils.WaitForFramesDo(1, () =>
                                      {
                                      });
        }
    }

    /// <summary>
    /// Raises the fB connect event.
    /// </summary>
    void OnFBConnect()
    {
        // The same completion test; when it passes, the grid items are refreshed two frames later.
        int idBegin = AY_Data.GetInt("taskrecorder", "begin_sync_id", 0);
        int idSuccess = AY_Data.GetInt("taskrecorder", "sync_success_id", 0);
        if (AY_Facebook.IsConnected() && idBegin == idSuccess && idSuccess > 0)
        {
            //仅擦出感谢对话说
            GameUtils.WaitForFramesDo(2, () =>
            {
                // Rows are rebuilt from SelectedMainLevel and the current top sublevel.
                int mainLevel = player.SelectedMainLevel;
                int levelCount = levelMgr.packs[mainLevel - 1].levelCount;
                int subLevel;
                int level;
                // j stays equal to i and is used as both the item index and the list index.
                int j = -1;
                for (int i = 0; i < levelCount; i++)
                {
                    j++;

                    subLevel = i + 1;
                    level = levelMgr.ConvertToLevel(mainLevel, subLevel);
                    LevelInfo li = new LevelInfo();
                    li.FromJson(levelMgr.GetLevelInfo("levels", level));
                    li.levelId = level;

                    float levelIconBgWidth = AY_Utils.GetCanvasRoot().GetComponent<RectTransform>().rect.width;

                    Hashtable ht = new Hashtable();
                    ht["level"] = li;
                    if (mainLevel < player.TopMainLevel)
                    {
                        ht["progressState"] = (int)LevelItem.ProgressState.Done;
                    }
                    else
                    {
                        if (subLevel < player.TopSubLevel)
                        {
                            ht["progressState"] = (int)LevelItem.ProgressState.Done;
                        }
                        else if (subLevel > player.TopSubLevel)
                        {
                            ht["progressState"] = (int)LevelItem.ProgressState.Locked;
                        }
                        else
                        {
                            ht["progressState"] = (int)LevelItem.ProgressState.Doing;
                        }
                    }
                    ht["bgWidth"] = levelIconBgWidth;
                    ht["index"] = j;

                    // Indices beyond the stored items are appended. Existing ones are replaced in
                    // both levelItems and the grid's DataCollection, keeping the two in step.
                    if (j >= levelItems.Count)
                    {
                        m_GridView.AddItem(
                            string.Format(AY_Localization.GetViewText(viewName, "SubLevel1"), level),
                            null,
                                              m_DescContent == DescContent.Trace ? string.Empty : GetLevelProgress(level),
                                              mainLevel < player.TopMainLevel ? true : subLevel <= player.TopSubLevel, ht);
                    }
                    else
                    {
                        levelItems[j] = m_GridView.UpdateItem(
                            string.Format(AY_Localization.GetViewText(viewName, "SubLevel1"), level),
                            null,
                                                                   m_DescContent == DescContent.Trace ? string.Empty : GetLevelProgress(level),
                                                                   mainLevel < player.TopMainLevel ? true : subLevel <= player.TopSubLevel, ht);
                        m_GridView.DataCollection[j] = levelItems[j];
                    }
                }

                SetSubLevelBg();

                m_GridView.ScrollTo(scrollPos, true, m_Deviation);

                // If a DataSyncDialog is open, ShowRate runs again when it closes.
                var dlg = viewManager.GetDialog("DataSyncDialog");
                if (dlg != null)
                {
                    dlg.onClose.AddListener(detail =>
                    {
                        ShowRate();
                    });
                }
            });
        }
    }

    /// <summary>
    /// Popups the rate dialog before connect.
    /// </summary>
    /// <returns><c>true</c>, if rate dialog before connect was popuped, <c>false</c> otherwise.</returns>
    bool PopupRateDialog()
    {
        // The rate dialog opens one frame later, and input is re-enabled at the same time.
        GameUtils.WaitForFramesDo(1, () =>
        {
            viewManager.PopupDialogByDef("RateDialog");
            SetEnable();
        });

        return true;
    }


    /// <summary>
    /// Popups the connect dialog.
    /// </summary>
    /// <returns><c>true</c>, if connect dialog was popuped, <c>false</c> otherwise.</returns>
    private bool PopupConnectDialog()
    {
        viewManager.PopupDialogByDef("DataSyncDialog", "anim");
        return true;
    }

    /// <summary>
    /// Sets the sub level bg.
    /// </summary>
    private void SetSubLevelBg()
    {
        // Adds an Image to the background if it has none and tiles m_LevelBg across it. The
        // background is stretched over the content but stops 120 units short of the top.
        Transform bg = m_GridView.transform.Find("Viewport/Content/ContentBg");
        if (bg != null)
        {
            Image img = bg.gameObject.GetAddComponent<Image>();
            img.type = Image.Type.Tiled;
            img.sprite = m_LevelBg;
            RectTransform rt = bg.GetComponent<RectTransform>();
            rt.anchorMax = new Vector2(1f, 1f);
            rt.anchorMin = new Vector2(0f, 0f);
            rt.offsetMin = new Vector2(0f, 0f);
            rt.offsetMax = new Vector2(0f, -120f);

            //Sub level title
            if (m_LevelTitle != null)
            {
                // The title sits horizontally centered, 60 units below the top edge, which is the
                // middle of that 120-unit band.
                m_LevelTitle.transform.SetParent(bg);
                RectTransform rgLt = m_LevelTitle.GetComponent<RectTransform>();
                rgLt.anchorMax = new Vector2(0.5f, 1f);
                rgLt.anchorMin = new Vector2(0.5f, 1f);
                rgLt.anchoredPosition = new Vector2(0f, -60f);
            }
        }
        else
        {
            Debug.LogError("SubLevelBg Set Failed");
        }
    }

    /// <summary>
    /// Gets the size of the item.
    /// </summary>
    /// <returns>The item size.</returns>
    private Vector2 GetItemSize()
    {
        // The item width is the canvas width minus 140, and the grid's item height is kept.
        float screenWidth = ScreenUtils.GetCanvasRect().width;

        Vector2 ItemSize = m_GridView.itemSize;
        ItemSize = new Vector2(screenWidth - 140, ItemSize.y);

        return ItemSize;
    }

    /// <summary>
    /// Updates the state of the breath.
    /// </summary>
    private void UpdateBreathState()
    {
        // Breathing stops when a dialog appears, restarts on a ResetBreath request, and starts
        // once no dialog remains.
        if (!CanDoBreath() && IsBreathing) // 不满足条件，停止呼吸
        {
            IsBreathing = false;
            StopHintBtnBreathEffect();
        }
        if (ResetBreath)
        {
            ResetHintBtnBreathEffect();
            ResetBreath = false;
            IsBreathing = true;
        }
        if (CanDoBreath() && !IsBreathing) // 满足条件，开始呼吸
        {
            IsBreathing = true;
            ResetHintBtnBreathEffect();
        }
    }

    /// <summary>
    /// Determines whether this instance can do breath.
    /// </summary>
    /// <returns><c>true</c> if this instance can do breath; otherwise, <c>false</c>.</returns>
    private bool CanDoBreath()
    {
        // Any open dialog or tutorial dialog blocks breathing.
        int DialogCount = AY_ViewManager.main.GetDialogCount();
        if (TutorialManager.Instance.dlgView != null || DialogCount > 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 重置开始呼吸
    /// </summary>
    void ResetHintBtnBreathEffect()
    {
        // The pending coroutine is stopped first. Each enabled child named Arrow is stopped at
        // once and starts breathing again after delayBreathTime, which is 1.5 seconds by default.
        if (breathCor != null)
        {
            StopCoroutine(breathCor);
            breathCor = null;
        }
        BreathEffect[] allCompenents = gameObject.GetComponentsInChildren<BreathEffect>();
        foreach (BreathEffect item in allCompenents)
        {
            if (item.enabled && item.transform.name == "Arrow")
            {
                breathCor = StartCoroutine(BreathCorAnim(item, delayBreathTime));
                item.StopBreath(true);
            }
        }
    }

    /// <summary>
    /// 停止呼吸
    /// </summary>
    void StopHintBtnBreathEffect()
    {
        if (breathCor != null)
        {
            StopCoroutine(breathCor);
            breathCor = null;
        }
        BreathEffect[] allCompenents = gameObject.GetComponentsInChildren<BreathEffect>();
        foreach (BreathEffect item in allCompenents)
        {
            if (item.enabled && item.transform.name == "Arrow")
            {
                item.StopBreath(true);
            }
        }
    }

    /// <summary>
    /// Breaths the cor anim.
    /// </summary>
    /// <returns>The cor anim.</returns>
    /// <param name="be">Be.</param>
    /// <param name="delayTime">Delay time.</param>
    private IEnumerator BreathCorAnim(BreathEffect be, float delayTime)
    {
        // Waits for the delay, then starts breathing on the given effect.
        yield return new WaitForSeconds(delayTime);
        be.StartBreath();
    }
}
