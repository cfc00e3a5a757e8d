/*
 * Shows a reward item's icon at native size with its quantity, which defaults to one, and keeps
 * both values in public fields.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaItemRewardList : MonoBehaviour {
    public Transform graphic;

    public Image item;
    public TextMeshProUGUI quantityText;

    public SOItemData itemData;
    public int quantity;
    public void SetData (SOItemData itemData, int quantity = 1)
    {
		this.itemData = itemData;
		this.quantity = quantity;
		item.sprite = itemData.icon;
		item.SetNativeSize ();
		quantityText.text = quantity.ToString ();
	}
}
