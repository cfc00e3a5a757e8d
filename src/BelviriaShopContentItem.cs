/*
 * Holds only an id string that identifies a shop entry's object.
 */
using UnityEngine;

public class BelviriaShopContentItem : MonoBehaviour {

    public string id;
}
