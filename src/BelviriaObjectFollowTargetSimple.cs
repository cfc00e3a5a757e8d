using UnityEngine;

/// <summary>
/// Keeps this object on its target's position, plus offset, every frame while enabled.
/// </summary>
public class BelviriaObjectFollowTargetSimple : MonoBehaviour
{
	public Vector3 offset;

	protected GameObject target;

	public void SetTarget(GameObject target)
	{
		this.target = target;
		LateUpdate();
	}

	void LateUpdate()
	{
		if (target != null) {
			transform.position = target.transform.position + offset;
		}
	}
}
