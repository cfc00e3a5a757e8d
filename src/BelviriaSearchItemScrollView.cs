/*
 * Builds one text row for each place the item in savData can come from, scanning stages, farm
 * seeds, buildings, crafting and trade in that order, then has the scroller rebuild. The list acts
 * as the scroller's delegate, and pooled cell views get their row only through the visibility
 * callback, so GetCellView hands back an unfilled view.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// Lists where an item can be obtained: stages that drop it, farm seeds and buildings that yield
/// it, crafting and the trade store. Rows alternate between two background colours.
/// </summary>
public class BelviriaSearchItemScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public Color evenRowColor = Color.white;
	public Color oddRowColor = new Color(0.85f, 0.85f, 0.85f, 1f);

	public SmallList<BelviriaSearchItemCellViewData> _data;

	/// <summary>
	/// Takes over as delegate on every call and clears the reused list, so rows of an earlier item
	/// never remain; an item with no source leaves the list empty.
	/// </summary>
	public void LoadData(BelviriaSavePlayer.InventorySaveData savData) {
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		if (_data == null) {
			_data = new SmallList<BelviriaSearchItemCellViewData> ();
		} else {
			_data.Clear ();
		}

		SOItemData item = savData.item;
		BelviriaWorldData[] worlds = BelviriaGameData.allWorldData;
		for (int w = 0; w < worlds.Length; w++) {
			for (int c = 0; c < worlds [w].chapterData.Length; c++) {
				BelviriaChapterData chapter = worlds [w].chapterData [c];
				for (int l = 0; l < chapter.levelData.Length; l++) {
					BelviriaMaterialLootsData[] loots = chapter.levelData [l].loots;
					// A null loot table is skipped by the loop test, and the break keeps a level
					// to one row even if it lists the item twice; world "Forest", chapter 2, level
					// 5 gives "Forest Stage 2-5".
					for (int i = 0; loots != null && i < loots.Length; i++) {
						if (loots [i].item == item) {
							AddRow (worlds [w].worldName + " Stage " + chapter.chapterID + "-" + chapter.levelData [l].levelID);
							break;
						}
					}
				}
			}
		}
		for (int s = 0; s < SOGameDatabase.core.allFarmSeedData.Length; s++) {
			SOFarmSeedData seed = SOGameDatabase.core.allFarmSeedData [s];
			if (Contains (seed.loots, item)) {
				AddRow ("Farm: " + seed.seedName);
			}
		}
		for (int b = 0; b < SOGameDatabase.core.allBuildingData.Length; b++) {
			SOBuildingData building = SOGameDatabase.core.allBuildingData [b];
			// Stops at the first upgrade level that drops the item, so a building is listed once
			// however many of its levels drop it.
			for (int u = 0; u < building.upgradeData.Length; u++) {
				if (Contains (building.upgradeData [u].drops, item)) {
					AddRow ("Building: " + building.buildingName);
					break;
				}
			}
		}
		if (item.craftingRequirement != null && item.craftingRequirement.Length > 0) {
			AddRow ("Crafting");
		}
		if (item.tradedMaterialData != null && item.tradedMaterialData.item != null) {
			AddRow ("Trade Store");
		}
		scroller.ReloadData ();
	}

	void AddRow(string text) {
		BelviriaSearchItemCellViewData _cellData = new BelviriaSearchItemCellViewData ();
		_cellData.data = text;
		// The colour comes from the count before adding: the first row (count 0) takes
		// evenRowColor and the second takes oddRowColor.
		_cellData.bgColor = _data.Count % 2 == 0 ? evenRowColor : oddRowColor;
		_data.Add (_cellData);
	}

	static bool Contains(BelviriaMaterialData[] materials, SOItemData item) {
		for (int i = 0; materials != null && i < materials.Length; i++) {
			if (materials [i].item == item) {
				return true;
			}
		}
		return false;
	}

	public int GetNumberOfCells (EnhancedScroller scroller) {
		return _data.Count;
	}
	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex) {
		BelviriaSearchItemCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaSearchItemCellView;
		return cellView;
	}

	void CellViewVisibilityChanged (EnhancedScrollerCellView cellView) {
		if (cellView.active) {
			(cellView as BelviriaSearchItemCellView).SetData (_data [cellView.dataIndex]);
		}
	}
}
