/*
 * LoadData rebuilds the row list from the building database and reloads the scroller. Rows reach
 * cell views only in the visibility callback, which also wires the view's buttons to shopMenu.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// Lists the buildings of one shop category and subcategory, in database order.
/// </summary>
public class BelviriaShopScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaShopMenu shopMenu;

	public SmallList<BelviriaShopCellViewData> _data;

	/// <summary>
	/// Clearing the list rather than replacing it drops the previous category's rows.
	/// </summary>
	public void LoadData(HGC.ShopCategory category, HGC.ShopSubCategory subCategory) {
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		// An empty database or no matching building leaves zero rows.
		int dataCount = SOGameDatabase.core.allBuildingData.Length;
		if (_data == null) {
			_data = new SmallList<BelviriaShopCellViewData> ();
		} else {
			_data.Clear ();
		}
		for (int i = 0; i < dataCount; i++) {
			SOBuildingData data = SOGameDatabase.core.allBuildingData [i];
			// A building is listed only when both its category and its subcategory match.
			if (data.category == category && data.subCategory == subCategory) {
				BelviriaShopCellViewData _cellData = new BelviriaShopCellViewData ();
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
		BelviriaShopCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaShopCellView;
		return cellView;
	}

	/// <summary>
	/// The buy callback and the requirement rows' buy and craft callbacks exist only while the row
	/// is visible.
	/// </summary>
	void CellViewVisibilityChanged (EnhancedScrollerCellView cellView) {
		BelviriaShopCellView hiCellView = cellView as BelviriaShopCellView;
		int reqCount = hiCellView.reqItems.Length;
		if (cellView.active) {
			// Callbacks are attached before SetData, including on requirement rows that SetData
			// then hides.
			hiCellView.OnBuyItemTriggered = shopMenu.OnBuyShopContentItem;
			for (int i = 0; i < reqCount; i++) {
				hiCellView.reqItems [i].OnDiamondClickTriggered = shopMenu.OnDiamondReqItemTriggered;
				hiCellView.reqItems [i].OnCraftClickTriggered = shopMenu.OnCraftReqItemTriggered;
			}
			hiCellView.SetData (_data [cellView.dataIndex]);
		} else {
			// Clearing on hide means a pooled view out of sight reports nothing to shopMenu until
			// it is bound again.
			hiCellView.OnBuyItemTriggered = null;
			for (int i = 0; i < reqCount; i++) {
				hiCellView.reqItems [i].OnDiamondClickTriggered = null;
				hiCellView.reqItems [i].OnCraftClickTriggered = null;
			}
		}
	}
}
