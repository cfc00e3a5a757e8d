/*
 * Displays one premium shop entry inside an EnhancedScroller list. BelviriaVIPShopCellViewData
 * pairs an SOPremiumShopData entry with a currency code and a price. SetData pushes that data into
 * the cell's texts, images, badges and purchased overlay. It also spawns one reward entry per
 * reward and, for VIP and SVIP subscriptions, one per daily reward. RemoveAllItemRewardList
 * destroys those entries, so it has to run before the cell is filled again; the scroll view pairs
 * the two on visibility changes. The buy button hands the cell data to whichever
 * OnBuyItemTriggered handler is assigned.
 */
using EnhancedUI.EnhancedScroller;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cell view data for VIP shop item.
/// </summary>
public class BelviriaVIPShopCellViewData
{
    public SOPremiumShopData data;
    /// <summary>
    /// Shown as the buy price text when the item is paid by in-app purchase.
    /// </summary>
    public string currencyCode;
    public float priceCurrency;

    /// <summary>
    /// Sets the price currency
    /// </summary>
    /// <param name="value"></param>
    public void SetPrice(string currencyCode, float value)
    {
        this.currencyCode = currencyCode;
        priceCurrency = value;
    }

    /// <summary>
    /// Sets the price currency with discount (if any)
    /// </summary>
    /// <param name="value"></param>
    public void SetPriceWithDiscount(string currencyCode, float value)
    {
        this.currencyCode = currencyCode;
        priceCurrency = value;
    }
}

/// <summary>
/// Cell view for VIP shop item instance.
/// </summary>
public class BelviriaVIPShopCellView : EnhancedScrollerCellView
{
    public delegate void OnBuyItemTriggeredDelegate(BelviriaVIPShopCellViewData value);
    
    public Transform graphic;
    public Image bg;
    public TextMeshProUGUI itemNameText;
    public TextMeshProUGUI itemDescriptionText;
    public TextMeshProUGUI customText;
    public TextMeshProUGUI dailyCustomText;
    public Image cg;
    public Image spark;
    public Image baloon;
    public Button buyButton;
    public Image buyIcon;
    public Text buyPriceText;
    public BelviriaVIPShopCellViewData cellData;
    public Transform rewardTransform;
    public Transform dailyRewardTransform;
    /// <summary>
    /// Spawned reward entries, kept so RemoveAllItemRewardList can destroy them; null when none are
    /// spawned or after removal.
    /// </summary>
    private BelviriaItemRewardList[] itemRewardList;
    private BelviriaItemRewardList[] itemDailyRewardList;
    public OnBuyItemTriggeredDelegate OnBuyItemTriggered;
    private SpawnPool gamePool;
    
    public GameObject bestDealGO;
    public GameObject bestSellerGO;
    public GameObject limitedGO;
    
    public GameObject purchasedPanelGO;
    public TextMeshProUGUI purchasedText;

    /// <summary>
    /// Sets the cell data.
    /// </summary>
    /// <param name="_data">Data.</param>
    public void SetData(BelviriaVIPShopCellViewData _data)
    {
        // The Game pool is looked up once and cached on the first call.
        if (gamePool == null)
            gamePool = PoolManager.Pools["Game"];

        cellData = _data;
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

        itemNameText.text = cellData.data.name;
        cg.sprite = cellData.data.customCG;
        cg.SetNativeSize();
        spark.sprite = cellData.data.customDecalSpark;
        bg.color = cellData.data.customBGColor;
        baloon.sprite = cellData.data.customBaloonImg;
        
        // VIP and SVIP subscription cells put the custom text in the daily text field and draw the
        // CG at 0.9 scale. Every other entry uses the plain custom text field at 0.8 scale.
        if (_data.data.vipType == HGC.VIPType.VIP || _data.data.vipType == HGC.VIPType.SVIP)
        {
            dailyCustomText.text = cellData.data.customText;
            cg.transform.localScale = new Vector3(0.9f, 0.9f, 1);
        }
        else
        {
            customText.text = cellData.data.customText;
            cg.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        }
        
        bestDealGO.SetActive(cellData.data.IsBestDeal);
        bestSellerGO.SetActive(cellData.data.IsBestSeller);
        limitedGO.SetActive(cellData.data.IsLimited);
        
        // The purchased overlay depends on the kind of VIP entry. A one-off VIP item counts as
        // bought when a save key equal to its id exists. The two subscriptions check the player's
        // vipUser value, 1 for VIP and 2 for SVIP.
        if (cellData.data.itemSubCategory == HGC.ItemSubCategory.VIP && cellData.data.vipType == HGC.VIPType.None)
        {
            purchasedPanelGO.SetActive(BelviriaSavePref.HasKey(cellData.data.id));
            purchasedText.text = "Purchased";
        }
        else if (cellData.data.itemSubCategory == HGC.ItemSubCategory.VIP && cellData.data.vipType == HGC.VIPType.VIP)
        {
            purchasedPanelGO.SetActive(playerData.vipUser == 1);
            // Remaining time is the subscription length minus the seconds elapsed since the stored
            // encrypted date; with a length of 100 seconds and 40 elapsed, the label shows 60
            // seconds formatted. The label is written even when the overlay stays hidden.
            var elapsed = BelviriaMath.GetTotalSecondsFromEncryptedDate(playerData.vipEncryptedDate);
            var timeLeft = BelviriaGameData.VIP_REGULER_TIME - elapsed;
            purchasedText.text = "Subscribed" + "\n" + "(" +BelviriaMath.GetSmartElapsedWithTimeFormat(timeLeft, true) + ")";
        }
        else if (cellData.data.itemSubCategory == HGC.ItemSubCategory.VIP && cellData.data.vipType == HGC.VIPType.SVIP)
        {
            purchasedPanelGO.SetActive(playerData.vipUser == 2);
            var elapsed = BelviriaMath.GetTotalSecondsFromEncryptedDate(playerData.vipEncryptedDate);
            var timeLeft = BelviriaGameData.VIP_SUPER_TIME - elapsed;
            purchasedText.text = "Subscribed" + "\n" + "(" +BelviriaMath.GetSmartElapsedWithTimeFormat(timeLeft, true) + ")";
        }
        else
        {
            purchasedPanelGO.SetActive(false);
            purchasedText.text = "Purchased";
        }
        
        var typeName = cellData.data.shopItemData.item.itemName;
        // The description reads "Purchase <quantity> <item name>(s)". A second, smaller tinted
        // rich-text line is added only for a positive bonus quantity.
        itemDescriptionText.text = "Purchase " + cellData.data.shopItemData.quantity.ToString().BeautifyNumbers() + " " + typeName + "(s)";
        if (_data.data.bonusQuantity > 0)
        {
            itemDescriptionText.text += "\n" + "<size=16><color=#C7FFFFFF>"
                                        + "and Get More " + _data.data.bonusQuantity + " " + typeName + "(s) for FREE."
                                        + "</color></size>";
        }

        // Diamond and gold prices show the price item's icon and its quantity in money format.
        // In-app purchases hide the icon and show the currency code instead. Any other price
        // subcategory leaves the icon and price text as they were.
        if (cellData.data.shopItemData.price.item.subCategory == HGC.ItemSubCategory.Diamonds)
        {
            buyIcon.sprite = cellData.data.shopItemData.price.item.icon;
            buyIcon.gameObject.SetActive(true);
            buyPriceText.text = cellData.data.shopItemData.price.quantity.ToString();
            buyPriceText.ConvertToMoneyFormat();
        }
        else if (cellData.data.shopItemData.price.item.subCategory == HGC.ItemSubCategory.Golds)
        {
            buyIcon.sprite = cellData.data.shopItemData.price.item.icon;
            buyIcon.gameObject.SetActive(true);
            buyPriceText.text = cellData.data.shopItemData.price.quantity.ToString();
            buyPriceText.ConvertToMoneyFormat();
        }
        else if (cellData.data.shopItemData.price.item.subCategory == HGC.ItemSubCategory.InAppPurchase)
        {
            buyIcon.gameObject.SetActive(false);
            buyPriceText.text = cellData.currencyCode;
        }

        // Runs for every price type, including when the icon is hidden.
        buyIcon.SetNativeSize();

        // Setup rewards icon
        var total = _data.data.rewards.Length;
        // Each reward gets its own instance of the menu's template, parented without keeping world
        // position so it takes the reward container's layout. With no rewards the list field is
        // left untouched.
        if (total > 0)
        {
            itemRewardList = new BelviriaItemRewardList[total];
            for (var i = 0; i < total; i++)
            {
                var go = Instantiate(BelviriaVIPShopMenu.core.itemRewardListRoot);
                go.transform.SetParent(rewardTransform, false);
                go.SetData(_data.data.rewards[i].item,
                    _data.data.rewards[i].quantity);
                itemRewardList[i] = go;
            }
        }

        // Daily rewards are spawned only for VIP and SVIP subscriptions, under their own
        // container.
        if (_data.data.vipType == HGC.VIPType.VIP || _data.data.vipType == HGC.VIPType.SVIP)
        {
            total = _data.data.dailyRewards.Length;
            if (total > 0)
            {
                itemDailyRewardList = new BelviriaItemRewardList[total];
                for (var i = 0; i < total; i++)
                {
                    var go = Instantiate(BelviriaVIPShopMenu.core.itemRewardListRoot);
                    go.transform.SetParent(dailyRewardTransform, false);
                    go.SetData(_data.data.dailyRewards[i].item,
                        _data.data.dailyRewards[i].quantity);
                    itemDailyRewardList[i] = go;
                }
            }
        }
    }

    /// <summary>
    /// Removes all item reward list.
    /// </summary>
    public void RemoveAllItemRewardList()
    {
        // Each spawned entry's GameObject is destroyed and the slots and array are cleared. A null
        // list is skipped, so this can run on a cell that never got rewards.
        if (itemRewardList != null)
        {
            var total = itemRewardList.Length;
            for (var i = 0; i < total; i++)
            {
                Destroy(itemRewardList[i].gameObject);
                itemRewardList[i] = null;
            }

            itemRewardList = null;
        }

        if (itemDailyRewardList != null)
        {
            var total = itemDailyRewardList.Length;
            for (var i = 0; i < total; i++)
            {
                Destroy(itemDailyRewardList[i].gameObject);
                itemDailyRewardList[i] = null;
            }

            itemDailyRewardList = null;
        }
    }

    /// <summary>
    /// Buy button triggered.
    /// </summary>
    public void OnBuyButtonClicked()
    {
        // Nothing happens when no handler is assigned, as when the scroll view has cleared it for
        // a hidden cell.
        if (OnBuyItemTriggered != null)
            OnBuyItemTriggered(cellData);
    }
}
