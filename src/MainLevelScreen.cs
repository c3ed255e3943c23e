using UnityEngine;
using UnityEngine.UI;
using SYVORIX;
using SYVORIX.UIFrame;

using System.Collections;
using RalbeVex.Public;

/// <summary>
/// 关卡包选择界面（第一层选择关卡界面）
/// </summary>
public class MainLevelScreen : AY_ScreenView
{
    /// <summary>
    /// The description content.
    /// </summary>
    public enum DescContent
    {
        /// <summary>
        /// Size score.
        /// </summary>
        SizeAndScore,

        /// <summary>
        /// Size count.
        /// </summary>
        SizeAndCount
    }


    #region INSPECTOR_FIELDS

    /// <summary>
    /// The m_ grid view.
    /// </summary>
    [SerializeField]
    AY_GridView m_GridView;

    /// <summary>
    /// Chooses whether the third value in the item description is the pack score or its level
    /// count.
    /// </summary>
    [SerializeField]
    DescContent m_DescContent;

    /// <summary>
    /// The icons.
    /// </summary>
    Sprite[] Icons;
    #endregion

    [SerializeField]
    bool m_PlayItemsAnimOnEnter = true;

    [SerializeField]
    float m_ItemsAnimDelay = 0.3f;

    [SerializeField]
    bool m_HasComingSoon = true;

    /// <summary>
    /// Gets the level mgr.
    /// </summary>
    /// <value>The level mgr.</value>
    private LevelMgr levelMgr
    {
        get { return GameApp.levelMgr; }
    }

    /// <summary>
    /// Gets the player.
    /// </summary>
    /// <value>The player.</value>
    private Player player
    {
        get { return GameApp.player; }
    }

    /// <summary>
    /// 在Inspector中调整Item的Pivot位置和高度
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();
        m_GridView.Init();

        // Loaded once. Icon i is used for pack i, and packs beyond the icon count get no icon.
        Icons = Resources.LoadAll<Sprite>("GameSprite/LevelIcon/");
    }

    /// <summary>
    /// Raises the load event.
    /// </summary>
    /// <param name="args">Arguments.</param>
    public override void OnLoad(object args)
    {
        base.OnLoad(args);


        // Hidden and disabled until PlayItemsAnim shows the items and calls SetEnable.
        m_GridView.autoItemEnterAnim = false;
        if (m_PlayItemsAnimOnEnter)
        {
            m_GridView.alpha = 0;
            SetDisable();
        }
        InitGridView();
    }


    /// <summary>
    /// Raises the unload event.
    /// </summary>
    public override void OnUnload()
    {
        base.OnUnload();
        // Pairs with the listener added in InitGridView.
        m_GridView.onItemPointerClick.RemoveListener(OnGridItemClick);
    }

    /// <summary>
    /// Raises the enter begin event.
    /// </summary>
    public override void OnEnterBegin()
    {
        base.OnEnterBegin();

        if (m_PlayItemsAnimOnEnter)
        {
            StartCoroutine(PlayItemsAnim());
        }
    }

    /// <summary>
    /// Raises the enter end event.
    /// </summary>
    public override void OnEnterEnd()
    {
        m_GridView.autoItemEnterAnim = true;
        base.OnEnterEnd();
    }

    /// <summary>
    /// Plaies the items anim.
    /// </summary>
    /// <returns>The items anim.</returns>
    IEnumerator PlayItemsAnim()
    {
        yield return new WaitForSeconds(m_ItemsAnimDelay);

        m_GridView.alpha = 1;
        m_GridView.PlayItemsEnterAnim();

        SetEnable();
    }

    /// <summary>
    /// Inits the grid view.
    /// </summary>
    void InitGridView()
    {
        PackInfo[] packs = GameApp.levelMgr.packs;

        for (int i = 0; i < packs.Length; i++)
        {
            int level = i + 1;
            string desc = AY_Localization.GetViewText(viewName, "MainLevelItemDesc");
            if (m_DescContent == DescContent.SizeAndCount)
            {
                desc = string.Format(desc, packs[i].size.x, packs[i].size.y, packs[i].levelCount);
            }
            else
            {
                desc = string.Format(desc, packs[i].size.x, packs[i].size.y, packs[i].score);
            }

            Hashtable ht = new Hashtable();
            ht["pack"] = packs[i];
            // The last pack shows as Done once TopLevel is past the total level count, i.e. every
            // level is finished.
            if (level >= levelMgr.packCount && player.TopLevel > levelMgr.levelCount)
            {
                ht["progressState"] = (int)MainLevelItem.ProgressState.Done;
                ht["progress"] = packs[i].levelCount + "/" + packs[i].levelCount;
            }
            else if (level < player.TopMainLevel)
            {
                ht["progressState"] = (int)MainLevelItem.ProgressState.Done;
                ht["progress"] = packs[i].levelCount + "/" + packs[i].levelCount;
            }
            else if (level > player.TopMainLevel)
            {
                ht["progressState"] = (int)MainLevelItem.ProgressState.Locked;
                ht["progress"] = "0/" + packs[i].levelCount;
            }
            else
            {
                ht["progressState"] = (int)MainLevelItem.ProgressState.Doing;
                // The current pack shows the top sublevel as its progress, e.g. 5/30.
                ht["progress"] = player.TopSubLevel + "/" + packs[i].levelCount;
            }

            m_GridView.AddItem(
                packs[i].title,
                Icons.Length > i ? Icons[i] : null,
                desc,
                i + 1 <= player.TopMainLevel,
                ht
            );
        }
        // Placeholder row without data; clicks on it are recognised by its caption.
        if (m_HasComingSoon)
        {
            m_GridView.AddItem(
                "coming soon",
                null,
                null,
                true
            );
        }

        // TopMainLevel is 1-based and ScrollTo takes a row index.
        m_GridView.ScrollTo(player.TopMainLevel - 1, false);
        m_GridView.onItemPointerClick.AddListener(OnGridItemClick);


    }

    /// <summary>
    /// Raises the grid item click event.
    /// </summary>
    /// <param name="item">Item.</param>
    void OnGridItemClick(SYVORIX.AY_GridView.GridItem item)
    {
        // Must match the caption given to the placeholder row above.
        if (item.caption == "coming soon")
        {
            return;
        }

        AudioHelper.PlaySound("OnButtonClick", string.Empty);
        // itemIndex is 0-based and packs are 1-based. LevelScreen reads this value in OnLoad.
        player.SelectedMainLevel = item.itemIndex + 1;
        viewManager.GotoScreen("LevelScreen", GetEffectParam("LevelScreen", viewName, SCREEN_FORWARD));
    }

    /// <summary>
    /// Raises the android back click event.
    /// </summary>
    private void OnAndroidBackClick()
    {
        OnBtnHomeClick();
    }

    /// <summary>
    /// On button home click.
    /// </summary>
    void OnBtnHomeClick()
    {
        viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, SCREEN_BACK));
    }
}
