/*
 * One search result row: the text shown and its background color.
 */
using UnityEngine;

public class BelviriaSearchItemCellViewData
{
	public string data;
	public Color bgColor;
}
