using UnityEngine;

/// <summary>
/// One level of a building: its prefab, price, times, what it takes and what it gives.
/// </summary>
[System.Serializable]
public class BelviriaBuildingUpgradeData
{
	/// <summary>
	/// Only the array element label, set by SOBuildingData.
	/// </summary>
	[HideInInspector]
	public string _name;
	public int level;
	public int addPopulation;
	public BelviriaBuilding buildingObject;
	public float goldPrice;
	public float upgradeTime;
	public float restockTime;
	public BelviriaMaterialData[] upgradeMaterials;
	public BelviriaMaterialData[] drops;
}
