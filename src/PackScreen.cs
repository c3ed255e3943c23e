/*
 * A level-pack selection screen that lays out packs grouped into boards by pack size, shows hint
 * and coin counts, and reacts to dialogs, tutorials and ad banners. OnInit loads icons and board
 * titles. OnLoad reads its argument, subscribes to goods and Facebook events, then builds the grid
 * after three frames. OnEnterEnd turns on scrolling, may pop the shop upgrade dialog, and may
 * start the level tutorial. A Facebook connect with matching sync ids rebuilds the same grid
 * entries in place, and Update starts or stops the breathing effect on "Arrow" children depending
 * on whether any dialog is open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using SYVORIX;

public class PackScreen : AY_ScreenView
{
    [SerializeField]
    private AY_GridView m_GridView;
    [SerializeField]
    private Text m_HintText;
    [SerializeField]
    private Text m_CoinText;
	/// <summary>
	/// Offset passed to every ScrollTo call when scrolling to the last unlocked board.
	/// </summary>
	[SerializeField] private int m_Deviation;
	
    Sprite[]    packIcons;

    string[]    packTitlesText;

    /// <summary>
    /// Negative means not yet recorded; FitAdBanner stores the scroll y here once.
    /// </summary>
    float       m_InitScrollPos = -1f;

    /// <summary>
    /// The highest unlocked pack, found while building the grid and used to locate its board title
    /// for the shop upgrade dialog.
    /// </summary>
    PackInfo    nowPackInfo;

	bool        needShowShopUp;

    bool        m_specialUnlocked;

    /// <summary>
    /// Set only when every pack is unlocked; lets FitAdBanner snap the list to zero.
    /// </summary>
    bool        m_needScrollEnd;
	
    /// <summary>
    /// Kept in the same order as the grid's DataCollection so OnFBConnect can replace entries by
    /// board index.
    /// </summary>
    List<AY_GridView.GridItem> boardItems = new List<AY_GridView.GridItem>();

	LevelSceneTutorialDialog levelSceneTutorDlg;

	int levelSceneStep = 0;
	
	public override void OnInit() {
        base.OnInit();

        // 加载图片资源
        packIcons = Resources.LoadAll<Sprite>("GameSprite/LevelIcon/");

        // 设置题目文本
        packTitlesText = AY_Localization.GetViewText(viewName, "PackBoardItemTitle").Split(new char[]{'>'});

		m_GridView.Init();
    }

    private LevelMgr levelMgr
	{
		get {return GameApp.levelMgr;}
	}

	private Player player
	{
		get {return GameApp.player;}
	}

	private Player.LevelWinInfo winInfo
	{
		get {return GameApp.player.lastLevelWinInfo;}
	}

    /// <summary>
    /// 每次进来这个UI界面都初始化
    /// </summary>
    public override void OnLoad(object args) {
        base.OnLoad(args);
        // 刷新界面图标内容
        string needShowShopUpStr = args as string;
        if(needShowShopUpStr == "true")
        {
            needShowShopUp = true;
        }
        else
        {
            needShowShopUp = false;
        }

        if(m_HintText)
        {
            // Called with a dummy count because the handler ignores it and reads the current total
            // itself.
            OnGoodsCountChanged(0, "hint");
        }

        if(m_CoinText)
        {
            OnGoodsCountChanged(0, "coin");
        }

        GoodsManager.onGoodsIncrease.AddListener(OnGoodsCountChanged);
		GoodsManager.onGoodsDecrease.AddListener(OnGoodsCountChanged);
		FBHelper.onFBConnect.AddListener(OnFBConnect);

        // The grid is built three frames after loading.
        StartCoroutine(InitGridView(3));
    }

    public override void OnUnload() {
        // Removes exactly the handlers added in OnLoad, so loading the screen again does not stack
        // duplicate callbacks.
        GoodsManager.onGoodsIncrease.RemoveListener(OnGoodsCountChanged);
		GoodsManager.onGoodsDecrease.RemoveListener(OnGoodsCountChanged);
		FBHelper.onFBConnect.RemoveListener(OnFBConnect);
		base.OnUnload();
    }

    /// <summary>界面动画结束时调用，动画启动在该方法之前</summary>
	public override void OnEnterEnd() {
        m_GridView.autoItemEnterAnim = true;
        m_GridView.scrollEnabled = true;
		base.OnEnterEnd();

	    OnPopUpgradeDialog();

		ShowDatasync();

		// Input stays blocked for one frame; the tutorial is then shown only if the event-recorder
		// flag has not been set.
		SetDisable();
		WaitForFramesDo(1, ()=>{
			SetEnable();
			if(!AY_Data.GetBool("eventrecorder","ShowLevelSceneTutorial",false))
			{
				TutorialManager.Instance.ShowDialog(this,TutorialManager.DialogType.LevelSceneTutorialDlg,true,null);
			}
		});
    }

    /// <summary>
	/// 弹出的商店升级对话框
	/// </summary>
    private void PopUpShopUpgradeDialog()
    {
        // 禁用视图控制器
		AY_ViewManager.main.SetDisable();

        var t_CurPackBoardItemView = GetBoardView(nowPackInfo);
        viewManager.PopupDialog("ShopUpgradeDialog", AY_ViewManager.main.GetEffectParam("ShopUpgradeDialog", null, 0, DIALOG_OPEN), t_CurPackBoardItemView.titleText.text);
		var t_ShopupgradeDialog = viewManager.GetDialog("ShopUpgradeDialog");
        t_ShopupgradeDialog.onClose.AddListener(delegate(int detail){
					AY_ViewManager.main.SetEnable();
				});
    }

	private void ShowDatasync()
	{
		// Runs only when main level 4 is selected and is also the pack that holds the top level; a
		// connected account whose begin and success sync ids match and are positive returns early.
		if(GameApp.player.SelectedMainLevel == 4 && GameApp.player.SelectedMainLevel == levelMgr.ConvertToPack(GameApp.player.TopLevel))
		{
			int begin_sync_id = AY_Data.GetInt("taskrecorder","begin_sync_id",0);
			int sync_success_id = AY_Data.GetInt("taskrecorder","sync_success_id");

			if(AY_Facebook.IsConnected() && begin_sync_id == sync_success_id && sync_success_id > 0)
			{
				return;
			}
			
			GameUtils.WaitForFramesDo(1,()=>{
			});
		}
	}

	private void OnFBConnect()
	{
		int begin_sync_id = AY_Data.GetInt("taskrecorder","begin_sync_id");
		int sync_success_id = AY_Data.GetInt("taskrecorder","sync_success_id");

		// Same sync check as ShowDatasync; it passes only after a completed sync. The rebuild
		// waits two frames and repeats the InitGridView loop, but it overwrites existing entries,
		// so InitGridView must already have added one entry per board.
		if(AY_Facebook.IsConnected() && begin_sync_id == sync_success_id && sync_success_id > 0)
		{
			GameUtils.WaitForFramesDo(2,()=>{
				PackSizeInfo[] packSizes = levelMgr.packSizes;
				int sizeUnlocked = levelMgr.GetPackSizeUnlocked(player.TopLevel);
				int packUnlocked = levelMgr.GetPackUnlocked(player.TopLevel);
				int pack = 0;
				for(int i=0; i<packSizes.Length; i++)
				{
					PackSizeInfo packSize = packSizes[i];
					string title = packTitlesText[i%packTitlesText.Length];
					string content = string.Format(AY_Localization.GetViewText(viewName, "PackBoardItemPacksCount"), packSize.value);

					List<Hashtable> packlist = new List<Hashtable>();
					PackInfo[] packs = packSize.packs;
					for(int j=0; j<packs.Length; j++)
					{
						pack ++;
						Hashtable item = new Hashtable();
						item["packInfo"] = packs[j];
						item["interactable"] = pack <= packUnlocked;
						if(pack == packUnlocked)
						{
							nowPackInfo = packs[j];
						}
						item["process"] = levelMgr.GetPackProcess(pack,player.TopLevel);
						item["boardindex"] = i;
						item["allpackindex"] = pack;
						packlist.Add(item);
					}

					boardItems[i] = m_GridView.UpdateItem(title, null, content, i < sizeUnlocked, packlist.ToArray());
					m_GridView.DataCollection[i] = boardItems[i];
				}
				m_GridView.ScrollTo(sizeUnlocked-1,true,m_Deviation);

				if(packUnlocked == levelMgr.packCount)
				{
					m_needScrollEnd = true;
				}
			});
		}
	}

	// check if need to show connect dialog
	private bool PopupConnectDialog()
	{
		// Always returns true. Closing the dialog with detail 2 resets the selected main level to
		// the top main level and scrolls back to the last unlocked board.
		viewManager.PopupDialogByDef("DataSyncDialog","anim");
		int oldMainLevel = GameApp.player.TopMainLevel;
		int oldSubLevel = GameApp.player.TopSubLevel;
		viewManager.GetDialog("DataSyncDialog").onClose.AddListener(delegate(int detail){
			if(detail == 2)
			{
				int sizeUnlocked = levelMgr.GetPackSizeUnlocked(player.TopLevel);
				GameApp.player.SelectedMainLevel = player.TopMainLevel;
                m_GridView.ScrollTo(sizeUnlocked-1,true,m_Deviation);
			}
		});
		SetEnable();
		
		return true;
	}
    
    /// <summary>
    /// 初始化布局
    /// </summary>
    IEnumerator InitGridView(int frameCount)
    {
        while(frameCount -- > 0) yield return null;

        m_GridView.autoItemEnterAnim = false;
        PackSizeInfo[] packSizes = levelMgr.packSizes;
        int sizeUnlocked = levelMgr.GetPackSizeUnlocked(player.TopLevel);
        int packUnlocked = levelMgr.GetPackUnlocked(player.TopLevel);
        // pack is a running 1-based number across all boards. With boards of 3 and 4 packs and
        // packUnlocked 5, packs 1 to 5 are interactable, and nowPackInfo becomes the second pack
        // of the second board.
        int pack = 0;
        for(int i=0; i<packSizes.Length; i++)
		{
            PackSizeInfo packSize = packSizes[i];
            string title = packTitlesText[i%packTitlesText.Length];
            string content = string.Format(AY_Localization.GetViewText(viewName, "PackBoardItemPacksCount"), packSize.value);

            List<Hashtable> packlist = new List<Hashtable>();
            PackInfo[] packs = packSize.packs;
            for(int j=0; j<packs.Length; j++)
			{
                pack ++;
                Hashtable item = new Hashtable();
                item["packInfo"] = packs[j];
                item["interactable"] = pack <= packUnlocked;
                if(pack == packUnlocked)
                {
                    nowPackInfo = packs[j];
                }
                item["process"] = levelMgr.GetPackProcess(pack,player.TopLevel);
                item["boardindex"] = i;
                item["allpackindex"] = pack;
                packlist.Add(item);
            }

            // A board is unlocked when its index is below sizeUnlocked; with sizeUnlocked 2,
            // boards 0 and 1 are unlocked and the scroll below targets index 1.
            boardItems.Add(m_GridView.AddItem(title, null, content, i < sizeUnlocked, packlist.ToArray()));
        }

        m_GridView.ScrollTo(sizeUnlocked-1,true,m_Deviation);

        if(packUnlocked == levelMgr.packCount)
        {
            m_needScrollEnd = true;
        }

        // Two more frames pass before scrolling is switched off.
        yield return null;
        yield return null;
        m_GridView.scrollEnabled = false;
    }

    /// <summary>
    /// 点击关卡按钮
    /// </summary>
    /// <param name="sizeIdx"></param>
    /// <param name="packIdx"></param>
    public void OnPackItemClick(int sizeIdx,int packIdx)
    {
        AudioHelper.PlaySound("OnButtonClick");
        PackInfo packInfo = levelMgr.packSizes[sizeIdx].packs[packIdx];
		// SelectedMainLevel is 1-based, so the pack at overall index 0 selects level 1.
		player.SelectedMainLevel = levelMgr.GetPackIndex(packInfo) + 1;
		viewManager.GotoScreen("LevelScreen", GetEffectParam("LevelScreen", viewName, SCREEN_FORWARD), null);
    }

    /// <summary>
    /// 是否需要弹出升级对话框
    /// </summary>
    void OnPopUpgradeDialog()
    {
        if (winInfo == null)
        {
            return;
        }
        if (!winInfo.IsBoardFinished)
        {
            return;
        }
        if (!needShowShopUp)
        {
            return;
        }

        // 弹出升级对话框
        PopUpShopUpgradeDialog();
    }

    void DoBrightNextPackAnim(PackInfo packInfo)
    {
        if (winInfo == null)
        {
            return;
        }
        if (!winInfo.IsBoardFinished)
        {
            return;
        }

        // Input is locked for 0.3 + 0.2 + 0.2 = 0.7 seconds, and after the same delay the upgrade
        // dialog opens, once the 0.3 second brighten has finished.
        float killDur = 0.3f;
        float popDur = 0.2f;

        viewManager.SetDisable(killDur + popDur + 0.2f);
        var packBoardView = GetBoardView(packInfo);

        packBoardView.BrightMyself(killDur);
        
        var packItemInBoard = GetPackItemViewInBoard(packInfo);
        packItemInBoard.BrightMyself(killDur, 0.0f);

        WaitForSecondsDo(killDur + popDur + 0.2f, () =>
        {
            PopUpShopUpgradeDialog();
        });
    }

    /// <summary>
    /// 将下一关关卡设置为暗色
    /// </summary>
    void DarkNextPack(PackInfo packInfo)
    {
        if (winInfo == null)
        {
            return;
        }
        if (!winInfo.IsBoardFinished)
        {
            return;
        }
        
        var packItemInBoard = GetPackItemViewInBoard(packInfo);
        packItemInBoard.DarkMyself();

        var packBoardView = GetBoardView(packInfo);
        packBoardView.DarkMyself();
    }

	private void OnAndroidBackClick()
	{
        if(TutorialManager.Instance.dlgView != null)
        {
        }
        else
        {
            OnBtnHomeClick();
        }
	}

	/// <summary>
	/// Steps through the tutorial on each back press: step 0 closes it, step 1 confirms the first
	/// page, and later presses only increase the counter. The dialog reference is cached on first
	/// use.
	/// </summary>
	private void DoAndroidBackResponse()
	{
		if(levelSceneTutorDlg == null)
		{
			levelSceneTutorDlg = (LevelSceneTutorialDialog)TutorialManager.Instance.dlgView;
		}

		if(levelSceneStep == 0)
		{
			levelSceneTutorDlg.OnBtnCloseClick();
		}
		else if(levelSceneStep == 1)
		{
			levelSceneTutorDlg.OnBtnOK1Click();
		}

		levelSceneStep ++;
	}

    /// <summary>
    /// The count argument is ignored; the label always shows GoodsManager's current total for
    /// "hint" or "coin".
    /// </summary>
    private void OnGoodsCountChanged(int count, string itemID)
    {
        if(m_HintText != null && itemID == "hint")
        {
            m_HintText.text = GoodsManager.GetItemCount(itemID).ToString();
        }
        
        if(m_CoinText != null && itemID == "coin")
        {
            m_CoinText.text = GoodsManager.GetItemCount(itemID).ToString();
        }
    }

    private void OnBtnHomeClick()
    {
		AudioHelper.PlaySound("OnButtonClick");
        viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, SCREEN_BACK));
    }

    private void OnBtnGoldClick()
    {
        viewManager.PopupDialogByDef("ShopDialog", null);
    }

    /// <summary>
	/// 获取指定的PackInfo在Board中的显示对象
	/// </summary>
    private PackItemViewWithBoard GetPackItemViewInBoard(PackInfo packInfo)
    {
        // Board numbers are 1-based, so board 1 maps to grid index 0. The method returns the view
        // of the first pack item in that board's inner grid.
        int boardIndex = packInfo.board-1;
        int item = 0;
        var gridItem1 = m_GridView.GetItem(boardIndex);
        var boardItemView = m_GridView.ItemToView(gridItem1) as PackBoardItemView;
        var boardGridView = boardItemView.gridView;

        var gridItem = boardGridView.GetItem(item);
        var itemInBoard = boardGridView.ItemToView(gridItem) as PackItemViewWithBoard;
        return itemInBoard;
    }

    private PackBoardItemView GetBoardView(PackInfo packInfo)
    {
        int boardIndex = packInfo.board-1;
        int item = levelMgr.GetPackIndexInBoard(packInfo);

        var gridItem = m_GridView.GetItem(boardIndex);
        var boardItemView = m_GridView.ItemToView(gridItem) as PackBoardItemView;
        return boardItemView;
    }

	/// <summary>
	/// A small state machine: the breathing stops while any dialog or the tutorial is showing,
	/// restarts once none is, and is forced to restart whenever resetBreath is set.
	/// </summary>
	protected override void Update()
    {
        base.Update();

        if(!CanDoBreath() && isBreathing)
        {
            isBreathing = false;
            StopHintBtnBreathEffect();
        }

        if(resetBreath)
        {
            ResetHintBtnBreathEffect();
            resetBreath = false;
            isBreathing = true;
        }

        if(CanDoBreath() && !isBreathing)
        {
            isBreathing = true;
            ResetHintBtnBreathEffect();
        }
    }

    bool CanDoBreath()
    {
        // Returns false when a tutorial dialog exists or the view manager has any dialog open.
        int t_DlgCount = AY_ViewManager.main.GetDialogCount();
        if(TutorialManager.Instance.dlgView != null || t_DlgCount > 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Cancels a pending restart, then for each enabled BreathEffect child named "Arrow" stops the
    /// breathing at once and schedules it to start again after delayBreathTime (1.5 s).
    /// </summary>
    void ResetHintBtnBreathEffect()
    {
        if(breathCor != null)
        {
            StopCoroutine(breathCor);
            breathCor = null;
        }
        var t_Tars = gameObject.GetComponentsInChildren<BreathEffect>();
        foreach(var t_Tar in t_Tars)
        {
            if(t_Tar.enabled)
            {
                if(t_Tar.transform.name == "Arrow")
                {
                    breathCor = StartCoroutine(BreathCorAnim(t_Tar, delayBreathTime));
                    t_Tar.StopBreath(true);
                }
            }
        }
    }

    /// <summary>
    /// Same search as the reset method, but it only stops the breathing and schedules no restart.
    /// </summary>
    void StopHintBtnBreathEffect()
    {
        if(breathCor != null)
        {
            StopCoroutine(breathCor);
            breathCor = null;
        }
        var t_Tars = gameObject.GetComponentsInChildren<BreathEffect>();
        foreach(var t_Tar in t_Tars)
        {
            if(t_Tar.enabled)
            {
                if(t_Tar.transform.name == "Arrow")
                {
                    t_Tar.StopBreath(true);
                }
            }
        }
    }

    IEnumerator BreathCorAnim(BreathEffect be, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        be.StartBreath();
    }

    float delayBreathTime = 1.5f;
    bool isBreathing;
    bool resetBreath;
    bool stopBreath;
    Coroutine breathCor;
    /// <summary>
    /// Keeps the grid's item height but sets the width to the canvas width minus 120.
    /// </summary>
    Vector2 GetItemSize()
    {
        float width = ScreenUtils.GetCanvasRect().width;
        var curSize = m_GridView.itemSize;
        curSize.x = width - 120f;
        return curSize;
    }

    public override void FitAdBanner(bool forAlreadyShow = false)
    {
        // With forAlreadyShow the offset follows a banner that is actually showing; otherwise it
        // follows whether a banner is expected for this screen's mode and maximum height.
        if(forAlreadyShow)
        {
            if(AY_AdsUtils.IsADBannerAlreadyShow())
            {
                AY_ViewUtil.TransformSetBottomOffset(rectTransform, AY_AdsUtils.GetADBannerHeight());
                // Records the scroll y only the first time, and only once every pack is unlocked.
                if(m_needScrollEnd && m_InitScrollPos < 0)
                {
                    m_InitScrollPos = m_GridView.GetScrollRectPos().y;
                }
            }
            else
            {
                AY_ViewUtil.TransformSetBottomOffset(rectTransform, 0f);
            }
        }
        else
        {
            if(AY_AdsUtils.IsADBannerWillShow(GetAdBannerMode(), GetAdBannerMaxHeight()))
            {
                AY_ViewUtil.TransformSetBottomOffset(rectTransform, AY_AdsUtils.GetADBannerHeight());
            }
            else
            {
                AY_ViewUtil.TransformSetBottomOffset(rectTransform, 0f);
            }
        }

        float curScRect = m_GridView.GetScrollRectPos().y;
        // Snaps the list to zero when every pack is unlocked and the current y lies above 0 and at
        // or below the recorded value; for example, 0.3 with 0.4 recorded scrolls to zero.
        if(m_needScrollEnd && curScRect > 0 && curScRect <= m_InitScrollPos)
        {
            m_GridView.ScrollToZero();
        }
    }
}
