using System;
using UnityEngine;

/// <summary>
/// A pooled trail that flies along a curve from where it starts to a target, then hands itself and
/// the target to its caller's callback. The caller despawns it.
/// </summary>
public class BelviriaSoulStrikeEffect : MonoBehaviour
{
	Transform target;
	Vector3 startPos;
	Vector3 curveOffset;
	bool faceDirection;

	float duration;
	float elapsed;
	bool IsAnimating;
	Action<Transform, Transform> finishCallback;

	/// <summary>
	/// The curve bends toward the point (curveX, curveY) away from the start, so (0, 0) flies
	/// straight. The start is the trail's own position, or origin's when one is given. With
	/// faceDirection the trail turns along its way.
	/// </summary>
	public void SetPositions(float curveX, float curveY, Transform target, Transform origin, bool faceDirection)
	{
		this.target = target;
		if (origin != null) {
			transform.position = origin.position;
		}
		startPos = transform.position;
		curveOffset = new Vector3(curveX, curveY, 0f);
		this.faceDirection = faceDirection;
	}

	/// <summary>
	/// Flies for duration seconds once delay seconds have passed, following the target if it moves.
	/// </summary>
	public void Animate(float duration, float delay, Action<Transform, Transform> onFinish)
	{
		this.duration = duration;
		elapsed = -delay;
		finishCallback = onFinish;
		IsAnimating = true;
	}

	/// <summary>
	/// Runs in Update, before the frame's coroutines, so a caller that waits the same duration
	/// finds the trail landed and its callback done. The 0.001 s margin absorbs the rounding of
	/// the summed frame times.
	/// </summary>
	void Update()
	{
		if (!IsAnimating) return;

		elapsed += Time.deltaTime;
		if (elapsed < 0f) return;

		float t = (duration > 0f) ? Mathf.Clamp01(elapsed / duration) : 1f;
		Vector3 endPos = target.position;
		Vector3 control = startPos + curveOffset;
		Vector3 pos = startPos * ((1f - t) * (1f - t)) + control * (2f * (1f - t) * t) + endPos * (t * t);

		if (faceDirection) {
			Vector3 dir = pos - transform.position;
			if (dir != Vector3.zero) {
				transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
			}
		}
		transform.position = pos;

		if (elapsed + 0.001f >= duration) {
			IsAnimating = false;
			Action<Transform, Transform> onFinish = finishCallback;
			finishCallback = null;
			if (onFinish != null) {
				onFinish(transform, target);
			}
		}
	}
}
