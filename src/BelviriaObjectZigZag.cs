using UnityEngine;

/// <summary>
/// Bobs this object back and forth along one axis, zigZagThreshold either side of where it was
/// when added, and puts it back there when removed.
/// </summary>
public class BelviriaObjectZigZag : MonoBehaviour
{
	public enum ZigZagDirection { X_DIRECTION, Y_DIRECTION }

	public ZigZagDirection zigzagDirection;
	public float zigZagSpeed = 1f;
	public float zigZagThreshold = 0.1f;
	public bool localPosition;

	private Vector3 startLocalPosition;
	private Vector3 startWorldPosition;

	void Awake()
	{
		startLocalPosition = transform.localPosition;
		startWorldPosition = transform.position;
	}

	void Update()
	{
		float offset = Mathf.Sin(Time.time * zigZagSpeed) * zigZagThreshold;
		Vector3 pos = localPosition ? startLocalPosition : startWorldPosition;
		if (zigzagDirection == ZigZagDirection.X_DIRECTION) {
			pos.x += offset;
		} else {
			pos.y += offset;
		}
		SetPosition(pos);
	}

	void OnDestroy()
	{
		SetPosition(localPosition ? startLocalPosition : startWorldPosition);
	}

	void SetPosition(Vector3 pos)
	{
		if (localPosition) {
			transform.localPosition = pos;
		} else {
			transform.position = pos;
		}
	}
}
