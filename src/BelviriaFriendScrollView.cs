/*
 * Builds one row per friend in the list given to LoadData, keeping its order, and serves as the
 * scroller's delegate. LoadData sets the delegate and visibility handler, rebuilds _data and
 * reloads. Rows coming into view get friendMenu's click and send handlers and their friend; an
 * empty list gives an empty scroller.
 */
using System.Collections.Generic;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// Lists the player's Facebook friends in the order given.
/// </summary>
public class BelviriaFriendScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaFriendMenu friendMenu;

	public SmallList<BelviriaFriendCellViewData> _data;

	public void LoadData(List<BelviriaFBUserInfo> friends) {
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		if (_data == null) {
			_data = new SmallList<BelviriaFriendCellViewData> ();
		} else {
			_data.Clear ();
		}
		// friends.Count is read on every pass, so friends must not be null.
		for (int i = 0; i < friends.Count; i++) {
			BelviriaFriendCellViewData _cellData = new BelviriaFriendCellViewData ();
			_cellData.data = friends [i];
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
		BelviriaFriendCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaFriendCellView;
		return cellView;
	}

	/// <summary>
	/// The callbacks exist only while the row is visible.
	/// </summary>
	void CellViewVisibilityChanged (EnhancedScrollerCellView cellView) {
		BelviriaFriendCellView hiCellView = cellView as BelviriaFriendCellView;
		if (cellView.active) {
			hiCellView.OnClickItemTriggered = friendMenu.OnClickFriendItem;
			hiCellView.OnSendItemTriggered = friendMenu.OnSendFriend;
			hiCellView.SetData (_data [cellView.dataIndex]);
		} else {
			// Both handlers are cleared, so a recycled row reports nothing until it is bound
			// again.
			hiCellView.OnClickItemTriggered = null;
			hiCellView.OnSendItemTriggered = null;
		}
	}
}
