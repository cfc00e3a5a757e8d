using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shape of the 2048 board, from the level's grid rows ("0,1,1,1,0"): mapGrid[row][col] is 1 for a
/// playable cell and 0 for a hole. Generate lays a cell piece on every playable cell and an edge
/// piece on each of its sides that borders a hole or the rim, centred on tile_offset like
/// Belviria2048Manager.GridToWorld.
/// </summary>
public class BelviriaSmartGridWithEdge : MonoBehaviour
{
	public float tile_size = 1f;

	public Vector2 tile_offset;

	public GameObject cellObject;

	/// <summary>
	/// Drawn along the top of a cell; it is turned for the other sides.
	/// </summary>
	public GameObject edgeObject;

	[HideInInspector]
	public int[][] mapGrid;

	private List<GameObject> pieces = new List<GameObject>();

	public void InitializeData(string[] rows)
	{
		mapGrid = new int[rows.Length][];
		for (int row = 0; row < rows.Length; row++)
		{
			string[] cols = rows[row].Split(',');
			mapGrid[row] = new int[cols.Length];
			for (int col = 0; col < cols.Length; col++)
			{
				mapGrid[row][col] = int.Parse(cols[col].Trim());
			}
		}
	}

	/// <summary>
	/// The pieces of an earlier board are removed first.
	/// </summary>
	public void Generate()
	{
		for (int i = 0; i < pieces.Count; i++)
		{
			Destroy(pieces[i]);
		}
		pieces.Clear();

		int totalRow = mapGrid.Length;
		for (int row = 0; row < totalRow; row++)
		{
			int totalCol = mapGrid[row].Length;
			for (int col = 0; col < totalCol; col++)
			{
				if (mapGrid[row][col] != 1)
				{
					continue;
				}

				Vector3 pos = new Vector3(col * tile_size - totalCol * tile_size * .5f + tile_size * .5f + tile_offset.x, -row * tile_size + totalRow * tile_size * .5f - tile_size * .5f + tile_offset.y, 0);
				PlacePiece(cellObject, pos, 0);
				// Top, right, bottom, left.
				if (!IsPlayable(row - 1, col)) PlacePiece(edgeObject, pos, 0);
				if (!IsPlayable(row, col + 1)) PlacePiece(edgeObject, pos, -90);
				if (!IsPlayable(row + 1, col)) PlacePiece(edgeObject, pos, 180);
				if (!IsPlayable(row, col - 1)) PlacePiece(edgeObject, pos, 90);
			}
		}
	}

	public int[][] GetMapGrid()
	{
		return mapGrid;
	}

	private bool IsPlayable(int row, int col)
	{
		return row >= 0 && row < mapGrid.Length && col >= 0 && col < mapGrid[row].Length && mapGrid[row][col] == 1;
	}

	private void PlacePiece(GameObject piece, Vector3 position, float angle)
	{
		GameObject newPiece = Instantiate(piece);
		newPiece.transform.SetParent(transform);
		newPiece.transform.position = position;
		newPiece.transform.localEulerAngles = new Vector3(0, 0, angle);
		pieces.Add(newPiece);
	}
}
