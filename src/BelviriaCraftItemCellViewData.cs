using System.Collections.Generic;

/// <summary>
/// The items of one crafting row, and the row's view while it is shown (null otherwise).
/// </summary>
public class BelviriaCraftItemCellViewData
{
	public List<SOItemData> data;
	public BelviriaCraftItemCellView cellView;
}
