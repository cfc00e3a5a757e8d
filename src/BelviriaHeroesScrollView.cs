/*
 * Lays out the available units in rows of three inside a recycling scroller and hands each row's
 * slots to hero item widgets. LoadData groups units into row records and marks the unit matching
 * the given id as the heroes menu's current unit. The scroller then rebinds rows as they scroll
 * into view. On entry each filled slot gets the menu's click, assign and unassign handlers, and on
 * exit all three are cleared.
 */
using System.Collections.Generic;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using DG.Tweening;
using TMPro;

public class BelviriaHeroesCellView : EnhancedScrollerCellView {

    public BelviriaHeroItem[] items;
    public BelviriaHeroesCellViewData cellData;

    /// <summary>
    /// Only stores the row record, because the slot widgets are filled by the scroll view.
    /// </summary>
    public void SetData(BelviriaHeroesCellViewData _data) {

      
        cellData = _data;
    }

}

public class BelviriaHeroesCellViewData {
    public int index;
    public List<SOUnitData> data;
    /// <summary>
    /// Points at the view that last displayed this row, set when the row becomes visible.
    /// </summary>
    public BelviriaHeroesCellView cellView;

    public BelviriaHeroesCellViewData() {

    }
}

public class BelviriaHeroesScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate {
    public BelviriaHeroesMenu heroesMenu;
    public SmallList<BelviriaHeroesCellViewData> _data;

    /// <summary>
    /// Units marked unavailable are skipped and take no slot. For example, seven available units
    /// make rows of 3, 3 and 1.
    /// </summary>
    public void LoadData(string selectedUnitID) {
        scroller.Delegate = this;
        scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

        int itemLength = SOGameDatabase.core.allUnitData.Length;

        if (_data == null) {
            _data = new SmallList<BelviriaHeroesCellViewData>();
        } else {
            _data.Clear();
        }

        BelviriaHeroesCellViewData cellData = null;
        bool isIteStart = true;
        BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();

        for (int i = 0; i < itemLength; i++) {
            SOUnitData itemData = SOGameDatabase.core.allUnitData[i];
            if (itemData.available) {
                // A new row is opened only after the previous one has filled up, so the last row
                // may be partial.
                if(isIteStart){
                    cellData = new BelviriaHeroesCellViewData();
                    cellData.data = new List<SOUnitData>();
                    _data.Add(cellData);
                    isIteStart = false;
                }
                // Set before the add, so index ends as the position of the row's last unit, from 0
                // to 2.
                cellData.index = cellData.data.Count; 
                // The current unit is chosen while rows are built, so it is set only when the
                // matching unit is available.
                if(itemData.id == selectedUnitID){
                    heroesMenu.currentUnitData = itemData;
                }
                cellData.data.Add(itemData);
                if(cellData.data.Count == 3){
                    isIteStart = true;
                }
            }
        }
        scroller.ReloadData();
    }

    public int GetNumberOfCells(EnhancedScroller scroller) {
        return _data.Count;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
        BelviriaHeroesCellView cellView = scroller.GetCellView(cellViewPrefab) as BelviriaHeroesCellView;

        return cellView;
    }
        
    void CellViewVisibilityChanged(EnhancedScrollerCellView cellView) {
        BelviriaHeroesCellView cellViewItem = cellView as BelviriaHeroesCellView;
        if (cellView.active) {
           
            BelviriaHeroesCellViewData mainData = _data[cellView.dataIndex];
            cellViewItem.SetData(_data[cellView.dataIndex]);

            int itemCount = cellViewItem.items.Length;
            for (int i = 0; i < itemCount; i++) {

                // Slots beyond the row's unit count are hidden and unlinked from the view, which
                // covers the short final row.
                if(i < mainData.data.Count){

                    cellViewItem.items[i].graphic.gameObject.SetActive(true);

                    cellViewItem.items[i].OnHeroClickTriggered = heroesMenu.OnClickHeroItem;
                    cellViewItem.items[i].OnHeroAssignTriggered = heroesMenu.OnAssignHero;
                    cellViewItem.items[i].OnHeroUnassignTriggered = heroesMenu.OnUnassignHero;
                    cellViewItem.items[i].SetData(mainData, cellViewItem, mainData.data[i]);
                    cellViewItem.items[i].cellView = cellViewItem;

                } else {

                    cellViewItem.items[i].graphic.gameObject.SetActive(false);
                    cellViewItem.items[i].cellView = null;

                }

            }
            mainData.cellView = cellViewItem;
            _data[cellView.dataIndex].cellView = cellViewItem;


        } else {

            // Leaving sight removes all three handlers from every slot but keeps their data and
            // visibility, which are rebuilt on the next entry.
            int itemCount = cellViewItem.items.Length;
            for (int i = 0; i < itemCount; i++) {
                cellViewItem.items[i].OnHeroClickTriggered =  null;
                cellViewItem.items[i].OnHeroAssignTriggered = null;
                cellViewItem.items[i].OnHeroUnassignTriggered =  null;
            }

        }
    }
}
