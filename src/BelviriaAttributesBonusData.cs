/// <summary>
/// One bonus to an attribute. With PercentageFrom the value is a percentage of fromAttribute.
/// </summary>
[System.Serializable]
public class BelviriaAttributesBonusData
{
	public HGC.UnitAttributes attributes;
	public HGC.AdditionalType addType;
	public HGC.UnitAttributes fromAttribute;
	public float value;
}
