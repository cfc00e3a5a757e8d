using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HGC;

/// <summary>
/// A hero or villager, drawn by its Spine skeleton (animator). In the village it walks to the tile
/// that BelviriaUnitPatrolRequestMgr hands out, along the path that BelviriaPathRequestMgr finds,
/// rests a while and asks for the next one. In the battle and the menus it stays where it is put.
/// </summary>
public class BelviriaUnit : MonoBehaviour
{
	[System.NonSerialized]
	public SOUnitData unitData;

	public BelviriaUnitAnimator animator;

	[System.NonSerialized]
	public UnitState curState;

	/// <summary>
	/// Position in BelviriaMainController.activeVillagers when it was added.
	/// </summary>
	[System.NonSerialized]
	public int listIndex;

	public float moveSpeed = 1f;

	public float minRestTime = 2f;

	public float maxRestTime = 6f;

	public float dialogTime = 2f;

	/// <summary>
	/// Villagers are drawn this much lower than their tile (see BelviriaMainController.VillagerPatrolSuccess).
	/// </summary>
	private const float DRAW_OFFSET_Y = 0.32f;

	private bool IsInBattleField;

	private Vector3[] movementPath;

	private Coroutine walkCoroutine;

	private BelviriaBubbleDialog bubbleDialog;

	/// <summary>
	/// The shown equipment by skeleton slot; a later item for the same slot replaces the earlier one.
	/// </summary>
	private Dictionary<string, SOItemData> displayedEquipments = new Dictionary<string, SOItemData>();

	public void Spawn()
	{
		StopWalking();
		movementPath = null;
		curState = UnitState.idle;
		animator.SetAnimation(UnitState.idle.ToString(), true, 0, true);
	}

	public void SetSkin(string charID)
	{
		animator.SetSkin(charID);
	}

	public void SetInBattleField(bool inBattleField)
	{
		IsInBattleField = inBattleField;
		if (inBattleField)
		{
			CancelInvoke("RequestPatrol");
		}
	}

	public void SetEquipment(SOItemData item)
	{
		if (item != null)
		{
			displayedEquipments[item.slotName ?? string.Empty] = item;
		}
	}

	public void SetEquipment(BelviriaHeroItemList slot)
	{
		if (slot.savData != null)
		{
			SetEquipment(slot.savData.item);
		}
	}

	public void RemoveAllDisplayEquipment()
	{
		displayedEquipments.Clear();
	}

	/// <summary>
	/// tileIndex is (x = column, y = row).
	/// </summary>
	public void Patrol(Vector2 tileIndex, float tileSize)
	{
		if (IsInBattleField || !gameObject.activeInHierarchy)
		{
			return;
		}

		Vector3 startPos = transform.position;
		startPos.y += DRAW_OFFSET_Y;
		Vector3 targetPos = BelviriaIsometricTools.GetPositionFromTileCoords((int)tileIndex.y, (int)tileIndex.x, tileSize);
		BelviriaPathRequestMgr.core.RequestPath(BelviriaIsometricTools.IsoToCartesian(startPos), targetPos, OnPathFound);
	}

	/// <summary>
	/// Without a path the villager only rests and then asks for another target.
	/// </summary>
	private void OnPathFound(Vector3[] path, bool success, bool startEqualTarget)
	{
		if (this == null || IsInBattleField || !gameObject.activeInHierarchy)
		{
			return;
		}

		if (!success)
		{
			FinishRunning();
			return;
		}

		movementPath = new Vector3[path.Length];
		for (int i = 0; i < path.Length; i++)
		{
			Vector3 waypoint = BelviriaIsometricTools.CartesianToIso(path[i]);
			waypoint.y -= DRAW_OFFSET_Y;
			waypoint.z = waypoint.y;
			movementPath[i] = waypoint;
		}

		StopWalking();
		walkCoroutine = StartCoroutine(IEWalk());
	}

	private IEnumerator IEWalk()
	{
		curState = UnitState.walk;
		animator.SetAnimation(UnitState.walk.ToString(), true, 0, true);
		for (int i = 0; i < movementPath.Length; i++)
		{
			Vector3 target = movementPath[i];
			animator.FlipX(target.x < transform.position.x);
			while (transform.position != target)
			{
				transform.position = Vector3.MoveTowards(transform.position, target, moveSpeed * Time.deltaTime);
				yield return null;
			}
		}
		walkCoroutine = null;
		FinishRunning();
	}

	private void StopWalking()
	{
		if (walkCoroutine != null)
		{
			StopCoroutine(walkCoroutine);
			walkCoroutine = null;
		}
	}

	/// <summary>
	/// Stops where it stands and, in the village, asks for the next target after a rest.
	/// </summary>
	public void FinishRunning()
	{
		StopWalking();
		movementPath = null;
		curState = UnitState.idle;
		animator.SetAnimation(UnitState.idle.ToString(), true, 0, false);

		CancelInvoke("RequestPatrol");
		if (!IsInBattleField)
		{
			Invoke("RequestPatrol", Random.Range(minRestTime, maxRestTime));
		}
	}

	private void RequestPatrol()
	{
		if (BelviriaMainController.core != null && gameObject.activeInHierarchy)
		{
			BelviriaMainController.core.VillagerRandomPatrol(this);
		}
	}

	/// <summary>
	/// The waypoints of the walk under way, as drawn, or null when standing.
	/// </summary>
	public Vector3[] GetCurrentMovementPath()
	{
		return movementPath;
	}

	/// <summary>
	/// Shows one of the mode's lines in a bubble above the unit for dialogTime seconds. Nothing is
	/// shown while a bubble is up or when the mode has no lines.
	/// </summary>
	public void ShowRandomDialog(RandomTalkMode mode)
	{
		string talkID = BelviriaRandomTalkMgr.GetRandomTalkID(mode);
		if (bubbleDialog != null || string.IsNullOrEmpty(talkID))
		{
			return;
		}

		bubbleDialog = Instantiate(BelviriaGameResource.core.bubbleDialog);
		bubbleDialog.Show(talkID, gameObject);
		Invoke("HideDialog", dialogTime);
	}

	private void HideDialog()
	{
		if (bubbleDialog != null)
		{
			bubbleDialog.Deactivate();
			Destroy(bubbleDialog.gameObject);
			bubbleDialog = null;
		}
	}
}
