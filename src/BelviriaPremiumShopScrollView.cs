/*
 * Lists the premium shop offers of one item subcategory in an EnhancedScroller. LoadData takes the
 * subcategory, makes this object the scroller's delegate, keeps only matching offers in database
 * order and reloads. Visible cells are bound to their row and the shop menu's buy handler, and
 * hidden cells lose the handler.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

public class BelviriaPremiumShopScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaPremiumShopMenu shopMenu;

	public SmallList<BelviriaPremiumShopCellViewData> _data;

	public void LoadData(HGC.ItemSubCategory subCategory) {
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		int dataCount = SOGameDatabase.core.allPremiumShopData.Length;
		if (_data == null) {
			_data = new SmallList<BelviriaPremiumShopCellViewData> ();
		} else {
			_data.Clear ();
		}
		for (int i = 0; i < dataCount; i++) {
			SOPremiumShopData data = SOGameDatabase.core.allPremiumShopData [i];
			// Each call rebuilds the list, so switching subcategory replaces the previous offers;
			// if nothing matches, the list stays empty.
			if (data.itemSubCategory == subCategory) {
				BelviriaPremiumShopCellViewData _cellData = new BelviriaPremiumShopCellViewData ();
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
		BelviriaPremiumShopCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaPremiumShopCellView;
		return cellView;
	}

	void CellViewVisibilityChanged (EnhancedScrollerCellView cellView) {
		BelviriaPremiumShopCellView hiCellView = cellView as BelviriaPremiumShopCellView;
		if (cellView.active) {
			hiCellView.OnBuyItemTriggered = shopMenu.OnBuyPremiumShopContentItem;
			hiCellView.SetData (_data [cellView.dataIndex]);
		} else {
			hiCellView.OnBuyItemTriggered = null;
		}
	}
}
