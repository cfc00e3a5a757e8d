/*
 * Lists achievement rows for the achievements menu, keeping only those whose saved data marks them
 * as shown. LoadData rebuilds the row list for a season and reloads the scroller. The scroller
 * then asks for the row count and for recycled row views. The visibility callback gives each row
 * its data and the menu's claim handler as it comes into view, and drops the handler when it
 * leaves.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// Lists the achievements of one season that the player can see, in database order. The All
/// season lists every season's.
/// </summary>
public class BelviriaAchievementScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaAchievementMenu achievementMenu;

	public SmallList<BelviriaAchievementCellViewData> _data;

	/// <summary>
	/// The delegate and the visibility callback are set again on every load, so the first call also
	/// wires the scroller.
	/// </summary>
	public void LoadData(HGC.AchievementSeason season) {
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		int dataCount = SOGameDatabase.core.allAchievementData.Length;
		// The list is kept and cleared between loads rather than replaced.
		if (_data == null) {
			_data = new SmallList<BelviriaAchievementCellViewData> ();
		} else {
			_data.Clear ();
		}
		for (int i = 0; i < dataCount; i++) {
			SOAchievementData data = SOGameDatabase.core.allAchievementData [i];
			if ((season == HGC.AchievementSeason.All || data.season == season) && savePlayer.GetAchievementSaveData (data.id).showed) {
				BelviriaAchievementCellViewData _cellData = new BelviriaAchievementCellViewData ();
				_cellData.data = data;
				this._data.Add (_cellData);
			}
		}
		scroller.ReloadData ();
	}

	public int GetNumberOfCells (EnhancedScroller scroller) {
		return _data.Count;
	}
	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex) {
		// The view comes back without data; its data is set when it becomes visible.
		BelviriaAchievementCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaAchievementCellView;
		return cellView;
	}

	/// <summary>
	/// The claim callback exists only while the row is visible.
	/// </summary>
	void CellViewVisibilityChanged (EnhancedScrollerCellView cellView) {
		BelviriaAchievementCellView hiCellView = cellView as BelviriaAchievementCellView;
		if (cellView.active) {
			hiCellView.OnClaimItemTriggered = achievementMenu.OnClaimAchievementRewards;
			// dataIndex indexes _data as it stood at the last LoadData.
			hiCellView.SetData (_data [cellView.dataIndex]);
		} else {
			hiCellView.OnClaimItemTriggered = null;
		}
	}
}
