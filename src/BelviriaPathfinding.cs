/*
 * Computes a grid path between two world positions with an A* search that runs inside a coroutine.
 * It hands the resulting waypoint array to the request manager on the same GameObject. Awake must
 * run first, because the search uses the grid and request manager components found there. Search
 * state (costs and parent links) is written straight onto the grid's nodes, and RetracePath
 * follows those parent links back from the target. GetDistance supplies both the per-step cost and
 * the heuristic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BelviriaPathfinding : MonoBehaviour
{
    private BelviriaPathRequestMgr requestMgr;
    private BelviriaMapGrid grid;

    /// <summary>
    /// When true, a found path's last waypoint is replaced by the exact requested target position
    /// instead of the target node's world position.
    /// </summary>
    public bool setLastWayPointToTargetPosition;

    /// <summary>
    /// Picks which grid neighbour query FindPath uses; ignoreCornerCheck wins over ignoreBasicCheck
    /// when both are set.
    /// </summary>
    public bool ignoreCornerCheck;
    public bool ignoreBasicCheck;

    private void Awake()
    {
        grid = GetComponent<BelviriaMapGrid>();
        requestMgr = GetComponent<BelviriaPathRequestMgr>();
    }

    /// <summary>
    /// The result is not returned here; it arrives later through the request manager's
    /// FinishProcessingPath.
    /// </summary>
    public void StartFindPath(Vector3 startPos, Vector3 targetPos)
    {
        StartCoroutine(FindPath(startPos, targetPos));
    }

    IEnumerator FindPath(Vector3 startPos, Vector3 targetPos)
    {
        Vector3[] waypoints = new Vector3[0];
        bool pathSuccess = false, startEqualTarget = false;

        BelviriaMapNode startNode = grid.NodeFromWorldPoint(startPos);
        BelviriaMapNode targetNode = grid.NodeFromWorldPoint(targetPos);
      
        // The search runs only when both nodes are walkable and distinct; when both positions map
        // to the same node, startEqualTarget is reported instead.
        if (startNode.walkable && targetNode.walkable && startNode != targetNode)
        {
            BelviriaHeap<BelviriaMapNode> openSetHeap = new BelviriaHeap<BelviriaMapNode>(grid.MaxSize);
            HashSet<BelviriaMapNode> closedSet = new HashSet<BelviriaMapNode>();

            openSetHeap.Add(startNode);

            while (openSetHeap.Count > 0)
            {
                // RemoveFirst takes the heap's front node; once added to the closed set it is
                // never expanded or updated again.
                BelviriaMapNode currentNode = openSetHeap.RemoveFirst();
                closedSet.Add(currentNode);

                if (currentNode == targetNode)
                {
                    pathSuccess = true;
                    break;
                }

                List<BelviriaMapNode> neighbours;
                if (ignoreCornerCheck)
                    neighbours = grid.GetNeighboursWithoutCorner(currentNode);
                else if (ignoreBasicCheck)
                    neighbours = grid.GetNeighboursWithoutBasicChecking(currentNode);
                else
                    neighbours = grid.GetNeighbours(currentNode);

                // The neighbour count is read once into i, and k walks the list as returned.
                for (int i = neighbours.Count, k = 0; k < i; k++)
                {
                    BelviriaMapNode neighbour = neighbours[k];
                    if (!neighbour.walkable || closedSet.Contains(neighbour))
                        continue;

                    // Entering a neighbour costs the grid distance (10 straight, 14 diagonal) plus
                    // that neighbour's movement penalty.
                    int tempGCost = currentNode.gCost + GetDistance(currentNode, neighbour) + neighbour.movementPenalty;
                    // Costs left on nodes by earlier searches are stale, so a node not yet in this
                    // search's open set is overwritten whatever its stored gCost.
                    if (tempGCost < neighbour.gCost || !openSetHeap.Contains(neighbour))
                    {
                        neighbour.gCost = tempGCost;
                        neighbour.hCost = GetDistance(neighbour, targetNode);
                        neighbour.parent = currentNode;

                        // A node already in the heap has only had its cost lowered, so its heap
                        // position is updated rather than adding it twice.
                        if (!openSetHeap.Contains(neighbour))
                            openSetHeap.Add(neighbour);
                        else
                            openSetHeap.UpdateItem(neighbour);
                    }
                }
            }
        }
        else
        {
            if (startNode == targetNode)
                startEqualTarget = true;
        }

        // The whole search runs synchronously before this yield; the result is reported one frame
        // later.
        yield return null;

        if (pathSuccess)
        {
            waypoints = RetracePath(startNode, targetNode);

            if (setLastWayPointToTargetPosition)
            {
                if (waypoints.Length > 0)
                    waypoints[waypoints.Length - 1] = targetPos;
                else
                    waypoints = new Vector3[] { targetPos };
            }
        }
        else
        {
            // On failure, including when start equals target, a single waypoint at the target is
            // still sent along with the flags.
            waypoints = new Vector3[] { targetPos };
        }
        requestMgr.FinishProcessingPath(waypoints, pathSuccess, startEqualTarget);
    }

    /// <summary>
    /// Follows parent links from the end node back to the start, leaving out the start node itself.
    /// For start A, then B, then end C, the list is [C, B] and the reversed result is [B, C].
    /// </summary>
    Vector3[] RetracePath(BelviriaMapNode startNode, BelviriaMapNode endNode)
    {
        List<BelviriaMapNode> path = new List<BelviriaMapNode>();
        BelviriaMapNode currentNode = endNode;

        while (currentNode != startNode)
        {
            path.Add(currentNode);
            currentNode = currentNode.parent;
        }

        Vector3[] waypoints = SimplifyPath(path);
        System.Array.Reverse(waypoints);
        return waypoints;
    }

    /// <summary>
    /// Returns the world position of every node in the given order; no nodes are dropped.
    /// </summary>
    Vector3[] SimplifyPath(List<BelviriaMapNode> path)
    {
        List<Vector3> waypoints = new List<Vector3>();
        Vector2 directionOld = Vector2.zero;

        for (int i = 0; i < path.Count; i++)
        {
            waypoints.Add(path[i].worldPosition);
        }
        return waypoints.ToArray();
    }

    /// <summary>
    /// Octile distance scaled by 10: diagonal steps cost 14 and straight steps 10, so a 3 by 1
    /// offset gives 14*1 + 10*2 = 34.
    /// </summary>
    int GetDistance(BelviriaMapNode nodeA, BelviriaMapNode nodeB)
    {
        int dstX = nodeA.gridX - nodeB.gridX;
        int dstY = nodeA.gridY - nodeB.gridY;

        dstX = dstX > 0 ? dstX : -dstX;
        dstY = dstY > 0 ? dstY : -dstY;
        
        if (dstX > dstY)
            return 14 * dstY + 10 * (dstX - dstY);
        return 14 * dstX + 10 * (dstY - dstX);
    }
}
