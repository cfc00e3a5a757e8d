/*
 * Shows the upgrade screen for one equipped item and applies an upgrade when the player confirms
 * it. Activate stores the selected unit, item definition and saved item, and UpdateView draws
 * everything from those three fields: grade frame and name, current and next skill text, the
 * currency price and one requirement row per material item. OnEnhanceItem asks for confirmation,
 * and ProcessEnhance raises the level, charges the materials, saves the player and calls
 * UpdateView again. Upgrade costs come from the grade's weapon or armor material list and grow
 * with the current level. Deactivate hands the same selection back to the hero and item info menus
 * before clearing it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using PathologicalGames;
using System.Text;
using HGC;

public class BelviriaEquipmentUpgradeMenu : BelviriaMenu {

	/// <summary>
	/// Set by Activate and cleared by Deactivate; UpdateView and ProcessEnhance expect all three
	/// selection fields to be set.
	/// </summary>
	public BelviriaSavePlayer.InventorySaveData selectedSavedItem;
	public SOItemData selectedItemData;
	public SOUnitData selectedUnitData;

	public Image itemBG;
	public Image icon;
	public TextMeshProUGUI itemNameText;
	public TextMeshProUGUI itemAttributeDisplayText;
	public TextMeshProUGUI upgradeText;
	public TextMeshProUGUI craftPriceText;
	public Image craftPriceIcon;

	/// <summary>
	/// Requirement rows built by UpdateView; each redraw destroys them all and builds them again.
	/// </summary>
	private List<BelviriaCraftReqItem> craftReqItems = new List<BelviriaCraftReqItem> ();
	private SpawnPool uiPool;

	private StringBuilder attributeBuilder;

	public Transform craftInfoTF;
	public BelviriaCraftReqItem craftItemRoot;
	public Transform craftTF;
	public Button upgradeBtn;

	public Transform upgradeWeaponParticle;
	public Transform upgradeArmorParticle;

	public AudioClip upggradeSfx;

	public TextMeshProUGUI currentUpgradeInfo;
	public TextMeshProUGUI nextUpgradeInfo;

	/// <summary>
	/// Points at the open instance from the end of Activate until Deactivate clears it.
	/// </summary>
	public static BelviriaEquipmentUpgradeMenu core;

	public void Activate (SOUnitData unitData, SOItemData itemData, BelviriaSavePlayer.InventorySaveData itemSavData)
	{
		this.gameObject.SetActive (true);

		selectedItemData = itemData;
		selectedSavedItem = itemSavData;
		selectedUnitData = unitData;

		// The "UI" pool is fetched once and then kept for later activations.
		if (uiPool == null) {
			uiPool = PoolManager.Pools ["UI"];
		}

		// Runs before core is assigned, so the screen is filled with the new item before other
		// code can reach it through core.
		UpdateView ();

		core = this;
	}

	void UpdateView ()
	{
		icon.gameObject.SetActive (true);

		SOGradeData gradeData = null;
		gradeData = SOGameDatabase.core.GetGradeData (selectedItemData.grade);

		itemBG.sprite = gradeData.icon;
		itemNameText.text = "<color=" + BelviriaMath.ColorToRGBHex (gradeData.color) + ">[" + HinolanguageMgr.core.GetTranslateFromID (gradeData.id.ToString (), "GRADES", false) + "]</color> " + selectedItemData.itemName;
		icon.sprite = selectedItemData.icon;
		icon.SetNativeSize ();

		// Level 0 shows no "+" badge.
		if (selectedSavedItem.upgradeLevel > 0) {
			upgradeText.text = "+" + selectedSavedItem.upgradeLevel;
		} else {
			upgradeText.text = string.Empty;
		}

		// Only the first entry of skill2048s is described; with no entries both info texts are
		// left as they were.
		if (selectedItemData.skill2048s.Length > 0) {
			int curVal = selectedSavedItem.upgradeLevel + 1;
			int curVal2 = selectedSavedItem.upgradeLevel;
			currentUpgradeInfo.text = selectedItemData.skill2048s [0].GetOptimizedAutomatedDescription (curVal2);

			// At the maximum level there is no next level, so the next-level text becomes "-".
			if (curVal <= BelviriaGameData.MAX_EQUIPMENT_UPGRADE_LEVEL) {
				int newLevel = selectedSavedItem.upgradeLevel + 1;
				nextUpgradeInfo.text = selectedItemData.skill2048s [0].GetOptimizedAutomatedDescription (newLevel);
			} else {
				nextUpgradeInfo.text = "-";
			}

		}

		if (attributeBuilder == null) {
			attributeBuilder = new StringBuilder ();
		}

		attributeBuilder.Clear (false);

		// Destroys the old rows from the front until the list is empty, so rows are never stacked
		// across redraws.
		while (craftReqItems.Count > 0) {
			Destroy (craftReqItems [0].gameObject);
			craftReqItems.RemoveAt (0);
		}

		BelviriaMaterialData[] materials = null;
		if (selectedItemData.equipmentCategory == EquipmentCategory.Weapon) {
			materials = gradeData.weaponUpgradeMaterials ;
		} else {
			materials = gradeData.armorUpgradeMaterials ;
		}

		// Stays "Free" with no icon unless a gold or diamond material sets a price below; if
		// several do, the last one's price is shown.
		craftPriceText.text = "Free";
		craftPriceIcon.gameObject.SetActive (false);

		if (materials != null) {
			int totalMat = materials.Length;
			bool buttonIsActive = true;
			BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ();
			for (int i = 0; i < totalMat; i++) {
				SOItemData item = materials [i].item;
				if (item != null) {
					// Gold or diamond cost rises by five times its base per level, while other
					// materials rise by one base per level. With base quantity 10 at level 2, gold
					// costs 10 + 10*2*5 = 110 and an item material needs 10 + 10*2 = 30.
					if (item.subCategory == ItemSubCategory.Golds || item.subCategory == ItemSubCategory.Diamonds) {
						int finalPrice = materials [i].quantity + (materials [i].quantity * selectedSavedItem.upgradeLevel * 5);
						craftPriceText.text = finalPrice.ToString ();
						craftPriceText.ConvertToMoneyFormat ();
						craftPriceIcon.gameObject.SetActive (true);
						craftPriceIcon.sprite = materials [i].item.icon;
						craftPriceIcon.SetNativeSize ();

						if (item.subCategory == ItemSubCategory.Golds) {
							if (playerData.golds < finalPrice) {
								buttonIsActive = false;
							}
						} else if (item.subCategory == ItemSubCategory.Diamonds) {
							if (playerData.diamonds < (float)finalPrice) {
								buttonIsActive = false;
							}
						}


					} else {
						// Each non-currency material gets its own row under craftTF, showing the
						// owned and required amounts.
						BelviriaCraftReqItem roti = GameObject.Instantiate (craftItemRoot);
						roti.transform.SetParent (craftTF, false);

						roti.item.sprite = item.icon;
						roti.item.SetNativeSize ();

						roti.itemName.text = item.itemName;

						int qty = playerData.GetSavedItemQuantity (item.id);

						int reqQty = materials [i].quantity + (materials [i].quantity * selectedSavedItem.upgradeLevel);
						roti.diamondPrice = item.diamondPrice;

						// Red count when short and green when enough, for example 12/30 in red.
						if (qty < reqQty) {
							roti.itemReqStatus.text = "<color=#FF0000FF>" + qty + "</color>/" + reqQty;
						} else {
							roti.itemReqStatus.text = "<color=#00FF00FF>" + qty + "</color>/" + reqQty;
						}

						roti.buyBtnText.text = roti.diamondPrice.ToString ();

						// Fill ratio of owned to required, capped at 1; owning 45 of 30 gives 1.5,
						// shown as a full bar.
						float ratio = ((float)qty / (float)reqQty);
						if (ratio > 1.0f) {
							ratio = 1.0f;
						}
						roti.quantBar.fillAmount = ratio;

						roti.itemData = item;

						craftReqItems.Add (roti);

						// A single short material turns the upgrade button off; the row then shows
						// its buy button in place of the check mark.
						if (qty < reqQty) {
							buttonIsActive = false;
							roti.checkImg.gameObject.SetActive (false);
							roti.buyBtn.gameObject.SetActive (true);
						} else {
							roti.checkImg.gameObject.SetActive (true);
							roti.buyBtn.gameObject.SetActive (false);
						}

					}

				}
			}

			// The button also stays off at the maximum level. With no material list at all,
			// upgrading is never allowed.
			upgradeBtn.interactable = (buttonIsActive && selectedSavedItem.upgradeLevel < BelviriaGameData.MAX_EQUIPMENT_UPGRADE_LEVEL);
		} else {
			upgradeBtn.interactable = false;
		}
	}

	/// <summary>
	/// Stops both upgrade effects and re-opens whichever hero info and item info menus are alive,
	/// passing them the current selection.
	/// </summary>
	public override void Deactivate ()
	{
		upgradeArmorParticle.gameObject.SetActive (false);
		upgradeWeaponParticle.gameObject.SetActive (false);

		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlayCancelSFX ();
		}

		if (BelviriaHeroInfoMenu.core != null) {
			BelviriaHeroInfoMenu.core.Activate (selectedUnitData, BelviriaHeroInfoMenu.core.curMenuInfo, false);
		}

		if (BelviriaInventoryItemInfoMenu.core != null) {
			BelviriaInventoryItemInfoMenu.core.Activate (selectedItemData, selectedUnitData, selectedSavedItem);
			BelviriaInventoryItemInfoMenu.core.UpdateAttributeDisplayInHeroesStatusInfo ();
		}

		// The selection is cleared only after the menus above have been given it.
		selectedSavedItem = null;
		selectedUnitData = null;
		selectedItemData = null;
		// Menus loaded from resources are handed back to BelviriaMenuResourcesRef instead of just
		// being hidden.
		if (!IsLoadFromResource) {
			this.gameObject.SetActive (false);
		} else {
			IsLoadFromResource = false;
			BelviriaMenuResourcesRef.core.DeactivateMenu (resourceMenuName);
		}

		core = null;
	}

	/// <summary>
	/// Opens a confirm dialog; the upgrade itself runs only through the ProcessEnhance callback.
	/// </summary>
	public void OnEnhanceItem ()
	{
		BelviriaDialogController.core.AddDialog (2, string.Empty, "Upgrade this item?", 2, ProcessEnhance);

		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}
	}

	/// <summary>
	/// Raises the level by one and charges the cost for the level shown before the raise, so the
	/// charge matches what UpdateView displayed.
	/// </summary>
	void ProcessEnhance ()
	{
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ();

		// prevLevel keeps the old level for the cost math after the increment on the next line.
		int prevLevel = selectedSavedItem.upgradeLevel;
		selectedSavedItem.upgradeLevel++;

		playerData.SaveAllItems ();

		SOGradeData gradeData = null;
		gradeData = SOGameDatabase.core.GetGradeData (selectedItemData.grade);

		BelviriaMaterialData[] materials = null;
		if (selectedItemData.equipmentCategory == EquipmentCategory.Weapon) {
			materials = gradeData.weaponUpgradeMaterials;
		} else {
			materials = gradeData.armorUpgradeMaterials;
		}


		int totalMat = materials.Length;

		for (int i = 0; i < totalMat; i++) {
			BelviriaMaterialData matData = materials [i];
			if (matData.item != null) {
				// Here currency is recognized by the VirtualCurrency category, which takes the
				// times-five scaling; other items use the linear scaling.
				if (matData.item.category == ItemCategory.VirtualCurrency) {
					playerData.UseItemData (matData.item.id, matData.quantity + (matData.quantity * prevLevel * 5));
				} else {
					playerData.UseItemData (matData.item.id, matData.quantity + (matData.quantity * prevLevel));
				}
			}

		}

		// Gold, diamonds, energy and items are each saved, then the whole player record.
		playerData.SaveGold ();
		playerData.SaveDiamond ();
		playerData.SaveEnergy ();

		playerData.SaveAllItems ();
		playerData.Save ();

		// Switching the effect off before on makes it start again even if it is still showing from
		// a previous upgrade.
		if (selectedSavedItem.item.equipmentCategory == EquipmentCategory.Weapon) {
			upgradeArmorParticle.gameObject.SetActive (false);
			upgradeWeaponParticle.gameObject.SetActive (false);
			upgradeWeaponParticle.gameObject.SetActive (true);
		} else if (selectedSavedItem.item.equipmentCategory == EquipmentCategory.Armor) {
			upgradeWeaponParticle.gameObject.SetActive (false);
			upgradeArmorParticle.gameObject.SetActive (false);
			upgradeArmorParticle.gameObject.SetActive (true);
		}

		BelviriaResource.core.PlaySE (upggradeSfx);

		// Redraws with the new level, so prices, rows and the button state reflect the next
		// upgrade.
		UpdateView ();

		if (BelviriaMainController.core != null) {
			BelviriaMainController.core.RefreshPlayerInfo ();
		}

		if (BelviriaInventoryMenu.core != null) {
			// Reloads the inventory list at its current scroll point, passed as one minus the
			// vertical normalized position.
			BelviriaInventoryMenu.core.inventoryScrollview.scroller.ReloadData (1f - BelviriaInventoryMenu.core.inventoryScrollview.scrollRect.verticalNormalizedPosition);
		}

		if (BelviriaServiceAnalytics.core != null) {
			BelviriaServiceAnalytics.core.Log ("EnhanchingItem", "Debug");
		}

		playerData.ProgressAchievement ("acv_hero_equip", 1);
		// The max-level achievement is credited only on the upgrade that reaches exactly the
		// maximum level.
		if (selectedSavedItem.upgradeLevel == BelviriaGameData.MAX_EQUIPMENT_UPGRADE_LEVEL) {
			playerData.ProgressAchievement ("acv_hero_equipMax", 1);
		}

	}

}
