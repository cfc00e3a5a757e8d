/// <summary>
/// Holds one achievement definition for a row.
/// </summary>
public class BelviriaAchievementCellViewData
{
	public SOAchievementData data;
}
