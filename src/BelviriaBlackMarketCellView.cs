using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// One black market row: the item, the stock the player can still buy from this list, and the
/// price. The buy button works while stock is left.
/// </summary>
public class BelviriaBlackMarketCellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	public Image img;
	public TextMeshProUGUI itemNameText;
	public TextMeshProUGUI stockText;
	public Image buyIcon;
	public TextMeshProUGUI buyPriceText;
	public Button buyButton;

	public BelviriaBlackMarketCellViewData cellData;

	public delegate void OnBuyItemTriggeredDelegate(BelviriaBlackMarketCellViewData value);
	public OnBuyItemTriggeredDelegate OnBuyItemTriggered;

	public void SetData(BelviriaBlackMarketCellViewData _data) {
		cellData = _data;
		int stock = BelviriaUserData.GetSelectedPlayerData().GetCurrentBlackMarketItemDataQuantity(_data.data.item.id);

		img.sprite = _data.data.item.icon;
		itemNameText.text = _data.data.item.itemName;
		stockText.text = "x" + stock;
		buyIcon.sprite = _data.data.price.item.icon;
		buyPriceText.text = _data.data.price.quantity.ToString();
		buyButton.interactable = stock > 0;
	}

	public void OnBuyButtonClicked() {
		if (OnBuyItemTriggered != null) {
			OnBuyItemTriggered (cellData);
		}
	}
}
