using UnityEngine;

/// <summary>
/// Prefabs and sprites of the 2048 board, reachable through the static core set in Awake.
/// </summary>
public class BelviriaTileResource : MonoBehaviour
{
	public static BelviriaTileResource core;

	/// <summary>
	/// Tile values with a sprite of their own in each tile type: 2, 4, 8 ... 2048.
	/// </summary>
	public const int TILE_VALUE_COUNT = 11;

	/// <summary>
	/// The tile prefab, carrying Belviria2048Tile.
	/// </summary>
	public GameObject tileGO;

	/// <summary>
	/// Obstacle prefabs carrying Belviria2048Obstacle, indexed by HGC.LevelObstacle (0, None, is
	/// unused). Their rotation is copied onto each spawned obstacle.
	/// </summary>
	public GameObject[] obstacleGO;

	/// <summary>
	/// Overlays spawned onto a tile to make it a star or rainbow tile.
	/// </summary>
	public Transform starTile;
	public Transform rainbowNormal, rainbowHorizontal, rainbowVertical, rainbowCross;
	public Transform rainbowHammer, rainbowHammerHorizontal, rainbowHammerVertical, rainbowHammerCross;

	/// <summary>
	/// TILE_VALUE_COUNT sprites per tile type, the types in HGC.LevelTileTypeCombo order from
	/// Normal (0) to HammerCross (10).
	/// </summary>
	public Sprite[] tileSprites;

	void Awake()
	{
		core = this;
	}

	/// <summary>
	/// The sprite of value 2 of a type is its first, 4 its second, and so on; larger values than
	/// the last share the last. Null when the type has no sprites.
	/// </summary>
	public Sprite GetTileSprite(int value, int type)
	{
		int level = 0;
		while (value > 2 && level < TILE_VALUE_COUNT - 1) {
			value >>= 1;
			level++;
		}

		int index = type * TILE_VALUE_COUNT + level;
		if (index < 0 || index >= tileSprites.Length) {
			return null;
		}
		return tileSprites[index];
	}
}
