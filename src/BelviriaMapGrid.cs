using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The village's path grid for BelviriaPathfinding. gridData is indexed like the tiles, [row, col]:
/// a node's gridX is its row and gridY its column, and its worldPosition is the tile's point on the
/// flat tile plane (before the isometric conversion).
/// </summary>
public class BelviriaMapGrid : MonoBehaviour
{
	[HideInInspector]
	public BelviriaMapNode[,] gridData;

	[HideInInspector]
	public int gridSizeX;

	[HideInInspector]
	public int gridSizeY;

	private float tileSize = 1f;

	public int MaxSize
	{
		get { return gridSizeX * gridSizeY; }
	}

	/// <summary>
	/// Rebuilds the grid from tile types indexed [row, col]. Only type 2 blocks walking.
	/// </summary>
	public void OverrideGridSettings(int[,] grid, float tileSize)
	{
		this.tileSize = tileSize;
		gridSizeX = grid.GetLength(0);
		gridSizeY = grid.GetLength(1);
		gridData = new BelviriaMapNode[gridSizeX, gridSizeY];
		for (int x = 0; x < gridSizeX; x++)
		{
			for (int y = 0; y < gridSizeY; y++)
			{
				BelviriaMapNode node = new BelviriaMapNode();
				node.walkable = grid[x, y] != 2;
				node.worldPosition = BelviriaIsometricTools.GetPositionFromTileCoords(x, y, tileSize);
				node.gridX = x;
				node.gridY = y;
				gridData[x, y] = node;
			}
		}
	}

	/// <summary>
	/// The node of the tile nearest to a point on the flat tile plane. A point off the map gives the
	/// nearest node on its edge.
	/// </summary>
	public BelviriaMapNode NodeFromWorldPoint(Vector3 worldPosition)
	{
		int x = Mathf.Clamp(Mathf.RoundToInt(worldPosition.y / tileSize), 0, gridSizeX - 1);
		int y = Mathf.Clamp(Mathf.RoundToInt(worldPosition.x / tileSize), 0, gridSizeY - 1);
		return gridData[x, y];
	}

	/// <summary>
	/// The eight surrounding nodes, but a diagonal step only where both nodes it passes between are
	/// walkable, so a path never cuts the corner of a building.
	/// </summary>
	public List<BelviriaMapNode> GetNeighbours(BelviriaMapNode node)
	{
		return GetNeighbours(node, true, true);
	}

	/// <summary>
	/// The four nodes beside, above and below; no diagonal steps.
	/// </summary>
	public List<BelviriaMapNode> GetNeighboursWithoutCorner(BelviriaMapNode node)
	{
		return GetNeighbours(node, false, false);
	}

	/// <summary>
	/// All eight surrounding nodes on the map, with no corner check.
	/// </summary>
	public List<BelviriaMapNode> GetNeighboursWithoutBasicChecking(BelviriaMapNode node)
	{
		return GetNeighbours(node, true, false);
	}

	private List<BelviriaMapNode> GetNeighbours(BelviriaMapNode node, bool diagonals, bool checkCorners)
	{
		List<BelviriaMapNode> neighbours = new List<BelviriaMapNode>();
		for (int dx = -1; dx <= 1; dx++)
		{
			for (int dy = -1; dy <= 1; dy++)
			{
				bool diagonal = dx != 0 && dy != 0;
				if ((dx == 0 && dy == 0) || (diagonal && !diagonals))
				{
					continue;
				}

				int x = node.gridX + dx;
				int y = node.gridY + dy;
				if (x < 0 || y < 0 || x >= gridSizeX || y >= gridSizeY)
				{
					continue;
				}

				if (diagonal && checkCorners && (!gridData[x, node.gridY].walkable || !gridData[node.gridX, y].walkable))
				{
					continue;
				}

				neighbours.Add(gridData[x, y]);
			}
		}
		return neighbours;
	}
}
