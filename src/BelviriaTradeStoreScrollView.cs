/*
 * Builds the trade store list and shows it through an EnhancedScroller. LoadData keeps each
 * database item whose traded material and that material's item are both set, then reloads. Pooled
 * rows are filled and wired to the menu's buy handler only when they turn visible, and unwired
 * when hidden.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// Lists every item that has a trade price, in database order.
/// </summary>
public class BelviriaTradeStoreScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaTradeStoreMenu tradeStoreMenu;

	public SmallList<BelviriaTradeStoreCellViewData> _data;

	public void LoadData() {
		// Set before ReloadData, which calls back into GetNumberOfCells and GetCellView.
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		int dataCount = SOGameDatabase.core.allItemData.Length;
		if (_data == null) {
			_data = new SmallList<BelviriaTradeStoreCellViewData> ();
		} else {
			_data.Clear ();
		}
		for (int i = 0; i < dataCount; i++) {
			SOItemData data = SOGameDatabase.core.allItemData [i];
			if (data.tradedMaterialData != null && data.tradedMaterialData.item != null) {
				BelviriaTradeStoreCellViewData _cellData = new BelviriaTradeStoreCellViewData ();
				_cellData.data = data;
				this._data.Add (_cellData);
			}
		}
		scroller.ReloadData ();
	}

	public int GetNumberOfCells (EnhancedScroller scroller) {
		return _data.Count;
	}
	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex) {
		// The pooled view gets no data here; CellViewVisibilityChanged sets it once the view is
		// shown.
		BelviriaTradeStoreCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaTradeStoreCellView;
		return cellView;
	}

	void CellViewVisibilityChanged (EnhancedScrollerCellView cellView) {
		BelviriaTradeStoreCellView hiCellView = cellView as BelviriaTradeStoreCellView;
		if (cellView.active) {
			hiCellView.OnBuyItemTriggered = tradeStoreMenu.OnBuyTradeStoreContentItem;
			hiCellView.SetData (_data [cellView.dataIndex]);
		} else {
			hiCellView.OnBuyItemTriggered = null;
		}
	}
}
