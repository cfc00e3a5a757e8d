// Stands in for EnhancedScroller (EnhancedUI.EnhancedScroller): a small working replacement. ReloadData asks the
// delegate for the cell count, sizes and a view for every cell (all cells count as visible), binds them through
// cellViewVisibilityChanged and recycles the previous views, which GetCellView reuses for the same prefab.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);

    public class EnhancedScroller : MonoBehaviour
    {
        public enum TweenType { immediate }

        public float spacing;
        public CellViewVisibilityChangedDelegate cellViewVisibilityChanged;
        public IEnhancedScrollerDelegate Delegate { get; set; }

        readonly List<EnhancedScrollerCellView> activeViews = new List<EnhancedScrollerCellView>();
        readonly List<EnhancedScrollerCellView> recycled = new List<EnhancedScrollerCellView>();
        readonly Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView> prefabOf = new Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView>();
        readonly List<float> offsets = new List<float>(); // start of each cell along the scroll axis
        float contentSize, scrollPosition;
        Transform container;

        /// <summary>How far the content can scroll: its size beyond the scroller's own height.</summary>
        public float ScrollSize
        {
            get { RectTransform rt = transform as RectTransform; return Math.Max(0f, contentSize - (rt != null ? rt.rect.height : 0f)); }
        }

        /// <summary>Scroll offset from the top, clamped to [0, ScrollSize]; mirrored into a ScrollRect on this object.</summary>
        public float ScrollPosition
        {
            get { return scrollPosition; }
            set
            {
                scrollPosition = Mathf.Clamp(value, 0f, ScrollSize);
                ScrollRect sr = GetComponent<ScrollRect>();
                if (sr != null) sr.verticalNormalizedPosition = 1f - NormalizedScrollPosition;
            }
        }

        public float NormalizedScrollPosition { get { float s = ScrollSize; return s > 0f ? scrollPosition / s : 0f; } }

        /// <summary>Rebuilds every cell from the delegate, then scrolls to scrollPositionFactor of the scroll size.</summary>
        public void ReloadData(float scrollPositionFactor = 0f)
        {
            foreach (EnhancedScrollerCellView view in activeViews.ToArray()) Recycle(view);
            activeViews.Clear();
            offsets.Clear();
            contentSize = 0f;
            if (Delegate == null) return;

            int count = Delegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++)
            {
                offsets.Add(contentSize);
                contentSize += Delegate.GetCellViewSize(this, i) + (i < count - 1 ? spacing : 0f);
            }
            for (int i = 0; i < count; i++)
            {
                EnhancedScrollerCellView view = Delegate.GetCellView(this, i, i);
                view.transform.SetParent(Container, false);
                view.dataIndex = i;
                view.cellIndex = i;
                view.gameObject.SetActive(true);
                view.active = true;
                activeViews.Add(view);
                if (cellViewVisibilityChanged != null) cellViewVisibilityChanged(view);
                view.RefreshCellView();
            }
            ScrollPosition = scrollPositionFactor * ScrollSize;
        }

        /// <summary>Recycles every active cell view: the list shows no rows until the next ReloadData.</summary>
        public void ClearAll()
        {
            foreach (EnhancedScrollerCellView view in activeViews.ToArray()) Recycle(view);
            activeViews.Clear();
        }

        /// <summary>A view of that prefab: a recycled one when there is one, else a new clone.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            EnhancedScrollerCellView view = recycled.Find(v => v != null && prefabOf.TryGetValue(v, out var p) && p == cellPrefab);
            if (view != null) { recycled.Remove(view); return view; }
            view = Instantiate(cellPrefab);
            view.transform.SetParent(Container, false);
            prefabOf[view] = cellPrefab;
            return view;
        }

        /// <summary>Scrolls so that the cell sits scrollerOffset of the view height down from the top, plus cellOffset of its own size.</summary>
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0f, float cellOffset = 0f, bool useSpacing = true,
            TweenType tweenType = TweenType.immediate, float tweenTime = 0f, Action jumpComplete = null)
        {
            if (dataIndex >= 0 && dataIndex < offsets.Count)
            {
                RectTransform rt = transform as RectTransform;
                float cellStart = offsets[dataIndex] - (useSpacing && dataIndex > 0 ? spacing : 0f);
                float cellSize = (dataIndex + 1 < offsets.Count ? offsets[dataIndex + 1] : contentSize) - offsets[dataIndex];
                ScrollPosition = cellStart - scrollerOffset * (rt != null ? rt.rect.height : 0f) + cellOffset * cellSize;
            }
            if (jumpComplete != null) jumpComplete();
        }

        Transform Container
        {
            get
            {
                if (container == null)
                {
                    container = new GameObject("Container").transform;
                    container.SetParent(transform, false);
                }
                return container;
            }
        }

        void Recycle(EnhancedScrollerCellView view)
        {
            if (view == null) return;
            view.active = false;
            if (cellViewVisibilityChanged != null) cellViewVisibilityChanged(view);
            view.gameObject.SetActive(false);
            recycled.Add(view);
        }
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        [NonSerialized] public int dataIndex;
        [NonSerialized] public int cellIndex;
        [NonSerialized] public bool active;

        public virtual void RefreshCellView() { }
    }

    /// <summary>A list with a public Count field over a growable array (Clear keeps the array).</summary>
    public class SmallList<T>
    {
        public T[] data = new T[0];
        public int Count = 0;

        public T this[int i] { get { return data[i]; } set { data[i] = value; } }

        public void Add(T item)
        {
            if (Count == data.Length) Array.Resize(ref data, Math.Max(4, data.Length * 2));
            data[Count++] = item;
        }

        public void Clear() { Count = 0; }
    }
}
