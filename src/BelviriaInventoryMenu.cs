/*
 * Runs the inventory screen, a singleton set in Awake. Activate stores the unit, category and
 * optional saved item, picks the default tab, loads the scroll view and jumps to the saved item. A
 * tab click reloads the list with the current sort. An item click selects the item and opens the
 * item info submenu, loading it from menu resources when no instance exists. Deactivate clears the
 * selections, empties the list, and then either unloads the menu or hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using HGC;
using EnhancedUI.EnhancedScroller;

public class BelviriaInventoryMenu : MonoBehaviour
{
    public BelviriaTabListInventory[] allTabs;
    public BelviriaInventoryScrollView inventoryScrollview;
    public Button infoCloseButton;

    /// <summary>
    /// Activate resets this, so the default tab chosen there opens silently; the first tab or item
    /// click after that sets it, and later clicks play the select sound.
    /// </summary>
    private bool playTabClickSound = false;
    public BelviriaSavePlayer.InventorySaveData selectedSavedItem;
    public BelviriaItem selectedItem;
    public SOUnitData unitData;
    public ItemCategory category;
    public ItemSubCategory subCategory;

    public BelviriaUIComboBox sortComboBox;
    
    private BelviriaTabListInventory currentSelectedTab;
    private BelviriaTabListInventory defaultTab;
    private PathologicalGames.SpawnPool uiPool;

    public TMPro.TextMeshProUGUI quantityText;

    public static BelviriaInventoryMenu core;
	public RectTransform mainPanel;
    public BelviriaMenuResourcesRef.MenuName resourceMenuName;
    /// <summary>
    /// When set, Deactivate unloads the menu through BelviriaMenuResourcesRef using
    /// resourceMenuName instead of just hiding it.
    /// </summary>
    public bool IsLoadFromResource;

    // Use this for initialization
    void Awake()
    {
        core = this;
    }

    //called by parent menu
    public void Activate(SOUnitData unitData, ItemCategory category, ItemSubCategory subCategory, BelviriaSavePlayer.InventorySaveData savData)
    {
		// Reopening an already active menu with the same unit, category and subcategory returns at
		// once and keeps the current tab. With different values, the current tab is dropped so
		// that the same-tab check in OnInventoryTabSelected does not skip reselecting the default
		// tab.
		if (gameObject.activeSelf) {
			if (this.category == category && this.subCategory == subCategory && this.unitData == unitData) {
				
				return;
			} else if (currentSelectedTab != null) {
				currentSelectedTab.Deselected ();
				currentSelectedTab = null;
			}
		}

        gameObject.SetActive(true);
        this.unitData = unitData;
        this.category = category;
        this.subCategory = subCategory;
        this.selectedSavedItem = savData;

        if(uiPool == null)
            uiPool = PathologicalGames.PoolManager.Pools["UI"];
        playTabClickSound = false;
        sortComboBox.UpdateDisplayedComboBoxItem();

        //activate only items and potion option if on battle mode
        if (unitData != null)
        {
            allTabs[1].button.interactable = true;
            defaultTab = allTabs[1];

            mainPanel.offsetMin = new Vector2 (0f, 0f);
            mainPanel.offsetMax = new Vector2 (0f, -387f);
        }
        else
        {
            defaultTab = allTabs[0];
            allTabs[1].button.interactable = false;

            mainPanel.offsetMin = new Vector2 (0f, 0f);
            mainPanel.offsetMax = new Vector2 (0f, -100f);

            if(BelviriaMainController.core != null)
                BelviriaMainController.core.PauseAllAnimation();
        }

        // The sort combo box must already be refreshed, because the tab selection reads its
        // current item's sort type.
        OnInventoryTabSelected(defaultTab);
        inventoryScrollview.NormalizePosition();
        UpdateQuantity();

        if (savData != null)
            JumpToIndex(savData);

        if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial23"))
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial24");
    }

    private void JumpToIndex (BelviriaSavePlayer.InventorySaveData savData)
    {
        // Searches each row's entries for the saved item's id and jumps to the row of the first
        // match, not to the entry within it. If nothing matches, the position is left as it is.
        for(int i = 0, k = inventoryScrollview._data.Count; i < k; i++)
        {
            for (int j = 0, m = inventoryScrollview._data[i].data.Count; j < m; j++)
            {
                if (inventoryScrollview._data[i].data[j].id == savData.id)
                {
                    inventoryScrollview.scroller.JumpToDataIndex(i, 0.4f, 0f, true, EnhancedScroller.TweenType.immediate, 0f, null);
                    return;
                }
            }
        }
    }

    public void OnSortInventory(BelviriaUIComboBoxItem comboBoxItem)
    {
        BelviriaUIComboBoxItemSortInventory item = comboBoxItem as BelviriaUIComboBoxItemSortInventory;

        // The All tab loads every category. Any other tab loads the category and subcategory
        // passed to Activate, not the tab's own. A tab must already be selected.
        if (currentSelectedTab.category == ItemCategory.All)
            inventoryScrollview.LoadData(unitData, ItemCategory.All, ItemSubCategory.All, 0f, item.sortType);
        else
            inventoryScrollview.LoadData(unitData, category, subCategory, 0f, item.sortType);
    }

    public void OnAddInventoryButton()
    {
        if(BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    public void UpdateQuantity ()
    {
        // Shows the selected player's item count against the starting slot constant; for example,
        // 12 saved items shows 12/ followed by that constant.
        quantityText.text = BelviriaUserData.GetSelectedPlayerData().inventorySaveData.Count + "/" + BelviriaGameData.STARTING_INVENTORY_SLOT;
    }

    public void Deactivate(bool playSound = true)
    {
        if (selectedItem != null)
            selectedItem.Deselected();
        selectedItem = null;
        selectedSavedItem = null;
        if (currentSelectedTab != null)
            currentSelectedTab.Deselected();
        currentSelectedTab = null;

        if (infoCloseButton != null)
            infoCloseButton.interactable = true;

        inventoryScrollview.RemoveAllData();

        // Animations were paused only when the menu opened without a unit, so only that case
        // restarts them.
        if (unitData == null && BelviriaMainController.core != null)
            BelviriaMainController.core.InitAnimation();

        if (BelviriaHeroInfoMenu.core != null)
            BelviriaHeroInfoMenu.core.DeselectCurrentItemList();
        
        GameObject subMenu = BelviriaMenuResourcesRef.core.GetActiveMenu(BelviriaMenuResourcesRef.MenuName.Canvas_InventoryItemInfo);
        // If the item info submenu is open, it is deactivated instead of playing the cancel sound
        // here. The sound plays only when the submenu is not active and playSound is true.
        if (subMenu != null)
        {
            BelviriaInventoryItemInfoMenu item = subMenu.GetComponent<BelviriaInventoryItemInfoMenu>();
            if (item != null) {
                if (item.gameObject.activeSelf)
                    item.Deactivate();
                else if(BelviriaResource.core != null) {
                    if(playSound)
                        BelviriaResource.core.PlayCancelSFX();
                }
            }
        }
        else if(BelviriaResource.core != null)
        {
            if(playSound)
                BelviriaResource.core.PlayCancelSFX();
        }

        if (IsLoadFromResource)
        {
            // Clearing the flag means the next Deactivate only hides the object unless the flag is
            // set again.
            IsLoadFromResource = false;
            BelviriaMenuResourcesRef.core.DeactivateMenu(resourceMenuName);
        } 
        else
            gameObject.SetActive(false);
    }

    public void OnInventoryTabSelected(BelviriaTabListInventory selectedTab)
    {
        if (currentSelectedTab != null)
        {
            // Clicking the tab that is already selected does nothing.
            if (currentSelectedTab == selectedTab)
                return;
            currentSelectedTab.Deselected();
        }
        if (selectedItem != null)
            selectedItem.Deselected();
        selectedItem = null;

        currentSelectedTab = selectedTab;
        currentSelectedTab.Selected();

        // The sort callback is rebound on every tab change so that sorting applies to this menu's
        // data.
        sortComboBox.OnComboBoxItemTriggered = OnSortInventory;
        var comboBoxItem = sortComboBox.currentSelectedComboBoxItem as BelviriaUIComboBoxItemSortInventory;

        if (currentSelectedTab.category == ItemCategory.All)
            inventoryScrollview.LoadData(unitData, ItemCategory.All, ItemSubCategory.All, 0f, comboBoxItem.sortType);
        else
            inventoryScrollview.LoadData(unitData, category, subCategory, 0f, comboBoxItem.sortType);
        inventoryScrollview.NormalizePosition();

        if (playTabClickSound)
        {
            if (BelviriaResource.core != null)
                BelviriaResource.core.PlayItemSelectSFX();
        }
        else
            playTabClickSound = true;
    }

    //called by grid items
    public void OnClickInventoryItem(BelviriaItem item)
    {
        BelviriaSavePlayer.InventorySaveData _savData = item.itemSavData;

        // This applies only when an item was already selected. Clicking the same id while the info
        // submenu is open is ignored; otherwise the old item is deselected and an expanded sort
        // list is collapsed.
        if (selectedSavedItem != null)
        {
            //item is trying to re-open the same menu, just return
            bool isOpen = false;
            GameObject subMenu = BelviriaMenuResourcesRef.core.GetActiveMenu(BelviriaMenuResourcesRef.MenuName.Canvas_InventoryItemInfo);
            if (subMenu != null)
                isOpen = subMenu.gameObject.activeSelf;

            if (_savData.id == selectedSavedItem.id)
            {
                if (isOpen)
                    return;
            }

            if (selectedItem != null)
                selectedItem.Deselected();

            if (sortComboBox.expandedPanel.gameObject.activeSelf)
                 sortComboBox.OnComboMainBtnTriggered();
        }

        selectedItem = item;
        selectedItem.Selected();
        selectedSavedItem = item.itemSavData;

        // With no info menu instance, one is loaded from resources and flagged so that its own
        // Deactivate unloads it. It is also handed this menu's close button.
        if (BelviriaInventoryItemInfoMenu.core == null)
        {
            //load uimain menu resources
            GameObject subMenu = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_InventoryItemInfo, null);
            if (subMenu != null)
            {
                BelviriaInventoryItemInfoMenu itemInfoMenu = subMenu.GetComponent<BelviriaInventoryItemInfoMenu>();
                itemInfoMenu.IsLoadFromResource = true;
                itemInfoMenu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_InventoryItemInfo;

                itemInfoMenu.inventoryCloseButton = infoCloseButton;
                itemInfoMenu.Activate(selectedSavedItem.item, unitData, selectedSavedItem);
            }
        }
        else
            BelviriaInventoryItemInfoMenu.core.Activate(selectedSavedItem.item, unitData, selectedSavedItem);

        if (playTabClickSound)
        {
            if (BelviriaResource.core != null)
                BelviriaResource.core.PlayItemSelectSFX();
        }
        else
            playTabClickSound = true;
    }
}
