/*
 * Shows every help category as a row in a recycling scroller and reports a clicked row to the help
 * menu. LoadData copies all categories into _data in database order and reloads.
 * CellViewVisibilityChanged binds a row and its click callback as it appears and removes the
 * callback as it leaves.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using DG.Tweening;
using TMPro;

public class BelviriaHelpCategoryCellView : EnhancedScrollerCellView {
    public delegate void OnClickCategoryTriggeredDelegate(BelviriaHelpCategoryCellViewData value);

    public Transform graphic;
    public Button bg;
    public Image icon;
    public TextMeshProUGUI categoryName;
    public BelviriaHelpCategoryCellViewData cellData;
    public OnClickCategoryTriggeredDelegate OnClickTriggered;

    SpawnPool gamePool;
    /// <summary>
    /// Sets the label and shows the icon only when the category has one. Otherwise the image object
    /// is hidden, so a recycled row does not keep showing a previous sprite.
    /// </summary>
    public void SetData(BelviriaHelpCategoryCellViewData _data) {
        if (gamePool == null) {
            gamePool = PoolManager.Pools["Game"];
        }

        cellData = _data;

        SOHelpCategoryData helpData = cellData.data;
        categoryName.text = helpData.categoryName;
        if(helpData.icon != null){
            icon.gameObject.SetActive(true);
            icon.sprite = helpData.icon;
            icon.SetNativeSize();
        } else {
            icon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing unless the scroll view has wired a handler, which it does only while the row is
    /// visible.
    /// </summary>
    public void OnClicked() {
        if (OnClickTriggered != null)
            OnClickTriggered(cellData);
    }

}

public class BelviriaHelpCategoryCellViewData {
    public SOHelpCategoryData data;

    public BelviriaHelpCategoryCellViewData() {

    }
}

public class BelviriaHelpCategoryScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate {
    public BelviriaHelpMenu helpMenu;
    protected SmallList<BelviriaHelpCategoryCellViewData> _data;

    /// <summary>
    /// Every category is added with no filtering, and the list object is kept and cleared between
    /// loads.
    /// </summary>
    public void LoadData() {
        scroller.Delegate = this;
        scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

        int itemLength = SOGameDatabase.core.allHelpCategoryData.Length;

        if (_data == null) {
            _data = new SmallList<BelviriaHelpCategoryCellViewData>();
        } else {
            _data.Clear();
        }

        for (int i = 0; i < itemLength; i++) {
            SOHelpCategoryData itemData = SOGameDatabase.core.allHelpCategoryData[i];
            BelviriaHelpCategoryCellViewData cellData = new BelviriaHelpCategoryCellViewData();
            cellData.data = itemData;
            _data.Add(cellData);
        }

        scroller.ReloadData();
    }

    public int GetNumberOfCells(EnhancedScroller scroller) {
        return _data.Count;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
        BelviriaHelpCategoryCellView cellView = scroller.GetCellView(cellViewPrefab) as BelviriaHelpCategoryCellView;

        return cellView;
    }
        
    /// <summary>
    /// The row's dataIndex picks which category to bind. The handler is set on entry and nulled on
    /// exit, so pooled rows hold the menu's handler only while shown.
    /// </summary>
    void CellViewVisibilityChanged(EnhancedScrollerCellView cellView) {
        BelviriaHelpCategoryCellView cellViewItem = cellView as BelviriaHelpCategoryCellView;
        if (cellView.active) {
            cellViewItem.OnClickTriggered = helpMenu.OnCategoryItemClicked;

            cellViewItem.SetData(_data[cellView.dataIndex]);
        } else {
            cellViewItem.OnClickTriggered = null;
        }
    }
}
