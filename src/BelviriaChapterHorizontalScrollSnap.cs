/*
 * Keeps the chapter selection controller's highlighted chapter in step with the snapping scroll,
 * passing minButtonNum at start and on each highlight update, where it also plays the item select
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaChapterHorizontalScrollSnap : BelviriaScrollRectHorizontalSnap
{
	public BelviriaMapChapterSelectionController menuChapter;

	protected override void Start ()
	{
		base.Start ();

		menuChapter.SetHighlightedChapter (minButtonNum);
	}

	protected override void UpdateHighlightedData ()
	{
		base.UpdateHighlightedData ();

		menuChapter.SetHighlightedChapter (minButtonNum);

		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlayItemSelectSFX ();
		}
	}
}
