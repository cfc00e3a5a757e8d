using UnityEngine;

/// <summary>
/// Plays a unit's Spine skeleton: its skin, the animation on each call (by name, looping or once),
/// the facing, the tint and pause. Facing flips the object's horizontal scale.
/// </summary>
public class BelviriaUnitAnimator : MonoBehaviour
{
	[HideInInspector]
	public string skinName;

	[HideInInspector]
	public string animationName;

	[HideInInspector]
	public bool loop;

	[HideInInspector]
	public int trackIndex;

	[HideInInspector]
	public Color spriteColor = Color.white;

	[HideInInspector]
	public float timeScale = 1f;

	public void SetSkin(string skinName)
	{
		this.skinName = skinName;
	}

	/// <summary>
	/// Without restart, asking again for the animation already playing leaves it running.
	/// </summary>
	public void SetAnimation(string animationName, bool loop, int trackIndex = 0, bool restart = false)
	{
		if (!restart && this.animationName == animationName && this.trackIndex == trackIndex)
		{
			return;
		}

		this.animationName = animationName;
		this.loop = loop;
		this.trackIndex = trackIndex;
	}

	/// <summary>
	/// true faces left, false faces right; the size of the scale is kept.
	/// </summary>
	public void FlipX(bool flip)
	{
		Vector3 localScale = transform.localScale;
		localScale.x = flip ? -Mathf.Abs(localScale.x) : Mathf.Abs(localScale.x);
		transform.localScale = localScale;
	}

	public void SetSpriteColor(Color color)
	{
		spriteColor = color;
	}

	public void Pause()
	{
		timeScale = 0f;
	}

	public void Resume()
	{
		timeScale = 1f;
	}
}
