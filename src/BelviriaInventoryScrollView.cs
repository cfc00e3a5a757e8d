/*
 * Shows the selected player's inventory in rows of four inside a recycling scroller, optionally
 * filtered for one unit's equipment slot and sorted. LoadData copies the save's entries into a
 * reusable temporary list, sorts that copy in place, filters it into row records and reloads the
 * scroller at a given position. As a row becomes visible, CellViewVisibilityChanged binds its item
 * widgets, wires the menu's click handler and restores the highlight of the menu's selected saved
 * item. As a row leaves sight, handlers are removed and the widgets are deselected.
 */
using System.Collections.Generic;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using DG.Tweening;
using TMPro;

public class BelviriaInventoryCellView : EnhancedScrollerCellView {

    public BelviriaItem[] items;
    public BelviriaInventoryCellViewData cellData;

    public void SetData(BelviriaInventoryCellViewData _data) {

      
        cellData = _data;
    }

}

public class BelviriaInventoryCellViewData {
    public int index;
    public List<BelviriaSavePlayer.InventorySaveData> data;
    /// <summary>
    /// Holds the unit the list was filtered for, or null for an unfiltered list, and is copied onto
    /// every row.
    /// </summary>
    public SOUnitData unitData;
    public BelviriaInventoryCellView cellView;

    public BelviriaInventoryCellViewData() {

    }
}

public class BelviriaInventoryScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate {
    public BelviriaInventoryMenu inventoryMenu;
    public HGC.ItemCategory category;
    public HGC.ItemSubCategory subCategory;
    public SmallList<BelviriaInventoryCellViewData> _data;

    /// <summary>
    /// Scratch copy of the save's inventory, reused across loads so that sorting never reorders the
    /// save's own list.
    /// </summary>
    List<BelviriaSavePlayer.InventorySaveData> tempItemSaveData = new List<BelviriaSavePlayer.InventorySaveData>();

    /// <summary>
    /// scrollPositionFactor is passed straight to ReloadData so a reload can keep the scroll
    /// position. The default sort mode matches none of the sort branches, so the save order is
    /// kept.
    /// </summary>
    public void LoadData(SOUnitData unitData, HGC.ItemCategory category, HGC.ItemSubCategory subCategory, float scrollPositionFactor = 0f, HGC.InventorySort sortMode = HGC.InventorySort.All) {
        scroller.Delegate = this;
        scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
        this.category = category;
        this.subCategory = subCategory;

        if (_data == null) {
            _data = new SmallList<BelviriaInventoryCellViewData>();
        } else {
            _data.Clear();
        }

        BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();

        int itemLength = saveData.inventorySaveData.Count;
        BelviriaInventoryCellViewData cellData = null;
        bool isIteStart = true;

        // Cleared before copying, because the list persists between calls and would otherwise
        // carry old entries.
        tempItemSaveData.Clear();
        for (int i = 0; i < itemLength; i++) {
            tempItemSaveData.Add(saveData.inventorySaveData[i]);
        }

        if (sortMode == HGC.InventorySort.Name) {
            SortItemBasedOnName();
        } else if (sortMode == HGC.InventorySort.Category) {
            SortItemBasedOnCategory();
        } else if (sortMode == HGC.InventorySort.Rarity) {
            SortItemBasedOnRarity();
        } else if (sortMode == HGC.InventorySort.Quantity) {
            SortItemBasedOnQuantity();
        }

        for (int i = 0; i < itemLength; i++) {
            SOItemData itemData = tempItemSaveData[i].item;
            // Entries whose item reference is null are never shown.
            if (itemData != null) {
                bool qualified = true;
                // With no unit, every remaining entry qualifies. With a unit, an entry must match
                // both category and subcategory, fit the unit's base class, and be either unused
                // or used by this same unit. Choosing All for both category and subcategory
                // bypasses these checks.
                if (unitData != null) {
                    qualified = false;
                    if ((itemData.category == category && itemData.subCategory == subCategory && IsAvailableForClass(unitData, itemData) && (string.IsNullOrEmpty(tempItemSaveData[i].usedByUnitID) || tempItemSaveData[i].usedByUnitID == unitData.id)) ||
                        (category == HGC.ItemCategory.All && subCategory == HGC.ItemSubCategory.All)) {
                        qualified = true;
                    }
                }

                if (qualified) {
                    if (isIteStart) {
                        cellData = new BelviriaInventoryCellViewData();
                        cellData.data = new List<BelviriaSavePlayer.InventorySaveData>();
                        _data.Add(cellData);
                        isIteStart = false;
                    }
                    // Set before the add, so index ends as the slot position of the row's last
                    // item, from 0 to 3.
                    cellData.index = cellData.data.Count;
                    cellData.unitData = unitData;
                    cellData.data.Add(tempItemSaveData[i]);
                    // Four items close a row, so ten qualifying items give rows of 4, 4 and 2.
                    if (cellData.data.Count == 4) {
                        isIteStart = true;
                    }
                }
            }
        }

        scroller.ReloadData(scrollPositionFactor);
    }

    /// <summary>
    /// Bubble sort by descending grade value, repeated until a full pass makes no swap. Entries
    /// with no item use int.MinValue and sink to the end. Equal grades are never swapped, so they
    /// keep their save order.
    /// </summary>
    void SortItemBasedOnRarity() {
        int itemCount = tempItemSaveData.Count;
        bool allGood = true;
        do {
            allGood = true;
            for (int i = 0; i < itemCount - 1; i++) {
                int itemLevelGrade1 = tempItemSaveData[i].item != null ? (int)tempItemSaveData[i].item.grade : int.MinValue;
                int itemLevelGrade2 = tempItemSaveData[i + 1].item != null ? (int)tempItemSaveData[i + 1].item.grade : int.MinValue;
                if (itemLevelGrade1 < itemLevelGrade2) {
                    BelviriaSavePlayer.InventorySaveData item1 = tempItemSaveData[i];
                    tempItemSaveData[i] = tempItemSaveData[i + 1];
                    tempItemSaveData[i + 1] = item1;
                    allGood = false;
                }
            }
        } while (!allGood);
    }

    /// <summary>
    /// Uses the same repeat-until-no-swap scheme with the largest quantity first, and ties keep
    /// their earlier order.
    /// </summary>
    void SortItemBasedOnQuantity() {
        int itemCount = tempItemSaveData.Count;
        bool allGood = true;
        do {
            allGood = true;
            for (int i = 0; i < itemCount - 1; i++) {
                int itemLevelGrade1 = tempItemSaveData[i].quantity;
                int itemLevelGrade2 = tempItemSaveData[i + 1].quantity;
                if (itemLevelGrade1 < itemLevelGrade2) {
                    BelviriaSavePlayer.InventorySaveData item1 = tempItemSaveData[i];
                    tempItemSaveData[i] = tempItemSaveData[i + 1];
                    tempItemSaveData[i + 1] = item1;
                    allGood = false;
                }
            }
        } while (!allGood);
    }

    /// <summary>
    /// Orders by descending index of the item's inventory subcategory, as reported by the database,
    /// with item-less entries last.
    /// </summary>
    void SortItemBasedOnCategory() {
        int itemCount = tempItemSaveData.Count;
        bool allGood = true;
        do {
            allGood = true;
            for (int i = 0; i < itemCount - 1; i++) {
                int itemInventorySubCategoryIndex1 = tempItemSaveData[i].item != null ? SOGameDatabase.core.GetInventorySubCategoryIndex(tempItemSaveData[i].item.inventorySubCategory) : int.MinValue;
                int itemInventorySubCategoryIndex2 = tempItemSaveData[i + 1].item != null ? SOGameDatabase.core.GetInventorySubCategoryIndex(tempItemSaveData[i + 1].item.inventorySubCategory) : int.MinValue;
                if (itemInventorySubCategoryIndex1 < itemInventorySubCategoryIndex2) {
                    BelviriaSavePlayer.InventorySaveData item1 = tempItemSaveData[i];
                    tempItemSaveData[i] = tempItemSaveData[i + 1];
                    tempItemSaveData[i + 1] = item1;
                    allGood = false;
                }
            }
        } while (!allGood);
    }

    /// <summary>
    /// Sorts ascending and case-insensitive by item name. string.Compare ranks null below any
    /// string, so entries without an item move to the front here, unlike in the other sorts.
    /// </summary>
    void SortItemBasedOnName() {
        int itemCount = tempItemSaveData.Count;
        bool allGood = true;
        do {
            allGood = true;
            for (int i = 0; i < itemCount - 1; i++) {
                string s1 = tempItemSaveData[i].item != null ? tempItemSaveData[i].item.itemName : null;
                string s2 = tempItemSaveData[i + 1].item != null ? tempItemSaveData[i + 1].item.itemName : null;



                if (string.Compare(s1, s2, true) > 0) {
                    BelviriaSavePlayer.InventorySaveData item1 = tempItemSaveData[i];
                    tempItemSaveData[i] = tempItemSaveData[i + 1];
                    tempItemSaveData[i + 1] = item1;
                    allGood = false;
                }
            }
        } while (!allGood);
    }

    public void NormalizeScrollViewData() {

    }

    /// <summary>
    /// An item fits when its class matches the unit's job base class, or when it is marked NONE and
    /// so is open to every class.
    /// </summary>
    bool IsAvailableForClass(SOUnitData unitData, SOItemData itemData) {
        return (itemData.availableClass == unitData.job.baseClass || itemData.availableClass == HGC.UnitClass.NONE);
    }

    public int GetNumberOfCells(EnhancedScroller scroller) {
        return _data.Count;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
        BelviriaInventoryCellView cellView = scroller.GetCellView(cellViewPrefab) as BelviriaInventoryCellView;

        return cellView;
    }

    void CellViewVisibilityChanged(EnhancedScrollerCellView cellView) {
        BelviriaInventoryCellView cellViewItem = cellView as BelviriaInventoryCellView;
        if (cellView.active) {

            BelviriaInventoryCellViewData mainData = _data[cellView.dataIndex];
            cellViewItem.SetData(_data[cellView.dataIndex]);

            int itemCount = cellViewItem.items.Length;
            for (int i = 0; i < itemCount; i++) {

                if (i < mainData.data.Count) {

                    cellViewItem.items[i].graphic.gameObject.SetActive(true);

                    cellViewItem.items[i].OnItemClickTriggered = inventoryMenu.OnClickInventoryItem;
                    cellViewItem.items[i].SetData(mainData, cellViewItem, mainData.data[i]);

                    // The highlight is restored by comparing saved ids, since the selected widget
                    // may now be a different pooled object, and the matching widget becomes the
                    // menu's selectedItem. With no selected saved item, the widgets' selection
                    // state is left unchanged.
                    if (inventoryMenu.selectedSavedItem != null) {
                        if (inventoryMenu.selectedSavedItem.id == cellViewItem.items[i].itemSavData.id) {
                            inventoryMenu.selectedItem = cellViewItem.items[i];
                            cellViewItem.items[i].Selected();
                        } else {
                            cellViewItem.items[i].Deselected();
                        }
                    }

                } else {

                    cellViewItem.items[i].graphic.gameObject.SetActive(false);

                }

            }

            // The row record remembers the view showing it and forgets it again when the row
            // leaves sight.
            _data[cellView.dataIndex].cellView = cellViewItem;


        } else {

            // Every widget is deselected on exit so a pooled view starts clean. The selection
            // survives in the menu's saved item and is reapplied on re-entry.
            int itemCount = cellViewItem.items.Length;
            for (int i = 0; i < itemCount; i++) {
                cellViewItem.items[i].OnItemClickTriggered = null;
                cellViewItem.items[i].Deselected();
            }

            _data[cellView.dataIndex].cellView = null;
        }
    }
}
