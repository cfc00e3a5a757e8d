using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Snaps a horizontal scroll list so that the entry nearest the middle glides to the middle once
/// the drag ends. minButtonNum is that entry's index; UpdateHighlightedData runs whenever it
/// changes.
/// </summary>
public class BelviriaScrollRectHorizontalSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
	/// <summary>
	/// The scroll content, whose x of 0 puts its own origin in the middle of the view.
	/// </summary>
	public RectTransform panel;
	public RectTransform[] buttons;
	public float snapSpeed = 10f;

	protected int minButtonNum;
	private bool dragging;

	protected virtual void Start()
	{
		minButtonNum = GetNearestButton();
	}

	void Update()
	{
		if (buttons.Length == 0) {
			return;
		}
		int nearest = GetNearestButton();
		if (!dragging) {
			Vector2 pos = panel.anchoredPosition;
			pos.x = Mathf.Lerp(pos.x, -buttons[nearest].anchoredPosition.x, Time.deltaTime * snapSpeed);
			panel.anchoredPosition = pos;
		}
		if (nearest != minButtonNum) {
			minButtonNum = nearest;
			UpdateHighlightedData();
		}
	}

	protected virtual void UpdateHighlightedData()
	{
	}

	/// <summary>
	/// Moves the content so that target sits in the middle.
	/// </summary>
	public void ScrollContent(RectTransform target)
	{
		Vector2 pos = panel.anchoredPosition;
		pos.x = -target.anchoredPosition.x;
		panel.anchoredPosition = pos;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		dragging = true;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		dragging = false;
	}

	int GetNearestButton()
	{
		int nearest = 0;
		float nearestDistance = float.MaxValue;
		for (int i = 0; i < buttons.Length; i++) {
			float distance = Mathf.Abs(panel.anchoredPosition.x + buttons[i].anchoredPosition.x);
			if (distance < nearestDistance) {
				nearestDistance = distance;
				nearest = i;
			}
		}
		return nearest;
	}
}
