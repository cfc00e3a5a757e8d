/*
 * Renders one premium shop offer: icon, name, quantity, badges, a description with any bonus, the
 * price, and a purchased or subscribed overlay. SetData reads everything from the row's shop data,
 * the selected player's VIP state and a saved preference key. The overlay depends on the offer
 * type: lifetime VIP checks for a saved key matching the offer ID, while timed VIP tiers compare
 * the player's VIP level and show the time left. OnBuyButtonClicked passes the row to the handler
 * set by the scroll view.
 */
using UnityEngine;
using TMPro;
using PathologicalGames;
using UnityEngine.UI;

public class BelviriaPremiumShopCellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	public Transform graphic;
	public Image bg;
	public Image img;
	public TextMeshProUGUI itemNameText;
	public TextMeshProUGUI itemDescriptionText;
	public TextMeshProUGUI itemValueText;
	public Button buyButton;
	public Image buyIcon;
	public Text buyPriceText;

	public BelviriaPremiumShopCellViewData cellData;

	public delegate void OnBuyItemTriggeredDelegate(BelviriaPremiumShopCellViewData value);
	public OnBuyItemTriggeredDelegate OnBuyItemTriggered;

	//--logic
	SpawnPool gamePool;

	public GameObject bestDealGO;
	public GameObject bestSellerGO;
	public GameObject limitedGO;

	public GameObject purchasedPanelGO;
	public TextMeshProUGUI purchasedText;

	public void SetData(BelviriaPremiumShopCellViewData _data) {
		if (gamePool == null) {
			gamePool = PoolManager.Pools["Game"];
		}
		cellData = _data;
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		img.sprite = cellData.data.icon;
		itemNameText.text = cellData.data.name;
		itemValueText.text = cellData.data.shopItemData.quantity.ToString().BeautifyNumbers();

		bestDealGO.SetActive(cellData.data.IsBestDeal);
		bestSellerGO.SetActive(cellData.data.IsBestSeller);
		limitedGO.SetActive(cellData.data.IsLimited);

		//-check if current vip user
		if (cellData.data.itemSubCategory == HGC.ItemSubCategory.VIP && cellData.data.vipType == HGC.VIPType.LIFETIME) {
			// A lifetime VIP offer counts as purchased when a saved preference key equals the
			// offer's ID.
			purchasedPanelGO.SetActive(BelviriaSavePref.HasKey(cellData.data.id));
			purchasedText.text = "Purchased";
		} else if (cellData.data.itemSubCategory == HGC.ItemSubCategory.VIP && cellData.data.vipType == HGC.VIPType.VIP) {
			// The regular VIP overlay shows only when vipUser is 1; the SVIP branch below uses 2.
			purchasedPanelGO.SetActive(savePlayer.vipUser == 1);
			float eVipTime = BelviriaMath.GetTotalSecondsFromEncryptedDate(savePlayer.vipEncryptedDate);
			// Time left is the tier's total duration minus the seconds counted from the encrypted
			// VIP date; for example, a duration of 86400 with 3600 counted shows 82800 remaining.
			float remainElapsed = BelviriaGameData.VIP_REGULER_TIME - eVipTime;
			purchasedText.text = "Subscribed\n(" + BelviriaMath.GetSmartElapsedWithTimeFormat(remainElapsed, true) + ")";
		} else if (cellData.data.itemSubCategory == HGC.ItemSubCategory.VIP && cellData.data.vipType == HGC.VIPType.SVIP) {
			purchasedPanelGO.SetActive(savePlayer.vipUser == 2);
			float eVipTime = BelviriaMath.GetTotalSecondsFromEncryptedDate(savePlayer.vipEncryptedDate);
			float remainElapsed = BelviriaGameData.VIP_SUPER_TIME - eVipTime;
			purchasedText.text = "Subscribed\n(" + BelviriaMath.GetSmartElapsedWithTimeFormat(remainElapsed, true) + ")";
		} else {
			// Offers that are not VIP never show the overlay.
			purchasedPanelGO.SetActive(false);
			purchasedText.text = "Purchased";
		}

		string itemName = cellData.data.shopItemData.item.itemName;
		itemDescriptionText.text = "Purchase " + cellData.data.shopItemData.quantity.ToString().BeautifyNumbers() + " " + itemName + "(s)";
		// A bonus quantity above zero appends a smaller, colored line naming the extra free items.
		if (_data.data.bonusQuantity > 0) {
			itemDescriptionText.text += "\n<size=16><color=#C7FFFFFF>and Get More " + _data.data.bonusQuantity + " " + itemName + "(s) for FREE.</color></size>";
		}

		//-price
		if (cellData.data.shopItemData.price.item.subCategory == HGC.ItemSubCategory.Diamonds) {
			// Diamond and gold prices show the currency icon and the quantity formatted as money.
			buyIcon.sprite = cellData.data.shopItemData.price.item.icon;
			buyIcon.gameObject.SetActive(true);
			buyPriceText.text = cellData.data.shopItemData.price.quantity.ToString();
			buyPriceText.ConvertToMoneyFormat();
		} else if (cellData.data.shopItemData.price.item.subCategory == HGC.ItemSubCategory.Golds) {
			buyIcon.sprite = cellData.data.shopItemData.price.item.icon;
			buyIcon.gameObject.SetActive(true);
			buyPriceText.text = cellData.data.shopItemData.price.quantity.ToString();
			buyPriceText.ConvertToMoneyFormat();
		} else if (cellData.data.shopItemData.price.item.subCategory == HGC.ItemSubCategory.InAppPurchase) {
			// In-app purchases hide the icon and show only the row's currencyCode string; for any
			// other price category, the icon and price text keep whatever the recycled cell last
			// showed.
			buyIcon.gameObject.SetActive(false);
			buyPriceText.text = cellData.currencyCode; 
		}
		// Native sizing runs after the sprites are set, so both images match their new sprites.
		img.SetNativeSize();
		buyIcon.SetNativeSize();
	}

	public void OnBuyButtonClicked(){
		if (OnBuyItemTriggered != null) {
			OnBuyItemTriggered (cellData);
		}
	}
}
