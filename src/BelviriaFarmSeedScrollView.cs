/*
 * Builds one row per entry of SOGameDatabase.core.allFarmSeedData, in that array's order, and
 * serves as the scroller's delegate. LoadData sets the delegate and visibility handler, refills
 * _data and reloads. Rows coming into view get farmSeedWindow's handler and their seed.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// Lists every farm seed in database order.
/// </summary>
public class BelviriaFarmSeedScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaFarmSeedListWindow farmSeedWindow;

	/// <summary>
	/// Kept between loads: LoadData clears it instead of making a new list.
	/// </summary>
	public SmallList<BelviriaFarmSeedCellViewData> _data;

	public void LoadData() {
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		int dataCount = SOGameDatabase.core.allFarmSeedData.Length;
		if (_data == null) {
			_data = new SmallList<BelviriaFarmSeedCellViewData> ();
		} else {
			_data.Clear ();
		}
		for (int i = 0; i < dataCount; i++) {
			BelviriaFarmSeedCellViewData _cellData = new BelviriaFarmSeedCellViewData ();
			_cellData.data = SOGameDatabase.core.allFarmSeedData [i];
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
		BelviriaFarmSeedCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaFarmSeedCellView;
		return cellView;
	}

	/// <summary>
	/// The plant callback exists only while the row is visible.
	/// </summary>
	void CellViewVisibilityChanged (EnhancedScrollerCellView cellView) {
		BelviriaFarmSeedCellView hiCellView = cellView as BelviriaFarmSeedCellView;
		if (cellView.active) {
			hiCellView.OnClickItemTriggered = farmSeedWindow.OnItemTriggered;
			hiCellView.SetData (_data [cellView.dataIndex]);
		} else {
			hiCellView.OnClickItemTriggered = null;
		}
	}
}
