/*
 * Shows a payout item's icon over a background sprite; SetItemData stores the item and copies its
 * icon to itemImage.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaBuildingPayoutInfo : MonoBehaviour {
   public SOItemData itemData;
   public SpriteRenderer bgImage;
   public SpriteRenderer itemImage;
   public BelviriaObjectFollowTargetSimple followTarget;

   public void SetItemData (SOItemData itemData) {
      this.itemData = itemData;
      this.itemImage.sprite = itemData.icon;
   }
}
