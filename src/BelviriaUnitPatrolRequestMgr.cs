using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Hands out patrol targets to the villagers, one request a frame: a random walkable tile of the
/// village's path grid, given to the callback as (x = column, y = row). A null unit asks for the
/// place of a new villager.
/// </summary>
public class BelviriaUnitPatrolRequestMgr : MonoBehaviour
{
	public static BelviriaUnitPatrolRequestMgr core;

	private struct PatrolRequest
	{
		public BelviriaUnit unit;

		public Action<BelviriaUnit, Vector2> callback;
	}

	private Queue<PatrolRequest> patrolRequestQueue = new Queue<PatrolRequest>();

	private List<Vector2> walkableTiles = new List<Vector2>();

	private void Awake()
	{
		core = this;
	}

	public void RequestUnitPatrol(BelviriaUnit unit, Action<BelviriaUnit, Vector2> callback)
	{
		PatrolRequest newRequest = new PatrolRequest();
		newRequest.unit = unit;
		newRequest.callback = callback;
		patrolRequestQueue.Enqueue(newRequest);
	}

	/// <summary>
	/// A request is dropped when no tile is walkable.
	/// </summary>
	private void Update()
	{
		if (patrolRequestQueue.Count == 0)
		{
			return;
		}

		PatrolRequest request = patrolRequestQueue.Dequeue();
		BelviriaMapGrid mapGrid = BelviriaMainController.core.mapGrid;

		walkableTiles.Clear();
		for (int row = 0; row < mapGrid.gridSizeX; row++)
		{
			for (int col = 0; col < mapGrid.gridSizeY; col++)
			{
				if (mapGrid.gridData[row, col].walkable)
				{
					walkableTiles.Add(new Vector2(col, row));
				}
			}
		}

		if (walkableTiles.Count > 0)
		{
			request.callback(request.unit, walkableTiles[UnityEngine.Random.Range(0, walkableTiles.Count)]);
		}
	}
}
