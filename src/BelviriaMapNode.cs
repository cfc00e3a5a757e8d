using UnityEngine;

/// <summary>
/// One cell of the village path grid. Nodes are ordered by path cost (gCost + hCost), then by
/// hCost, for the open set of the path search.
/// </summary>
public class BelviriaMapNode : System.IComparable<BelviriaMapNode>
{
	public bool walkable;
	public Vector3 worldPosition;
	public int gridX;
	public int gridY;
	public int movementPenalty;

	public int gCost;
	public int hCost;
	public BelviriaMapNode parent;

	public int CompareTo(BelviriaMapNode other)
	{
		int compare = (gCost + hCost).CompareTo(other.gCost + other.hCost);
		return compare != 0 ? compare : hCost.CompareTo(other.hCost);
	}
}
