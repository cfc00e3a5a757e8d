using UnityEngine;

/// <summary>
/// Holds the unit data for one row of the owned-hero list.
/// </summary>
public class BelviriaMenuProfileOwnedHeroCellViewData
{
	public SOUnitData data;
}
