/*
 * Drives the hero detail screen. It shows one unit's model, equipment slots, info tabs and select
 * button, and lets the player step through a list of units, open the inventory for a slot, choose
 * the active hero and play a summoning transition. Entry is through the Activate overload that
 * takes the previous GameObject, which calls the data-only Activate that the next and previous
 * buttons also reuse. That Activate resets the tab, rebuilds the browse list when needed, calls
 * UpdateView for the new unit, then selects the requested tab and either keeps or closes the
 * inventory. Most other methods read curDisplayedUnitData and curCharacterDataIndex, so they rely
 * on UpdateView having run for the current unit.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using DG.Tweening;
using HGC;

public class BelviriaHeroInfoMenu : BelviriaMenu
{
	/// <summary>
	/// Indexed by casting HeroMenuInfo to int in Activate, so the array order must match the enum
	/// values.
	/// </summary>
	public BelviriaTabListHeroInfo[] allTabs;

	/// <summary>
	/// Null after DeactivateUI; OnTabSelected ignores a repeat selection of this same tab.
	/// </summary>
	BelviriaTabListHeroInfo currentSelectedTab;
	BelviriaTabListHeroInfo defaultTab;

	/// <summary>
	/// Reset to false on each Activate so the tab chosen there is selected silently; the first
	/// OnTabSelected sets it to true, so later clicks play a sound.
	/// </summary>
	bool playTabClickSound = false;

	/// <summary>
	/// One graphic per unit dataIndex; UpdateView keeps only the matching one active.
	/// </summary>
	public BelviriaUnit[] characterGraphics;

	/// <summary>
	/// Browse list for next and previous; it is rebuilt only when empty, and Activate empties it
	/// when the rebirth filter applies or applied last time.
	/// </summary>
	public List<SOUnitData> displayedUnitData = new List<SOUnitData>();

	bool displayedListIsRebirth = false;

	/// <summary>
	/// Set by UpdateView from the displayed unit's dataIndex and used to pick the active entry of
	/// characterGraphics.
	/// </summary>
	int curCharacterDataIndex = 0;

	/// <summary>
	/// Slot i shows chara.equipments[i], so the character save needs at least as many equipment
	/// entries as there are slots.
	/// </summary>
	public BelviriaHeroItemList[] equipmentSlots;

	SpawnPool uiPool;
	SOUnitData curDisplayedUnitData;
	/// <summary>
	/// The slot whose inventory is open. Activate keeps it across unit changes only while the
	/// inventory stays open.
	/// </summary>
	public BelviriaHeroItemList selectedItemList;

	Vector2 originalCGAnchorPos;

	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static BelviriaHeroInfoMenu core;

	public UnityEngine.UI.Button nextPreviewButton;
	public UnityEngine.UI.Button prevPreviewButton;
	public UnityEngine.UI.Button backBtn;

	public UnityEngine.UI.Button selectCharacterButton;
	public TMPro.TextMeshProUGUI selectButtonText;

	public Transform regulerBasicInfo;
	public Transform regulerBasicPanelInfo;
	public Transform rebirthPanelInfo;
	public bool IsRebirthMode;

	public Transform levelUpParticle;
	public AudioClip levelUpSfx;

	public HeroMenuInfo curMenuInfo;

	public CanvasGroup coverOverlay;

	void Awake()
	{
		core = this;
	}

	public override void Init ()
	{
		base.Init();
	}

	/// <summary>
	/// Runs base activation with the screen to return to, then fills the view and the arrows, and
	/// hides any leftover level-up particle.
	/// </summary>
	public void Activate(GameObject lastActiveGO, SOUnitData data, HeroMenuInfo selectedInfo = HeroMenuInfo.Information, bool rebirthMode = false)
	{
		base.Activate(lastActiveGO);

		IsRebirthMode = rebirthMode;

		Activate(data, selectedInfo, rebirthMode);
		UpdateNextPrevArrow();

		levelUpParticle.gameObject.SetActive(false);
	}

	/// <summary>
	/// Does not call base.Activate, so the next and previous buttons can reuse it to swap units
	/// while the screen is already open.
	/// </summary>
	public void Activate(SOUnitData data, HeroMenuInfo selectedInfo = HeroMenuInfo.Information, bool rebirthMode = false)
	{
		// Deselects the previous tab and nulls currentSelectedTab, so the OnTabSelected call below
		// never stops early on a matching tab.
		DeactivateUI();

		IsRebirthMode = rebirthMode;

		curMenuInfo = selectedInfo;

		regulerBasicInfo.gameObject.SetActive(!IsRebirthMode);
		regulerBasicPanelInfo.gameObject.SetActive(!IsRebirthMode);
		rebirthPanelInfo.gameObject.SetActive(IsRebirthMode);

		playTabClickSound = false;
		curDisplayedUnitData = data;
		DeselectCurrentItemList();

		// Normal to normal keeps the cached list, while entering rebirth mode or leaving a
		// rebirth-built list clears it. In rebirth mode the list is therefore rebuilt on every
		// browse step.
		if(rebirthMode || displayedListIsRebirth)
		{
			displayedUnitData.Clear();
		}
		displayedListIsRebirth = rebirthMode;
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		BelviriaSaveCharacter chara = savePlayer.GetCharacterData(data.id);

		if(displayedUnitData.Count == 0)
		{
			int unitDataLength = SOGameDatabase.core.allUnitData.Length;

			for(int i=0; i<unitDataLength; i++)
			{
				SOUnitData sodata = SOGameDatabase.core.allUnitData[i];

				if(!IsRebirthMode)
				{
					if(sodata.available){
						displayedUnitData.Add(sodata);
					}
				}else{
					// Rebirth list: only available units whose advancementFrom unit is owned by
					// the player.
					if(sodata.advancementFrom != null && sodata.available){

						BelviriaSaveCharacter savedCharacter = savePlayer.GetCharacterData(sodata.advancementFrom.id);
						if(savedCharacter.owned){
							displayedUnitData.Add(sodata);
						}
					}
				}

			}

		}

		UpdateView();

		// Opens the requested tab, or the tab the player was on when browsing.
		defaultTab = allTabs[(int)selectedInfo];
		OnTabSelected(defaultTab);

		//Try Activate the inventory on this part
		GameObject invenMenu = BelviriaMenuResourcesRef.core.GetActiveMenu(BelviriaMenuResourcesRef.MenuName.Canvas_Inventory);
		// The inventory stays open for the new unit only if a slot was selected and the character
		// is discovered and owned. Otherwise the inventory closes and the slot selection is
		// cleared.
		bool deselectEquipButton = true;

		if(invenMenu != null){
			BelviriaInventoryMenu inventoryMenu = invenMenu.GetComponent<BelviriaInventoryMenu>();
			if(inventoryMenu != null){
				if(inventoryMenu.gameObject.activeSelf){
				
					if(selectedItemList != null)
					{
						if(chara.discovered && chara.owned){
							// UpdateView just called Deselected on every slot, so the highlight is
							// restored here. The slot's savData already holds the new unit's item.
							selectedItemList.Selected();
							inventoryMenu.Activate(curDisplayedUnitData, selectedItemList.category, selectedItemList.subCategory, selectedItemList.savData);
							deselectEquipButton = false;
						}else{
							inventoryMenu.Deactivate();
						}
					}else{
						inventoryMenu.Deactivate();
					}

					
				}
			}
		}

		if(deselectEquipButton)
		{
			DeselectCurrentItemList();
			selectedItemList = null;
		}

		// Fetched once, then kept.
		if(uiPool == null)
		{
			uiPool = PoolManager.Pools["UI"];
		}
	}

	/// <summary>
	/// Removes the highlight but keeps the reference, and re-enables the back button that
	/// OnClickEquipmentSlot disables.
	/// </summary>
	public void DeselectCurrentItemList()
	{
		if(selectedItemList != null)
		{
			selectedItemList.Deselected();
		}
		backBtn.interactable = true;
	}

	/// <summary>
	/// Shows the cover and fades it to opaque over 0.5 seconds before opening the spawning scene;
	/// FadeOutCoverOverlay reverses it.
	/// </summary>
	public void SummoningUnit()
	{
		coverOverlay.gameObject.SetActive(true);

		coverOverlay.DOFade(1f, 0.5f).OnComplete(OpenSpawningUnitScene);
	}

	/// <summary>
	/// Opens the spawning menu with this screen as the one to return to, then refreshes the current
	/// tab and redraws with a greeting. Escape is unfrozen even when the graphic has no unit data.
	/// </summary>
	void OpenSpawningUnitScene()
	{
		if(characterGraphics[curCharacterDataIndex].unitData != null)
        {
			GameObject menu = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuUnitSpawningScene);
			if(menu != null){
				BelviriaSpawnUnitAnimation spawningMenu = menu.GetComponent<BelviriaSpawnUnitAnimation>();
				spawningMenu.IsLoadFromResource = true;
				spawningMenu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuUnitSpawningScene;
				spawningMenu.Activate(gameObject, characterGraphics[curCharacterDataIndex].unitData);

				if(BelviriaMainController.core != null){
					BelviriaMainController.core.RefreshPlayerInfo();
				}
			}
			currentSelectedTab.subMenu.Activate(characterGraphics[curCharacterDataIndex].unitData);

			UpdateView(true);
        }

		BelviriaMenu.freezeEscapeBtn = false;
	}

	public void ShowLevelUpEffect()
	{
		BelviriaResource.core.PlaySE(levelUpSfx);
		// Turning it off first restarts the particle even if it is still active from an earlier
		// level-up.
		levelUpParticle.gameObject.SetActive(false);
		levelUpParticle.gameObject.SetActive(true);
		characterGraphics[curCharacterDataIndex].animator.SetAnimation("greeting_"+characterGraphics[curCharacterDataIndex].unitData.animId, false,0,true);
	}

	/// <summary>
	/// Rebuilds the model, equipment slots and select button from the save data and the database
	/// entry for curDisplayedUnitData.
	/// </summary>
	public void UpdateView(bool animateCharacterGreeting = false)
	{
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		BelviriaSaveCharacter chara = savePlayer.GetCharacterData(curDisplayedUnitData.id);
		SOUnitData unitData = SOGameDatabase.core.GetUnitData(curDisplayedUnitData.id);
		curCharacterDataIndex = unitData.dataIndex;

		int charGraphicsLength = characterGraphics.Length;

		for(int i=0; i<charGraphicsLength; i++)
		{
			characterGraphics[i].gameObject.SetActive(i == unitData.dataIndex);
		}

		characterGraphics[curCharacterDataIndex].unitData = unitData;
		characterGraphics[curCharacterDataIndex].SetSkin(curDisplayedUnitData.id);
		characterGraphics[curCharacterDataIndex].Spawn();

		// In normal mode an undiscovered unit is drawn as a dark silhouette (25,25,25); in rebirth
		// mode it always shows in full colour.
		if(!IsRebirthMode)
		{
			characterGraphics[curCharacterDataIndex].animator.SetSpriteColor(
					(!chara.discovered) ? new Color32(25,25,25,255) : new Color32(255,255,255,255)
			);
		}else{
			characterGraphics[curCharacterDataIndex].animator.SetSpriteColor(
					new Color32(255,255,255,255)
			);
		}

		int equipmentSlotsLength = equipmentSlots.Length;

		for(int i=0; i<equipmentSlotsLength; i++)
		{
			equipmentSlots[i].SetData(
					curDisplayedUnitData,
					chara.equipments[i].data
			);

			// Assigned with =, not +=, so repeated UpdateView calls never stack handlers.
			equipmentSlots[i].OnItemClickedDelegate = OnClickEquipmentSlot;

			equipmentSlots[i].Deselected();

			// Slots are visible only for a discovered and owned character.
			equipmentSlots[i].gameObject.SetActive((chara.discovered && chara.owned));
		}

		DisplayCurrentUnitEquipment();

		//change selection stat
		if(savePlayer.usedCharacterID == curDisplayedUnitData.id)
		{
			selectCharacterButton.interactable = false;
			selectButtonText.text = "Selected";
		}else
		{
			selectCharacterButton.interactable = chara.discovered;
			selectButtonText.text = "Select";
		}

		if(animateCharacterGreeting){
			characterGraphics[curCharacterDataIndex].animator.SetAnimation("greeting_"+characterGraphics[curCharacterDataIndex].unitData.animId, false,0,true);
		}

	}

	void SetCurrentViewToLocked()
	{

	}

	/// <summary>
	/// Resets the skin and clears shown equipment before re-adding one piece per slot, so it must
	/// run after the slots received their data.
	/// </summary>
	public void DisplayCurrentUnitEquipment()
	{
		characterGraphics[curCharacterDataIndex].SetSkin(curDisplayedUnitData.id);
		characterGraphics[curCharacterDataIndex].RemoveAllDisplayEquipment();

		int equipmentLength = equipmentSlots.Length;
		for(int i=0; i<equipmentLength; i++)
		{
			characterGraphics[curCharacterDataIndex].SetEquipment(equipmentSlots[i]);
		 }
	}

	/// <summary>
	/// Closes any open item info menu, moves the highlight to the clicked slot, and opens the
	/// inventory for that slot's category. The back button stays disabled until
	/// DeselectCurrentItemList runs.
	/// </summary>
	void OnClickEquipmentSlot(BelviriaHeroItemList itemList)
	{
		//Stop displaying weapon info menu
		GameObject itemInfoMenuGO = BelviriaMenuResourcesRef.core.GetActiveMenu(BelviriaMenuResourcesRef.MenuName.Canvas_InventoryItemInfo);
		if(itemInfoMenuGO != null){
			BelviriaInventoryItemInfoMenu itemMenu = itemInfoMenuGO.GetComponent<BelviriaInventoryItemInfoMenu>();
			if(itemMenu != null){
				if(itemMenu.gameObject.activeSelf){
					itemMenu.Deactivate();
				}
			}
		}

		DeselectCurrentItemList();

		selectedItemList = itemList;
		selectedItemList.Selected();

		BelviriaInventoryMenu inventoryMenu = null;

		GameObject invenMenu = BelviriaMenuResourcesRef.core.GetActiveMenu(BelviriaMenuResourcesRef.MenuName.Canvas_Inventory);

		if(invenMenu != null){
			inventoryMenu = invenMenu.GetComponent<BelviriaInventoryMenu>();
		}

		// No inventory is active yet, so it is loaded from resources and flagged to be tracked
		// under that menu name.
		if(inventoryMenu == null){

			GameObject menu = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_Inventory);
			if(menu != null){
				BelviriaInventoryMenu newInventoryMenu = menu.GetComponent<BelviriaInventoryMenu>();
				newInventoryMenu.IsLoadFromResource = true;
				newInventoryMenu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_Inventory;
				newInventoryMenu.Activate(curDisplayedUnitData, itemList.category, itemList.subCategory, itemList.savData);
			}

		}else{
			inventoryMenu.Activate(curDisplayedUnitData, itemList.category, itemList.subCategory, itemList.savData);
		}

		backBtn.interactable = false;

		if(BelviriaResource.core != null){
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	/// <summary>
	/// Reselecting the current tab returns early, with no redraw and no sound.
	/// </summary>
	public void OnTabSelected(BelviriaTabListHeroInfo selectedTab)
	{
		if(currentSelectedTab != null)
		{
			if(currentSelectedTab == selectedTab)
			{
				return;
			}

			currentSelectedTab.Deselected();
		}

		currentSelectedTab = selectedTab;

		currentSelectedTab.Selected(curDisplayedUnitData);

		if(playTabClickSound)
		{
			if(BelviriaResource.core != null)
			{
				BelviriaResource.core.PlayItemSelectSFX();
			}
		}else
		{
			playTabClickSound = true;
		}
	}

	/// <summary>
	/// Moves one step forward in displayedUnitData. At the last index it stays put but still plays
	/// the sound. If the unit is not in the list, it does nothing.
	/// </summary>
	public void OnNextPreviewTriggered()
	{
		int curIndex = GetCurrentDisplayedIndex(curDisplayedUnitData.id);

		if(curIndex != -1)
		{
			if(curIndex < displayedUnitData.Count-1)
			{
				Activate(displayedUnitData[curIndex+1], currentSelectedTab.category, IsRebirthMode);
			}

			if(BelviriaResource.core != null)
			{
				BelviriaResource.core.PlaySelectSFX();
			}
		}

		UpdateNextPrevArrow();
	}

	public void OnPreviousPreviewTriggered()
	{
		int curIndex = GetCurrentDisplayedIndex(curDisplayedUnitData.id);

		if(curIndex != -1)
		{
			if(curIndex > 0)
			{
				Activate(displayedUnitData[curIndex-1], currentSelectedTab.category, IsRebirthMode);
			}

			if(BelviriaResource.core != null)
			{
				BelviriaResource.core.PlaySelectSFX();
			}
		}

		UpdateNextPrevArrow();
	}

	/// <summary>
	/// With a list of 4, index 0 disables previous and index 3 disables next; a list of 1 disables
	/// both. An id missing from the list leaves the buttons unchanged.
	/// </summary>
	void UpdateNextPrevArrow()
	{
		int curIndex = GetCurrentDisplayedIndex(curDisplayedUnitData.id);

		if(curIndex != -1)
		{
			if(curIndex == 0){
				prevPreviewButton.interactable = false;
			}else{
				prevPreviewButton.interactable = true;
			}

			if(curIndex == displayedUnitData.Count-1)
			{
				nextPreviewButton.interactable = false;
			}else{
				nextPreviewButton.interactable = true;
			}
		}
	}

	/// <summary>
	/// Linear search returning the first index whose id matches, or -1.
	/// </summary>
	int GetCurrentDisplayedIndex(string id)
	{
		int size = displayedUnitData.Count;

		for(int i=0; i<size; i++)
		{
			if(id == displayedUnitData[i].id)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Marks the displayed hero as in use, refreshes the main player info, then writes the
	/// character saves and the player save.
	/// </summary>
	public void SelectCurrentHero()
	{
		if(BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}

		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		savePlayer.SetSelectedCharacter(curDisplayedUnitData.id);

		selectCharacterButton.interactable = false;

		if(BelviriaMainController.core != null){
			BelviriaMainController.core.RefreshPlayerInfo();
		}

		savePlayer.SaveCharacters();
		savePlayer.Save();
	}

	/// <summary>
	/// Also closes an open inventory menu before deselecting the tab.
	/// </summary>
	public override void Deactivate ()
	{
		base.Deactivate();

		GameObject invenMenu = BelviriaMenuResourcesRef.core.GetActiveMenu(BelviriaMenuResourcesRef.MenuName.Canvas_Inventory);

		if(invenMenu != null){
			BelviriaInventoryMenu inventoryMenu = invenMenu.GetComponent<BelviriaInventoryMenu>();
			if(inventoryMenu != null){
				if(inventoryMenu.gameObject.activeSelf){
					inventoryMenu.Deactivate(true);
				}
			}
		}
		DeactivateUI();
	}

	void DeactivateUI()
	{
		if(currentSelectedTab != null)
		{
			currentSelectedTab.Deselected();
		}

		currentSelectedTab = null;
	}

	protected override void DeactivateComplete ()
	{
		base.DeactivateComplete();
	}

	protected override void DeactivateLastGO ()
	{
		base.DeactivateLastGO();
	}


	/// <summary>
	/// Fades the cover to transparent over 0.5 seconds; the completion callback zeroes alpha and
	/// hides it.
	/// </summary>
	public void FadeOutCoverOverlay()
	{
		coverOverlay.DOFade(0, 0.5f).OnComplete(CoverOverlayFadeOutComplete);
	}

	void CoverOverlayFadeOutComplete()
	{
		coverOverlay.alpha = 0;
		coverOverlay.gameObject.SetActive(false);
	}
}
