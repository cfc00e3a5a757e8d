using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Gacha shop: a tab per gacha category. Buying a pack pays its price, draws its items from the
/// pack's loot table and opens the chest animation, which gives them to the player.
/// </summary>
public class BelviriaMenuGachaShop : BelviriaMenu {
   public static BelviriaMenuGachaShop core;

   public BelviriaTabListGacha[] allTabs;
   BelviriaTabListGacha currentSelectedTab;
   public BelviriaGachaScrollView gachaScrollView;
   public BelviriaGachaSceneAnimation gachaScene;
   public CanvasGroup coverOverlay;
   bool playTabClickSound;

   BelviriaGachaCellViewData selectedGacha;
   BelviriaMaterialData selectedPrice;
   List<BelviriaMaterialData> drawnItems = new List<BelviriaMaterialData>();

   public void Activate (GameObject lastActiveGO) {
      base.Activate(lastActiveGO, true);
      BelviriaMenuGachaShop.core = this;

      this.coverOverlay.alpha = 0;
      this.coverOverlay.gameObject.SetActive(false);

      this.playTabClickSound = false;
      this.OnGachaTabSelected(this.allTabs[0]);
   }

   public override void Deactivate () {
      BelviriaMenuGachaShop.core = null;

      base.Deactivate();

      if (this.currentSelectedTab != null) {
         this.currentSelectedTab.Deselected();
      }
      this.currentSelectedTab = null;
   }

   public void OnGachaTabSelected (BelviriaTabListGacha selectedTab) {
      if (this.currentSelectedTab != null) {
         if (this.currentSelectedTab == selectedTab) {
            return;
         }
         this.currentSelectedTab.Deselected();
      }

      this.gachaScrollView.RemoveAllData();

      this.currentSelectedTab = selectedTab;
      this.currentSelectedTab.Selected();
      this.gachaScrollView.LoadData(selectedTab.category);
      this.gachaScrollView.NormalizePosition();

      if (this.playTabClickSound) {
         if (BelviriaResource.core != null)
            BelviriaResource.core.PlayItemSelectSFX();
      }
      else {
         this.playTabClickSound = true;
      }
   }

   /// <summary>
   /// The main price is paid when the player has enough of it, otherwise the optional price.
   /// </summary>
   public void OnBuyGachaContentItem (BelviriaGachaCellViewData cellData) {
      if (BelviriaResource.core != null) {
         BelviriaResource.core.PlaySelectSFX();
      }

      this.selectedGacha = cellData;
      this.selectedPrice = null;
      if (CanPay(cellData.data.priceData)) {
         this.selectedPrice = cellData.data.priceData;
      } else if (cellData.data.optionalPriceData.item != null && CanPay(cellData.data.optionalPriceData)) {
         this.selectedPrice = cellData.data.optionalPriceData;
      }

      if (this.selectedPrice == null) {
         BelviriaDialogController.core.AddDialog(1, string.Empty, "Insufficient " + cellData.data.priceData.item.itemName + "!", 1, null, null);
         return;
      }

      BelviriaDialogController.core.AddDialog(2, string.Empty, "Open " + cellData.data.gachaName + " for " + this.selectedPrice.quantity + " " + this.selectedPrice.item.itemName + "?", 2, this.ConfirmPurchase, null);
   }

   bool CanPay (BelviriaMaterialData price) {
      BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
      if (price.item.subCategory == HGC.ItemSubCategory.Golds) {
         return playerData.golds >= price.quantity;
      } else if (price.item.subCategory == HGC.ItemSubCategory.Diamonds) {
         return playerData.diamonds >= price.quantity;
      }
      return playerData.GetSavedItemQuantity(price.item.id) >= price.quantity;
   }

   /// <summary>
   /// Pays and draws the items; the chest opens once the cover has faded in.
   /// </summary>
   void ConfirmPurchase () {
      BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
      if (this.selectedPrice.item.subCategory == HGC.ItemSubCategory.Golds) {
         playerData.golds -= this.selectedPrice.quantity;
      } else if (this.selectedPrice.item.subCategory == HGC.ItemSubCategory.Diamonds) {
         playerData.diamonds -= this.selectedPrice.quantity;
      } else {
         playerData.UseItemData(this.selectedPrice.item.id, this.selectedPrice.quantity);
      }

      this.DrawItems(this.selectedGacha.data);

      this.coverOverlay.gameObject.SetActive(true);
      this.coverOverlay.DOFade(1f, 0.5f).OnComplete(this.OpenGachaScene);

      if (BelviriaServiceAnalytics.core != null) {
         BelviriaServiceAnalytics.core.Log("Buy_Gacha_" + this.selectedGacha.data.id);
      }
   }

   /// <summary>
   /// Draws totalItem items (1 to totalItem with randomizeTotalItem). Each is one entry of the loot
   /// table, chosen with its percentage as its weight; with randomizeValue its amount is 1 to
   /// quantity.
   /// </summary>
   void DrawItems (SOGachaData data) {
      this.drawnItems.Clear();

      int total = data.randomizeTotalItem ? Random.Range(1, data.totalItem + 1) : data.totalItem;
      int weightSum = 0;
      for (int i = 0; i < data.gachaItems.Length; i++) {
         weightSum += data.gachaItems[i].percentage;
      }

      for (int n = 0; n < total; n++) {
         int roll = Random.Range(0, weightSum);
         for (int i = 0; i < data.gachaItems.Length; i++) {
            BelviriaMaterialLootsData loot = data.gachaItems[i];
            if (roll < loot.percentage) {
               BelviriaMaterialData item = new BelviriaMaterialData();
               item.item = loot.item;
               item.quantity = loot.randomizeValue ? Random.Range(1, loot.quantity + 1) : loot.quantity;
               this.drawnItems.Add(item);
               break;
            }
            roll -= loot.percentage;
         }
      }
   }

   /// <summary>
   /// The chest scene gives the drawn items to the player; they are saved here with the payment.
   /// </summary>
   void OpenGachaScene () {
      SOGachaData data = this.selectedGacha.data;
      this.gachaScene.SetChestSprite(data.gachaSpriteClosed, data.gachaSpriteOpened);
      this.gachaScene.Activate(null);
      for (int i = 0; i < this.drawnItems.Count; i++) {
         this.gachaScene.AddGachaRewardItem(this.drawnItems[i]);
      }

      BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
      playerData.SaveAllItems();
      playerData.SaveGold();
      playerData.SaveDiamond();
      playerData.Save();

      if (BelviriaMainController.core != null) {
         BelviriaMainController.core.RefreshPlayerInfo();
      }

      this.gachaScrollView.ReloadData(1 - this.gachaScrollView.scrollRect.verticalNormalizedPosition);
   }

   /// <summary>
   /// Called when the chest scene closes, which kept the back key frozen while it played.
   /// </summary>
   public void FadeOutCoverOverlay () {
      BelviriaMenu.freezeEscapeBtn = false;
      this.coverOverlay.DOFade(0, 0.5f).OnComplete(this.CoverOverlayFadeOutComplete);
   }

   void CoverOverlayFadeOutComplete () {
      this.coverOverlay.alpha = 0;
      this.coverOverlay.gameObject.SetActive(false);
   }
}
