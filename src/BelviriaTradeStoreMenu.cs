/*
 * Runs the trade store menu. Opening it selects the first tab and loads the list, and choosing an
 * entry asks for confirmation before the trade is applied. A confirmed trade subtracts the entry's
 * traded material from gold, diamonds or inventory and grants one of the item through the rewards
 * menu. It then saves the player, records trade achievement progress and reloads the list at the
 * same scroll position.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using HGC;

public class BelviriaTradeStoreMenu : BelviriaMenu  {
	public BelviriaTabListTradeStore[ ] allTabs;
	
	private BelviriaTabListTradeStore currentSelectedTab;
	private BelviriaTabListTradeStore defaultTab;
	
	public BelviriaTradeStoreScrollView tradeStoreScrollView;
	
	private bool playTabClickSound;

	private BelviriaSavePlayer savPlayer;
	private SOItemData currentTradeStoreData;
	
	private BelviriaTradeStoreCellViewData selectedItemData;


	public override void Init ( ) {
		base.Init ( );
	}
	
	public void Activate ( GameObject lastActiveGO ) {
		base.Activate ( lastActiveGO, true );

		this.savPlayer = BelviriaUserData.GetSelectedPlayerData ( );
		this.playTabClickSound = false;
		this.defaultTab = this.allTabs[ 0 ];
		this.defaultTab.Selected ( );
		this.OnTradeStoreTabSelected ( this.defaultTab );
		this.tradeStoreScrollView.NormalizePosition ( );
	}

	public override void Deactivate ( ) {
		base.Deactivate ( );
		if ( this.currentSelectedTab != null ) {
			this.currentSelectedTab.Deselected ( );
		}
		this.currentSelectedTab = null;
	}
	
	public void OnTradeStoreTabSelected ( BelviriaTabListTradeStore selectedTab ) {
		if ( this.currentSelectedTab != null ) {
			if ( this.currentSelectedTab == selectedTab ) {
				return;
			}
			this.currentSelectedTab.Deselected ( );
		}
		this.currentSelectedTab = selectedTab;
		this.currentSelectedTab.Selected ( );

		this.tradeStoreScrollView.LoadData ( );
		this.tradeStoreScrollView.NormalizePosition ( );

		if ( this.playTabClickSound ) {
			if ( BelviriaResource.core != null ) {
				BelviriaResource.core.PlayItemSelectSFX ( );
			}
		} else {
			this.playTabClickSound = true;
		}
	}

	public void OnBuyTradeStoreContentItem ( BelviriaTradeStoreCellViewData cellData ) {
		// Stored for ConfirmPurchase, which the dialog calls with no arguments.
		this.selectedItemData = cellData;
		BelviriaDialogController.core.AddDialog ( 2, string.Empty, "Trade this item?", 2, this.ConfirmPurchase, null );
		// Unlike other calls, this one does not check BelviriaResource.core for null.
		BelviriaResource.core.PlaySelectSFX ( );
	}

	private void ConfirmPurchase ( ) {
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ( );
		BelviriaMaterialData price = this.selectedItemData.data.tradedMaterialData;
		
		//use goldss
		if ( price.item.subCategory == ItemSubCategory.Golds ) {
			playerData.golds -= price.quantity;
		} else if ( price.item.subCategory == ItemSubCategory.Diamonds ) {
			playerData.diamonds -= price.quantity;
		} else {//use item
			playerData.UseItemData ( price.item.id, price.quantity );
		}
		
		//add earned
		BelviriaRewardsMenu.core.Activate ( );
		// One unit of the traded-for item is granted, whatever the price quantity.
		BelviriaRewardsMenu.core.AddItem ( this.selectedItemData.data, 1 );
		BelviriaRewardsMenu.core.SaveAllItem ( );
		
		// Both balances are saved whatever was spent, so no branch on the price type is needed
		// here.
		playerData.SaveGold ( );
		playerData.SaveDiamond ( );
		
		playerData.ProgressAchievement ( "acv_trade", 1 );
		
		playerData.Save ( );
		// Inverted because verticalNormalizedPosition runs from 1 at the top to 0 at the bottom.
		this.tradeStoreScrollView.ReloadData ( 1 - this.tradeStoreScrollView.scrollRect.verticalNormalizedPosition );
		
		if ( BelviriaMainController.core != null ) {
			BelviriaMainController.core.RefreshPlayerInfo ( );
		}
		
		if ( BelviriaResource.core != null ) {
			BelviriaResource.core.PlayGetGoldSFX ( );
		}

		if ( BelviriaServiceAnalytics.core != null ) {
			BelviriaServiceAnalytics.core.Log ( "Buying_TradeStore", "Debug" );
		}
	}
}
