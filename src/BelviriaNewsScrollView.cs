/*
 * Shows every news entry from the game database in an EnhancedScroller, one row each in database
 * order. LoadData makes this object the scroller's delegate, rebuilds the row list and reloads.
 * Visible cells get their row and the news menu's click handler, and lose the handler when hidden.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

public class BelviriaNewsScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaMenuNews newsMenu;

	protected SmallList<BelviriaNewsCellViewData> _data;

	public void LoadData() {
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		int dataCount = SOGameDatabase.core.allNewsData.Length;
		if (_data == null) {
			_data = new SmallList<BelviriaNewsCellViewData> ();
		} else {
			_data.Clear ();
		}
		for (int i = 0; i < dataCount; i++) {
			// This local shadows the row-list field, which is reached through this._data.
			SONewsData _data = SOGameDatabase.core.allNewsData [i];
			BelviriaNewsCellViewData _cellData = new BelviriaNewsCellViewData ();
			_cellData.data = _data;
			this._data.Add (_cellData);
		}
		scroller.ReloadData ();
	}

	public int GetNumberOfCells (EnhancedScroller scroller) {
		return _data.Count;
	}
	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex) {
		BelviriaNewsCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaNewsCellView;
		return cellView;
	}

	void CellViewVisibilityChanged (EnhancedScrollerCellView cellView) {
		BelviriaNewsCellView hiCellView = cellView as BelviriaNewsCellView;
		if (cellView.active) {
			hiCellView.OnClickItemTriggered = newsMenu.OnItemClick;
			hiCellView.SetData (_data [cellView.dataIndex]);
		} else {
			hiCellView.OnClickItemTriggered = null;
		}
	}
}
