/*
 * Turns a horizontal ScrollRect into a pager that snaps to one item per page. CreateItems builds a
 * Viewport/Content hierarchy and one NavigatorView copy per OptionData. The pointer handlers,
 * DoPageChange and the currIndex setter pick a target page, and ScrollToIndex sets a normalized
 * target that Update eases toward while no pointer is down. Page changes raise onValueChange
 * immediately from the setter, and onValueChanged only once the scroll has settled, through the
 * currIndexChanged flag. While a pointer is down, the index follows the scroll position instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using RalbeVex.Utils;
using UnityEngine.EventSystems;

public class SlideView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [Serializable]
    public class OptionData
    {
		[SerializeField]
        private string m_Caption;
		[SerializeField]
		private string m_Source;
		[SerializeField]
		private int m_Tag;
		[SerializeField]
		private string m_V1;	
		[SerializeField]
		private string m_V2;

		public OptionData() 
		{ 
		}

		public OptionData(string name, string path) 
		{ 
			caption = name;
			source  = path;
		}

		public string caption
		{
			get { return m_Caption; }
			set { m_Caption = value; }
		}
		public string source
		{
			get { return m_Source; }
			set { m_Source = value; }
		}
		public int tag
		{
			get { return m_Tag; }
			set { m_Tag = value; }
		}
		public string v1
		{
			get { return m_V1; }
			set { m_V1 = value; }
		}
		public string v2
		{
			get { return m_V2; }
			set { m_V2 = value; }
		}
    }

    [Serializable]
    public class OptionDataList
    {
        [SerializeField]
        private List<OptionData> m_Values;

        public OptionDataList() { values = new List<OptionData>(); }

        public List<OptionData> values { get { return m_Values; } set { m_Values = value; } }
    }

    [Serializable]
    public class ValueChangeEvent : UnityEvent<int> { }

    [SerializeField]
    private NavigatorView m_TemplateItem;

    [SerializeField]
    private float m_LongDragThreshold = 500;
	[SerializeField]
	private float m_SwipeThreshold = 30;

    [SerializeField]
    private OptionDataList m_Values = new OptionDataList();

    [SerializeField]
    private ValueChangeEvent m_OnValueChanged = new ValueChangeEvent();
    /// <summary>
    /// Serialized so it can be wired in the Inspector, and fires after the scroll animation
    /// finishes. onValueChange below fires at the moment the index changes and is code-only.
    /// </summary>
    public ValueChangeEvent onValueChanged { get { return m_OnValueChanged; } }

    private ValueChangeEvent m_OnValueChange = new ValueChangeEvent();
    public ValueChangeEvent onValueChange { get { return m_OnValueChange; } }

    private ScrollRect scrollRect;
    private HorizontalLayoutGroup hLayoutGroup;

    private float targetNormailedPos;

    private bool pointerPressed = false;
    private int pressedIndex;

    private bool moving;
    private float lastX;

    public List<OptionData> items { get { return m_Values.values; } }
    public int itemCount { get { return items.Count; } }

	int _oldIndex, _currIndex;
	bool currIndexChanged;

	void Start()
	{
		// Start needs a ScrollRect already on the object. It resets to page 0 and announces index
		// 0 through onValueChange, without raising onValueChanged.
		scrollRect = this.GetComponent<ScrollRect>();
        scrollRect.horizontalNormalizedPosition = 0;
		targetNormailedPos = 0;
		this.m_OnValueChange.Invoke(0);
        scrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);
	}

    Vector2 pointerPressedPos = Vector2.zero;

    private void OnScrollRectValueChanged(Vector2 arg0)
    {
        if (this.pointerPressed) {
            // Clamped because GetIndexInViewport can fall outside the list when there are no items
            // or the scroll overshoots its bounds.
            int idx = Mathf.Clamp(GetIndexInViewport(), 0, Mathf.Max(itemCount - 1, 0));
            if (currIndex != idx) {
                currIndex = idx;
            }
        }
    }

    private void Update()
    {
        // There is no easing while a finger is down, so the drag controls the position directly.
        if (pointerPressed)
            return;

        if (moving) {
            if (Mathf.Abs(targetNormailedPos - scrollRect.horizontalNormalizedPosition) > 0.001f) {
                // Moves a quarter of the remaining distance per frame, so speed depends on frame
                // rate: going from 0 toward 1 it reads 0.25, 0.4375, 0.578, and snaps once within
                // 0.001.
                scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, targetNormailedPos, 0.25f);
            } else {
                scrollRect.horizontalNormalizedPosition = targetNormailedPos;
                moving = false;
                if (currIndexChanged)
                {
                    currIndexChanged = false;
                    // Fires once per completed move, only if the index changed; a snap back to the
                    // same page raises nothing.
                    onValueChanged.Invoke(currIndex);
                }
            }
        }
    }

    private int GetIndexInViewport() {
        // Rounds the position to the nearest page: with 5 items, a position of 0.6 gives 0.6 * 4 =
        // 2.4, which is page 2.
        return Mathf.RoundToInt(scrollRect.horizontalNormalizedPosition * (items.Count - 1));
    }

    public void OnPointerDown(PointerEventData eventData)
    {
		if (!SYVORIX.UIFrame.AY_ViewManager.main.interactable)
            return;

        moving = true;
        pointerPressed = true;
        pressedIndex = GetIndexInViewport();
        Vector2 pressedPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform as RectTransform, eventData.position, eventData.enterEventCamera, out pressedPos);
        pointerPressedPos = pressedPos;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!SYVORIX.UIFrame.AY_ViewManager.main.interactable)
            return;

        int targetIndex = 0;
        Vector2 upPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform as RectTransform, eventData.position, eventData.enterEventCamera, out upPos);
        // A horizontal move past m_SwipeThreshold counts as a swipe of one page from where the
        // press began, against the drag direction. With the default of 30, dragging 50 units right
        // from page 2 targets page 1.
        if (Mathf.Abs(upPos.x - pointerPressedPos.x) > m_SwipeThreshold) {
            targetIndex = pressedIndex;
            if (upPos.x - pointerPressedPos.x > 0)
            {
                if (targetIndex > 0)
                {
                    targetIndex--;
                }
            }
            else
            {
                if (targetIndex < items.Count - 1)
                {
                    targetIndex++;
                }
            }
        } else {
            // A shorter move is a tap, measured from this transform's pivot in local coordinates.
            // Tapping left of the pivot goes back one page, right of it goes forward one page, and
            // exactly on it stays.
            targetIndex = pressedIndex;
            if (upPos.x < 0) {
                if (targetIndex > 0) {
                    targetIndex--;
                }
            } else if (upPos.x > 0) {
                if (targetIndex < items.Count - 1) {
                    targetIndex++;
                }
            }
        }
        this.pointerPressed = false;
        // The setter only scrolls on a change, so an unchanged target is scrolled to directly to
        // snap back from a partial drag.
        if (targetIndex != currIndex)
        {
            currIndex = targetIndex;
        }
        else {
            ScrollToIndex(targetIndex);
        }
    }

    public void DoPageChange(int change) {
        int targetIndex = currIndex + change;
        targetIndex = Mathf.Clamp(targetIndex, 0, Mathf.Max(this.itemCount - 1, 0));
        if (targetIndex != currIndex)
        {
            currIndex = targetIndex;
        }
        else {
            ScrollToIndex(targetIndex);
        }
    }

    public UnityEngine.Events.UnityEvent onCurIndexChange = new UnityEngine.Events.UnityEvent();
    void ScrollToIndex(int idx)
    {
        // Invoked before the range check, so listeners also hear about requests for out-of-range
        // indices, which then leave the position unchanged.
        onCurIndexChange.Invoke();
        if (idx < 0 || idx > itemCount - 1)
            return;

        moving = true;
        // Page positions are spread evenly in 0..1. With 5 items, page 3 is at 3/4 = 0.75. With
        // one item the only page is at 0.
        targetNormailedPos = items.Count > 1 ? idx / (items.Count - 1f) : 0f;
    }

    public int GetCurrIndex() { return _currIndex; }

    public int GetItemCount() { return m_Values.values.Count; }

	public int currIndex { 
		get {
			return _currIndex;
		} 
		set { 
            if (_currIndex != value)
            {
				// currIndexChanged is left for Update to consume, so onValueChanged waits for the
				// scroll to finish.
				_oldIndex = _currIndex;
				_currIndex = value;
                currIndexChanged = true;
				this.m_OnValueChange.Invoke(value);
                ScrollToIndex(value);
            }
		} 
	}

	public OptionData currItem {
        get {
            return items[currIndex];
        }
    }

    public void CreateItems()
    {
        // Clean first
        Transform viewPort = this.transform.Find("Viewport");
        if (viewPort != null)
        {
            // The old Viewport is destroyed immediately rather than at frame end, so repeated
            // calls start from an empty hierarchy within the same frame.
            GameObject.DestroyImmediate(viewPort.gameObject);
        }
        GameObject viewGo = AY_GameObjectUtils.CreateUIObject("Viewport", this.gameObject);
        GameObject contentGo = AY_GameObjectUtils.CreateUIObject("Content", viewGo);
        RectTransform viewRect = viewGo.GetComponent<RectTransform>();
        viewRect.anchorMin = Vector2.zero;
        viewRect.anchorMax = Vector2.one;
        viewRect.sizeDelta = Vector2.zero;
        viewRect.pivot = Vector2.up;
        RectTransform contentRect = contentGo.GetComponent<RectTransform>();
        contentRect.anchorMin = Vector2.up;
        contentRect.anchorMax = Vector2.up;
        contentRect.sizeDelta = viewRect.sizeDelta;
        contentRect.pivot = Vector2.up;

        RectMask2D rectMask = this.gameObject.GetComponent<RectMask2D>();
        if (rectMask == null)
        {
            rectMask = this.gameObject.AddComponent<RectMask2D>();
        }

        scrollRect = this.gameObject.GetComponent<ScrollRect>();
        if (scrollRect == null)
        {
            scrollRect = this.gameObject.AddComponent<ScrollRect>();
        }
        scrollRect.content = contentRect;
        scrollRect.viewport = viewRect;
        scrollRect.horizontalScrollbarSpacing = -0f;
        scrollRect.verticalScrollbarSpacing = -0f;
        scrollRect.vertical = false;


        hLayoutGroup = contentGo.AddComponent<HorizontalLayoutGroup>();
        hLayoutGroup.spacing = 0;
        hLayoutGroup.padding = new RectOffset(0, 0, 0, 0);
        hLayoutGroup.childForceExpandWidth = false;
        hLayoutGroup.childForceExpandHeight = false;
        hLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
        for (int i = 0; i < m_Values.values.Count; i++)
        {
            var badgeData = m_Values.values[i];
            var itemView = GameObject.Instantiate(m_TemplateItem.gameObject) as GameObject;
            itemView.SetActive(true);
            itemView.transform.SetParent(contentGo.transform);
            itemView.transform.localScale = Vector2.one;
            itemView.transform.localPosition = Vector2.zero;
            itemView.name = "ItemView_" + badgeData.caption;
            itemView.GetComponent<NavigatorView>().SetData(badgeData);
            var layout = itemView.AddComponent<LayoutElement>();
            // Each item is as wide as the template and as tall as this slider, and the content is
            // sized to match: a 200-wide template with 4 items gives 800.
            layout.minWidth = (this.m_TemplateItem.transform as RectTransform).sizeDelta.x;
            layout.minHeight = (this.transform as RectTransform).sizeDelta.y;
        }

        // The evenly spaced normalized page positions line up with item edges when the viewport is
        // one template width wide. ScrollRect then spans 800 - 200 = 600 units across 0 to 1, so
        // page 1 of 4 sits at 1/3, which is 200 units.
        contentRect.sizeDelta = new Vector2((this.m_TemplateItem.transform as RectTransform).sizeDelta.x * m_Values.values.Count, 
            (this.transform as RectTransform).sizeDelta.y);
    }
}
