/*
 * Drives an achievement screen where each tab holds one achievement season, and the scroll view
 * lists that season's achievements. Activate publishes the instance through the static core, looks
 * up the "UI" pool once, selects the first tab and refreshes every tab's unclaimed-reward badge.
 * Claiming a cell grants the items of its current incremental level through the rewards menu. It
 * then records and saves the claim and reloads the list. The playTabClickSound flag stays false
 * until the first selection after Activate, so that automatic selection makes no sound, and
 * Deactivate clears the selection and data so the next Activate starts fresh.
 */
using UnityEngine;
using HGC;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using MEC;

public class BelviriaAchievementMenu : BelviriaMenu 
{
	/// <summary>
	/// Set on every Activate, so it refers to the most recently activated menu.
	/// </summary>
	public static BelviriaAchievementMenu core;
	public BelviriaTabListAchievement[] allTabs;
	/// <summary>
	/// Compared by reference in OnAchievementTabSelected to ignore a repeated click on the same
	/// tab; reset to null by Deactivate.
	/// </summary>
	private BelviriaTabListAchievement currentSelectedTab;
	private BelviriaTabListAchievement defaultTab;

	public BelviriaAchievementScrollView achievementScrollView;

	/// <summary>
	/// False right after Activate so the default tab selection is silent; the first selection or
	/// claim flips it to true.
	/// </summary>
	private bool playTabClickSound;

	public BelviriaAchievementCellView selectedCellView;
	public BelviriaAchievementCellViewData selectedCellViewData;

	public BelviriaItemRewardList itemRewardListRoot;

	/// <summary>
	/// Fetched from the pool manager on the first Activate only and kept for later activations.
	/// </summary>
	private PathologicalGames.SpawnPool uiPool;

	public override void Init ()
	{
		base.Init ();
	}

	// Use this for initialization
	public void Activate (GameObject lastActiveGO)
	{
		base.Activate (lastActiveGO, true);

		core = this;

		if (uiPool == null) {
			uiPool = PathologicalGames.PoolManager.Pools ["UI"];
		}

		playTabClickSound = false;
		// allTabs must hold at least one tab, since index 0 is taken as the default without a
		// length check.
		defaultTab = allTabs [0];
		defaultTab.Selected ();
		OnAchievementTabSelected (defaultTab);

		UpdateAllNotificationTabs ();
	}

	public void UpdateAllNotificationTabs ()
	{
		BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData ();

		for (int i = 0, iLength = allTabs.Length; i < iLength; i++) {
			// A tab's badge is shown only when its season has at least one completed achievement
			// whose reward is still unclaimed.
			allTabs [i].notification.SetActive (savPlayer.TotalAchievementThatHasCompletedWithUnclaimedReward (allTabs [i].achievementSeason) > 0);
		}
	}

	/// <summary>
	/// Linear search of the loaded data by id that stops at the first match; if no entry matches,
	/// the scroller is not moved.
	/// </summary>
	private void JumpToIndex (string id)
	{
		for (int i = 0, iLength = achievementScrollView._data.Count; i < iLength; i++) {
			if (achievementScrollView._data [i].data.id == id) {
				achievementScrollView.scroller.JumpToDataIndex (i, 0.4f);
				break;
			}
		}
	}

	public void OnAchievementTabSelected (BelviriaTabListAchievement selectedTab)
	{
		// Reselecting the current tab returns before any reload; otherwise the previous tab is
		// deselected before the new one loads its season.
		if (currentSelectedTab != null) {
			if (currentSelectedTab == selectedTab) {
				return;
			} else {
				currentSelectedTab.Deselected ();
			}
		}

		currentSelectedTab = selectedTab;
		currentSelectedTab.Selected ();
		achievementScrollView.LoadData (currentSelectedTab.achievementSeason);
		// Resets the scroll position after the new season's data replaces the old list.
		achievementScrollView.NormalizePosition ();

		if (playTabClickSound) {
			if (BelviriaResource.core != null) {
				BelviriaResource.core.PlayItemSelectSFX ();
			}
		} else {
			playTabClickSound = true;
		}
	}

	/// <summary>
	/// Called when getting deactivated
	/// </summary>
	public override void Deactivate ()
	{
		base.Deactivate ();

		selectedCellView = null;

		// Clears the list and selected tab so the next Activate rebuilds from the default tab
		// rather than returning early on a stale selection.
		achievementScrollView.RemoveAllData ();

		if (currentSelectedTab != null) {
			currentSelectedTab.Deselected ();
			currentSelectedTab = null;
		}
	}

	public void Notify ()
	{
		// Each notification sign is refreshed only if its singleton exists, so the menu works when
		// those signs are absent.
		if (BelviriaNotifSignAchievement.core != null) {
			BelviriaNotifSignAchievement.core.CheckNotification ();
		}
		if (BelviriaNotifSignMailbox.core != null) {
			BelviriaNotifSignMailbox.core.CheckNotification ();
		}
	}

	public void OnClaimAchievementRewards (BelviriaAchievementCellView cellView)
	{
		selectedCellView = cellView;
		selectedCellViewData = selectedCellView.cellData;

		if (playTabClickSound) {
			if (BelviriaResource.core != null) {
				BelviriaResource.core.PlayItemSelectSFX ();
			}
		} else {
			playTabClickSound = true;
		}

		SOAchievementData achievementData = selectedCellViewData.data;

		BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData ();

		AchievementLevelData currentlyHighestAchievementLevelData;
		//achievement reward incremental
		AchievementLevelData[] incrementalRequirementData = achievementData.incrementalData;
		BelviriaSavePlayer.AchievementSaveData achievementSavingData = savPlayer.GetAchievementSaveData (achievementData.id);
		// incLevel indexes incrementalData directly, so the saved level must be a valid index; the
		// reward granted is the one for the level stored at claim time.
		currentlyHighestAchievementLevelData = incrementalRequirementData [achievementSavingData.incLevel];

		//give reward according to currentlyHighestAchievementLevelData
		int s, sLength;

		sLength = currentlyHighestAchievementLevelData.itemRewards.Length;

		// The rewards menu opens only when the level has items, but the claim is recorded and
		// saved even when the reward list is empty.
		if (sLength > 0) {
			BelviriaRewardsMenu.core.Activate ();

			for (s = 0; s < sLength; s++) {
				BelviriaRewardsMenu.core.AddItem (currentlyHighestAchievementLevelData.itemRewards [s].item, currentlyHighestAchievementLevelData.itemRewards [s].quantity);
			}

			BelviriaRewardsMenu.core.SaveAllItem ();
		}

		// The claim is marked, then the achievement entry and the whole save are written, in that
		// order, before the list is reloaded from the updated data.
		savPlayer.ClaimAchievementReward (selectedCellViewData.data.id);
		savPlayer.SaveAchievement (selectedCellViewData.data.id);
		savPlayer.Save ();

		achievementScrollView.LoadData (currentSelectedTab.achievementSeason);

		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}

		Notify ();

		UpdateAllNotificationTabs ();
	}

	public void UpdateItemView (string id)
	{
		for (int i = 0, iLength = achievementScrollView._data.Count; i < iLength; i++) {
			BelviriaAchievementCellViewData cellData = achievementScrollView._data [i];
		}
	}

	protected override void DeactivateComplete ()
	{
		base.DeactivateComplete ();
	}

	protected override void DeactivateLastGO ()
	{
		base.DeactivateLastGO ();
	}
}
