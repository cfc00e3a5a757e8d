using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Pop-up listing the rewards just won. Callers open it, add each item, then call SaveAllItem,
/// which gives the added items to the player and saves the inventory. Items added while it is
/// already open join the ones shown.
/// </summary>
public class BelviriaRewardsMenu : BelviriaCustomDialog
{
	public static BelviriaRewardsMenu core;

	public Transform rewardsTF;
	public BelviriaRewardItem rewardItemRoot;

	/// <summary>
	/// Runs each time the menu closes.
	/// </summary>
	public Action OnDeactivateHandler;

	private List<BelviriaRewardItem> rewardItems = new List<BelviriaRewardItem>();
	private List<BelviriaRewardItem> unsavedItems = new List<BelviriaRewardItem>();
	private SpawnPool uiPool;

	/// <summary>
	/// The menu starts hidden; core stays set while it is.
	/// </summary>
	void Awake()
	{
		core = this;
		gameObject.SetActive(false);
	}

	public override void Activate()
	{
		if (!gameObject.activeSelf) {
			RemoveAllRewards();
		}
		base.Activate();
	}

	public void AddItem(SOItemData item, int quantity)
	{
		uiPool = PoolManager.Pools["UI"];
		BelviriaRewardItem rewardItem = uiPool.Spawn(rewardItemRoot.transform).GetComponent<BelviriaRewardItem>();
		rewardItem.transform.SetParent(rewardsTF, false);
		rewardItem.transform.localScale = Vector3.one;
		rewardItem.SetItemData(item, quantity);
		rewardItems.Add(rewardItem);
		unsavedItems.Add(rewardItem);
	}

	public void SaveAllItem()
	{
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		for (int i = 0; i < unsavedItems.Count; i++) {
			savePlayer.GetNewItemData(unsavedItems[i].itemData.id, unsavedItems[i].quantity);
		}
		unsavedItems.Clear();
		savePlayer.SaveAllItems();
		if (BelviriaMainController.core != null) {
			BelviriaMainController.core.RefreshPlayerInfo();
		}
	}

	public void OKBtnTriggered()
	{
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX();
		}
		Deactivate();
	}

	public override void Deactivate()
	{
		base.Deactivate();
		if (OnDeactivateHandler != null) {
			OnDeactivateHandler();
		}
	}

	void RemoveAllRewards()
	{
		for (int i = 0; i < rewardItems.Count; i++) {
			uiPool.Despawn(rewardItems[i].transform);
		}
		rewardItems.Clear();
		unsavedItems.Clear();
	}
}
