/// <summary>
/// An item and an amount of it: a price, a requirement or a reward.
/// </summary>
[System.Serializable]
public class BelviriaMaterialData
{
	public SOItemData item;
	public int quantity;
}
