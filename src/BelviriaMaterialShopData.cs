/// <summary>
/// One shop entry: the item and amount sold, and its price.
/// </summary>
[System.Serializable]
public class BelviriaMaterialShopData
{
	public SOItemData item;
	public int quantity;
	public BelviriaMaterialData price;
}
