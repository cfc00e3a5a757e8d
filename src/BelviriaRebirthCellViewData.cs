/*
 * One rebirth row: its units, an index, and the cell currently showing it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BelviriaRebirthCellViewData
{
	public int index;
	public List<SOUnitData> data;
	public BelviriaRebirthCellView cellView;
}
