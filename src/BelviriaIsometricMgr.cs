using UnityEngine;

/// <summary>
/// The village's tile map: totalRow by totalCol tiles of tileSize, indexed [row, col]. It also shows
/// and hides the placement selector and the grid lines.
/// </summary>
public class BelviriaIsometricMgr : MonoBehaviour
{
	public float tileSize = 0.5f;

	public int totalRow = 20;

	public int totalCol = 20;

	/// <summary>
	/// Tiles within tileOffset of the map edge are never proposed for a new building.
	/// </summary>
	public int tileOffset = 2;

	public BelviriaIsometricSelector selector;

	public GameObject mapGrids;

	[HideInInspector]
	public BelviriaIsometricTile[,] tiles;

	public bool IsSelectorActive
	{
		get { return selector.gameObject.activeSelf; }
	}

	/// <summary>
	/// Every tile starts free, with the selector and the grid lines hidden.
	/// </summary>
	public void Init()
	{
		tiles = new BelviriaIsometricTile[totalRow, totalCol];
		for (int y = 0; y < totalRow; y++)
		{
			for (int x = 0; x < totalCol; x++)
			{
				tiles[y, x] = new BelviriaIsometricTile();
			}
		}

		DeactivateSelector();
		HideMapGrids();
	}

	/// <summary>
	/// dimension is the footprint in tiles: x columns by y rows.
	/// </summary>
	public void ActivateSelector(Vector2 dimension)
	{
		selector.dimension = dimension;
		selector.gameObject.SetActive(true);
	}

	public void DeactivateSelector()
	{
		selector.gameObject.SetActive(false);
	}

	public void ShowMapGrids()
	{
		mapGrids.SetActive(true);
	}

	public void HideMapGrids()
	{
		mapGrids.SetActive(false);
	}
}
