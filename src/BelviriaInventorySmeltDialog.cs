/*
 * Previews and performs the smelting of an inventory item stack. Activate shows the item and
 * resets the chosen quantity to one. The plus, minus, max and reset buttons adjust smeltQuantity
 * between 1 and the owned quantity, and every change goes through UpdateView. UpdateView shows the
 * remaining count and rebuilds the material preview from the item's smelted material list, scaled
 * by the quantity. Confirming the prompt removes the items, grants the materials through the
 * rewards menu, saves, closes this dialog and the info menu, and reloads the inventory list at its
 * current scroll position.
 */
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class BelviriaInventorySmeltDialog : BelviriaCustomDialog {
    public BelviriaInventoryItemInfoMenu infoMenu;
    public Image itemBG;
    public Image icon;
    public TMPro.TextMeshProUGUI itemNameText;
    public TMPro.TextMeshProUGUI upgradeText;
    public TMPro.TextMeshProUGUI itemQuantityText;
    public TMPro.TextMeshProUGUI itemEstimatedQuantityAfterSmeltText;
    public GameObject stepperGO;
    /// <summary>
    /// Number of items to smelt. The buttons keep it at 1 or more, and the plus button caps it at
    /// the owned quantity.
    /// </summary>
    public int smeltQuantity;
    public int smeltMaxQuantity;
    public TMPro.TextMeshProUGUI smeltTotalQuantityText;

    private BelviriaSavePlayer.InventorySaveData curDisplayedInventorySavData;
    public Transform rewardItemRoot;
    public Transform lootsTF;
    private List<BelviriaRewardItem> rewardItems = new List<BelviriaRewardItem>();
    private SpawnPool uiPool;

    public void Activate(BelviriaSavePlayer.InventorySaveData invSavData) {
        base.Activate();

        uiPool = PoolManager.Pools["UI"];
        curDisplayedInventorySavData = invSavData;
        SOItemData itemData = curDisplayedInventorySavData.item;

        SOGradeData gradeData = SOGameDatabase.core.GetGradeData(itemData.grade);
        itemNameText.text = "<color=" + BelviriaMath.ColorToRGBHex(gradeData.color) + ">[" + HinolanguageMgr.core.GetTranslateFromID(gradeData.id.ToString(), "GRADES", false) +"]</color> " + itemData.itemName;

        itemBG.sprite = gradeData.icon;
        icon.sprite = itemData.icon;
        icon.SetNativeSize();

        if ( curDisplayedInventorySavData.upgradeLevel > 0 ) {
            upgradeText.text = "+" + curDisplayedInventorySavData.upgradeLevel;
        }
        else {
            upgradeText.text = string.Empty;
        }

        itemQuantityText.text = curDisplayedInventorySavData.quantity.ToString();
        // Every opening starts at a quantity of one, which also builds the first reward preview.
        UpdateView(1);
    }

    private void RemoveAllDisplayedRewards() {
        while ( rewardItems.Count > 0 ) {
            uiPool.Despawn(rewardItems[0].transform);
            rewardItems[0].transform.SetParent(null);
            rewardItems.RemoveAt(0);
        }
        rewardItems.Clear();
    }

    public void OnPlusQuantityButtonTriggered() {
        smeltQuantity ++;
        int maxQuantityCanReward = GetMaximumQuantitySelectedCraftItem();
        // With no displayed entry or nothing owned, the cap becomes 1 so it never drops below the
        // minimum. Example: owning 3 and pressing plus at 3 gives 4, which is clamped back to 3.
        if(maxQuantityCanReward == 0 ) {
            maxQuantityCanReward = 1;
        }
        if ( smeltQuantity > maxQuantityCanReward) {
            smeltQuantity = maxQuantityCanReward;
        }
        UpdateView(smeltQuantity);
        if ( BelviriaResource.core != null ) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    public void OnMinQuantityButtonTriggered() {
        smeltQuantity --;
        if ( smeltQuantity < 1 ) {
            smeltQuantity = 1;
        }
        UpdateView(smeltQuantity);
        if ( BelviriaResource.core != null ) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    public void OnMaxQuantityButtonTriggered() {
        // Jumps straight to the owned quantity, or to 1 when that is zero, and UpdateView stores
        // the value in smeltQuantity.
        int maxQuantityCanReward = GetMaximumQuantitySelectedCraftItem();
        if (maxQuantityCanReward == 0) {
            maxQuantityCanReward = 1;
        }
        UpdateView(maxQuantityCanReward);
        if ( BelviriaResource.core != null ) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    public void OnResetQuantityButtonTriggered() {
        smeltQuantity = 1;
        UpdateView(smeltQuantity);
        if ( BelviriaResource.core != null ) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    private void UpdateSmeltRewards() {
        // Old preview items go back to the pool first, so each refresh shows exactly one entry per
        // material.
        RemoveAllDisplayedRewards();
        SOItemData itemData = curDisplayedInventorySavData.item;
        if(itemData.smeltedMaterialData != null ) {
            int count = itemData.smeltedMaterialData.Length;
            if ( count > 0) {
                BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
                
                rewardItems.Clear();
                for(int i = 0; i < count; i ++) {
                    BelviriaMaterialData matData = itemData.smeltedMaterialData[i];

                    BelviriaRewardItem rewardItem = (uiPool.Spawn(rewardItemRoot)).GetComponent<BelviriaRewardItem>();
                    // The preview quantity is the per-item amount times smeltQuantity, so a
                    // material giving 4 per item with 3 smelted shows 12.
                    rewardItem.SetItemData(matData.item, matData.quantity * smeltQuantity, false, 0);
                    rewardItem.transform.SetParent(lootsTF, false);

                    // After reparenting, z is forced to 0 and scale to one so the preview sits in
                    // the layout plane at normal size.
                    Vector3 pos = rewardItem.transform.localPosition;
                    pos.z = 0;
                    rewardItem.transform.localPosition = pos;
                    rewardItem.transform.localScale = Vector3.one;

                    rewardItems.Add(rewardItem);
                }
            }
        }    
    }

    /// <summary>
    /// Returns the owned quantity of the displayed stack, or 0 when none is shown, and serves as
    /// the smelting cap.
    /// </summary>
    private int GetMaximumQuantitySelectedCraftItem() {
        if ( curDisplayedInventorySavData == null ) {
            return 0;
        }
        return curDisplayedInventorySavData.quantity;
    }

    private void UpdateView(int quantity) {

        smeltQuantity = quantity;

        smeltTotalQuantityText.text = smeltQuantity.ToString();

        // This is the count left after smelting: owning 5 and smelting 2 shows "Amount after
        // smelted : 3".
        int afterCraftedQuantity = GetMaximumQuantitySelectedCraftItem() - smeltQuantity;
        // A quantity of zero or less blanks the label.
        if( smeltQuantity > 0) {
            itemEstimatedQuantityAfterSmeltText.text = "Amount after smelted : " + afterCraftedQuantity.ToString();
        }
        else {
            itemEstimatedQuantityAfterSmeltText.text = string.Empty;
        }

        UpdateSmeltRewards();
    }

    public void OnSmeltingItem() {
        // Nothing changes until the player confirms, because OnProcessSmelting runs as the
        // dialog's callback.
        BelviriaDialogController.core.AddDialog(BelviriaDialogType.SelectionAndCallback, string.Empty, "Smelt this item?", 2, OnProcessSmelting, null, "Ok", "Cancel");
        if ( BelviriaResource.core != null ) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    private void OnProcessSmelting() {
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        //Remove used item
        playerData.UseItemDataByInventorySaveData(curDisplayedInventorySavData, smeltQuantity);

        SOItemData itemData = curDisplayedInventorySavData.item;
        // Like the preview, a missing material list counts as no materials.
        int count = itemData.smeltedMaterialData != null ? itemData.smeltedMaterialData.Length : 0;
        // With materials, the rewards menu adds them and SaveAllItem is called on it. With none,
        // playerData.SaveAllItems is called directly after the removal.
        if ( count > 0) {
            
            BelviriaRewardsMenu.core.Activate();
            for (int i = 0; i < count; i++) {
                BelviriaRewardsMenu.core.AddItem(itemData.smeltedMaterialData[i].item, itemData.smeltedMaterialData[i].quantity * smeltQuantity);
            }
            BelviriaRewardsMenu.core.SaveAllItem();
        }
        else {
            playerData.SaveAllItems();
        }
        // Gold, diamond and energy are saved in both branches.
        playerData.SaveGold();
        playerData.SaveDiamond();
        playerData.SaveEnergy();

        if ( BelviriaMainController.core != null ) {
            BelviriaMainController.core.RefreshPlayerInfo();
        }

        // Both this dialog and the item info menu close before the inventory list is rebuilt.
        Deactivate();
        infoMenu.Deactivate();

        if ( BelviriaInventoryMenu.core != null ) {
            BelviriaInventoryMenu.core.inventoryScrollview.RemoveAllData();
            BelviriaUIComboBoxItemSortInventory sort = (BelviriaInventoryMenu.core.sortComboBox.currentSelectedComboBoxItem as BelviriaUIComboBoxItemSortInventory);
            // The reload keeps the current category, subcategory and sort type. ScrollRect's
            // verticalNormalizedPosition is 1 at the top, so 1 minus it passes the distance
            // scrolled from the top.
            BelviriaInventoryMenu.core.inventoryScrollview.LoadData(null, BelviriaInventoryMenu.core.inventoryScrollview.category, BelviriaInventoryMenu.core.inventoryScrollview.subCategory , 1 - BelviriaInventoryMenu.core.inventoryScrollview.scrollRect.verticalNormalizedPosition, sort.sortType );
        }

        if ( BelviriaServiceAnalytics.core != null) {
            BelviriaServiceAnalytics.core.Log("SmeltingItem", "Debug");
        }
    }

    public override void Deactivate() {
        base.Deactivate();
        // Returns the preview items to the pool when the dialog closes.
        RemoveAllDisplayedRewards();
        if ( BelviriaResource.core != null ) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }
}
