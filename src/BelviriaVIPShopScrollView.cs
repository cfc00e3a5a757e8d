using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using EnhancedUI;

/// <summary>
/// VIP shop scroll view.
/// </summary>
public class BelviriaVIPShopScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
    public BelviriaVIPShopMenu vipMenu;

    // Data
    public SmallList<BelviriaVIPShopCellViewData> _data;

    public EnhancedScrollerCellView cellViewVIPPrefab;

    /// <summary>
    /// Rebuilds the list to hold only the VIP-category premium offers of the requested tier,
    /// keeping the database order.
    /// </summary>
    public void LoadData(HGC.VIPType vipType)
    {
        // Setup scroller
        scroller.Delegate = this;
        // Binding happens in the visibility callback rather than in GetCellView, so reward icons
        // exist only for visible cells.
        scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

        var total = SOGameDatabase.core.allPremiumShopData.Length;
        // The existing list is reused to avoid allocating a new one on each reload.
        if (_data == null)
            _data = new SmallList<BelviriaVIPShopCellViewData>();
        else
            _data.Clear();

        for (var i = 0; i < total; i++)
        {
            var d = SOGameDatabase.core.allPremiumShopData[i];
            if (d.itemSubCategory == HGC.ItemSubCategory.VIP 
                   && d.vipType == vipType)
            {
                var data = new BelviriaVIPShopCellViewData
                {
                    data = d
                };
                _data.Add(data);
            }
        }

        scroller.ReloadData();
    }

    /// <summary>
    /// Gets the number of cells.
    /// </summary>
    /// <returns>The number of cells.</returns>
    /// <param name="scroller">Scroller.</param>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _data.Count;
    }

    /// <summary>
    /// Gets the cell view.
    /// </summary>
    /// <returns>The cell view.</returns>
    /// <param name="scroller">Scroller.</param>
    /// <param name="dataIndex">Data index.</param>
    /// <param name="cellIndex">Cell index.</param>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        BelviriaVIPShopCellView cellView = null;
        // One-time offers use the base prefab and subscription tiers use the VIP prefab, because
        // the two layouts differ.
        if (_data[dataIndex].data.vipType == HGC.VIPType.None)
        {
            cellView = scroller.GetCellView(cellViewPrefab) as BelviriaVIPShopCellView;
        }
        else
        {
            cellView = scroller.GetCellView(cellViewVIPPrefab) as BelviriaVIPShopCellView;
        }

        return cellView;
    }

    /// <summary>
    /// Occurs when the cell view becomes visible (especially the unactive is toggling to active). It happens
    /// when scroller loop (jumping/reposition) or normal scrolling.
    /// </summary>
    /// <param name="cellView">Cell view.</param>
    private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
    {
        var _cellView = cellView as BelviriaVIPShopCellView;
        // When a cell is hidden its handler is detached and its spawned reward icons are
        // destroyed, which undoes exactly what the active branch set up.
        if (cellView.active)
        {
            _cellView.OnBuyItemTriggered = vipMenu.OnBuyVIPShopContentItem;
            _cellView.SetData(_data[cellView.dataIndex]);
        }
        else
        {
            _cellView.OnBuyItemTriggered = null;
            _cellView.RemoveAllItemRewardList();
        }
    }
}
