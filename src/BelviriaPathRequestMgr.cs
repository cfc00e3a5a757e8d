using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Queues path requests for the BelviriaPathfinding on the same object and runs them one at a
/// time. Each requester gets back the waypoints, whether a path was found, and whether it already
/// stood on the target. Positions are on the flat tile plane.
/// </summary>
public class BelviriaPathRequestMgr : MonoBehaviour
{
	public static BelviriaPathRequestMgr core;

	private struct PathRequest
	{
		public Vector3 pathStart;

		public Vector3 pathEnd;

		public Action<Vector3[], bool, bool> callback;
	}

	private Queue<PathRequest> pathRequestQueue = new Queue<PathRequest>();

	private PathRequest currentPathRequest;

	private bool isProcessingPath;

	private BelviriaPathfinding pathfinding;

	private void Awake()
	{
		core = this;
		pathfinding = GetComponent<BelviriaPathfinding>();
	}

	public void RequestPath(Vector3 pathStart, Vector3 pathEnd, Action<Vector3[], bool, bool> callback)
	{
		PathRequest newRequest = new PathRequest();
		newRequest.pathStart = pathStart;
		newRequest.pathEnd = pathEnd;
		newRequest.callback = callback;
		pathRequestQueue.Enqueue(newRequest);
		TryProcessNext();
	}

	private void TryProcessNext()
	{
		if (!isProcessingPath && pathRequestQueue.Count > 0)
		{
			currentPathRequest = pathRequestQueue.Dequeue();
			isProcessingPath = true;
			pathfinding.StartFindPath(currentPathRequest.pathStart, currentPathRequest.pathEnd);
		}
	}

	public void FinishProcessingPath(Vector3[] path, bool success, bool startEqualTarget)
	{
		isProcessingPath = false;
		currentPathRequest.callback(path, success, startEqualTarget);
		TryProcessNext();
	}
}
