/// <summary>
/// A unit's base value of one attribute, and the value it grows by up to level 100.
/// </summary>
[System.Serializable]
public class BelviriaUnitBaseAttributeData
{
	public HGC.UnitAttributes attributes;
	public int baseLevelValue;
	public int maxLevelValue;
}
