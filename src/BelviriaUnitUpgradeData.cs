/// <summary>
/// One advancement of a unit (SOUnitData.advancements).
/// </summary>
[System.Serializable]
public class BelviriaUnitUpgradeData
{
}
