/*
 * Turns one black market list's shop entries into rows, one per entry in array order, and serves
 * as the scroller's delegate. LoadData must run first, since it sets the delegate and builds
 * _data. Rows coming into view get blackMarketMenu's buy handler and their entry; rows leaving
 * view lose the handler.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// Lists the entries of one black market list in their order.
/// </summary>
public class BelviriaBlackMarketScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaBlackMarketMenu blackMarketMenu;

	/// <summary>
	/// Kept between loads: LoadData clears it instead of making a new list.
	/// </summary>
	public SmallList<BelviriaBlackMarketCellViewData> _data;

	public void LoadData(SOBlackMarketData blackMarketData) {
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		int dataCount = blackMarketData.shopItemData.Length;
		if (_data == null) {
			_data = new SmallList<BelviriaBlackMarketCellViewData> ();
		} else {
			_data.Clear ();
		}
		for (int i = 0; i < dataCount; i++) {
			BelviriaBlackMarketCellViewData _cellData = new BelviriaBlackMarketCellViewData ();
			_cellData.data = blackMarketData.shopItemData [i];
			this._data.Add (_cellData);
		}
		// Reloads only after _data is full, because the scroller takes its row count from
		// GetNumberOfCells.
		scroller.ReloadData ();
	}

	public int GetNumberOfCells (EnhancedScroller scroller) {
		return _data.Count;
	}
	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex) {
		BelviriaBlackMarketCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaBlackMarketCellView;
		return cellView;
	}

	void CellViewVisibilityChanged (EnhancedScrollerCellView cellView) {
		BelviriaBlackMarketCellView hiCellView = cellView as BelviriaBlackMarketCellView;
		if (cellView.active) {
			// Stock and the buy button's state are read only when a row is bound here, so a
			// purchase shows on a row the next time it is bound.
			hiCellView.OnBuyItemTriggered = blackMarketMenu.OnBuyBlackMarketContentItem;
			hiCellView.SetData (_data [cellView.dataIndex]);
		} else {
			hiCellView.OnBuyItemTriggered = null;
		}
	}
}
