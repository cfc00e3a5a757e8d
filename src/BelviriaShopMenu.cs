/*
 * Drives the market shop menu. Opening it selects the tab for the requested sub-category, and each
 * tab selection reloads the scroll view with that sub-category's market entries. Buying an entry
 * goes through a confirmation dialog before the building id is handed to the building selector.
 * Requirement items are either bought with diamonds straight into the save data or open the
 * crafting menu, which sets a flag so that OnEnable reloads the list at its scroll position on
 * return. Tutorial steps are advanced in a chain, and each one runs only once the step before it
 * is marked completed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using HGC;

public class BelviriaShopMenu : BelviriaMenu  {
	/// <summary>
	/// Set on each Activate, so it refers to the most recently opened shop menu.
	/// </summary>
	public static BelviriaShopMenu core;

	public BelviriaTabListShop[ ] allTabs;

	private BelviriaTabListShop currentSelectedTab;
	private BelviriaTabListShop defaultTab;

	public BelviriaShopScrollView shopScrollView;

	private bool playTabClickSound;

	private BelviriaShopCellViewData selectedCellViewData;

	private bool IsFromCraftingMenu = false;


	public override void Init ( ) {
		base.Init ( );
	}

	public void Activate ( GameObject lastActiveGO, ShopSubCategory category = ShopSubCategory.Shops ) {
		base.Activate ( lastActiveGO, true );
		BelviriaShopMenu.core = this;
		this.IsFromCraftingMenu = false;

		// Cleared so that the programmatic tab selection below makes no sound; OnShopTabSelected
		// then sets it, so later user clicks play one.
		this.playTabClickSound = false;
		// The enum value is used directly as an array index, so allTabs must be ordered to match
		// ShopSubCategory and be long enough for every value passed.
		this.defaultTab = this.allTabs[ ( int )category ];
		this.defaultTab.Selected ( );
		this.OnShopTabSelected ( this.defaultTab );
		this.shopScrollView.NormalizePosition ( );

		if ( BelviriaMenuEvents.core.IsEventCompleted ( "Tutorial28_2" ) ) {
			BelviriaMenuEvents.core.ExecuteEvent ( "Tutorial29" );
		}
	}

	void OnEnable ( ) {
		if ( this.IsFromCraftingMenu ) {
			this.IsFromCraftingMenu = false;
			// verticalNormalizedPosition is 1 at the top and 0 at the bottom, so the value is
			// inverted before reloading; when scrolled to the top, 1 - 1 = 0 is passed.
			this.shopScrollView.ReloadData ( 1 - this.shopScrollView.scrollRect.verticalNormalizedPosition );
		}
	}

	public override void Deactivate ( ) {
		base.Deactivate ( );
		if ( this.currentSelectedTab != null ) {
			this.currentSelectedTab.Deselected ( );
		}
		this.currentSelectedTab = null;
	}

	public void OnShopTabSelected ( BelviriaTabListShop selectedTab ) {
		if ( this.currentSelectedTab != null ) {
			if ( this.currentSelectedTab == selectedTab ) {
				return;
			}
			this.currentSelectedTab.Deselected ( );
		}
		this.currentSelectedTab = selectedTab;
		this.currentSelectedTab.Selected ( );
		
		this.shopScrollView.LoadData ( ShopCategory.Market, this.currentSelectedTab.shopSubCategory );
		this.shopScrollView.NormalizePosition ( );

		if ( this.playTabClickSound ) {
			if ( BelviriaResource.core != null ) {
				BelviriaResource.core.PlayItemSelectSFX ( );
			}
		} else {
			this.playTabClickSound = true;
		}
	}
	
	public void OnBuyShopContentItem ( BelviriaShopCellViewData cellData ) {
		this.selectedCellViewData = cellData;
		// The entry is kept in a field because the confirm callback takes no arguments and reads
		// it later.
		BelviriaDialogController.core.AddDialog ( 2, string.Empty, "Buy this Building?", 2, this.ProcessBuyBuilding, null );

		if ( BelviriaMenuEvents.core.IsEventCompleted ( "Tutorial29" ) ) {
			BelviriaMenuEvents.core.ExecuteEvent ( "Tutorial29_2" );
		}

		if ( BelviriaResource.core != null ) {
			BelviriaResource.core.PlaySelectSFX ( );
		}
	}

	private void ProcessBuyBuilding ( ) {
		// Only the first upgrade level's gold price is checked; when gold falls short, confirming
		// does nothing further.
		float price = this.selectedCellViewData.data.upgradeData[ 0 ].goldPrice;
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ( );
		
		if ( playerData.golds >= price ) {
			BelviriaMainController.core.ActivateBuildingSelector ( this.selectedCellViewData.data.id );
			BelviriaMenu.RemoveAllActiveMenu ( 1 );
			this.Deactivate ( );
			
			if ( BelviriaMenuEvents.core.IsEventCompleted ( "Tutorial29_2" ) ) {
				BelviriaMenuEvents.core.ExecuteEvent ( "Tutorial29_3" );
			}
			
			if ( BelviriaServiceAnalytics.core != null ) {
                BelviriaServiceAnalytics.core.Log ( "BuyBuilding_" + this.selectedCellViewData.data.id, "Debug" );
            }
		}
	}
	
	/**
	REQUIREMENT ITEM
	**/
	public void OnDiamondReqItemTriggered ( BelviriaBuildingPlansReqItem reqItem ) {
		if ( reqItem.itemData != null ) {
			BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ( );
			
			if ( playerData.diamonds >= reqItem.diamondPrice ) {
				// Diamonds are deducted only after the item is granted and the items are saved.
				// The select sound plays whether or not the purchase went through.
				playerData.GetNewItemData ( reqItem.itemData.id );
				playerData.SaveAllItems ( );
				
				playerData.diamonds -= reqItem.diamondPrice;
				playerData.SaveDiamond ( );
				
				BelviriaMainController.core.RefreshPlayerInfo ( );
				playerData.Save ( );
			}
			
			if ( BelviriaResource.core != null ) {
				BelviriaResource.core.PlaySelectSFX ( );
			}
		}
	}

	public void OnCraftReqItemTriggered ( BelviriaBuildingPlansReqItem reqItem ) {
		if ( reqItem.itemData != null ) {
			// Set before the crafting menu opens with this object as its last active menu, so
			// OnEnable reloads the list at its current scroll position when this object is enabled
			// again.
			this.IsFromCraftingMenu = true;

			GameObject craftingMenuGO = BelviriaMenuResourcesRef.core.ActivateMenu ( BelviriaMenuResourcesRef.MenuName.Canvas_MenuCrafting, null );
			if ( craftingMenuGO != null ) {
				BelviriaCraftingMenu craftingMenu = craftingMenuGO.GetComponent<BelviriaCraftingMenu> ( );
				craftingMenu.IsLoadFromResource = true;
				craftingMenu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuCrafting;
				craftingMenu.Activate ( this.gameObject, reqItem.itemData.id );
			}

			if ( BelviriaResource.core != null ) {
				BelviriaResource.core.PlaySelectSFX ( );
			}
		}
	}
}
