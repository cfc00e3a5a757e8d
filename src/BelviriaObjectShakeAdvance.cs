using UnityEngine;

/// <summary>
/// Shakes this object around its resting local position for duration seconds, fading out.
/// Shake(true, false) shakes only sideways, Shake(false, true) only up and down, and
/// Shake(false, false) both ways.
/// </summary>
public class BelviriaObjectShakeAdvance : MonoBehaviour
{
	public float duration = 0.3f;
	public float strength = 0.15f;

	private Vector3 restPosition;
	private float timeLeft;
	private bool horizontalOnly;
	private bool verticalOnly;

	public void Shake(bool horizontal, bool vertical)
	{
		if (timeLeft <= 0f) {
			restPosition = transform.localPosition;
		}
		horizontalOnly = horizontal && !vertical;
		verticalOnly = vertical && !horizontal;
		timeLeft = duration;
	}

	void Update()
	{
		if (timeLeft <= 0f) {
			return;
		}
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0f) {
			transform.localPosition = restPosition;
			return;
		}
		float power = strength * timeLeft / duration;
		Vector3 offset = new Vector3(
			verticalOnly ? 0f : Random.Range(-power, power),
			horizontalOnly ? 0f : Random.Range(-power, power),
			0f);
		transform.localPosition = restPosition + offset;
	}
}
