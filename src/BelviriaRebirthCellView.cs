/*
 * One rebirth row holding several hero item slots; SetData only stores the row data.
 */
using UnityEngine;

public class BelviriaRebirthCellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	public BelviriaRebirthItem[] items;

	public BelviriaRebirthCellViewData cellData;

	public void SetData(BelviriaRebirthCellViewData _data) {
		cellData = _data;
	}
}
