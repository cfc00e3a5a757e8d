using System;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// A pooled one-shot effect. It plays for duration seconds from being spawned, then runs the
/// callbacks added since and goes back to its pool.
/// </summary>
public class BelviriaEffectAnimation : MonoBehaviour
{
	public float duration = 0.5f;
	public string poolName = "Battle";

	private Action callback;

	public void AddCallback(Action onDone)
	{
		callback += onDone;
	}

	void OnEnable()
	{
		Invoke("AnimationDone", duration);
	}

	void AnimationDone()
	{
		Action onDone = callback;
		callback = null;
		if (onDone != null) {
			onDone();
		}

		SpawnPool pool = PoolManager.Pools[poolName];
		if (pool.IsSpawned(transform)) {
			pool.Despawn(transform);
		} else {
			gameObject.SetActive(false);
		}
	}
}
