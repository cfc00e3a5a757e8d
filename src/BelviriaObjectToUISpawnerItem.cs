using UnityEngine;

/// <summary>
/// One icon flown by BelviriaObjectToUISpawner.
/// </summary>
public class BelviriaObjectToUISpawnerItem : MonoBehaviour
{
	public SpriteRenderer icon;
}
