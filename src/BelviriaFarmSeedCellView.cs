/*
 * Shows one farm seed in a row and passes clicks to whatever callback the list attached, or does
 * nothing when none is attached. SetData fills the texts and decides whether planting is allowed.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// One seed row: name, growing time and gold price. Seeds above the player's level stay locked.
/// </summary>
public class BelviriaFarmSeedCellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	public Image img;
	public TextMeshProUGUI seedNameText;
	public TextMeshProUGUI harvestTimeText;
	public TextMeshProUGUI priceText;
	public Button plantButton;

	public BelviriaFarmSeedCellViewData cellData;

	public delegate void OnClickItemTriggeredDelegate(BelviriaFarmSeedCellViewData value);
	public OnClickItemTriggeredDelegate OnClickItemTriggered;

	public void SetData(BelviriaFarmSeedCellViewData _data) {
		cellData = _data;
		img.sprite = _data.data.icon;
		seedNameText.text = _data.data.seedName;
		harvestTimeText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(_data.data.harvestTime, true);
		priceText.text = _data.data.goldPrice.ToString();
		// A seed with unlockAtLevel 5 stays locked for a level 4 player and opens at level 5.
		plantButton.interactable = BelviriaUserData.GetSelectedPlayerData().level >= _data.data.unlockAtLevel;
	}

	public void OnItemClicked() {
		if (OnClickItemTriggered != null) {
			OnClickItemTriggered (cellData);
		}
	}
}
