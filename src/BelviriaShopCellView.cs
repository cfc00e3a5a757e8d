/*
 * SetData fills the row from the building's first upgrade level and the selected player's
 * inventory. OnBuyButtonClicked hands the bound data to whatever delegate the scroll view
 * attached.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// One building row: name, picture, gold price and the materials its plan needs, each shown as
/// owned/required with a diamond buy button while short, and a craft button for craftable ones.
/// Requirement rows past the plan's materials are hidden.
/// </summary>
public class BelviriaShopCellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	public Image img;
	public TextMeshProUGUI buildingNameText;
	public TextMeshProUGUI buyPriceText;
	public BelviriaBuildingPlansReqItem[] reqItems;

	public BelviriaShopCellViewData cellData;

	public delegate void OnBuyItemTriggeredDelegate(BelviriaShopCellViewData value);
	public OnBuyItemTriggeredDelegate OnBuyItemTriggered;

	public void SetData(BelviriaShopCellViewData _data) {
		cellData = _data;
		BelviriaBuildingUpgradeData upgradeData = _data.data.upgradeData [0];

		img.sprite = _data.data.shopSprite;
		buildingNameText.text = _data.data.buildingName;
		buyPriceText.text = upgradeData.goldPrice.ToString();

		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		// A plan with no material list counts as zero materials, so every requirement row is
		// hidden.
		int materialCount = upgradeData.upgradeMaterials != null ? upgradeData.upgradeMaterials.Length : 0;
		for (int i = 0; i < reqItems.Length; i++) {
			BelviriaBuildingPlansReqItem reqItem = reqItems [i];
			if (i < materialCount) {
				BelviriaMaterialData material = upgradeData.upgradeMaterials [i];
				int owned = savePlayer.GetSavedItemQuantity(material.item.id);
				bool enough = owned >= material.quantity;

				reqItem.gameObject.SetActive(true);
				reqItem.itemData = material.item;
				reqItem.item.sprite = material.item.icon;
				reqItem.itemName.text = material.item.itemName;
				reqItem.itemReqStatus.text = owned + "/" + material.quantity;
				// Owning 3 of 5 shows "3/5", a 0.6 bar, no check and the buy button; owning 7 of 5
				// clamps the bar to 1 and shows the check.
				reqItem.quantBar.fillAmount = Mathf.Clamp01((float)owned / material.quantity);
				reqItem.diamondPrice = material.item.diamondPrice;
				reqItem.buyBtnText.text = reqItem.diamondPrice.ToString();
				reqItem.checkImg.gameObject.SetActive(enough);
				reqItem.buyBtn.gameObject.SetActive(!enough);
				// The craft button appears only while short and only when the item has crafting
				// requirements.
				reqItem.craftBtn.gameObject.SetActive(!enough && material.item.craftingRequirement != null && material.item.craftingRequirement.Length > 0);
			} else {
				// Views are reused, so spare rows are hidden on each fill rather than left over
				// from an earlier building.
				reqItem.gameObject.SetActive(false);
			}
		}
	}

	public void OnBuyButtonClicked() {
		if (OnBuyItemTriggered != null) {
			OnBuyItemTriggered (cellData);
		}
	}
}
