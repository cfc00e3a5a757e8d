/*
 * Runs the VIP shop screen, where tabs load product lists into a scroll view and store purchases
 * are bought, consumed and then granted. Selecting a tab reloads the list. If billing is not
 * ready, it connects first with a 15 s timeout, and prices are refreshed from the store inventory.
 * A purchase goes through a confirm dialog, a wait dialog, Purchase, Consume and finally
 * PurchaseSuccess, which applies VIP status or a saved flag, hands out rewards and saves the
 * player. selectedInAppList carries the chosen product across these callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaVIPShopMenu : BelviriaMenu {
   public static BelviriaVIPShopMenu core;

   public BelviriaTabListVIPShop[] allTabs;
   BelviriaTabListVIPShop currentSelectedTab;
   BelviriaTabListVIPShop defaultTab;
   public BelviriaVIPShopScrollView vipShopScrollView;
   bool playTabClickSound;
   public BelviriaVIPShopCellViewData selectedInAppList;
   public BelviriaItemRewardList itemRewardListRoot;

   public Button watchAdsBtn;

   public override void Init () {
      base.Init();
   }

   /// <summary>
   /// playTabClickSound starts false, so the tab opened here is silent and later tab changes play
   /// the click.
   /// </summary>
   public void Activate (GameObject lastActiveGO, int tabIndex) {
      base.Activate(lastActiveGO, true);
      BelviriaVIPShopMenu.core = this;  

      this.playTabClickSound = false;

      this.defaultTab = this.allTabs[tabIndex];
      this.defaultTab.Selected();
      this.OnVIPShopTabSelected(this.defaultTab);

      this.vipShopScrollView.NormalizePosition();

      if (BelviriaServiceAnalytics.core != null) {
         BelviriaServiceAnalytics.core.SendView("Scene_ShopVIP");
      }
   }

   /// <summary>
   /// Clearing currentSelectedTab matters here. Otherwise, reopening on the same tab would hit the
   /// early return in OnVIPShopTabSelected and skip loading.
   /// </summary>
   public override void Deactivate () {
      BelviriaVIPShopMenu.core = null;

      base.Deactivate();

      if (this.currentSelectedTab != null) {
         this.currentSelectedTab.Deselected();
      }
      this.currentSelectedTab = null;
   }

   public void OnVIPShopTabSelected (BelviriaTabListVIPShop selectedTab) {
      if (this.currentSelectedTab != null) {
         // Picking the tab already shown does nothing.
         if (this.currentSelectedTab == selectedTab) {
            return;
         }
         this.currentSelectedTab.Deselected();
      }

      this.vipShopScrollView.RemoveAllData();

      this.currentSelectedTab = selectedTab;

      this.currentSelectedTab.Selected();
      this.vipShopScrollView.LoadData(selectedTab.vipType);
      this.vipShopScrollView.NormalizePosition();

      // Without billing, a wait dialog stays up and ConnectionFailed fires after 15 s unless
      // BillingConnected cancels it first.
      if (!BelviriaServiceBilling.core.IsInited) {
         BelviriaDialogController.core.AddDialog(0, string.Empty, "Please Wait\nConnecting to the Store...", 0, null, null);
         this.Invoke("ConnectionFailed", 15.0f);

         BelviriaServiceBilling.core.Activate(this.BillingConnected);
      }
      else {
         this.InitializeVIPShopItems();
      }

      if (this.playTabClickSound) {
         if (BelviriaResource.core != null)
            BelviriaResource.core.PlayItemSelectSFX();
      }
      else {
         this.playTabClickSound = true;
      }
   }

   /// <summary>
   /// The chosen cell is kept for PurchaseSuccess. The escape button stays blocked until
   /// PurchaseResult or ConsumeResult frees it.
   /// </summary>
   public void OnBuyVIPShopContentItem (BelviriaVIPShopCellViewData cellData) {
      if (BelviriaResource.core != null) {
         BelviriaResource.core.PlaySelectSFX();
      }

      this.selectedInAppList = cellData;

      BelviriaMenu.freezeEscapeBtn = true;

      BelviriaDialogController.core.AddDialog(
         2,
         string.Empty,
         "Purchase " + cellData.data.name + "?",
         2,
         this.ConfirmPurchase,
         null
      );

      if (BelviriaResource.core != null) {
         BelviriaResource.core.PlaySelectSFX();
      }
   }

   void OpenDiamondTab () {
      this.OnVIPShopTabSelected(this.allTabs[0]);
   }

   void ConfirmPurchase () {
      BelviriaDialogController.core.AddDialog(0, string.Empty, "Please Wait...", 0, null, null);
      // ProccessPurchase starts 0.65 s after the wait dialog appears.
      this.Invoke("ProccessPurchase", 0.65f);
   }

   /// <summary>
   /// This is a linear search by product id over the loaded cells, returning null when the SKU is
   /// not in the current tab.
   /// </summary>
   BelviriaVIPShopCellViewData GetPurchaseListBySKU (string sku) {
      int ln = this.vipShopScrollView._data.Count;
      for (int i = 0; i < ln; i++) {
         if (this.vipShopScrollView._data[i].data.id == sku) {
            return this.vipShopScrollView._data[i];
         }
      }
      return null;
   }

   void RemoveAllDialog () {
      BelviriaDialogController.core.RemoveAllDialog();
   }

   /// <summary>
   /// After prices are refreshed, any product the store inventory reports as already purchased is
   /// consumed. Its result goes through ConsumeResult like a new purchase.
   /// </summary>
   void InitializeVIPShopItems () {
      this.RefreshProduct();

      bool purchasedProduct = false;

      foreach (var product in AndroidInAppPurchaseManager.Client.Inventory.Products) {
         if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(product.SKU)) {
            purchasedProduct = true;
            BelviriaServiceBilling.core.Consume(product.SKU, this.ConsumeResult);
         }
      }

      if (purchasedProduct) {
         BelviriaDialogController.core.AddDialog(0, string.Empty, "Please Wait\nVerifying your purchase...", 0, null, null);

         if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
         }
      }
   }

   void BillingConnected (BillingResult result) {
      Debug.Log("Billing Connected : "+ result.IsSuccess);
      if (this.IsInvoking("ConnectionFailed")) {
         this.CancelInvoke("ConnectionFailed");
      }
      if (result.IsSuccess) {
         this.RemoveAllDialog();
         this.InitializeVIPShopItems();
      }
      else {
         this.ConnectionFailed();
      }
   }

   void ConnectionFailed () {
      this.RemoveAllDialog();
      BelviriaDialogController.core.AddDialog(1, string.Empty, "No Internet Connection", 1, null, null);
      // This marks the menu itself as not inited, not the billing service.
      this.IsInited = false;

      if (BelviriaResource.core != null) {
         BelviriaResource.core.PlaySelectSFX();
      }
   }

   void ProccessPurchase () {
      BelviriaServiceBilling.core.Purchase(selectedInAppList.data.id, this.PurchaseResult, this.ConsumeResult);
   }

   /// <summary>
   /// On success, the purchase is consumed before any reward is given. On failure, escape is freed
   /// and a cancel notice is shown.
   /// </summary>
   public void PurchaseResult (BillingResult result) {
      BelviriaDialogController.core.RemoveAllDialog();
      if (result.IsSuccess) {
         BelviriaDialogController.core.AddDialog(0, string.Empty, "Please Wait\nVerifying your purchase...", 0, null, null);
         BelviriaServiceBilling.core.Consume(result.purchase.SKU, this.ConsumeResult);
      }
      else {
         BelviriaMenu.freezeEscapeBtn = false;
         BelviriaDialogController.core.AddDialog(1, string.Empty, "Purchase was cancelled.\nNo charges have been made.", 1, null, null);
      }

      if (BelviriaResource.core != null) {
         BelviriaResource.core.PlaySelectSFX();
      }
   }

   /// <summary>
   /// Escape is freed whatever the result, but rewards follow only success.
   /// </summary>
   public void ConsumeResult (BillingResult result) {
      BelviriaDialogController.core.RemoveAllDialog();
      if (result.IsSuccess) {
         this.PurchaseSuccess();
      }
      BelviriaMenu.freezeEscapeBtn = false;
   }

   /// <summary>
   /// Nothing is granted when no cell was selected. VIPType None stores the product id with value 1
   /// in prefs, while VIP and SVIP set the player's VIP level. Rewards go to the rewards menu and
   /// are saved, the player is marked premium and saved, and the list reloads before a USD
   /// transaction is logged.
   /// </summary>
   void PurchaseSuccess () {
      if (this.selectedInAppList != null) {
         BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
         if (selectedInAppList.data.vipType == HGC.VIPType.None) {
            BelviriaSavePref.Save(selectedInAppList.data.id, 1);
         }
         else if (selectedInAppList.data.vipType == HGC.VIPType.VIP) {
            playerData.SetVIP(HGC.VIPType.VIP);
         }
         else if (selectedInAppList.data.vipType == HGC.VIPType.SVIP) {
            playerData.SetVIP(HGC.VIPType.SVIP);
         }
         playerData.SaveGold();
         playerData.SaveDiamond();
         
         BelviriaRewardsMenu.core.Activate();

         int ln = selectedInAppList.data.rewards.Length;
         for (int i = 0; i < ln; i++) {
            BelviriaRewardsMenu.core.AddItem(selectedInAppList.data.rewards[i].item, selectedInAppList.data.rewards[i].quantity);
         }
         BelviriaRewardsMenu.core.SaveAllItem();

         playerData.premiumUser = true;
         playerData.totalBuyPremium++;
         playerData.SaveCustomAnalytics();
         playerData.Save();

         if (BelviriaMainController.core != null) {
            BelviriaMainController.core.RefreshPlayerInfo();
         }

         if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySE(BelviriaResource.core.getSingleCoinSfx);
         }

         if (BelviriaServiceAnalytics.core != null) {
            BelviriaServiceAnalytics.core.Log("BuyVIP_" + selectedInAppList.data.id, "InAppPurchase");
         }

         this.vipShopScrollView.ReloadData(0f);

         if (BelviriaServiceAnalytics.core != null) {
            BelviriaServiceAnalytics.core.CreateTransaction(this.selectedInAppList.data.id, this.selectedInAppList.data.usdPrice, string.Empty, 0.0f, 0.0f, "USD");
         }
      }
      BelviriaMenu.freezeEscapeBtn = false;
   }

   /// <summary>
   /// The component disables itself if the button or the ad service is missing. Otherwise the
   /// button is interactable only while a rewardedVideo is available, and it is written only on
   /// change.
   /// </summary>
   void FixedUpdate () {

      if (watchAdsBtn == null) {
         this.enabled = false;
         return;
      }
      if (BelviriaServiceVideoAds.core == null) {
         this.enabled = false;
         return;
      }

      if (BelviriaServiceVideoAds.core.IsVideoAvailable("rewardedVideo")) {
         if (!watchAdsBtn.interactable) {
            watchAdsBtn.interactable = true;
         }
      } else {
         if (watchAdsBtn.interactable) {
            watchAdsBtn.interactable = false;
         }
      }
   }

   /// <summary>
   /// Copies the localized price and the price from each store product onto the matching cell,
   /// skipping products not in the current list, then reloads the scroller.
   /// </summary>
   public void RefreshProduct () {
      foreach (var product in AndroidInAppPurchaseManager.Client.Inventory.Products) {
         BelviriaVIPShopCellViewData data = this.GetPurchaseListBySKU(product.SKU);

         if (data != null) {
            data.SetPrice(product.LocalizedPrice, product.Price);
         }
      }

      this.vipShopScrollView.scroller.ReloadData(0);
      this.vipShopScrollView.NormalizePosition();
   }
}
