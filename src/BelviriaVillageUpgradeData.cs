using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One village level: how many of each building it allows and what reaching it gives.
/// </summary>
[System.Serializable]
public class BelviriaVillageUpgradeData
{
	/// <summary>
	/// Only the list element label, set by SOVillageData.
	/// </summary>
	[HideInInspector]
	public string _name;
	public int level;
	public List<BelviriaBuildingLimitData> buildingLimitData;
	public BelviriaMaterialData[] upgradeRewards;
}
