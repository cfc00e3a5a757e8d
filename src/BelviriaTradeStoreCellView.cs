/*
 * Shows one trade store row: the item's icon and name, then the icon and quantity of the material
 * it costs. The buy button hands the row's data to the listener.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// One trade store row: the item and what it is traded for.
/// </summary>
public class BelviriaTradeStoreCellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	public Image img;
	public TextMeshProUGUI itemNameText;
	public Image buyIcon;
	public TextMeshProUGUI buyPriceText;

	public BelviriaTradeStoreCellViewData cellData;

	public delegate void OnBuyItemTriggeredDelegate(BelviriaTradeStoreCellViewData value);
	public OnBuyItemTriggeredDelegate OnBuyItemTriggered;

	public void SetData(BelviriaTradeStoreCellViewData _data) {
		cellData = _data;
		img.sprite = _data.data.icon;
		itemNameText.text = _data.data.itemName;
		buyIcon.sprite = _data.data.tradedMaterialData.item.icon;
		buyPriceText.text = _data.data.tradedMaterialData.quantity.ToString();
	}

	public void OnBuyButtonClicked() {
		// The scroll view clears this listener while the row is hidden, so a click then does
		// nothing.
		if (OnBuyItemTriggered != null) {
			OnBuyItemTriggered (cellData);
		}
	}
}
