/// <summary>
/// How many of a building a village level allows.
/// </summary>
[System.Serializable]
public class BelviriaBuildingLimitData
{
	public SOBuildingData building;
	public int total;
}
