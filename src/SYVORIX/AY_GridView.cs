/*
 * Keeps item views in step with an ObservableCollection of GridItem. Init creates the collection
 * and must run before any item is added. Every later change reaches OnCollectionChanged, which
 * creates or destroys views, keeps the selected indices pointing at the same items, renumbers
 * itemIndex and lays everything out again. A new view gets its item only in the grid's next
 * Update, so until then its data is null and it ignores pointer input. Clicks go from the item
 * view back to its owner's OnItemClick, which updates the selection list before raising
 * onItemPointerClick, and ScrollTo relies on the content height that the last Layout stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SYVORIX
{
    /// <summary>
    /// A scrolling grid of items. Each item is shown by a copy of the item prefab, whose
    /// AY_GridItemViewBase fills itself from the item (OnCommitData). Items are laid out in rows
    /// of as many columns as fit the content width, from the top left, under "Viewport/Content"
    /// (the ScrollRect's content). Replacing an entry of DataCollection refreshes its view.
    /// </summary>
    public class AY_GridView : MonoBehaviour
    {
        public class GridItem
        {
            /// <summary>
            /// Set by UpdateItem; the item view reaches the grid's events and item size through it.
            /// </summary>
            public AY_GridView owner;
            // The item's view; set once the view exists.
            public GameObject gameObject;
            public Sprite icon;
            public string caption;
            public string desc;
            /// <summary>
            /// The item's position in DataCollection, rewritten for every item after each
            /// collection change.
            /// </summary>
            public int itemIndex;
            public bool interactable;
            /// <summary>
            /// The grid itself does not read it; it is carried along for the item view.
            /// </summary>
            public object args;
        }

        /// <summary>
        /// The component on the item prefab that shows one item and reports its clicks.
        /// </summary>
        public class AY_GridItemViewBase : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
        {
            /// <summary>
            /// Stays null until the grid commits the item in its next Update, and the click and
            /// pointer-down handlers do nothing while it is null.
            /// </summary>
            private GridItem m_Data;
            private bool m_Interactable = true;
            private CanvasGroup m_CanvasGroup;

            public GridItem data
            {
                get { return m_Data; }
            }

            /// <summary>
            /// A non-interactable item is dimmed to noninteractableAlpha and ignores clicks.
            /// </summary>
            public bool interactable
            {
                get { return m_Interactable; }
                set
                {
                    m_Interactable = value;
                    if (m_CanvasGroup == null)
                    {
                        m_CanvasGroup = GetComponent<CanvasGroup>();
                        if (m_CanvasGroup == null)
                        {
                            // Added on first use when the prefab has none, so a prefab without a
                            // CanvasGroup still dims.
                            m_CanvasGroup = gameObject.AddComponent<CanvasGroup>();
                        }
                    }
                    m_CanvasGroup.alpha = value ? 1f : noninteractableAlpha;
                }
            }

            protected virtual float noninteractableAlpha
            {
                get { return 0.5f; }
            }

            /// <summary>
            /// Called only by the grid's Commit, after the item's itemIndex and gameObject are set.
            /// </summary>
            internal void CommitData(GridItem item)
            {
                OnCommitData(item);
            }

            /// <summary>
            /// An override should call the base, because the pointer handlers ignore the view while
            /// m_Data is null.
            /// </summary>
            protected virtual void OnCommitData(GridItem item)
            {
                m_Data = item;
            }

            /// <summary>
            /// The size the item takes in the grid.
            /// </summary>
            public virtual Vector2 MeasureSize(GridItem item)
            {
                // Layout always steps columns by itemSize.x, so an override changes only this
                // view's own size and the height of its row.
                return item.owner.itemSize;
            }

            public void OnPointerClick(PointerEventData eventData)
            {
                if (m_Interactable && m_Data != null)
                {
                    // Goes through the grid so the selection is updated before onItemPointerClick
                    // fires.
                    m_Data.owner.OnItemClick(m_Data);
                }
            }

            public void OnPointerDown(PointerEventData eventData)
            {
                if (m_Interactable && m_Data != null)
                {
                    // Pointer-down leaves the selection alone and only raises the event.
                    m_Data.owner.onItemPointerDown.Invoke(m_Data);
                }
            }
        }

        [Serializable]
        public class GridItemEvent : UnityEvent<GridItem> { }
        [Serializable]
        public class SelectChangedEvent : UnityEvent<int> { }

        [SerializeField]
        private GameObject m_ItemPrefab = null;
        [SerializeField]
        private Vector2 m_ItemSize = new Vector2(100f, 100f);
        [SerializeField]
        private Vector2 m_Spacing = Vector2.zero;
        [SerializeField]
        private RectOffset m_Padding = new RectOffset();
        [SerializeField]
        private bool m_AllowMultipleSelection = false;
        [SerializeField]
        private bool m_AutoItemEnterAnim = true;

        public GridItemEvent onItemPointerClick = new GridItemEvent();
        public GridItemEvent onItemPointerDown = new GridItemEvent();
        // The selected index (the last one selected, -1 for none) after it changes.
        public SelectChangedEvent onSelectChanged = new SelectChangedEvent();

        /// <summary>
        /// Null until Init, so itemCount, AddItem and the other members that use it throw if called
        /// before Init.
        /// </summary>
        private ObservableCollection<GridItem> m_Items;
        /// <summary>
        /// Parallel to m_Items: the view at index i shows the item at index i.
        /// </summary>
        private List<AY_GridItemViewBase> m_Views = new List<AY_GridItemViewBase>();
        /// <summary>
        /// Views that were created but not yet given their item; Update empties it.
        /// </summary>
        private List<AY_GridItemViewBase> m_Uncommitted = new List<AY_GridItemViewBase>();
        /// <summary>
        /// In selection order, so the last entry is selectedIndex; it never holds more than one
        /// entry while multiple selection is off.
        /// </summary>
        private List<int> m_Selected = new List<int>();
        private ScrollRect m_ScrollRect;
        private RectTransform m_Content;
        /// <summary>
        /// Set by Layout and read by ScrollTo for the scrollable range, so it is zero until the
        /// first layout.
        /// </summary>
        private float m_ContentHeight;

        public Vector2 itemSize
        {
            get { return m_ItemSize; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
        }

        public RectOffset padding
        {
            get { return m_Padding; }
        }

        public bool allowMultipleSelection
        {
            get { return m_AllowMultipleSelection; }
            set { m_AllowMultipleSelection = value; }
        }

        /// <summary>
        /// When set, each item added plays its enter animation.
        /// </summary>
        public bool autoItemEnterAnim
        {
            get { return m_AutoItemEnterAnim; }
            set { m_AutoItemEnterAnim = value; }
        }

        public bool scrollEnabled
        {
            get { return m_ScrollRect != null && m_ScrollRect.enabled; }
            set
            {
                if (m_ScrollRect != null)
                {
                    m_ScrollRect.enabled = value;
                }
            }
        }

        public float alpha
        {
            get { return GetCanvasGroup().alpha; }
            set { GetCanvasGroup().alpha = value; }
        }

        public int itemCount
        {
            get { return m_Items.Count; }
        }

        public int selectedIndex
        {
            // The most recent selection, or -1 when nothing is selected.
            get { return m_Selected.Count > 0 ? m_Selected[m_Selected.Count - 1] : -1; }
        }

        /// <summary>
        /// The items in order. Setting an entry to an item from UpdateItem shows it in that place.
        /// </summary>
        public ObservableCollection<GridItem> DataCollection
        {
            get { return m_Items; }
        }

        public Vector2 ViewportSize
        {
            get
            {
                // Without a ScrollRect viewport, the grid's own rect is measured instead.
                RectTransform viewport = m_ScrollRect != null && m_ScrollRect.viewport != null ? m_ScrollRect.viewport : transform as RectTransform;
                return viewport.rect.size;
            }
        }

        private CanvasGroup GetCanvasGroup()
        {
            CanvasGroup group = GetComponent<CanvasGroup>();
            if (group == null)
            {
                // A CanvasGroup is added on first use, so reading alpha on a fresh grid gives 1.
                group = gameObject.AddComponent<CanvasGroup>();
            }
            return group;
        }

        /// <summary>
        /// Finds the scroll rect and content, and starts empty (removing any item views).
        /// </summary>
        public void Init()
        {
            if (m_Items != null)
            {
                // The old collection is unhooked, so changes to a list that a caller still holds
                // no longer touch the views.
                m_Items.CollectionChanged -= OnCollectionChanged;
            }
            foreach (AY_GridItemViewBase view in m_Views)
            {
                Destroy(view.gameObject);
            }
            m_Views.Clear();
            m_Selected.Clear();
            m_Items = new ObservableCollection<GridItem>();
            m_Items.CollectionChanged += OnCollectionChanged;

            m_ScrollRect = GetComponent<ScrollRect>();
            m_Content = m_ScrollRect != null ? m_ScrollRect.content : null;
            if (m_Content == null)
            {
                // Used when there is no ScrollRect or it has no content assigned; if this path is
                // missing too, the grid itself holds the views.
                Transform content = transform.Find("Viewport/Content");
                m_Content = (content != null ? content : transform) as RectTransform;
            }
        }

        public GridItem AddItem(string caption, Sprite icon, string desc, bool interactable, object args = null)
        {
            GridItem item = UpdateItem(caption, icon, desc, interactable, args);
            m_Items.Add(item);
            return item;
        }

        /// <summary>
        /// Inserts the item at `index`; the items after it move down.
        /// </summary>
        public GridItem AddItem(int index, string caption, Sprite icon, string desc, bool interactable, object args = null)
        {
            GridItem item = UpdateItem(caption, icon, desc, interactable, args);
            // Clamped, so with 3 items an index of 10 appends at position 3 and -2 inserts at 0.
            m_Items.Insert(Mathf.Clamp(index, 0, m_Items.Count), item);
            return item;
        }

        /// <summary>
        /// Makes an item without adding it; put it into DataCollection to replace an entry.
        /// </summary>
        public GridItem UpdateItem(string caption, Sprite icon, string desc, bool interactable, object args = null)
        {
            GridItem item = new GridItem();
            item.owner = this;
            item.caption = caption;
            item.icon = icon;
            item.desc = desc;
            item.interactable = interactable;
            item.args = args;
            return item;
        }

        public void RemoveItem(int index)
        {
            // The collection event destroys the view and fixes the selection.
            m_Items.RemoveAt(index);
        }

        public GridItem GetItem(int index)
        {
            return m_Items[index];
        }

        public AY_GridItemViewBase ItemToView(GridItem item)
        {
            // IndexOf compares references, so only an item object held by the grid finds its view;
            // any other item gives -1 and the list indexer throws.
            return m_Views[m_Items.IndexOf(item)];
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Each new item gets a fresh prefab copy inserted at its own index, so later
                    // views move up one place in m_Views in step with m_Items.
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        int index = e.NewStartingIndex + i;
                        GameObject go = Instantiate(m_ItemPrefab);
                        go.transform.SetParent(m_Content, false);
                        go.SetActive(true);
                        AY_GridItemViewBase view = go.GetComponent<AY_GridItemViewBase>();
                        m_Views.Insert(index, view);
                        // Selected indices at or after the insertion point move up by one so they
                        // keep naming the same items: with [2] selected, inserting at 1 gives [3].
                        ShiftSelection(index, 1);
                        m_Uncommitted.Add(view);
                        if (m_AutoItemEnterAnim)
                        {
                            // Starts the view at scale 0 and grows it to 1 over 0.2 s.
                            StartCoroutine(ScaleItem(view, 0f, 1f, 0f));
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    Destroy(m_Views[e.OldStartingIndex].gameObject);
                    m_Views.RemoveAt(e.OldStartingIndex);
                    // Removed before shifting, so the deleted index is dropped rather than moved
                    // onto its neighbour: with [1,4] selected, removing 1 leaves [3] and reports
                    // 3; with only [4] selected, removing 1 gives [3] and raises no event.
                    bool wasSelected = m_Selected.Remove(e.OldStartingIndex);
                    ShiftSelection(e.OldStartingIndex, -1);
                    if (wasSelected)
                    {
                        onSelectChanged.Invoke(selectedIndex);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // The view is kept and gets the new item at once, with no next-frame wait and
                    // no enter animation.
                    Commit(e.NewStartingIndex);
                    break;
            }
            // Other actions reach here without changing any view; in every case all items are
            // renumbered and laid out again.
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].itemIndex = i;
            }
            Layout();
        }

        /// <summary>
        /// A new item view gets its data on the grid's next frame, once it has started.
        /// </summary>
        private void Update()
        {
            // Iterates a copy because entries are removed inside the loop.
            foreach (AY_GridItemViewBase view in m_Uncommitted.ToArray())
            {
                m_Uncommitted.Remove(view);
                // A view removed before its first Update is skipped, and IndexOf finds the view's
                // current index, which inserts and removes may have shifted since the view was
                // made.
                if (m_Views.Contains(view))
                {
                    Commit(m_Views.IndexOf(view));
                }
            }
        }

        private void Commit(int index)
        {
            GridItem item = m_Items[index];
            AY_GridItemViewBase view = m_Views[index];
            item.itemIndex = index;
            item.gameObject = view.gameObject;
            view.CommitData(item);
        }

        // Moves the selected indices at or after `index` by `delta`.
        private void ShiftSelection(int index, int delta)
        {
            for (int i = 0; i < m_Selected.Count; i++)
            {
                if (m_Selected[i] >= index)
                {
                    m_Selected[i] += delta;
                }
            }
        }

        /// <summary>
        /// Places the views row by row; a row is as tall as its tallest item.
        /// </summary>
        private void Layout()
        {
            float width = m_Content.rect.width - m_Padding.horizontal;
            // Columns fit when n items and n-1 gaps fit the width: a 500-wide content with 20 of
            // horizontal padding and 100-wide items 10 apart gives (480 + 10) / 110 = 4.45, so 4
            // columns; there is at least one column even when nothing fits.
            int columns = Mathf.Max(1, Mathf.FloorToInt((width + m_Spacing.x) / (m_ItemSize.x + m_Spacing.x)));
            float y = m_Padding.top;
            float rowHeight = 0f;
            for (int i = 0; i < m_Views.Count; i++)
            {
                int column = i % columns;
                // A new row starts below the tallest item of the previous row plus the vertical
                // spacing.
                if (column == 0 && i > 0)
                {
                    y += rowHeight + m_Spacing.y;
                    rowHeight = 0f;
                }
                Vector2 size = m_Views[i].MeasureSize(m_Items[i]);
                RectTransform rt = m_Views[i].transform as RectTransform;
                // A top-left anchor and pivot make anchoredPosition the offset from the content's
                // top-left corner, with y going down as a negative value.
                rt.anchorMin = new Vector2(0f, 1f);
                rt.anchorMax = new Vector2(0f, 1f);
                rt.pivot = new Vector2(0f, 1f);
                rt.sizeDelta = size;
                // Columns step by the fixed item width, not by the measured size.
                rt.anchoredPosition = new Vector2(m_Padding.left + column * (m_ItemSize.x + m_Spacing.x), -y);
                rowHeight = Mathf.Max(rowHeight, size.y);
            }
            // The content's width is kept, and its height is set to fit all rows plus the bottom
            // padding.
            m_ContentHeight = y + rowHeight + m_Padding.bottom;
            m_Content.sizeDelta = new Vector2(m_Content.sizeDelta.x, m_ContentHeight);
        }

        internal void OnItemClick(GridItem item)
        {
            int index = item.itemIndex;
            // With multiple selection, a click on a selected item deselects it and reports the new
            // last selection: with [2,5] selected, clicking 5 leaves [2] and reports 2.
            if (m_AllowMultipleSelection && m_Selected.Contains(index))
            {
                m_Selected.Remove(index);
                onSelectChanged.Invoke(selectedIndex);
            }
            else if (selectedIndex != index)
            {
                // In single mode the previous choice is dropped; in multiple mode an unselected
                // item is added after the others and becomes selectedIndex.
                if (!m_AllowMultipleSelection)
                {
                    m_Selected.Clear();
                }
                m_Selected.Add(index);
                onSelectChanged.Invoke(index);
            }
            // Raised on every click, whether or not the selection changed, including a repeat
            // click on the current selection.
            onItemPointerClick.Invoke(item);
        }

        #region scrolling
        /// <summary>
        /// The ScrollRect's normalized position: y is 1 at the top and 0 at the end.
        /// </summary>
        public Vector2 GetScrollRectPos()
        {
            return m_ScrollRect.normalizedPosition;
        }

        /// <summary>
        /// Scrolls so the item at `index` (clamped to the items) is at the top of the viewport,
        /// less `offset` units, or as near as the content allows; smoothly over 0.3 s if asked.
        /// </summary>
        public void ScrollTo(int index, bool smooth = false, float offset = 0f)
        {
            // Example: content 1000 high in a 400-high viewport leaves 600 to scroll; an item
            // whose top is 300 down gives top 300 and position 1 - 300 / 600 = 0.5.
            float scrollable = m_ContentHeight - ViewportSize.y;
            float pos = 1f;
            // With nothing to scroll or no items, the position stays 1, the top.
            if (scrollable > 0f && m_Views.Count > 0)
            {
                RectTransform rt = m_Views[Mathf.Clamp(index, 0, m_Views.Count - 1)].transform as RectTransform;
                // anchoredPosition.y is the negated distance from the content's top that Layout
                // set; clamping keeps the target in range, so items near the end stop at position
                // 0.
                float top = Mathf.Clamp(-rt.anchoredPosition.y - offset, 0f, scrollable);
                pos = 1f - top / scrollable;
            }
            SetScrollPos(pos, smooth);
        }

        /// <summary>
        /// Scrolls to the end (normalized position 0).
        /// </summary>
        public void ScrollToZero()
        {
            SetScrollPos(0f, false);
        }

        private void SetScrollPos(float pos, bool smooth)
        {
            if (m_ScrollRect == null)
            {
                return;
            }
            if (smooth)
            {
                // Eases from the current vertical position.
                StartCoroutine(ScrollSmooth(m_ScrollRect.verticalNormalizedPosition, pos));
            }
            else
            {
                m_ScrollRect.verticalNormalizedPosition = pos;
            }
        }

        private IEnumerator ScrollSmooth(float from, float to)
        {
            for (float t = 0f; t < 0.3f; t += Time.deltaTime)
            {
                // Sine ease-out: fast at first, slowing into the target.
                m_ScrollRect.verticalNormalizedPosition = Mathf.Lerp(from, to, Mathf.Sin(t / 0.3f * Mathf.PI * 0.5f));
                yield return null;
            }
            // The loop stops short of 0.3 s, so the final value is set exactly here.
            m_ScrollRect.verticalNormalizedPosition = to;
        }
        #endregion

        #region item animation
        /// <summary>
        /// The items grow in one after another.
        /// </summary>
        public void PlayItemsEnterAnim()
        {
            for (int i = 0; i < m_Views.Count; i++)
            {
                // Staggered by 0.03 s per index, so the eleventh item starts 0.3 s after the
                // first.
                StartCoroutine(ScaleItem(m_Views[i], 0f, 1f, i * 0.03f));
            }
        }

        /// <summary>
        /// The items shrink away one after another.
        /// </summary>
        public void PlayItemsExitAnim()
        {
            for (int i = 0; i < m_Views.Count; i++)
            {
                StartCoroutine(ScaleItem(m_Views[i], 1f, 0f, i * 0.03f));
            }
        }

        private IEnumerator ScaleItem(AY_GridItemViewBase view, float from, float to, float delay)
        {
            Transform trans = view.transform;
            // Applied before the delay, so waiting items already sit at the start scale and
            // entering items stay hidden.
            trans.localScale = Vector3.one * from;
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }
            for (float t = 0f; t < 0.2f; t += Time.deltaTime)
            {
                // The coroutine runs on the grid, so it keeps going after its view is destroyed;
                // Unity's null check on the destroyed transform ends it.
                if (trans == null)
                {
                    yield break;
                }
                trans.localScale = Vector3.one * Mathf.Lerp(from, to, Mathf.Sin(t / 0.2f * Mathf.PI * 0.5f));
                yield return null;
            }
            if (trans != null)
            {
                // Snaps to the end scale, because the loop ends before t reaches 0.2.
                trans.localScale = Vector3.one * to;
            }
        }
        #endregion
    }
}
