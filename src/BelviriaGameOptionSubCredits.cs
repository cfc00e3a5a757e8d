using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// This particular component is for Game Options, it will contains and show our "Crew", our staffs, everyone.
/// </summary>
public class BelviriaGameOptionSubCredits : MonoBehaviour 
{
    /// <summary>
    /// So we need a scrollbar to read the whole contents scroll down
    /// </summary>
	public ScrollRect scrollRect;
	
	/// <summary>
	/// An automated scroll towards the end of the ScrollRect's height
	/// </summary>
	public float scrollSpeed = 1.0f;

	Coroutine autoScroll;
	
	public void Activate()
	{
		gameObject.SetActive(true);
		// A y of 1 is the top of the content, so each time it opens the credits start from the
		// beginning.
		scrollRect.normalizedPosition = new Vector2(0, 1.0f);
		// Any earlier scroll coroutine is stopped first, so reopening never runs two at once.
		if (autoScroll != null) { StopCoroutine(autoScroll); }
		autoScroll = StartCoroutine(LerpToBottom());
	}

    /// <summary>
    /// Automatically scroll lerp to bottom.
    /// </summary>
    /// <returns></returns>
	IEnumerator LerpToBottom()
	{
		// This loop never ends by itself and keeps clamping at the bottom; only Deactivate or
		// disabling the object stops it.
		while (1 == 1) 
		{
			Vector2 normalizePosition = scrollRect.normalizedPosition;
			// scrollSpeed is in normalized units per second, so 1.0 crosses the whole content in
			// one second, whatever its length.
			normalizePosition.y -= scrollSpeed * Time.deltaTime;
			if (normalizePosition.y < 0.0f)
			{
				normalizePosition.y = 0.0f;
			}
			scrollRect.normalizedPosition = normalizePosition;
			yield return null;
		}
	}
	
	public void Deactivate()
	{
		if (autoScroll != null)
		{
			StopCoroutine(autoScroll);
			autoScroll = null;
		}
	}
}
