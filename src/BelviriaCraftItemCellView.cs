using EnhancedUI.EnhancedScroller;

/// <summary>
/// One row of up to three craftable items.
/// </summary>
public class BelviriaCraftItemCellView : EnhancedScrollerCellView
{
	public BelviriaCraftItem[] items;
	public BelviriaCraftItemCellViewData cellData;

	public void SetData(BelviriaCraftItemCellViewData _data) {
		cellData = _data;
	}
}
