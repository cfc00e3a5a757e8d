/*
 * Runs one 2048 board tile: it stores the numeric value shown in its text label, its grid row and
 * column, a combo count, the obstacles on its cell and optional star or rainbow decorations taken
 * from the "Battle" spawn pool. Moves, merges and fly-to-UI effects are DOTween tweens that report
 * back through callbacks. Belviria2048TileMovementList records one pending tile move, either a
 * plain move to a position or a merge of a moving tile with a target tile into a new tile.
 */
using UnityEngine;
using System;
using HGC;
using DG.Tweening;
using System.Collections.Generic;
using PathologicalGames;
using TMPro;

public class Belviria2048Tile : MonoBehaviour {
	private int _tileValue;
	public bool WasJustCombined;
	public int combineComboCount;
	public int row;
	public int col;
	public LevelTileTypeCombo tileType;

	public Canvas textCanvas;
	public SpriteRenderer sprite;
	public TextMeshProUGUI text;
	public Transform graphics;
	public Transform starTF;
	public bool IsStarTile;
	public Transform rainbowTF;
	public bool IsRainbowTile;

	public List<Belviria2048Obstacle> obstacle = new List<Belviria2048Obstacle>();

	public void AddCombineComboCount(int count = 1) {
		combineComboCount += count;
	}

	public void ResetCombineComboCount() {
		combineComboCount = 0;
	}

	/// <summary>
	/// The star is parented under graphics with zero local offset and unit scale, so it follows
	/// graphics-only animations such as AnimateImpact.
	/// </summary>
	public void SetStarTile(Transform starTile) {
		IsStarTile = true;
		starTF = starTile;
		starTF.SetParent(graphics);
		starTF.transform.localPosition = Vector3.zero;
		starTF.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// The flag is cleared even when no star object exists; the object is detached first and only
	/// despawned if the pool still counts it as spawned.
	/// </summary>
	public void RemoveAnyStarObject() {
		IsStarTile = false;

		if(starTF != null) {
			SpawnPool gamePool = PoolManager.Pools["Battle"];
			starTF.SetParent(null);

			if(gamePool.IsSpawned(starTF)) {
				gamePool.Despawn(starTF);
			}

			starTF = null;
		}
	}

	public void SetRainbowTile(Transform rainbowTile) {
		IsRainbowTile = true;
		rainbowTF = rainbowTile;
		rainbowTF.SetParent(graphics);
		rainbowTF.transform.localPosition = Vector3.zero;
		rainbowTF.transform.localScale = Vector3.one;
		text.gameObject.SetActive(false);
	}

	/// <summary>
	/// The label hidden by SetRainbowTile is shown again only when a rainbow object was actually
	/// attached.
	/// </summary>
	public void RemoveAnyRainbowObject() {
		IsRainbowTile = false;

		if(rainbowTF != null) {
			SpawnPool gamePool = PoolManager.Pools["Battle"];
			rainbowTF.SetParent(null);

			if(gamePool.IsSpawned(rainbowTF)) {
				gamePool.Despawn(rainbowTF);
			}

			text.gameObject.SetActive(true);
			rainbowTF = null;
		}
	}

	/// <summary>
	/// Running tweens on graphics are killed before its position is zeroed, so an unfinished impact
	/// yoyo cannot shift it afterwards; star and rainbow state are left untouched.
	/// </summary>
	public void Reset() {
		WasJustCombined = false;
		tileType = LevelTileTypeCombo.Normal;

		if(DOTween.IsTweening(graphics)) {
			DOTween.Kill(graphics);
		}
		graphics.localPosition = Vector3.zero;
		obstacle.Clear();
	}

	/// <summary>
	/// An empty list or null entries count as placeable; a single obstacle with IsPlacableByTile
	/// false blocks the cell.
	/// </summary>
	public bool IsPlacableByTile() {
		int count = obstacle.Count;
		for(int o = count - 1; o >= 0; o--) {
			if(obstacle[o] != null && !obstacle[o].IsPlacableByTile) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// The setter also writes the value into the label, so the text stays in step only when the
	/// value is set through this property.
	/// </summary>
	public int TileValue {
		get {
			return _tileValue;
		}
		set {
			_tileValue = value;
			text.text = value.ToString();
		}
	}

	/// <summary>
	/// z is forced to -400 for the flight, and the sorting orders are raised while moving; they are
	/// restored on completion only when a finish callback was passed.
	/// </summary>
	public void AnimateToUI(Transform target, Vector3 animScale, float animSpeed, Action<Belviria2048Tile> AnimFinish) {
		Vector3 targetPosition = target.position;
		targetPosition.z = -400f;

		sprite.sortingOrder = 10;
		textCanvas.sortingOrder = 11;
		transform.localScale = Vector3.one;

		transform.DOMove(targetPosition, animSpeed).SetEase(Ease.InOutQuad).OnComplete(()=> {
			if(AnimFinish != null) {
				sprite.sortingOrder = 0;
				textCanvas.sortingOrder = 2;

				AnimFinish(this);
				AnimFinish = null;
			}
		});
		// Two Yoyo loops at half the duration make the tile grow to animScale and shrink back
		// within the move time, for example 0.3 s up and 0.3 s down when animSpeed is 0.6.
		transform.DOScale(animScale, animSpeed * 0.5f).SetLoops(2, LoopType.Yoyo);
	}

	public void AnimateImpact(Vector3 targetPosition) {
		// Tiles whose row or col is -1 get no impact animation.
		if(row == -1 || col == -1) return;

		graphics.localPosition = Vector3.zero;
		graphics.DOLocalMove(targetPosition, 0.25f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo);
	}

	/// <summary>
	/// When the tile already sits at the position, no tween starts and the callback is never
	/// invoked.
	/// </summary>
	public void MoveTo(Vector3 position, Action moveCallback = null) {
		if(transform.position != position) {
			transform.DOMove(position, 0.2f).OnComplete(()=> {
				// Callback
				if(moveCallback != null) moveCallback();
			});
		}
	}

	/// <summary>
	/// The destination is the new tile's position minus Vector3.forward, one unit lower in z, and
	/// the callback receives this tile, the target tile and the new tile; as with MoveTo, nothing
	/// runs if the positions are already equal.
	/// </summary>
	public void MoveToCombine(Belviria2048Tile targetTile, Belviria2048Tile newTile, Action<Belviria2048Tile, Belviria2048Tile, Belviria2048Tile> moveCallback = null) {
		if(transform.position != newTile.transform.position) {
			transform.DOMove(newTile.transform.position - Vector3.forward, 0.2f).OnComplete(()=> {
				// Callback
				if(moveCallback != null) moveCallback(this, targetTile, newTile);
			});
		}
	}
}

/// <summary>
/// The first constructor marks a merge and leaves targetPosition unset; the second marks a plain
/// move and leaves the merge tiles null.
/// </summary>
public class Belviria2048TileMovementList {
	public Vector3 targetPosition;							// If just moving
	public bool IsCombination;

	public Belviria2048Tile tile;								// Any tile (combined or moved)

	// If combination
	public Belviria2048Tile targetTile;
	public Belviria2048Tile newTile;							// Combined tile
	private Action<Belviria2048Tile, Belviria2048Tile, Belviria2048Tile> MoveWithCombinationCallback;
	private Action MoveCallback;

	public Belviria2048TileMovementList(Belviria2048Tile tile, Belviria2048Tile targetTile, Belviria2048Tile newTile) {
		IsCombination = true;
		this.tile = tile;
		this.targetTile = targetTile;
		this.newTile = newTile;
	}

	public Belviria2048TileMovementList(Belviria2048Tile tile, Vector3 targetPosition) {
		IsCombination = false;
		this.tile = tile;
		this.targetPosition = targetPosition;
	}
}
