/// <summary>
/// Holds one seed definition for a row.
/// </summary>
public class BelviriaFarmSeedCellViewData
{
	public SOFarmSeedData data;
}
