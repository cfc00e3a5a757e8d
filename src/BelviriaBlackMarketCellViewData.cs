/// <summary>
/// Holds one black market entry for a row.
/// </summary>
public class BelviriaBlackMarketCellViewData
{
	public BelviriaMaterialShopData data;
}
