/// <summary>
/// One tile of the village map (BelviriaIsometricMgr.tiles). tileType 0 is free, 1 is the walkable
/// first row or column of a building's footprint and 2 is covered by a building.
/// </summary>
public class BelviriaIsometricTile
{
	public int tileType;
}
