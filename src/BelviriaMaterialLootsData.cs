/// <summary>
/// One drop: the item, its amount and its chance in percent (0 to 100). With randomizeValue
/// the amount is rolled between 1 and quantity.
/// </summary>
[System.Serializable]
public class BelviriaMaterialLootsData
{
	public SOItemData item;
	public int quantity;
	public int percentage;
	public bool randomizeValue;
}
