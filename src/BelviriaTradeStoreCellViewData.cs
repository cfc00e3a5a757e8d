/// <summary>
/// Holds one tradeable item for a row.
/// </summary>
public class BelviriaTradeStoreCellViewData
{
	public SOItemData data;
}
