using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// Base of the list controllers. The subclass fills its own data and is the scroller's delegate;
/// this base gives every row the height of the cell prefab.
/// </summary>
public class BelviriaEnhancedScrollView : MonoBehaviour
{
	public EnhancedScroller scroller;
	public EnhancedScrollerCellView cellViewPrefab;
	public ScrollRect scrollRect;

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return ((RectTransform)cellViewPrefab.transform).rect.height;
	}

	/// <summary>
	/// Back to the top of the list.
	/// </summary>
	public void NormalizePosition()
	{
		scroller.ScrollPosition = 0f;
	}

	/// <summary>
	/// Rebuilds the rows from the current data. The position runs 0 at the top to 1 at the
	/// bottom, the reverse of the ScrollRect's.
	/// </summary>
	public void ReloadData(float normalizedScrollPosition)
	{
		scroller.ReloadData(normalizedScrollPosition);
	}

	/// <summary>
	/// Removes every row; the next LoadData builds them again.
	/// </summary>
	public void RemoveAllData()
	{
		scroller.ClearAll();
	}
}
