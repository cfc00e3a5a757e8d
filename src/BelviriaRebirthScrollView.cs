/*
 * Lays out every unit that has an advancement source in rows of three for an EnhancedScroller, and
 * records the selected unit in the rebirth menu. LoadData groups units in database order, then
 * reloads. CellViewVisibilityChanged fills a visible row's item slots, hides spare slots and links
 * the row data to its cell. When the row hides, it removes the handlers and the link.
 */
using System.Collections.Generic;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

public class BelviriaRebirthScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaRebirthMenu rebirthMenu;

	public SmallList<BelviriaRebirthCellViewData> _data;

	public void LoadData(string selectedUnitID) {
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		int dataCount = SOGameDatabase.core.allUnitData.Length;
		if (_data == null) {
			_data = new SmallList<BelviriaRebirthCellViewData> ();
		} else {
			_data.Clear ();
		}
		BelviriaRebirthCellViewData _cellData = null; 

		bool isMakeNewBelviriaRebirth = true;
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData ();

		for (int i = 0; i < dataCount; i++) {
			SOUnitData unitData = SOGameDatabase.core.allUnitData [i];

			// Units without advancementFrom are skipped and do not count toward a row.
			if (unitData.advancementFrom != null) {
				if (isMakeNewBelviriaRebirth) {
					_cellData = new BelviriaRebirthCellViewData ();
					_cellData.data = new List<SOUnitData>();
					this._data.Add (_cellData);
					isMakeNewBelviriaRebirth = false;
				}
				// index ends as the position of the row's last unit, for example 2 for a full row
				// or 0 for a lone last unit.
				_cellData.index = _cellData.data.Count;
				// If no unit's ID matches, currentUnitData is left unchanged.
				if (unitData.id == selectedUnitID) {
					rebirthMenu.currentUnitData = unitData;
				}
				_cellData.data.Add (unitData);
				// A row closes at three units, so seven qualifying units give rows of 3, 3 and 1.
				if (_cellData.data.Count == 3) {
					isMakeNewBelviriaRebirth = true;
				}
			}
		}
		scroller.ReloadData ();
	}

	public int GetNumberOfCells (EnhancedScroller scroller) {
		return _data.Count;
	}
	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex) {
		BelviriaRebirthCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaRebirthCellView;
		return cellView;
	}

	void CellViewVisibilityChanged (EnhancedScrollerCellView cellView) {
		BelviriaRebirthCellView hiCellView = cellView as BelviriaRebirthCellView;
		if (cellView.active) {
			BelviriaRebirthCellViewData _data = this._data [cellView.dataIndex];

			hiCellView.SetData (this._data [cellView.dataIndex]);
			for (int i = hiCellView.items.Length, x = 0; x < i; x++) {
				// Slots beyond the row's unit count are hidden, which covers a short last row.
				if (x < _data.data.Count) {
					hiCellView.items [x].graphic.gameObject.SetActive (true);
					hiCellView.items [x].OnHeroClickTriggered = rebirthMenu.OnClickHeroItem;
					hiCellView.items [x].SetData(_data, hiCellView, _data.data[x]);
				} else {
					hiCellView.items [x].graphic.gameObject.SetActive (false);
				}
			}
			// The row keeps a reference to its cell while visible; the reference is cleared on
			// hide so the row does not point at a recycled cell.
			this._data [cellView.dataIndex].cellView = hiCellView;
		} else {
			for (int i = hiCellView.items.Length, x = 0; x < i; x++) {
				hiCellView.items [x].OnHeroClickTriggered = null;
			}
			this._data [cellView.dataIndex].cellView = null;
		}
	}
}
