/*
 * Runs the crafting screen: it shows recipe details and material rows for the selected item,
 * checks the selected player's stock against the recipe times the chosen quantity, spends the
 * materials when a craft completes, and grants the result. Activate loads the scroll view and
 * scrolls to the row that holds the requested item, or to the previously selected item.
 * OnClickCraftItem rebuilds the detail panel and requirement rows. The quantity buttons, material
 * purchases and finished crafts all call it again after setting selectedCraftItem to null, so its
 * same-item early return is skipped. Confirming the dialog copies the current rows into
 * craftProgressReqItems and calls CraftingComplete, which charges the player, hands the item to
 * the rewards menu, saves, and reselects the item at quantity 1. IECrafting is a timed path that
 * fills a progress bar and also ends in CraftingComplete; OnSpeedUpCraftingProccess charges
 * diamonds and sets a flag that the coroutine reads on its next frame to finish.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaCraftingMenu : BelviriaMenu
{
    /// <summary>
    /// Its _data is a list of rows, each with a data list of items; JumpToIndex and UpdateItemView
    /// both walk it as row index, then item index.
    /// </summary>
    public BelviriaCraftScrollView craftScrollView;

    /// <summary>
    /// While false, the next OnClickCraftItem plays no select sound and then sets this back to
    /// true; code that reselects an item itself clears it first.
    /// </summary>
    public bool playTabClickSound;

    /// <summary>
    /// The highlighted cell; setting it to null before calling OnClickCraftItem forces a full
    /// rebuild even for the same item.
    /// </summary>
    public BelviriaCraftItem selectedCraftItem;

    public BelviriaTimeSync timeSnyc;

    public Button backBtn;

    [Header("Crafting Stuff")]
    public SOItemData craftItemData;

    public TextMeshProUGUI craftNameText;

    public Image craftImg;

    public TextMeshProUGUI craftQuantityText;

    public TextMeshProUGUI craftPriceText;

    public Image craftPriceIcon;

    public Button craftBtn;

    public Button speedUpCraftBtn;

    public TextMeshProUGUI speedUpPriceText;

    /// <summary>
    /// Holds the seconds left in the running craft (craftTime minus elapsed), which
    /// OnSpeedUpCraftingProccess turns into a diamond price.
    /// </summary>
    private float craftElapsed;

    /// <summary>
    /// Template copied once for each non-currency requirement of the selected recipe.
    /// </summary>
    public BelviriaCraftReqItem reqItemGO;

    [Header("Requirement Stuff")]
    public Transform requirementItemTransform;

    [Header("Crafting Progress")]
    public SOItemData craftProgressItemData;

    public Transform craftProgressTF;

    public Image craftProgressBar;

    public TextMeshProUGUI craftProgressTimeText;

    public Image craftProgressItemBG;

    public Image craftProgressItemImg;

    public TextMeshProUGUI craftProgressItemText;

    /// <summary>
    /// One row per non-null, non-currency requirement, in recipe order; all rows are destroyed and
    /// rebuilt on every OnClickCraftItem.
    /// </summary>
    public List<BelviriaCraftReqItem> craftReqItems = new List<BelviriaCraftReqItem>();

    public List<BelviriaCraftReqItem> craftProgressReqItems = new List<BelviriaCraftReqItem>();

    public GameObject stepperGO;

    /// <summary>
    /// Units to craft; every requirement amount is multiplied by it, so 3 per unit at quantity 4
    /// needs 12.
    /// </summary>
    public int craftQuantity;

    public int craftMaxQuantity;

    public TextMeshProUGUI craftTotalQuantityText;

    /// <summary>
    /// Set by a paid speed-up and cleared by IECrafting when it reads it.
    /// </summary>
    private bool IsSpeedUpCraftProgress;

    private PathologicalGames.SpawnPool uiPool;


    public override void Init()
    {
        base.Init();
    }

    public void Activate(GameObject lastActiveGO, string selectedItemID = "")
    {
        base.Activate(lastActiveGO, true);
        Debug.Log("Activate with SelectedItemID : " + selectedItemID);
        if (uiPool == null)
        {
            // Looked up by name once, then cached in the field.
            uiPool = PathologicalGames.PoolManager.Pools["UI"];
        }

        // Keeps the first item click after opening silent; that click turns the sound back on.
        this.playTabClickSound = false;
        this.craftScrollView.LoadData(HGC.ItemSource.Shop, selectedItemID);
        this.craftScrollView.NormalizePosition();
        this.timeSnyc.SetFinishCallback(this.TimeSyncFinish);
        // With no requested id, scroll back to the item selected before; otherwise scroll to the
        // requested id.
        if (this.craftItemData != null && selectedItemID == string.Empty)
        {
            JumpToIndex(this.craftItemData.id);
        }
        else
        {
            JumpToIndex(selectedItemID);
        }

    }

    /// <summary>
    /// Jumps to the first row that contains an item with this id, using the row index i rather than
    /// the item index j; if nothing matches, the scroller is left where it is.
    /// </summary>
    void JumpToIndex(string id)
    {
        int len = craftScrollView._data.Count;
        for (int i = 0; i < len; i++)
        {
            int itemLen = craftScrollView._data[i].data.Count;
            for (int j = 0; j < itemLen; j++)
            {
                if (craftScrollView._data[i].data[j].id == id)
                {
                    craftScrollView.scroller.JumpToDataIndex(i);
                    return;
                }
            }
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();
        // Deselects the cell before dropping the reference so its highlight is not left on.
        if (this.selectedCraftItem != null)
        {
            this.selectedCraftItem.Deselected();
        }
        this.selectedCraftItem = null;
        this.craftItemData = null;
        // Stops any scale tween on the crafting image, such as the one started by
        // CraftImageBackToNormal.
        DG.Tweening.DOTween.Kill(craftImg.rectTransform);

        this.craftScrollView.RemoveAllData();
    }

    /// <summary>
    /// Selects an item and rebuilds the detail panel for the given quantity: it clears the old
    /// rows, shows the currency price, creates a row for each material with owned/needed counts,
    /// and enables the craft button only if every requirement is met.
    /// </summary>
    public void OnClickCraftItem(BelviriaCraftItem item, int quantity)
    {
        SOItemData itemData = item.itemData;
        if (this.selectedCraftItem != null)
        {

            // Clicking the item that is already selected does nothing, so nothing is rebuilt and
            // no sound plays.
            if (this.selectedCraftItem.itemData.id == itemData.id)
            {
                return;
            }

            this.selectedCraftItem.Deselected();
        }

        this.craftQuantity = quantity;
        this.craftTotalQuantityText.text = this.craftQuantity.ToString();

        this.selectedCraftItem = item;
        this.selectedCraftItem.Selected();

        this.craftItemData = itemData;
        this.craftImg.sprite = itemData.icon;
        this.craftImg.SetNativeSize();
        this.craftNameText.text = itemData.itemName;
        // Copies the owned count from the clicked cell's own text, not from save data.
        this.craftQuantityText.text = this.selectedCraftItem.quantityText.text;

        while (this.craftReqItems.Count > 0)
        {
            // Detaches the buy callback before destroying the row, then removes index 0 until the
            // list is empty.
            craftReqItems[0].OnDiamondClickTriggered = null;
            Destroy(this.craftReqItems[0].gameObject);
            this.craftReqItems.RemoveAt(0);
        }
        // Shown when the recipe has no gold or diamond requirement; if it has more than one, the
        // last such entry decides the text and icon.
        this.craftPriceText.text = "Free";
        this.craftPriceIcon.gameObject.SetActive(false);

        if (itemData.craftingRequirement != null)
        {
            int len = itemData.craftingRequirement.Length;
            bool isComplete = true;
            BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
            for (int i = 0; i < len; i++)
            {
                SOItemData itemReqData = itemData.craftingRequirement[i].item;
                if (itemReqData != null)
                {
                    if (itemReqData.subCategory == HGC.ItemSubCategory.Golds || itemReqData.subCategory == HGC.ItemSubCategory.Diamonds)
                    {
                        // Price scales with quantity, for example 50 golds per unit at quantity 3
                        // shows 150 and needs 150 in the wallet.
                        int totalPrice = itemData.craftingRequirement[i].quantity * quantity;
                        this.craftPriceText.text = totalPrice.ToString();
                        this.craftPriceText.ConvertToMoneyFormat();

                        this.craftPriceIcon.gameObject.SetActive(true);
                        this.craftPriceIcon.sprite = itemData.craftingRequirement[i].item.icon;
                        this.craftPriceIcon.SetNativeSize();

                        if (itemReqData.subCategory == HGC.ItemSubCategory.Golds)
                        {
                            if (playerData.golds < totalPrice)
                            {
                                isComplete = false;
                            }
                        }
                        else if (itemReqData.subCategory == HGC.ItemSubCategory.Diamonds)
                        {
                            if (playerData.diamonds < totalPrice)
                            {
                                isComplete = false;
                            }
                        }
                    }
                    else
                    {
                        // Non-currency requirement: a new row is created under
                        // requirementItemTransform for this material.
                        BelviriaCraftReqItem newReqItemGO = (BelviriaCraftReqItem)Instantiate(this.reqItemGO);
                        newReqItemGO.transform.SetParent(this.requirementItemTransform, false);
                        newReqItemGO.item.sprite = itemReqData.icon;
                        newReqItemGO.item.SetNativeSize();
                        newReqItemGO.itemName.text = itemReqData.itemName;
                        int savedQuantity = playerData.GetSavedItemQuantity(itemReqData.id);
                        int requirementQuantity = itemData.craftingRequirement[i].quantity * quantity;
                        newReqItemGO.diamondPrice = itemReqData.diamondPrice;

                        // The owned count is red when it is short and green when it is enough, for
                        // example 2 owned against 3 per unit at quantity 2 reads 2/6 in red.
                        if (savedQuantity < requirementQuantity)
                        {
                            newReqItemGO.itemReqStatus.text = "<color=#FF0000FF>" + savedQuantity + "</color>" + "/" + requirementQuantity;
                        }
                        else
                        {
                            newReqItemGO.itemReqStatus.text = "<color=#00FF00FF>" + savedQuantity + "</color>" + "/" + requirementQuantity;
                        }
                        newReqItemGO.buyBtnText.text = newReqItemGO.diamondPrice.ToString();

                        // Fill is owned/needed capped at 1, so 8 owned of 6 needed gives 1.33,
                        // which is shown as a full bar.
                        float quantFill = ((float)savedQuantity / (float)requirementQuantity);
                        if (quantFill > 1f)
                        {
                            quantFill = 1f;
                        }
                        newReqItemGO.quantBar.fillAmount = quantFill;
                        newReqItemGO.itemData = itemReqData;
                        // The row's buy button calls back with this row, so the material can be
                        // bought for diamonds.
                        newReqItemGO.OnDiamondClickTriggered = OnDiamondReqItemTriggered;

                        this.craftReqItems.Add(newReqItemGO);

                        // A short material shows the buy button; an available one shows the check
                        // mark instead.
                        if (savedQuantity < requirementQuantity)
                        {
                            isComplete = false;

                            newReqItemGO.checkImg.gameObject.SetActive(false);
                            newReqItemGO.buyBtn.gameObject.SetActive(true);
                        }
                        else
                        {
                            newReqItemGO.checkImg.gameObject.SetActive(true);
                            newReqItemGO.buyBtn.gameObject.SetActive(false);
                        }
                    }
                }
            }
            // The craft button is enabled only if no currency or material check above failed; an
            // item with no requirement array can never be crafted.
            this.craftBtn.interactable = isComplete;
        }
        else
        {
            this.craftBtn.interactable = false;
        }

        if (this.playTabClickSound)
        {
            if (BelviriaResource.core != null)
            {
                BelviriaResource.core.PlayItemSelectSFX();
            }
        }
        else
        {
            this.playTabClickSound = true;
        }
    }

    /// <summary>
    /// Finds the largest affordable quantity by testing 1, 2, 3 and so on until
    /// IsRequirementComplete fails, then returns the last count that passed. For example, with 10
    /// owned and 3 per unit, 1 to 3 pass, 4 needs 12 and fails, so the result is 3. Returns 0 when
    /// nothing is selected or even one unit cannot be afforded.
    /// </summary>
    int GetMaximumQuantitySelectedCraftItem()
    {
        if (this.selectedCraftItem == null)
        {
            return 0;
        }
        int tempQuantity = 1;
        bool isComplete = false;
        do
        {
            isComplete = false;
            if (IsRequirementComplete(this.selectedCraftItem.itemData, tempQuantity))
            {
                tempQuantity++;
                isComplete = true;
            }
        }
        while (isComplete == true);

        return tempQuantity - 1;
    }

    /// <summary>
    /// Applies the same gold, diamond and material checks as OnClickCraftItem without touching the
    /// UI; a null requirement array counts as not complete.
    /// </summary>
    bool IsRequirementComplete(SOItemData curItemData, int quantity)
    {
        bool complete = true;
        if (curItemData.craftingRequirement != null)
        {
            int len = curItemData.craftingRequirement.Length;
            BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
            for (int i = 0; i < len; i++)
            {
                SOItemData itemReqData = curItemData.craftingRequirement[i].item;
                if (itemReqData != null)
                {
                    if (itemReqData.subCategory == HGC.ItemSubCategory.Golds || itemReqData.subCategory == HGC.ItemSubCategory.Diamonds)
                    {
                        int totalPrice = curItemData.craftingRequirement[i].quantity * quantity;
                        if (itemReqData.subCategory == HGC.ItemSubCategory.Golds)
                        {
                            if (playerData.golds < totalPrice)
                            {
                                complete = false;
                            }
                        }
                        else if (itemReqData.subCategory == HGC.ItemSubCategory.Diamonds)
                        {
                            if (playerData.diamonds < totalPrice)
                            {
                                complete = false;
                            }
                        }
                    }
                    else
                    {
                        int savedQuantity = playerData.GetSavedItemQuantity(itemReqData.id);
                        int requirementQuantity = curItemData.craftingRequirement[i].quantity * quantity;

                        if (savedQuantity < requirementQuantity)
                        {
                            complete = false;
                        }
                    }
                }
            }
        }
        else
        {
            complete = false;
        }
        return complete;
    }

    public void OnCraftingItem()
    {
        // Asks for confirmation first; OnProcessCrafting runs only if the player presses Ok.
        BelviriaDialogController.core.AddDialog(2, string.Empty, "Craft this item?", 2, new System.Action(this.OnProcessCrafting), null, "Ok", "Cancel");

        if (BelviriaResource.core != null)
        {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    /// <summary>
    /// Needs at least one material row, so recipes costing only currency are never crafted. The
    /// rows are copied because CraftingComplete matches them in order against the material
    /// entries of craftingRequirement.
    /// </summary>
    void OnProcessCrafting()
    {
        int len = craftReqItems.Count;
        if (craftItemData != null
            && len > 0)
        {
            craftProgressItemData = craftItemData;
            craftProgressReqItems.Clear();
            for (int j = 0; j < len; j++)
            {
                craftProgressReqItems.Add(craftReqItems[j]);
            }
            // On this path the craft finishes at once, without the timed coroutine.
            CraftingComplete();

            if (BelviriaServiceAnalytics.core != null)
            {
                BelviriaServiceAnalytics.core.Log("CraftingItem", "Debug");
            }
        }
    }

    /// <summary>
    /// Registered with timeSnyc in Activate; it does nothing when called.
    /// </summary>
    public void TimeSyncFinish()
    {
    }

    /// <summary>
    /// Advances a craft frame by frame until elapsed reaches craftTime. Each frame it updates the
    /// remaining time, the speed-up price and the bar. For example, craftTime 10 and elapsed 3.2
    /// leave 6.8 seconds, shown rounded up as 7, with the bar at 0.32.
    /// </summary>
    IEnumerator IECrafting(float craftTime)
    {
        this.craftElapsed = craftTime;
        float elapsed = 0;
        this.speedUpPriceText.text = BelviriaGameData.GetDiamondPriceBasedOnTime(this.craftElapsed).ToString();
        this.craftProgressBar.fillAmount = 0;
        this.craftProgressItemImg.gameObject.SetActive(true);
        this.craftProgressTimeText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(craftTime, true);
        this.craftProgressItemImg.sprite = craftProgressItemData.icon;
        this.craftProgressItemImg.SetNativeSize();
        this.craftProgressItemText.text = craftProgressItemData.itemName;
        // The progress background uses the icon for the crafted item's grade.
        SOGradeData craftProgressGrade = SOGameDatabase.core.GetGradeData(craftProgressItemData.grade);
        this.craftProgressItemBG.sprite = craftProgressGrade.icon;
        do
        {
            elapsed += Time.deltaTime;
            // Clamped so the last frame shows a full bar and zero time left.
            if (elapsed > craftTime)
            {
                elapsed = craftTime;
            }

            // A paid speed-up ends the craft on this frame; the flag is reset so the next craft
            // does not start already finished.
            if (IsSpeedUpCraftProgress == true)
            {
                IsSpeedUpCraftProgress = false;
                elapsed = craftTime;
            }

            this.craftElapsed = craftTime - elapsed;
            this.speedUpPriceText.text = BelviriaGameData.GetDiamondPriceBasedOnTime(this.craftElapsed).ToString();
            this.craftProgressTimeText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(Mathf.CeilToInt(this.craftElapsed), true);
            this.craftProgressBar.fillAmount = elapsed / craftTime;
            yield return null;
        }
        while (elapsed < craftTime);

        this.craftProgressItemImg.gameObject.SetActive(false);
        this.craftProgressItemText.text = string.Empty;
        this.craftProgressBar.fillAmount = 0;
        this.craftProgressTimeText.text = string.Empty;

        // The progress UI is cleared before CraftingComplete reselects the item; afterwards the
        // craft button is shown again and the speed-up button hidden.
        CraftingComplete();

        this.craftBtn.gameObject.SetActive(true);
        this.speedUpCraftBtn.gameObject.SetActive(false);
    }

    public void OnSpeedUpCraftingProccess()
    {
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        // The price depends on the seconds left at the moment of the click. If the player has too
        // few diamonds, only the sound plays.
        int price = BelviriaGameData.GetDiamondPriceBasedOnTime(this.craftElapsed);
        if (playerData.diamonds >= price)
        {
            // Diamonds are taken and saved here; the coroutine only sees the flag on its next
            // frame.
            playerData.diamonds -= price;
            playerData.SaveDiamond();
            BelviriaMainController.core.RefreshPlayerInfo();
            this.IsSpeedUpCraftProgress = true;
        }

        if (BelviriaResource.core != null)
        {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    /// <summary>
    /// Spends every recipe entry at craftQuantity times its amount. Currency entries are charged
    /// directly. Each material entry is matched against the next snapshot row, and reqIndex
    /// advances only on material entries, so the snapshot must list materials in the same order as
    /// the recipe. It then grants the result and reselects the item.
    /// </summary>
    void CraftingComplete()
    {
        if (craftProgressItemData == null)
        {
            Debug.LogError("Craft Progress Item Data is Missing !!");
        }

        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        int len = craftProgressItemData.craftingRequirement.Length;
        int reqIndex = 0;

        for (int i = 0; i < len; i++)
        {
            BelviriaMaterialData curData = craftProgressItemData.craftingRequirement[i];

            if (curData.item.subCategory == HGC.ItemSubCategory.Golds
                || curData.item.subCategory == HGC.ItemSubCategory.Diamonds)
            {
                // Gold and diamond costs go through UseItemData like materials, keyed by the
                // currency item's id.
                playerData.UseItemData(curData.item.id,
                    curData.quantity * this.craftQuantity);
            }
            else if (curData.item.id == this.craftProgressReqItems[reqIndex++].itemData.id)
            {
                playerData.UseItemData(curData.item.id,
                curData.quantity * this.craftQuantity);

                // Refreshes the material's cell in the list so its shown count drops.
                UpdateItemView(curData.item.id);
            }

        }

        BelviriaRewardsMenu.core.Activate();
        // The crafted amount is craftQuantity, read before OnClickCraftItem below sets it back to
        // 1.
        BelviriaRewardsMenu.core.AddItem(craftProgressItemData, this.craftQuantity);
        BelviriaRewardsMenu.core.SaveAllItem();

        // Refreshes the crafted item's cell after the rewards are saved, so the count includes the
        // new units.
        this.selectedCraftItem.UpdateQuantity(playerData.GetSavedItemQuantity(craftProgressItemData.id));
        UpdateItemView(craftProgressItemData.id);

        // Silently reselects at quantity 1, so the rows are rebuilt against the stock left after
        // crafting.
        this.playTabClickSound = false;
        BelviriaCraftItem lastItem = this.selectedCraftItem;
        this.selectedCraftItem = null;
        this.OnClickCraftItem(lastItem, 1);
        playerData.ProgressAchievement("acv_craft", 1, 0);
        playerData.SaveAllItems();
        playerData.SaveGold();
        playerData.SaveDiamond();
        playerData.SaveEnergy();

        if (BelviriaMainController.core != null)
        {
            BelviriaMainController.core.RefreshPlayerInfo();
        }
        // Cleared only after the reselect, so the snapshot is gone once the craft is finished.
        this.craftProgressItemData = null;
        this.craftProgressReqItems.Clear();

        this.backBtn.interactable = true;

        if (BelviriaResource.core != null)
        {
            BelviriaResource.core.PlaySE(BelviriaResource.core.craftItemSfx);
        }
    }

    /// <summary>
    /// Bounces the crafting image to scale 0.6 over half a second; Deactivate kills this tween.
    /// </summary>
    void CraftImageBackToNormal()
    {
        DG.Tweening.Tweener tween1 = craftImg.rectTransform.DOScale(0.6f, 0.5f).SetEase(Ease.OutBounce);
    }

    /// <summary>
    /// Use only on item material that using Diamond to purchase/obtained
    /// </summary>
    public void OnDiamondReqItemTriggered(BelviriaCraftReqItem reqItem)
    {
        // Buys one unit for the row's diamondPrice: the item is granted and saved, the diamonds
        // are deducted and saved, and the panel is rebuilt at quantity 1. If the player cannot
        // afford it, only the sound plays.
        if (reqItem.itemData != null)
        {
            BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
            if (playerData.diamonds >= reqItem.diamondPrice)
            {
                playerData.GetNewItemData(reqItem.itemData.id, 1);
                playerData.SaveAllItems();

                playerData.diamonds -= reqItem.diamondPrice;
                playerData.SaveDiamond();

                this.playTabClickSound = false;
                BelviriaCraftItem lastItem = this.selectedCraftItem;
                this.selectedCraftItem = null;
                this.OnClickCraftItem(lastItem, 1);

                BelviriaMainController.core.RefreshPlayerInfo();

                UpdateItemView(reqItem.itemData.id);
                playerData.Save();
            }

            if (BelviriaResource.core != null)
            {
                BelviriaResource.core.PlaySelectSFX();
            }
        }
    }

    public void OnPlusQuantityButtonTriggered()
    {
        // Steps up and then clamps to the affordable maximum, which is never below 1. For example,
        // at 3 with a maximum of 3 it stays at 3, and with nothing affordable it stays at 1.
        this.craftQuantity++;
        int maxQuantity = GetMaximumQuantitySelectedCraftItem();
        if (maxQuantity == 0)
        {
            maxQuantity = 1;
        }
        if (this.craftQuantity > maxQuantity)
        {
            this.craftQuantity = maxQuantity;
        }
        this.playTabClickSound = false;
        BelviriaCraftItem lastItem = this.selectedCraftItem;
        this.selectedCraftItem = null;
        this.OnClickCraftItem(lastItem, this.craftQuantity);

        if (BelviriaResource.core != null)
        {
            BelviriaResource.core.PlaySelectSFX();
        }
    }
    public void OnMinQuantityButtonTriggered()
    {
        // Never goes below 1.
        this.craftQuantity--;
        if (this.craftQuantity < 1)
        {
            this.craftQuantity = 1;
        }
        this.playTabClickSound = false;
        BelviriaCraftItem lastItem = this.selectedCraftItem;
        this.selectedCraftItem = null;
        this.OnClickCraftItem(lastItem, this.craftQuantity);

        if (BelviriaResource.core != null)
        {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    public void OnMaxQuantityButtonTriggered()
    {
        this.playTabClickSound = false;
        // Jumps straight to the affordable maximum, or to 1 when even one unit cannot be afforded.
        int maxQuantity = GetMaximumQuantitySelectedCraftItem();
        if (maxQuantity == 0)
        {
            maxQuantity = 1;
        }
        BelviriaCraftItem lastItem = this.selectedCraftItem;
        this.selectedCraftItem = null;
        this.OnClickCraftItem(lastItem, maxQuantity);

        if (BelviriaResource.core != null)
        {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    public void OnResetQuantityButtonTriggered()
    {
        this.playTabClickSound = false;
        this.craftQuantity = 1;
        BelviriaCraftItem lastItem = this.selectedCraftItem;
        this.selectedCraftItem = null;
        this.OnClickCraftItem(lastItem, this.craftQuantity);

        if (BelviriaResource.core != null)
        {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    /// <summary>
    /// Updates the owned count of the first matching item in a row whose cell view is present; rows
    /// without a view are skipped. Item index i in data maps to the same index in cellView.items.
    /// When the id is the selected item, the detail panel's quantity text is updated too.
    /// </summary>
    public void UpdateItemView(string id)
    {
        int dataLen = craftScrollView._data.Count;
        BelviriaCraftItemCellViewData curCellView;
        for (int j = 0; j < dataLen; j++)
        {
            curCellView = craftScrollView._data[j];
            if (curCellView.cellView != null)
            {

                int itemLen = curCellView.data.Count;
                for (int i = 0; i < itemLen; i++)
                {
                    if (curCellView.data[i].id == id)
                    {
                        curCellView.cellView.items[i].UpdateQuantity(BelviriaUserData.GetSelectedPlayerData().
                            GetSavedItemQuantity(curCellView.data[i].id));
                        if (this.craftItemData.id == id)
                        {
                            craftQuantityText.text = curCellView.cellView.items[i].quantityText.text;
                        }
                        return;
                    }
                }
            }
        }
    }

    protected override void DeactivateComplete()
    {
        base.DeactivateComplete();
    }
    protected override void DeactivateLastGO()
    {
        base.DeactivateLastGO();
    }

}
