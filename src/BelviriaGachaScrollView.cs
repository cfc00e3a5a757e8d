/*
 * Lists the gacha offers of one category in a recycling scroller and fills each visible row with
 * the offer's name, art and price buttons. LoadData filters the database entries into _data and
 * reloads the scroller, which then asks GetNumberOfCells and GetCellView for pooled rows. When a
 * row becomes visible, CellViewVisibilityChanged wires its buy callback to the shop menu and calls
 * SetData with the matching entry. When the row scrolls away, the callback is cleared. A click on
 * a row's button hands that row's data back to the menu through the callback.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using DG.Tweening;
using TMPro;

public class BelviriaGachaCellView : EnhancedScrollerCellView {
    public delegate void OnBuyItemTriggeredDelegate(BelviriaGachaCellViewData value);

    public Transform graphic;
    public Image bg;
    public TextMeshProUGUI itemNameText;
    public TextMeshProUGUI itemDescriptionText;
    public Button buyButton;
    public Image buyIcon;
    public TextMeshProUGUI buyPriceText;
    public Button optionalBuyBtn;
    public Image optionalBuyIcon;
    public TextMeshProUGUI optionalBuyText;
    public Image optionalBuyIcon2;
    public TextMeshProUGUI optionalBuyText2;
    public BelviriaGachaCellViewData cellData;
    public Image icon;
    public Image icon2;
    public OnBuyItemTriggeredDelegate OnBuyItemTriggered;
    SpawnPool gamePool;

    /// <summary>
    /// Rebuilds the whole row from the entry and the selected player's save, so a recycled view
    /// keeps nothing from its previous entry. Both buy buttons are hidden first, and then one is
    /// shown: the plain one when the entry has no optional price item, and the dual-price one
    /// otherwise.
    /// </summary>
    public void SetData(BelviriaGachaCellViewData _data) {
        if (gamePool == null) {
            gamePool = PoolManager.Pools["Game"];
        }

        cellData = _data;

        // Buttons are renamed after the entry id, so the same pooled object carries a different
        // name each time it is rebound.
        buyButton.name = "gachaBuyBtn_" + cellData.data.id;
        optionalBuyBtn.name = "gachaBuyBtnWithOption_" + cellData.data.id;

        itemNameText.text = cellData.data.gachaName;
        itemDescriptionText.text = cellData.data.description;
        icon.sprite = cellData.data.icon;
        icon2.sprite = cellData.data.icon2;
        icon.SetNativeSize();
        icon2.SetNativeSize();
        bg.color = cellData.data.bgColor;

        BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();

        buyButton.gameObject.SetActive(false);
        optionalBuyBtn.gameObject.SetActive(false);

        bool buyActive = true;
        bool buyOption1Active = true;

        
        // Gold and diamond prices are checked against the player's wallet fields, and any other
        // price item against its saved quantity. For example, a price of 500 golds with 300 in the
        // save gives buyActive false.
        if(cellData.data.priceData.item.subCategory == HGC.ItemSubCategory.Golds){
            buyActive = saveData.golds >= cellData.data.priceData.quantity;
        } else if(cellData.data.priceData.item.subCategory == HGC.ItemSubCategory.Diamonds){
            buyActive = saveData.diamonds >= cellData.data.priceData.quantity;
        } else {
            buyActive = saveData.GetSavedItemQuantity(cellData.data.priceData.item.id) >= cellData.data.priceData.quantity;
        }

        if(cellData.data.optionalPriceData.item == null){
            buyButton.gameObject.SetActive(true);
            buyIcon.sprite = cellData.data.priceData.item.icon;
            buyIcon.SetNativeSize();
            
            buyPriceText.text = cellData.data.priceData.quantity.ToString();
            buyPriceText.ConvertToMoneyFormat();
            
            buyButton.interactable = buyActive;
        } else {
            optionalBuyBtn.gameObject.SetActive(true);

            if(cellData.data.optionalPriceData.item.subCategory == HGC.ItemSubCategory.Golds){
                buyOption1Active = saveData.golds >= cellData.data.optionalPriceData.quantity;
            } else if(cellData.data.optionalPriceData.item.subCategory == HGC.ItemSubCategory.Diamonds){
                buyOption1Active = saveData.diamonds >= cellData.data.optionalPriceData.quantity;
            } else {
                buyOption1Active = saveData.GetSavedItemQuantity(cellData.data.optionalPriceData.item.id) >= cellData.data.optionalPriceData.quantity;
            }
           

            // The dual-price button shows the main price next to the optional one, each with its
            // own item icon.
            optionalBuyIcon.sprite = cellData.data.priceData.item.icon;
            optionalBuyIcon.SetNativeSize();
            optionalBuyText.text = cellData.data.priceData.quantity.ToString();
            optionalBuyText.ConvertToMoneyFormat();

            optionalBuyIcon2.sprite = cellData.data.optionalPriceData.item.icon;
            optionalBuyIcon2.SetNativeSize();
            
            int playerOptionalCurrency = saveData.GetSavedItemQuantity(cellData.data.optionalPriceData.item.id);
            int dataOptionalCurrency = cellData.data.optionalPriceData.quantity;
            // The optional amount turns red when the player's saved count is below it and green
            // otherwise. For example, 2 held against 5 needed shows 5 in red.
            if(playerOptionalCurrency < dataOptionalCurrency){
                optionalBuyText2.text = string.Concat("<color=#FF0000FF>",dataOptionalCurrency,"</color>");
            } else{
                optionalBuyText2.text = string.Concat("<color=#00FF00FF>",dataOptionalCurrency,"</color>");
            }
            
            // The dual-price button stays clickable while either the main or the optional price is
            // affordable.
            optionalBuyBtn.interactable = buyActive? true : buyOption1Active;
        }

        buyIcon.SetNativeSize();
    }

    /// <summary>
    /// Passes the bound entry to whichever handler the scroll view wired in. While the row is
    /// hidden the callback is null and clicks do nothing.
    /// </summary>
    public void OnBuyButtonClicked() {
        if (OnBuyItemTriggered != null)
            OnBuyItemTriggered(cellData);
    }

}

public class BelviriaGachaCellViewData {
    public SOGachaData data;

    public BelviriaGachaCellViewData() {

    }
}

public class BelviriaGachaScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate {
    public BelviriaMenuGachaShop gachaMenu;
    public SmallList<BelviriaGachaCellViewData> _data;

    /// <summary>
    /// Rebuilds the list from every gacha entry whose category matches, keeping database order,
    /// then reloads the scroller so visible rows are rebound.
    /// </summary>
    public void LoadData(HGC.GachaCategory category) {
        // The delegate and visibility callback are assigned on each load, so LoadData must run
        // before the scroller first asks for cells.
        scroller.Delegate = this;
        scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

        int itemLength = SOGameDatabase.core.allGachaData.Length;

        // The list object is reused across loads, and clearing it drops the previous category's
        // entries.
        if (_data == null) {
            _data = new SmallList<BelviriaGachaCellViewData>();
        } else {
            _data.Clear();
        }

        for (int i = 0; i < itemLength; i++) {
            SOGachaData itemData = SOGameDatabase.core.allGachaData[i];
            if(itemData.category == category){
                BelviriaGachaCellViewData cellData = new BelviriaGachaCellViewData();
                cellData.data = itemData;
                _data.Add(cellData);
            }
        }

        scroller.ReloadData();
    }

    public int GetNumberOfCells(EnhancedScroller scroller) {
        return _data.Count;
    }

    /// <summary>
    /// Only fetches a pooled view. Binding to data happens later in CellViewVisibilityChanged, so
    /// dataIndex and cellIndex are not needed here.
    /// </summary>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
        BelviriaGachaCellView cellView = scroller.GetCellView(cellViewPrefab) as BelviriaGachaCellView;

        return cellView;
    }

    /// <summary>
    /// Runs as views enter and leave sight, and cellView.dataIndex selects the entry to bind.
    /// Clearing the callback on exit keeps a pooled view from buying an entry it no longer shows.
    /// </summary>
    void CellViewVisibilityChanged(EnhancedScrollerCellView cellView) {
        BelviriaGachaCellView cellViewItem = cellView as BelviriaGachaCellView;
        if (cellView.active) {
            cellViewItem.OnBuyItemTriggered = gachaMenu.OnBuyGachaContentItem;

            cellViewItem.SetData(_data[cellView.dataIndex]);
        } else {
            cellViewItem.OnBuyItemTriggered = null;
        }
    }
}
