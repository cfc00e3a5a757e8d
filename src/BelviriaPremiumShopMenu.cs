/*
 * Runs the premium shop menu: opening it selects a tab, which loads that tab's rows and, once
 * billing is connected, puts the store's prices on them. Buying a row records it in
 * selectedShopList and opens a confirm dialog. Gold, diamond or item prices are checked against
 * the player's stock and deducted in ConfirmPurchase, while in-app prices go through Purchase,
 * then Consume, and only a successful ConsumeResult grants. Both paths end in GrantGoods, which
 * hands the goods to the rewards menu, saves the player and refreshes the HUDs.
 */
using UnityEngine;
using HGC;

/// <summary>
/// Premium shop: a tab per kind of goods. Goods priced in gold, diamonds or another item are paid
/// from the player's own stock, and refused when it is short; goods priced in real money go
/// through the store, and only a purchase the store reports as paid grants them.
/// </summary>
public class BelviriaPremiumShopMenu : BelviriaMenu {
   /// <summary>
   /// Set in Activate and cleared in Deactivate.
   /// </summary>
   public static BelviriaPremiumShopMenu core;

   public BelviriaTabListPremiumShop[] allTabs;
   BelviriaTabListPremiumShop currentSelectedTab;
   public BelviriaPremiumShopScrollView premiumShopScrollView;
   bool playTabClickSound;
   /// <summary>
   /// The row being bought; the confirm and billing callbacks read it after their dialogs return,
   /// so it must stay set until they run.
   /// </summary>
   public BelviriaPremiumShopCellViewData selectedShopList;

   public void Activate (GameObject lastActiveGO, int tabIndex) {
      base.Activate(lastActiveGO, true);
      BelviriaPremiumShopMenu.core = this;

      // False here so the tab chosen on opening plays no click sound; that first selection sets it
      // true for later clicks. tabIndex must lie within allTabs.
      this.playTabClickSound = false;
      this.OnPremiumShopTabSelected(this.allTabs[tabIndex]);

      if (BelviriaServiceAnalytics.core != null) {
         BelviriaServiceAnalytics.core.SendView("Scene_ShopPremium");
      }
   }

   public override void Deactivate () {
      BelviriaPremiumShopMenu.core = null;

      base.Deactivate();

      if (this.currentSelectedTab != null) {
         this.currentSelectedTab.Deselected();
      }
      // Clearing it lets the next Activate select its tab even when it is the same one as before,
      // instead of returning early.
      this.currentSelectedTab = null;
   }

   /// <summary>
   /// The rows of a tab get their store prices once the store is connected.
   /// </summary>
   public void OnPremiumShopTabSelected (BelviriaTabListPremiumShop selectedTab) {
      if (this.currentSelectedTab != null) {
         // Clicking the already selected tab does nothing: no reload and no sound.
         if (this.currentSelectedTab == selectedTab) {
            return;
         }
         this.currentSelectedTab.Deselected();
      }

      this.premiumShopScrollView.RemoveAllData();

      this.currentSelectedTab = selectedTab;
      this.currentSelectedTab.Selected();
      this.premiumShopScrollView.LoadData(selectedTab.itemSubCategory);
      this.premiumShopScrollView.NormalizePosition();

      // When billing is not yet initialized, Activate connects it and BillingConnected applies the
      // prices on success.
      if (BelviriaServiceBilling.core.IsInited) {
         this.RefreshProduct();
      }
      else {
         BelviriaServiceBilling.core.Activate(this.BillingConnected);
      }

      if (this.playTabClickSound) {
         if (BelviriaResource.core != null)
            BelviriaResource.core.PlayItemSelectSFX();
      }
      else {
         this.playTabClickSound = true;
      }
   }

   public void OnBuyPremiumShopContentItem (BelviriaPremiumShopCellViewData cellData) {
      if (BelviriaResource.core != null) {
         BelviriaResource.core.PlaySelectSFX();
      }

      this.selectedShopList = cellData;
      BelviriaMaterialData price = cellData.data.shopItemData.price;

      // In-app prices skip the stock check, since the store takes the payment.
      if (price.item.subCategory == ItemSubCategory.InAppPurchase) {
         // Escape stays frozen until the purchase dialog is cancelled or a billing result clears
         // it.
         BelviriaMenu.freezeEscapeBtn = true;
         BelviriaDialogController.core.AddDialog(2, string.Empty, "Purchase " + cellData.data.name + "?", 2, this.ConfirmInAppPurchase, this.CancelInAppPurchase);
         return;
      }

      BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
      bool enough;
      if (price.item.subCategory == ItemSubCategory.Golds) {
         enough = playerData.golds >= price.quantity;
      } else if (price.item.subCategory == ItemSubCategory.Diamonds) {
         enough = playerData.diamonds >= price.quantity;
      } else {
         // Any other price is an inventory item; a price quantity of 3 needs at least 3 of that
         // item saved.
         enough = playerData.GetSavedItemQuantity(price.item.id) >= price.quantity;
      }

      if (!enough) {
         BelviriaDialogController.core.AddDialog(1, string.Empty, "Insufficient " + price.item.itemName + "!", 1, null, null);
         return;
      }

      BelviriaDialogController.core.AddDialog(2, string.Empty, "Purchase " + cellData.data.name + "?", 2, this.ConfirmPurchase, null);
   }

   /// <summary>
   /// Pays the price from the player's stock, then grants the goods.
   /// </summary>
   void ConfirmPurchase () {
      BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
      BelviriaMaterialData price = this.selectedShopList.data.shopItemData.price;

      if (price.item.subCategory == ItemSubCategory.Golds) {
         // Deducts the same stock that OnBuyPremiumShopContentItem checked before showing the
         // dialog.
         playerData.golds -= price.quantity;
      } else if (price.item.subCategory == ItemSubCategory.Diamonds) {
         playerData.diamonds -= price.quantity;
      } else {
         playerData.UseItemData(price.item.id, price.quantity);
      }

      this.GrantGoods();

      if (BelviriaServiceAnalytics.core != null) {
         BelviriaServiceAnalytics.core.Log("Buy_PremiumShop_" + this.selectedShopList.data.id);
      }
   }

   void ConfirmInAppPurchase () {
      BelviriaDialogController.core.AddDialog(0, string.Empty, "Please Wait...", 0, null, null);
      BelviriaServiceBilling.core.Purchase(this.selectedShopList.data.id, this.PurchaseResult, this.ConsumeResult);
   }

   void CancelInAppPurchase () {
      BelviriaMenu.freezeEscapeBtn = false;
   }

   public void PurchaseResult (BillingResult result) {
      BelviriaDialogController.core.RemoveAllDialog();
      if (result.IsSuccess) {
         // The wait dialog stays up until ConsumeResult removes all dialogs.
         BelviriaDialogController.core.AddDialog(0, string.Empty, "Please Wait\nVerifying your purchase...", 0, null, null);
         BelviriaServiceBilling.core.Consume(result.purchase.SKU, this.ConsumeResult);
      }
      else {
         BelviriaMenu.freezeEscapeBtn = false;
         BelviriaDialogController.core.AddDialog(1, string.Empty, "Purchase was cancelled.\nNo charges have been made.", 1, null, null);
      }
   }

   /// <summary>
   /// A consumed purchase is a paid one: only then are the goods granted.
   /// </summary>
   public void ConsumeResult (BillingResult result) {
      BelviriaDialogController.core.RemoveAllDialog();
      // A failed consume grants nothing; the player's premium flags and counters change only here.
      if (result.IsSuccess && this.selectedShopList != null) {
         BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
         playerData.premiumUser = true;
         playerData.totalBuyPremium++;
         playerData.SaveCustomAnalytics();

         this.GrantGoods();

         if (BelviriaServiceAnalytics.core != null) {
            BelviriaServiceAnalytics.core.CreateTransaction(this.selectedShopList.data.id, this.selectedShopList.data.usdPrice, string.Empty, 0.0f, 0.0f, "USD");
         }
      }
      // Escape unfreezes whether or not the consume succeeded.
      BelviriaMenu.freezeEscapeBtn = false;
   }

   /// <summary>
   /// The goods come with their bonus quantity, through the rewards menu, which saves them.
   /// </summary>
   void GrantGoods () {
      BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
      SOPremiumShopData data = this.selectedShopList.data;

      BelviriaRewardsMenu.core.Activate();
      // The bonus is added on top, so a quantity of 100 with a bonusQuantity of 20 gives 120 of
      // the item.
      BelviriaRewardsMenu.core.AddItem(data.shopItemData.item, data.shopItemData.quantity + data.bonusQuantity);
      BelviriaRewardsMenu.core.SaveAllItem();

      // Gold and diamonds are saved too, since ConfirmPurchase may have spent them.
      playerData.SaveGold();
      playerData.SaveDiamond();
      playerData.Save();

      if (BelviriaMainController.core != null) {
         BelviriaMainController.core.RefreshPlayerInfo();
      }
      if (BelviriaMapLevelSelectionController.core != null) {
         BelviriaMapLevelSelectionController.core.RefreshPlayerInfo();
      }

      if (BelviriaResource.core != null) {
         BelviriaResource.core.PlaySE(BelviriaResource.core.getSingleCoinSfx);
      }

      // Passes one minus the scroll position, which is 0 when the view is at the top and 1 at the
      // bottom.
      this.premiumShopScrollView.ReloadData(1 - this.premiumShopScrollView.scrollRect.verticalNormalizedPosition);
   }

   void BillingConnected (BillingResult result) {
      if (result.IsSuccess) {
         this.RefreshProduct();
      }
   }

   /// <summary>
   /// Shows the store's price on each listed pack that the store sells.
   /// </summary>
   void RefreshProduct () {
      // Matches store products to listed rows by SKU against the row's id; rows without a product
      // keep their current price.
      int ln = this.premiumShopScrollView._data.Count;
      foreach (var product in AndroidInAppPurchaseManager.Client.Inventory.Products) {
         for (int i = 0; i < ln; i++) {
            if (this.premiumShopScrollView._data[i].data.id == product.SKU) {
               this.premiumShopScrollView._data[i].SetPrice(product.LocalizedPrice, product.Price);
            }
         }
      }
      // Reloads from 0 so the rows redraw with their new prices.
      this.premiumShopScrollView.ReloadData(0f);
   }
}
