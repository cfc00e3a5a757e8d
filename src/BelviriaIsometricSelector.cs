using UnityEngine;

/// <summary>
/// The footprint marker of the building being placed. It covers dimension.x columns by dimension.y
/// rows from its first tile, and is valid only when all of them lie on the map and are free.
/// </summary>
public class BelviriaIsometricSelector : MonoBehaviour
{
	[HideInInspector]
	public Vector2 dimension = Vector2.one;

	[HideInInspector]
	public bool IsAllSelectorValid;

	/// <summary>
	/// Takes the row (y) first and the column (x) second, as tiles is indexed [row, col].
	/// </summary>
	public void CheckSelectorValidation(int row, int col, int totalRow, int totalCol, BelviriaIsometricTile[,] tiles)
	{
		IsAllSelectorValid = true;
		for (int y = 0; y < (int)dimension.y; y++)
		{
			for (int x = 0; x < (int)dimension.x; x++)
			{
				int r = row + y;
				int c = col + x;
				if (r < 0 || r >= totalRow || c < 0 || c >= totalCol || tiles[r, c].tileType != 0)
				{
					IsAllSelectorValid = false;
					return;
				}
			}
		}
	}
}
