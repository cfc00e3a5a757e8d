/// <summary>
/// Holds one building definition for a shop row.
/// </summary>
public class BelviriaShopCellViewData
{
	public SOBuildingData data;
}
