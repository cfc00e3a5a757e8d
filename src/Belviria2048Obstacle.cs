using UnityEngine;
using HGC;
using System;
using PathologicalGames;
using DG.Tweening;

/// <summary>
/// Obstacle on the 2048 board: health is tied to sprites, one sprite per health point, so
/// sprites.Length is both max health and the highest sprite index plus one.
/// </summary>
public class Belviria2048Obstacle : MonoBehaviour {
	public Sprite[] sprites;
	public SpriteRenderer spriteRenderer;
	public LevelObstacle obstacleType;
	public Transform damageEffect;

	public int row;
	public int col;

	public int maxHealth;
	public int health;

	// Common Obstacle type
	public bool IsMovable;
	public bool IsTrap;
	public bool IsWall;
	public bool IsBreakable;
	public bool IsBreakableInPlace;
	public bool IsImmortal;

	public bool IsSpreadingWhileDamaged;					// If true, this obstacle will generate new Obstacle wherever it damaged
	public ObstacleSpreadMode spreadMode;					// If spread, this is the mode

	public bool IsRegenerate;
	public int turnToRegenerate;
	public int regenerationAmount = 1;

	public bool IsPlacableByTile;							// If false, tile cannot be placed on this obstacle cell (block)
	public bool IsEmbededWithTile;							// If true, the tiles value will merge with the obstacle (Obsolete)
	public AudioClip damageSfx;
	public AudioClip spawnSfx;

	private SpawnPool gamePool;
	private int turnRenegerationCounter = 0;
	private bool IsJustGetDamage = false;

	public void Init() {
		// Max health comes from the sprite count, e.g. 3 sprites give health 3 and sprites[0..2]
		// for health 1..3.
		maxHealth = sprites.Length;
		health = maxHealth;
		IsJustGetDamage = false;
	}

	/// <summary>
	/// Called once per turn; a turn in which the obstacle was just damaged is skipped, so
	/// regeneration restarts only after an undamaged turn.
	/// </summary>
	public void Renegerate() {
		if(IsJustGetDamage) {
			IsJustGetDamage = false;
			return;
		}

		turnRenegerationCounter++;

		// With turnToRegenerate 0 or 1 this fires every counted turn.
		if(turnRenegerationCounter >= turnToRegenerate) {
			turnRenegerationCounter = 0;

			// Add health
			health += regenerationAmount;
			// Health is capped so SetHealth never indexes past the last sprite.
			if(health > maxHealth) health = maxHealth;

			// Set sprite
			SetHealth(health);
		}
	}

	/// <summary>
	/// Immortal obstacles still spawn the damage effect and reset the regeneration counter, but
	/// lose no health and give no score.
	/// </summary>
	public void GetDamage(int damage) {
		// Any obstacle flagged as " IsImmortal", will not get damaged
		if(!IsImmortal) {
			// Remove health
			health -= damage;
			// Clamped to zero so an overkill still reads as destroyed rather than negative.
			if(health <= 0) health = 0;

			// Check health
			if(health > 0) {
				// Set sprite
				SetHealth(health);

				// Marks this turn so the next Renegerate call is consumed without counting toward
				// regeneration.
				if(IsRegenerate) IsJustGetDamage = true;
			} else {
				Belviria2048Manager.core.DestroyObstacle(this);
			}

			// Each hit that lands scores 50, whether or not it destroys the obstacle.
			if(Belviria2048Manager.core != null) {
				Belviria2048Manager.core.currentScore += 50;
				Belviria2048Manager.core.gameplayUI.SetScore(Belviria2048Manager.core.currentScore);
			}
		}

		if(gamePool == null) gamePool = PoolManager.Pools["Battle"];
		if(damageEffect != null) {
			Transform spawned = gamePool.Spawn(damageEffect);
			spawned.transform.position = transform.position;
		}

		// Any hit restarts the regeneration countdown from zero.
		turnRenegerationCounter = 0;
	}

	/// <summary>
	/// When already at the target no tween runs and moveCallback is never invoked.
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
	/// Expects health between 1 and sprites.Length; the sprite shown is sprites[health - 1].
	/// </summary>
	public void SetHealth(int health) {
		// If sprites is not set
		if(sprites == null) return;

		// If we don't have sprite
		if(sprites.Length == 0) return;

		this.health = health;
		spriteRenderer.sprite = sprites[health - 1];
	}
}
