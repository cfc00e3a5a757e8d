/*
 * Lists the units the selected player owns in an EnhancedScroller. LoadData registers itself as
 * the scroller's delegate, walks every unit in the game database, keeps those whose save record is
 * marked owned, and reloads. CellViewVisibilityChanged then binds each visible cell to its row and
 * the profile menu's click handler, and clears the handler when the cell hides.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

public class BelviriaMenuProfileOwnedHeroScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaPlayerProfileMenu profileMenu;

	public SmallList<BelviriaMenuProfileOwnedHeroCellViewData> _data;

	public void LoadData() {
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		int dataCount = SOGameDatabase.core.allUnitData.Length;
		if (_data == null) {
			_data = new SmallList<BelviriaMenuProfileOwnedHeroCellViewData> ();
		} else {
			_data.Clear ();
		}
		BelviriaMenuProfileOwnedHeroCellViewData _cellData = null; 
		BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData ();
		for (int i = 0; i < dataCount; i++) {
			SOUnitData unitData = SOGameDatabase.core.allUnitData [i];
			BelviriaSaveCharacter charData = savePlayerData.GetCharacterData (unitData.id);
			// Rows keep database order; units not owned get no row, so the list can be empty.
			if (charData.owned) {
				_cellData = new BelviriaMenuProfileOwnedHeroCellViewData ();
				_cellData.data = unitData;
				this._data.Add (_cellData);
			}
		}
		scroller.ReloadData ();
	}

	public int GetNumberOfCells (EnhancedScroller scroller) {
		return _data.Count;
	}
	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex) {
		BelviriaMenuProfileOwnedHeroCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaMenuProfileOwnedHeroCellView;
		return cellView;
	}

	void CellViewVisibilityChanged (EnhancedScrollerCellView cellView) {
		BelviriaMenuProfileOwnedHeroCellView hiCellView = cellView as BelviriaMenuProfileOwnedHeroCellView;
		if (cellView.active) {
			BelviriaMenuProfileOwnedHeroCellViewData _data = this._data [cellView.dataIndex];
			hiCellView.OnHeroClickTriggered = profileMenu.OnClickHeroItem;
			// The cell is passed as its own view argument, and the row's unit data as the item.
			hiCellView.SetData(_data, hiCellView, _data.data);
		} else {
			hiCellView.OnHeroClickTriggered = null;
		}
	}
}
