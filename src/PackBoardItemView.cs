/*
 * Outer grid item for one board. It holds an inner AY_GridView of pack items built from a
 * Hashtable array in item.args and reports its size to Unity's layout system. OnCommitData fills
 * the inner grid and Griditems, requests a remeasure and starts tiling the background, and
 * GetMeasuredSize caches MeasureSize until the next commit. When Facebook connects and the sync
 * ids agree, OnFBConnect rebuilds the same inner items in place, so it depends on an earlier
 * commit having set item and Griditems.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SYVORIX;
using RalbeVex.Utils;
using DG.Tweening;
using RalbeVex.Public;

public class PackBoardItemView : AY_GridView.AY_GridItemViewBase, ILayoutElement, ILayoutIgnorer
{
    [SerializeField]
    private AY_GridView m_GridView = null;
    public SYVORIX.AY_GridView gridView { get { return m_GridView; } }
    [SerializeField]
    private Vector2 m_ShadowSize = Vector2.zero;
    [SerializeField]
    private Text m_TitleText = null;
    public Text titleText { get { return m_TitleText; } }
    [SerializeField]
    private Vector2 m_TitleSize = Vector2.zero;
    [SerializeField]
    private GameObject m_BoardBg = null;
    [SerializeField]
    private GameObject m_boardBgPrefab = null;
    [SerializeField]
    private GameObject m_RopeObj = null;

    [SerializeField]
    private GameObject m_FlowerImg = null;

    private AY_GridView.GridItem item = null;
    private Player player { get { return GameApp.player; } }

    private bool requestRemeasure = true;

    void Start()
    {
        m_GridView.Init();
        SetDirty();

        m_GridView.onItemPointerClick.AddListener(OnGridItemClick);

        // The matching removal in OnDestroy keeps onFBConnect from calling into a destroyed view.
        FBHelper.onFBConnect.AddListener(OnFBConnect);
    }

    void OnDestroy()
    {
        FBHelper.onFBConnect.RemoveListener(OnFBConnect);
    }

    /// <summary>
    /// Holds the inner grid items in pack order so OnFBConnect can replace entry i by index; only
    /// OnCommitData appends to it.
    /// </summary>
    private List<AY_GridView.GridItem> Griditems = new List<AY_GridView.GridItem>();
    void OnFBConnect()
    {
        int beginID = AY_Data.GetInt("taskrecorder", "begin_sync_id", 0);
        int finishID = AY_Data.GetInt("taskrecorder", "sync_success_id", 0);
        // The refresh runs only while connected and when the recorded begin and success sync ids
        // are equal and above zero.
        if (AY_Facebook.IsConnected() && beginID == finishID)
        {
            if (finishID > 0)
            {
                // Waits two frames, then rewrites each inner item with UpdateItem at the same
                // index, reusing the args stored by the last commit.
                GameUtils.WaitForFramesDo(2, delegate ()
                {
                    Color titleColor = titleText.color;
                    titleColor.a = item.interactable ? 1f : 0.25f;
                    titleText.color = titleColor;

                    System.Collections.Hashtable[] args = item.args as System.Collections.Hashtable[];
                    int boardindex = (int)args[0]["boardindex"];
                    if (boardindex == 0)
                    {
                        m_RopeObj.SetActive(false);
                    }
                    for (int i = 0; i < args.Length; i++)
                    {
                        PackInfo packInfo = args[i]["packInfo"] as PackInfo;
                        System.Collections.Hashtable hashtable = new System.Collections.Hashtable();

                        hashtable["packInfo"] = args[i]["packInfo"];
                        hashtable["process"] = args[i]["process"];
                        hashtable["levelCount"] = packInfo.levelCount;
                        hashtable["boardindex"] = args[i]["boardindex"];
                        hashtable["packindex"] = i;
                        hashtable["allpackindex"] = args[i]["allpackindex"];
                        // Both Griditems and the grid's DataCollection are updated so the two
                        // lists keep holding the same item.
                        Griditems[i] = m_GridView.UpdateItem(packInfo.title, null, null, (bool)args[i]["interactable"], hashtable);
                        m_GridView.DataCollection[i] = Griditems[i];
                    }
                    PackInfo lastPackInfo = args[args.Length - 1]["packInfo"] as PackInfo;
                    if (m_FlowerImg != null)
                    {
                        if (lastPackInfo.levelEnd < player.TopLevel)
                        {
                            m_FlowerImg.SetActive(true);
                        }
                        else
                        {
                            m_FlowerImg.SetActive(false);
                        }
                    }
                    SetDirty();
                });
        }
        }
    }

    public override Vector2 MeasureSize(AY_GridView.GridItem item)
    {
        float height = m_GridView.padding.top + m_GridView.padding.bottom;
        System.Collections.Hashtable[] args = item.args as System.Collections.Hashtable[];
        if (args != null && args.Length > 0)
        {
            // Adds each row plus its spacing and removes the trailing gap: with padding 10 and 10,
            // three packs, itemSize.y 100 and spacing.y 20, height is 20 + 360 - 20 = 360 before
            // shadow and title heights are added.
            height += (args.Length * (m_GridView.itemSize.y + m_GridView.spacing.y)) - m_GridView.spacing.y;
        }
        // Width comes straight from the inner grid's item width, so it does not depend on the pack
        // count.
        return new Vector2(m_GridView.itemSize.x, m_ShadowSize.y + m_TitleSize.y + height);
    }

    protected override void OnCommitData(AY_GridView.GridItem item)
    {
        base.OnCommitData(item);
        this.item = item;

        m_TitleText.text = item.caption;
        Color titleColor = m_TitleText.color;
        titleColor.a = item.interactable ? 1f : 0.25f;
        m_TitleText.color = titleColor;

        System.Collections.Hashtable[] args = item.args as System.Collections.Hashtable[];

        // Only the first entry's boardindex is read; board 0 hides the rope.
        int boardindex = (int)args[0]["boardindex"];
        if (boardindex == 0)
        {
            m_RopeObj.SetActive(false);
        }
        for (int i = 0; i < args.Length; i++)
        {
            PackInfo packInfo = args[i]["packInfo"] as PackInfo;
            System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
            hashtable["packInfo"] = args[i]["packInfo"];
            hashtable["process"] = args[i]["process"];
            hashtable["levelCount"] = packInfo.levelCount;
            hashtable["boardindex"] = args[i]["boardindex"];
            // packindex is the position within this board, while allpackindex is passed through
            // from the caller.
            hashtable["packindex"] = i;
            hashtable["allpackindex"] = args[i]["allpackindex"];
            Griditems.Add(m_GridView.AddItem(packInfo.title, null, null, (bool)args[i]["interactable"], hashtable));
        }

        PackInfo lastPackInfo = args[args.Length - 1]["packInfo"] as PackInfo;
        if (m_FlowerImg != null)
        {
            // The flower shows once the player's top level passes the last pack's final level,
            // e.g. levelEnd 40 with TopLevel 41.
            if (lastPackInfo.levelEnd < player.TopLevel)
            {
                m_FlowerImg.SetActive(true);
            }
            else
            {
                m_FlowerImg.SetActive(false);
            }
        }
        // Forces GetMeasuredSize to recompute from the new args before SetDirty queues a layout
        // rebuild.
        requestRemeasure = true;
        SetDirty();

        StartCoroutine(SetBoardSizeAdaption());
    }

    public void DarkMyself()
    {
        Color titleColor = titleText.color;
        titleColor.a = 0.25f;
        titleText.color = titleColor;
    }
    public void BrightMyself(float fadeTime = 2f)
    {
        Color titleC = titleText.color;

        titleC.a = 1f;
        AY_Tween.ColorTo(titleText.gameObject, titleC, fadeTime);

        GameUtils.WaitForSecondsDo(fadeTime, delegate ()
        {
            interactable = true;
        });
    }

    private PackScreen _packScreen;
    private PackScreen packScreen { get { if (_packScreen == null) { _packScreen = GetComponentInParent<PackScreen>(); } return _packScreen; } }

    void OnGridItemClick(AY_GridView.GridItem item)
    {
        // data.itemIndex identifies this board in the outer grid and item.itemIndex the pack
        // inside it.
        packScreen.OnPackItemClick(data.itemIndex, item.itemIndex);
    }

    //--------------------------------------
    // ILayoutElement
    //--------------------------------------
    [SerializeField]
    private bool _ignoreLayout = false;

    public virtual bool ignoreLayout { get { return _ignoreLayout; } set { if (_ignoreLayout != value) { _ignoreLayout = value; SetDirty(); } } }
    public void CalculateLayoutInputHorizontal() { }
    public void CalculateLayoutInputVertical() { }
    /// <summary>
    /// -1 opts out of flexible sizing, so layout groups give this element its min and preferred
    /// size, both equal to the measured size.
    /// </summary>
    public float flexibleHeight { get { return -1; } }
    public float flexibleWidth { get { return -1; } }
    public int layoutPriority { get { return 1; } }
    public float minHeight { get { return GetMeasuredSize().y; } }
    public float minWidth { get { return GetMeasuredSize().x; } }
    public float preferredHeight { get { return minHeight; } }
    public float preferredWidth { get { return minWidth; } }
    private Vector2 _measuredSize = Vector2.zero;

    /// <summary>
    /// Returns the cached size and calls MeasureSize on data only when requestRemeasure is set,
    /// then clears the flag.
    /// </summary>
    public Vector2 GetMeasuredSize()
    {
        if (requestRemeasure)
        {
            _measuredSize = MeasureSize(data);
            requestRemeasure = false;
        }

        return _measuredSize;
    }

    private Vector2 GetItemSize()
    {
        float canvasWidth = ScreenUtils.GetCanvasRect().width;

        var padding = m_GridView.itemSize;
        padding = new Vector2(canvasWidth - 45f, padding.y);

        return padding;
    }

    IEnumerator SetBoardSizeAdaption()
    {
        // Waits one frame so the background's RectTransform has its laid-out height before tiles
        // are counted.
        yield return null;
        float canvasHeight = m_BoardBg.GetComponent<RectTransform>().rect.height;
        // Example: a 950-high background with a 300-high prefab gives 4 tiles, and the last one
        // gets minHeight FloorToInt(950 - 900) = 50.
        int index = Mathf.CeilToInt(canvasHeight / m_boardBgPrefab.GetComponent<RectTransform>().rect.height);
        for (int i = 0; i < index; i++)
        {
            GameObject instance = Instantiate(m_boardBgPrefab) as GameObject;
            instance.SetActive(true);
            instance.transform.SetParent(m_BoardBg.transform, true);
            // SetParent keeps world position, so scale is reset to one afterwards to drop any
            // scale change from reparenting.
            instance.transform.localScale = Vector3.one;
            if (i == index - 1)
            {
                float remainHeight = canvasHeight - m_boardBgPrefab.GetComponent<RectTransform>().rect.height * (index - 1);
                instance.GetComponent<LayoutElement>().minHeight = Mathf.FloorToInt(remainHeight);
            }
        }
    }

    public void BrightenMyself(float delay)
    {
        GameUtils.WaitForSecondsDo(delay, delegate ()
        {
            // Fades the first four inner item views to full alpha over 0.5 s; the grid must hold
            // at least four items whose views are PackItemViewWithBoard.
            for (int i = 0; i < 4; i++)
            {
                var item = m_GridView.GetItem(i);
                var itemview = m_GridView.ItemToView(item);
                GameObject go = (itemview as PackItemViewWithBoard).gameObject;
                AY_Tween.UGUIFadeTo(go, AY_Tween.Hash("time", 0.5f, "alpha", 1f, "easetype", AY_Tween.EaseType.easeOutSine));
            }
        });

    }

    void SetDirty()
    {
        // Rebuilds are only requested while the component and its object are active.
        if (enabled && isActiveAndEnabled && gameObject.activeInHierarchy)
            LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
    }
}
