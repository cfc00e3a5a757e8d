using UnityEngine;

/// <summary>
/// Holds the news entry shown by one row of the news list.
/// </summary>
public class BelviriaNewsCellViewData
{
	public SONewsData data;
}
