/*
 * Runs the hero list screen. Activate loads the scroll view data, scrolls to a requested or
 * remembered unit and advances tutorial events. Tapping a hero records the selection and opens the
 * hero info menu, creating it from resources when no instance exists yet. Assigning puts the
 * hero's save record into the first empty formation slot; unassigning clears the slot that holds
 * that unit. Both write the change into the player's save data at currentFormationIndex, then
 * re-sort and re-position the slot list. The static core, set in Awake, lets other menus reach the
 * instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class BelviriaHeroesMenu : BelviriaMenu {
	public BelviriaHeroesScrollView heroesScrollview = null;
	bool playTabClickSound = false;

	/// <summary>
	/// Read by Activate when no unit ID is passed, to choose which hero to scroll to.
	/// </summary>
	public SOUnitData currentUnitData = null;
	public BelviriaHeroItem selectedUnitItem = null;
	public BelviriaHeroesCellViewData selectedCellViewData = null;

	private SpawnPool uiPool = null;

	/// <summary>
	/// Slot widgets for the current formation. A slot counts as empty when its savData is null, and
	/// the sort methods reorder this list and also set each slot's screen position from its new
	/// index.
	/// </summary>
	public List<BelviriaHeroSlotList> activeHeroSlots = null;
	public BelviriaHeroSlotList selectedHeroSlotList = null;
	/// <summary>
	/// Index into playerData.heroSlotSaveData that assign and unassign write into.
	/// </summary>
	public int currentFormationIndex = 0;

	public static BelviriaHeroesMenu core = null;

	void Awake() {
		core = this;
	}

	public override void Init() {
		base.Init();
	}

	public void Activate(GameObject lastActiveGO, string selectedUnitID = "") {
		base.Activate(lastActiveGO);

		// Looked up once and then cached for later activations.
		if (uiPool == null)
			uiPool = PoolManager.Pools["UI"];
		playTabClickSound = false;
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

        // Data has to be loaded before JumpToIndex, because JumpToIndex searches
        // heroesScrollview._data.
        heroesScrollview.LoadData(selectedUnitID);
        heroesScrollview.NormalizePosition();
        
		// An empty ID means the caller did not ask for a unit, so the view returns to the last
		// viewed unit. If the ID is not found, JumpToIndex leaves the scroll position where it is.
		if (currentUnitData != null && selectedUnitID == string.Empty) {
			JumpToIndex(currentUnitData.id);
		} else {
			JumpToIndex(selectedUnitID);
		}

		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial16_2")) {
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial17");
		}
		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial21_2")) {
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial22");
		}
	}

	void OnEnable() {
		if (selectedUnitItem != null) {
			Debug.Log("Enable Triggered !!");
			// ScrollRect's verticalNormalizedPosition is 1 at the top, so 1 minus it gives a value
			// measured from the top. For example, 0.75 becomes 0.25. Reloading this way keeps the
			// list where the user left it.
			heroesScrollview.ReloadData(1 - heroesScrollview.scrollRect.verticalNormalizedPosition);
		}
	}
	
	#region HeroesSlot
	void OnClickHeroesSlot(BelviriaHeroSlotList heroList) {
		// The previous slot is deselected first, so only one slot shows as selected.
		DeselectCurrentHeroSlot();
		selectedHeroSlotList = heroList;
		selectedHeroSlotList.Selected();
		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void DeselectCurrentHeroSlot() {
		if (selectedHeroSlotList != null)
			selectedHeroSlotList.Deselected();
	}
	#endregion

	/// <summary>
	/// Each entry of _data is a row holding several hero entries. The jump goes to the row index i,
	/// not the hero's position, with a 0.4 scroller offset and no tween. It stops at the first
	/// match.
	/// </summary>
	void JumpToIndex(string id) {
		int i;

		for (i = 0; i < heroesScrollview._data.Count; i++) {
			for (int j = 0; j < heroesScrollview._data[i].data.Count; j++)
			{
				if (heroesScrollview._data[i].data[j].id == id) {
					heroesScrollview.scroller.JumpToDataIndex(dataIndex: i, scrollerOffset: 0.4f, cellOffset: 0, useSpacing: true, tweenType:EnhancedUI.EnhancedScroller.EnhancedScroller.TweenType.immediate);
					return;
				}
			}
		}
	}

	public override void Deactivate() {
		base.Deactivate();
		DeselectCurrentHeroSlot();

		// Cleared so that OnEnable does not reload the list for a stale selection.
		selectedUnitItem = null;

		heroesScrollview.RemoveAllData();
	}

	public void OnClickHeroItem(BelviriaHeroItem item) {
		SOUnitData unitData = item.itemData;
		selectedUnitItem = item;
		selectedCellViewData = selectedUnitItem.cellData;

		// With no info menu instance, one is created from resources and flagged IsLoadFromResource
		// with its menu name, so it can be torn down through the resource reference. Otherwise the
		// existing instance is reused.
		if(BelviriaHeroInfoMenu.core == null){
			GameObject go = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuHeroInfo);
			if (go != null) {
                BelviriaHeroInfoMenu menu = go.GetComponent<BelviriaHeroInfoMenu>();
                menu.IsLoadFromResource = true;
                menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuHeroInfo;
                menu.Activate(this.gameObject, unitData, HGC.HeroMenuInfo.Information);
            }
		}
		else{
			BelviriaHeroInfoMenu.core.Activate(this.gameObject, unitData, HGC.HeroMenuInfo.Information);
		}
		
		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Returns false for an empty list.
	/// </summary>
	public bool IsAnyAvailableHeroSlot() {
		int j, k = activeHeroSlots.Count;
		for (j = 0; j < k; j++) {
			if (activeHeroSlots[j].savData == null)
				return true;
		}
		return false;
	}

	void UpdateAllAssignButton() {
		int i;
		int itemCount = heroesScrollview._data.Count;

		bool isAnyAvailableHeroSlot = IsAnyAvailableHeroSlot();
		for (i = 0; i < itemCount; i++) {
			// Only rows whose cell view exists and is currently active are visited.
			if (heroesScrollview._data[i].cellView != null && heroesScrollview._data[i].cellView.gameObject.activeSelf) {
				int j;
				int k = heroesScrollview._data[i].cellView.items.Length;
				for (j = 0; j < k; j++) {
				}
			}
		}
	}

	public void OnAssignHero(BelviriaHeroItem item) {
		SOUnitData unitData = item.itemData;
		int j, k = activeHeroSlots.Count;
		BelviriaHeroSlotList heroSlot = null;
		// Sorting puts empty slots after filled ones, so this finds the first free slot after the
		// filled ones.
		for (j = 0; j < k; j++) {
			if (activeHeroSlots[j].savData == null) {
				heroSlot = activeHeroSlots[j];
				break;
			}
		}

		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		if (heroSlot != null) {
			BelviriaSaveCharacter savData = playerData.GetCharacterData(unitData.id);
			heroSlot.SetData(savData, currentFormationIndex);
			// Uses the slot's own slotIndex, not its list position, because sorting reorders the
			// list.
			playerData.heroSlotSaveData[currentFormationIndex].unit[heroSlot.slotIndex] = savData;

			SortHeroSlotListBasedOnLevel();
			UpdateAllAssignButton();
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}
	
	/// <summary>
	/// Ranks by level plus star times 100, highest first. For example, level 35 with 2 stars scores
	/// 235. Empty slots count as 0.
	/// </summary>
	class SortHeroSlotBasedOnLevel : IComparer<BelviriaHeroSlotList>
	{
		public int Compare(BelviriaHeroSlotList _objA, BelviriaHeroSlotList _objB)
		{
			int a = 0;
			int b = 0;
			if (_objA.savData != null)
				a = _objA.savData.level + (_objA.savData.star * 100);
			if (_objB.savData != null)
				b = _objB.savData.level + (_objB.savData.star * 100);
			return b.CompareTo(a);
		}
	}

	/// <summary>
	/// Orders by the job's formationIndex, lowest first, with empty slots counted as 0.
	/// </summary>
	class SortHeroSlotBasedOnClassFormation : IComparer<BelviriaHeroSlotList>
	{
		public int Compare(BelviriaHeroSlotList _objA, BelviriaHeroSlotList _objB)
		{
			int a = 0;
			int b = 0;
			if (_objA.savData != null)
				a = _objA.savData.unitData.job.formationIndex;
			if (_objB.savData != null)
				b = _objB.savData.unitData.job.formationIndex;
				
			return a.CompareTo(b);
		}
	}
	/// <summary>
	/// Swaps neighbouring slots pass after pass until a pass makes no swap, giving a descending
	/// order by level plus star times 100. Empty slots score -1, so they land after every filled
	/// slot, and ties keep their order.
	/// </summary>
	void SortHeroSlotListBasedOnLevel() {
		int i, j = activeHeroSlots.Count;

		bool flag = true;
		do {
			flag = true;
			for (i = 0; i < j; i++) {
				if (i < j - 1) {
					int n1 = -1;
					int n2 = -1;
					if (activeHeroSlots[i].savData != null)
						n1 = activeHeroSlots[i].savData.level + (activeHeroSlots[i].savData.star * 100);
					if (activeHeroSlots[i + 1].savData != null)
						n2 = activeHeroSlots[i + 1].savData.level + (activeHeroSlots[i + 1].savData.star * 100);
					if (n1 < n2) {
						BelviriaHeroSlotList currList = activeHeroSlots[i];
						activeHeroSlots[i] = activeHeroSlots[i + 1];
						activeHeroSlots[i + 1] = currList;
						flag = false;
					}
				}
			}
		} while (!flag);
		

		for (i = 0; i < j; i++) {
			// Stacks slots downward 147 units apart: index 0 at y 160, 1 at y 13, 2 at y -134.
			activeHeroSlots[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(70, 160 - (i * 147));
		}
	}
	
	/// <summary>
	/// Same pass-until-no-swap ordering as above, but by formationIndex from highest to lowest,
	/// with empty slots at -1 placed last.
	/// </summary>
	void SortHeroSlotListBasedOnClassFormation() {
		int i, j = activeHeroSlots.Count;
		
		bool flag = true;
		do {
			flag = true;
				for (i = 0; i < j; i++) {
				if (i < j - 1) {
					int n1 = -1;
					int n2 = -1;
					if (activeHeroSlots[i].savData != null)
						n1 = activeHeroSlots[i].savData.unitData.job.formationIndex;

					if (activeHeroSlots[i + 1].savData != null)
						n2 = activeHeroSlots[i + 1].savData.unitData.job.formationIndex;
					if (n1 < n2) {
						BelviriaHeroSlotList currList = activeHeroSlots[i];
						activeHeroSlots[i] = activeHeroSlots[i + 1];
						activeHeroSlots[i + 1] = currList;
						flag = false;
					}
				}
			}
		} while (!flag);
		
		for (i = 0; i < j; i++) {
			activeHeroSlots[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(70, 160 - (i * 147));
		}
	}

	public void OnUnassignHero(BelviriaHeroItem item) {
		SOUnitData unitData = item.itemData;
		int j, k = activeHeroSlots.Count;
		BelviriaHeroSlotList heroSlot = null;
		for (j = 0; j < k; j++) {
			// Finds the slot holding this unit by comparing unit IDs.
			if ((activeHeroSlots[j].savData != null) && (activeHeroSlots[j].savData.unitData.id == unitData.id)) {
				heroSlot = activeHeroSlots[j];
				break;
			}
		}

		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		if (heroSlot != null) {
			playerData.heroSlotSaveData[currentFormationIndex].unit[heroSlot.slotIndex] = null;
			heroSlot.SetData(null, currentFormationIndex);

			// Re-sorting moves the newly emptied slot to the end of the list.
			SortHeroSlotListBasedOnLevel();
			UpdateAllAssignButton();
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	protected override void DeactivateComplete() {
		base.DeactivateComplete();

	}

	protected override void DeactivateLastGO() {
		base.DeactivateLastGO();
	}
}
