using UnityEngine;
using DG.Tweening;

/// <summary>
/// Slides a HUD panel between its shown and hidden anchored positions.
/// </summary>
public class BelviriaObjectUIShowAndHide : MonoBehaviour
{
	public Vector2 showPosition;
	public Vector2 hidePosition;
	public float duration = 0.3f;

	public void Show()
	{
		RectTransform rectTransform = (RectTransform)transform;
		rectTransform.DOKill();
		rectTransform.DOAnchorPos(showPosition, duration).SetEase(Ease.OutBack);
	}

	public void Hide()
	{
		RectTransform rectTransform = (RectTransform)transform;
		rectTransform.DOKill();
		rectTransform.DOAnchorPos(hidePosition, duration).SetEase(Ease.InBack);
	}
}
