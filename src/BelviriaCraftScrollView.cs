using System.Collections.Generic;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// Lists the items of one source three per row, in database order, and selects one item in the
/// crafting menu when its row first shows: the given id, else the recipe the menu still holds,
/// else the first item.
/// </summary>
public class BelviriaCraftScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaCraftingMenu craftingMenu;

	public SmallList<BelviriaCraftItemCellViewData> _data;

	private string pendingSelectedID;

	public void LoadData(HGC.ItemSource source, string selectedItemID) {
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		if (_data == null) {
			_data = new SmallList<BelviriaCraftItemCellViewData> ();
		} else {
			_data.Clear ();
		}

		BelviriaCraftItemCellViewData cellData = null;
		int itemLength = SOGameDatabase.core.allItemData.Length;
		for (int i = 0; i < itemLength; i++) {
			SOItemData itemData = SOGameDatabase.core.allItemData [i];
			if (itemData.source == source) {
				// A new row starts on the first item and after every third.
				if (cellData == null || cellData.data.Count == 3) {
					cellData = new BelviriaCraftItemCellViewData ();
					cellData.data = new List<SOItemData> ();
					_data.Add (cellData);
				}
				cellData.data.Add (itemData);
			}
		}

		pendingSelectedID = selectedItemID;
		if (string.IsNullOrEmpty (pendingSelectedID)) {
			if (craftingMenu.craftItemData != null) {
				pendingSelectedID = craftingMenu.craftItemData.id;
			} else if (_data.Count > 0) {
				pendingSelectedID = _data [0].data [0].id;
			}
		}
		scroller.ReloadData ();
	}

	public int GetNumberOfCells (EnhancedScroller scroller) {
		return _data.Count;
	}

	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex) {
		BelviriaCraftItemCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaCraftItemCellView;
		return cellView;
	}

	/// <summary>
	/// Fills the row's slots and hides slots past the row's items. The row data keeps its view
	/// only while it is shown.
	/// </summary>
	void CellViewVisibilityChanged (EnhancedScrollerCellView cellView) {
		BelviriaCraftItemCellView cellViewItem = cellView as BelviriaCraftItemCellView;
		int itemCount = cellViewItem.items.Length;
		if (cellView.active) {
			BelviriaCraftItemCellViewData mainData = _data [cellView.dataIndex];
			cellViewItem.SetData (mainData);
			mainData.cellView = cellViewItem;

			for (int i = 0; i < itemCount; i++) {
				BelviriaCraftItem item = cellViewItem.items [i];
				if (i < mainData.data.Count) {
					item.graphic.gameObject.SetActive (true);
					item.OnItemClickTriggered = craftingMenu.OnClickCraftItem;
					item.SetData (mainData, cellViewItem, mainData.data [i]);

					if (mainData.data [i].id == pendingSelectedID) {
						pendingSelectedID = null;
						craftingMenu.OnClickCraftItem (item, 1);
					} else if (craftingMenu.craftItemData != null && craftingMenu.craftItemData.id == mainData.data [i].id) {
						craftingMenu.selectedCraftItem = item;
						item.Selected ();
					} else {
						item.Deselected ();
					}
				} else {
					item.graphic.gameObject.SetActive (false);
					item.OnItemClickTriggered = null;
				}
			}
		} else {
			if (cellViewItem.cellData != null) {
				cellViewItem.cellData.cellView = null;
			}
			for (int i = 0; i < itemCount; i++) {
				cellViewItem.items [i].OnItemClickTriggered = null;
			}
		}
	}
}
