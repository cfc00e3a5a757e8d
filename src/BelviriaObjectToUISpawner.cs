using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Flies item icons from world objects to their HUD counters. AddItem queues an icon, Spawn
/// launches the queued icons spawnDelay seconds apart, and Clear empties the queue. The icons fly
/// at depth forceZPos; an icon with a second target lands at a random point between the two.
/// </summary>
public class BelviriaObjectToUISpawner : MonoBehaviour
{
	public float spawnDelay;
	public float forceZPos;
	public float flyDuration = 0.8f;

	class SpawnRequest
	{
		public Sprite icon;
		public Transform from;
		public Transform target;
		public Transform altTarget;
	}

	private List<SpawnRequest> requests = new List<SpawnRequest>();

	public void AddItem(Sprite icon, Transform from, Transform target, Transform altTarget)
	{
		SpawnRequest request = new SpawnRequest();
		request.icon = icon;
		request.from = from;
		request.target = target;
		request.altTarget = altTarget;
		requests.Add(request);
	}

	public void Spawn()
	{
		StartCoroutine(IESpawn(requests.ToArray()));
	}

	public void Clear()
	{
		requests.Clear();
	}

	IEnumerator IESpawn(SpawnRequest[] list)
	{
		for (int i = 0; i < list.Length; i++) {
			if (i > 0) {
				yield return new WaitForSeconds(spawnDelay);
			}
			Fly(list[i]);
		}
	}

	void Fly(SpawnRequest request)
	{
		BelviriaObjectToUISpawnerItem item = Instantiate(BelviriaGameResource.core.spawnerItemRoot);
		item.icon.sprite = request.icon;

		Vector3 from = request.from.position;
		Vector3 to = request.target.position;
		if (request.altTarget != null) {
			to = Vector3.Lerp(to, request.altTarget.position, Random.value);
		}
		from.z = forceZPos;
		to.z = forceZPos;

		item.transform.position = from;
		item.transform.DOMove(to, flyDuration).SetEase(Ease.InBack).OnComplete(() => Destroy(item.gameObject));
	}
}
