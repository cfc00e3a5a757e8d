/*
 * Shows one inventory item and the actions allowed on it. Activate fills in the grade-coloured
 * name, icon, upgrade level and description, then picks buttons by context. With a unit it shows
 * equip, replace or unequip, modify and enhance; without one it shows smelt and search. Equip and
 * unequip update both the item's usedByUnitID and the character's equipment entry for the hero
 * info menu's selected item list, then refresh the inventory list and save. Level-up and modify
 * run after a confirm dialog, reroll bonus attributes and call Activate again to redraw. The other
 * handlers read fields that Activate sets, so Activate has to run first.
 */
using System;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaInventoryItemInfoMenu : MonoBehaviour {

	/// <summary>
	/// Set in Activate rather than Awake, so it points at the panel that was shown most recently.
	/// </summary>
	public static BelviriaInventoryItemInfoMenu core = null;

	public GameObject overlay1 = null;
	public GameObject overlay2 = null;
	public Image itemBG = null;
	public Image icon = null;
	public TextMeshProUGUI itemNameText = null;
	public TextMeshProUGUI itemAttributeDisplayText = null;
	public TextMeshProUGUI upgradeText = null;
	public BelviriaSavePlayer.InventorySaveData selectedSavedItem = null;
	public SOUnitData unitData = null;
	public SOItemData selectedItemData = null;

	private PathologicalGames.SpawnPool uiPool = null;

	public BelviriaInventorySmeltDialog smeltDialog = null;
	public BelviriaInventorySearchDialog searchDialog = null;
	public Button enhanceBtn = null;
	public Button equipBtn = null;
	public Button modifyBtn = null;
	public Button unequipBtn = null;
	public Button replaceBtn = null;
	public Button levelUpBtn = null;
	public Button smeltBtn = null;
	public Button searchBtn = null;
	public Button inventoryCloseButton;

	StringBuilder attributeBuilder = null;

	public Transform modifyParticle = null;
	public AudioClip modifySfx = null;

	public BelviriaMenuResourcesRef.MenuName resourceMenuName;
	public bool IsLoadFromResource = false;

	public void Activate(SOItemData itemData, SOUnitData unitData, BelviriaSavePlayer.InventorySaveData itemSavData) {
		core = this;
		this.gameObject.SetActive(true);

		// Reset on every activation, because the smelt button's interactable state is decided per
		// item further down.
		smeltBtn.interactable = true;
		searchBtn.interactable = true;

		this.unitData = unitData;
		selectedItemData = itemData;
		selectedSavedItem = itemSavData;

		if (uiPool == null)
			uiPool = PathologicalGames.PoolManager.Pools["UI"];

		icon.gameObject.SetActive(true);

		SOGradeData gradeData = null;
		gradeData = SOGameDatabase.core.GetGradeData(itemData.grade);
		itemBG.sprite = gradeData.icon;
		// Produces the translated grade name in brackets, in the grade's colour, followed by the
		// item name.
		itemNameText.text =
			"<color=" + BelviriaMath.ColorToRGBHex(gradeData.color) + ">[" +
		HinolanguageMgr.core.GetTranslateFromID (gradeData.id.ToString (), "GRADES", false) + "]</color> " + itemData.itemName;
		icon.sprite = itemData.icon;
		icon.SetNativeSize();

		// Upgrade level 3 shows as "+3". Level 0 leaves the label blank.
		if (itemSavData.upgradeLevel > 0)
			upgradeText.text = "+" + itemSavData.upgradeLevel.ToString();
		else
			upgradeText.text = string.Empty;

		if (unitData != null) {
			smeltBtn.gameObject.SetActive(false);
			searchBtn.gameObject.SetActive(false);

			// If this unit already wears the item, only unequip is offered. Otherwise replace is
			// shown when the unit's slot for the selected category is occupied, and equip when it
			// is empty.
			if (itemSavData.usedByUnitID == unitData.id) {
				unequipBtn.gameObject.SetActive(true);
				equipBtn.gameObject.SetActive(false);
				replaceBtn.gameObject.SetActive(false);
			}
			else {
				unequipBtn.gameObject.SetActive(false);
				if (IsUsedEquipmentExist()) {
					equipBtn.gameObject.SetActive(false);
					replaceBtn.gameObject.SetActive(true);
				}
				else {
					equipBtn.gameObject.SetActive(true);
					replaceBtn.gameObject.SetActive(false);
				}
			}
			
			if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial24")) {
				BelviriaMenuEvents.core.ExecuteEvent("Tutorial25");
			}
		}

		// The builder is reused across activations. It is cleared right after its text is copied
		// out, so the next call starts empty.
		if (attributeBuilder == null) {
			attributeBuilder = new StringBuilder();
		}

		attributeBuilder.Append(itemData.itemDesc).Append("\n\n");

		int i2 = itemData.skill2048s.Length;
		if (i2 > 0) {
			for (int j0 = 0; j0 < i2; j0++) {
				SOSkill2048Data skill = itemData.skill2048s [j0];
				// Each skill description is written for the item's current upgrade level and
				// separated by a blank line.
				attributeBuilder.Append (skill.GetOptimizedAutomatedDescription (itemSavData.upgradeLevel) + "\n\n");
			}
		}

		itemAttributeDisplayText.text = attributeBuilder.ToString();
		attributeBuilder.Clear();


		HGC.ItemCategory category = itemData.category;
		HGC.ItemSubCategory sub_category = itemData.subCategory;
		if (unitData != null) {
			// Equip and replace are enabled only when all of these hold: the unit's base class
			// matches or the item has no class limit, the item's category and subcategory match
			// the inventory menu's current filter, the item is Equipment, and no unit uses it.
			if (unitData.job.baseClass == itemData.availableClass || itemData.availableClass == HGC.UnitClass.NONE)
			{
				if (category == BelviriaInventoryMenu.core.category && sub_category == BelviriaInventoryMenu.core.subCategory
				 &&  itemData.category == HGC.ItemCategory.Equipment && string.IsNullOrEmpty(itemSavData.usedByUnitID))
				{
					equipBtn.interactable = true;
					replaceBtn.interactable = true;
				}
				else
				{
					equipBtn.interactable = false;
					replaceBtn.interactable = false;
				}
			}
			else
			{
				equipBtn.interactable = false;
				replaceBtn.interactable = false;
			}
			//Attach Modify Feature
			modifyBtn.gameObject.SetActive(true);
			// Modify needs grade value 2 or more and an Equipment item. Below grade 2,
			// ModifySelectedSavedItem changes nothing.
			if(((int)itemData.grade >= 2) && (itemData.category == HGC.ItemCategory.Equipment)){
				modifyBtn.interactable = true;
			}
			else{
				modifyBtn.interactable = false;
			}


			#region EquipmentEnhance
			enhanceBtn.gameObject.SetActive(true);
			// Enhance stays available until upgradeLevel reaches MAX_EQUIPMENT_UPGRADE_LEVEL. The
			// level-up button is hidden in both branches.
			if (itemSavData.upgradeLevel < BelviriaGameData.MAX_EQUIPMENT_UPGRADE_LEVEL && itemData.category == HGC.ItemCategory.Equipment) {
				enhanceBtn.interactable = true;
				levelUpBtn.gameObject.SetActive(false);
			}
			else {
				enhanceBtn.interactable = false;
				levelUpBtn.gameObject.SetActive(false);
				if(itemData.grade == HGC.GradeTier.Legendary) {
					levelUpBtn.interactable = false;
				}
				else {
					levelUpBtn.interactable = false;
				}
			}
			#endregion

			overlay1.SetActive(true);
			overlay2.SetActive(true);
		} else {
			// With no unit the panel is opened from the inventory, so only smelt and search are
			// shown.
			equipBtn.gameObject.SetActive(false);
			replaceBtn.gameObject.SetActive(false);
			modifyBtn.gameObject.SetActive(false);
			unequipBtn.gameObject.SetActive(false);

			enhanceBtn.gameObject.SetActive(false);
			enhanceBtn.interactable = false;
			levelUpBtn.gameObject.SetActive(false);

			overlay1.SetActive(false);
			overlay2.SetActive(false);

			smeltBtn.gameObject.SetActive(true);
			// Smelt is enabled only for an unequipped item that lists at least one smelted
			// material.
			smeltBtn.interactable = string.IsNullOrEmpty(itemSavData.usedByUnitID) && itemData.smeltedMaterialData != null && itemData.smeltedMaterialData.Length > 0;
			searchBtn.gameObject.SetActive(true);
		}

		if (inventoryCloseButton != null) {
			// The inventory close button is blocked while this panel is open, and Deactivate
			// unblocks it.
			inventoryCloseButton.interactable = false;
		}
	}

	public void Deactivate() {
		selectedSavedItem = null;
		unitData = null;
		selectedItemData = null;

		if (inventoryCloseButton != null) {
			inventoryCloseButton.interactable = true;
		}

		modifyParticle.gameObject.SetActive(false);

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlayCancelSFX();

		// A panel created from resources is handed back by its menu name and its flag is reset.
		// Otherwise it is only hidden.
		if (!IsLoadFromResource) {
			this.gameObject.SetActive(false);
		}
		else {
			IsLoadFromResource = false;
			BelviriaMenuResourcesRef.core.DeactivateMenu(resourceMenuName);
		}
	}

	/// <summary>
	/// Expects unitData to be non-null, since its id is read straight away. The equipment entry is
	/// chosen by the equipmentCategory of the hero info menu's selected item list.
	/// </summary>
	public void OnEquipItem() {
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		BelviriaSaveCharacter savData = playerData.GetCharacterData(unitData.id);
		BelviriaHeroInfoMenu unitInfoMenu = BelviriaHeroInfoMenu.core;

		BelviriaHeroItemList itemList = unitInfoMenu.selectedItemList;
		if (itemList != null && savData != null) {
			BelviriaSaveCharacter.Equipments equip = savData.equipments[(int)itemList.equipmentCategory];
			// Frees the previously equipped item so it shows as unused in the inventory.
			if (equip.data != null)
				equip.data.usedByUnitID = string.Empty;
			itemList.SetData(unitData, selectedSavedItem);
			equip.data = selectedSavedItem;
			selectedSavedItem.usedByUnitID = unitData.id;
			equipBtn.gameObject.SetActive(false);
			replaceBtn.gameObject.SetActive(false);
			unequipBtn.gameObject.SetActive(true);

			// Reloads the inventory list while keeping the scroll position, using the same 1 minus
			// normalized position conversion.
			BelviriaInventoryMenu.core.inventoryScrollview.scroller.ReloadData(1 - BelviriaInventoryMenu.core.inventoryScrollview.scrollRect.verticalNormalizedPosition);

			// Items, then characters, are saved before the final Save call.
			playerData.SaveAllItems();
			playerData.SaveCharacters();
			playerData.Save();
			
			if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial25")) {
				BelviriaMenuEvents.core.ExecuteEvent("Tutorial26");
			}

			playerData.ProgressAchievement("acv_basic_equip", 1);
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
		UpdateAttributeDisplayInHeroesStatusInfo();
	}

	/// <summary>
	/// Returns false when no item list is selected or the unit has no character data.
	/// </summary>
	bool IsUsedEquipmentExist() {
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		BelviriaSaveCharacter savData = playerData.GetCharacterData(unitData.id);
		BelviriaHeroInfoMenu unitInfoMenu = BelviriaHeroInfoMenu.core;

		BelviriaHeroItemList itemList = unitInfoMenu.selectedItemList;
		if (itemList != null && savData != null) {
			BelviriaSaveCharacter.Equipments equip = savData.equipments[(int)itemList.equipmentCategory];
			if (equip.data != null)
				return true;
		}

		return false;
	}

	public void OnUnEquipItem() {
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		BelviriaSaveCharacter savData = playerData.GetCharacterData(unitData.id);
		BelviriaHeroInfoMenu unitInfoMenu = BelviriaHeroInfoMenu.core;

		BelviriaHeroItemList itemList = unitInfoMenu.selectedItemList;
		if (itemList != null && savData != null) {
			BelviriaSaveCharacter.Equipments equip = savData.equipments[(int)itemList.equipmentCategory];
			// Both sides of the link are cleared: the character's equipment entry and the item's
			// owner ID.
			equip.data = null;
			selectedSavedItem.usedByUnitID = string.Empty;

			equipBtn.interactable = true;
			replaceBtn.interactable = true;
			equipBtn.gameObject.SetActive(true);
			replaceBtn.gameObject.SetActive(false);
			unequipBtn.gameObject.SetActive(false);
			itemList.SetData(unitData, null);

			BelviriaInventoryMenu.core.inventoryScrollview.ReloadData(1 - BelviriaInventoryMenu.core.inventoryScrollview.scrollRect.verticalNormalizedPosition);

			playerData.SaveAllItems();
			playerData.SaveCharacters();
			playerData.Save();
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
		UpdateAttributeDisplayInHeroesStatusInfo();
	}

	public void OnEnhanceItem() {
		GameObject m = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuUpgradeEquipment);
		if (m != null ) {
			BelviriaEquipmentUpgradeMenu upgradeMenu = m.GetComponent<BelviriaEquipmentUpgradeMenu>();
			upgradeMenu.IsLoadFromResource = true;
			upgradeMenu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuUpgradeEquipment;
			upgradeMenu.Activate(unitData, selectedItemData, selectedSavedItem);
			if (BelviriaServiceAnalytics.core != null)
				BelviriaServiceAnalytics.core.Log("Debug_" + upgradeMenu.resourceMenuName, "Debug");
		}
		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnLevelUpItem() {
		// The dialog runs ProcessLevelUp on Ok. Cancel has no callback.
		BelviriaDialogController.core.AddDialog(2, string.Empty, "Level Up this item?", 2, new Action(ProcessLevelUp), null, "Ok", "Cancel");
		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	//Smelt
	public void OnSmeltItem() {
		smeltDialog.Activate(selectedSavedItem);

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnSearchItem() {

		searchDialog.Activate(selectedSavedItem);
		
		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	void ProcessLevelUp() {
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

		// Upgrade level goes back to 0 and the grade tier rises by one, for example from tier 2 to
		// tier 3. ModifySelectedSavedItem then rerolls the bonuses for the new tier.
		selectedSavedItem.upgradeLevel = 0;
		int grade = (int)selectedSavedItem.gradeTier;
		grade++;
		selectedSavedItem.gradeTier = (HGC.GradeTier)grade;
		ModifySelectedSavedItem();

		playerData.SaveAllItems();


		if (selectedSavedItem.item.equipmentCategory == HGC.EquipmentCategory.Weapon) {
			modifyParticle.gameObject.SetActive(false);
		}
		else if (selectedSavedItem.item.equipmentCategory == HGC.EquipmentCategory.Armor) {
			modifyParticle.gameObject.SetActive(false);
		}
		// The particle object is switched on after this point whatever the equipment category is.
		modifyParticle.gameObject.SetActive(true);

		BelviriaResource.core.PlaySE(modifySfx);
		// Calling Activate again redraws the name, buttons and description for the new grade.
		Activate(selectedItemData, unitData, selectedSavedItem);
		UpdateAttributeDisplayInHeroesStatusInfo();
		BelviriaInventoryMenu.core.inventoryScrollview.scroller.ReloadData(1 - BelviriaInventoryMenu.core.inventoryScrollview.scrollRect.verticalNormalizedPosition);

		if (BelviriaServiceAnalytics.core != null)
			BelviriaServiceAnalytics.core.Log("LevelUpItem_" + selectedItemData.id, "Debug");
	}

	public void OnModifyItem() {
		BelviriaDialogController.core.AddDialog(2, string.Empty, "Modify this item?", 2, new Action(ProcessModify), null, "Ok", "Cancel");
		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	void ProcessModify() {
		// Switching the object off before on makes it go through activation again even if it was
		// already showing.
		modifyParticle.gameObject.SetActive(false);
		modifyParticle.gameObject.SetActive(true);

		BelviriaResource.core.PlaySE(modifySfx);
		ModifySelectedSavedItem();
		UpdateAttributeDisplayInHeroesStatusInfo();
	}

	/// <summary>
	/// Below grade value 2 nothing changes. Otherwise bonusData is cleared and one bonus is added
	/// for each tier index from 1 to grade minus 1. For example, grade 3 rolls bonuses from
	/// grades[1] and grades[2].
	/// </summary>
	void ModifySelectedSavedItem() {
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		
		int grade = (int)selectedSavedItem.gradeTier;
		if (grade >= 2) {
			SOEquipmentPotentialAttributesData data = SOGameDatabase.core.GetEquipmentPotentialAttributesData(selectedSavedItem.item.subCategory);
			if (data != null) {
				selectedSavedItem.bonusData.Clear();
				for (int i = 1; i < grade; i++) {
					SOEquipmentPotentialAttributesData.Grade targetGrade = data.grades[i];

					float[] multiArr = new float[] { 0.6f, 0.8f, 1f, 1.2f, 1.4f };
					// Random.Range with int bounds excludes the upper bound, so any of the five
					// multipliers can be picked. For example, a base value of 10 times 1.2 gives
					// 12.
					float multi = multiArr[UnityEngine.Random.Range(0, multiArr.Length)];
					BelviriaAttributesBonusData randAttr = targetGrade.randAttributeData[UnityEngine.Random.Range(0, targetGrade.randAttributeData.Length)];
					// A new bonus object is filled from the rolled template, so the scaled value
					// is stored without touching the database entry.
					BelviriaAttributesBonusData attr = new BelviriaAttributesBonusData();
					attr.attributes = randAttr.attributes;
					attr.addType = randAttr.addType;
					attr.fromAttribute = randAttr.fromAttribute;
					attr.value = randAttr.value * multi;
					selectedSavedItem.bonusData.Add(attr);

					playerData.SaveAllItems();
					Activate(selectedItemData, unitData, selectedSavedItem);
				}
			}
		}
	}

	/// <summary>
	/// The status submenu is refreshed only if it exists. The hero info menu is used without a null
	/// check.
	/// </summary>
	public void UpdateAttributeDisplayInHeroesStatusInfo() {
		if (BelviriaHeroSubMenuStatus.core != null)
			BelviriaHeroSubMenuStatus.core.UpdateAttributesDisplay(unitData);
		BelviriaHeroInfoMenu.core.DisplayCurrentUnitEquipment();
	}
}
