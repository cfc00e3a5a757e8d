/*
 * Runs a black market screen whose listing is an entry from SOGameDatabase that rotates on a
 * BelviriaTimeSync countdown. Selecting a tab starts the timer from the saved elapsed value and
 * encrypted date. When no time remains, it picks a different random listing, saves it with the
 * full refresh time and restarts the timer. Timer callbacks keep the countdown label and diamond
 * price current, persist progress when disabled and rebuild the tab when re-enabled or finished.
 * Rerolls cost diamonds priced from the timer's value and force the countdown to finish, while
 * purchases deduct the item's price in golds, diamonds or another item, grant it through the
 * rewards menu and save.
 */
using UnityEngine;
using HGC;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System;
using TMPro;
using MEC;
using UnityEngine.UI;

public class BelviriaBlackMarketMenu : BelviriaMenu 
{
	public BelviriaTabListBlackMarket[] allTabs;
	private BelviriaTabListBlackMarket currentSelectedTab;
	private BelviriaTabListBlackMarket defaultTab;

	public BelviriaBlackMarketScrollView blackMarketScrollView;

	private bool playTabClickSound;

	public TextMeshProUGUI rerollText;
	public TextMeshProUGUI rerollPriceText;

	public Button rerollBtn;
	public TextMeshProUGUI rerollDiamondPrice;

	public BelviriaTimeSync timeSync;

	/// <summary>
	/// Cached in Activate and used by tab selection, the timer callbacks and ProccessReroll.
	/// </summary>
	private BelviriaSavePlayer savPlayer;

	/// <summary>
	/// The listing on screen; its id is saved together with the timer value whenever progress is
	/// stored.
	/// </summary>
	private SOBlackMarketData currentBlackMarketData;

	/// <summary>
	/// Set when a buy is requested and read later by ConfirmPurchase after the dialog is confirmed.
	/// </summary>
	private BelviriaBlackMarketCellViewData selectedItemData;

	public override void Init ()
	{
		base.Init ();
	}

	// Use this for initialization
	public void Activate (GameObject lastActiveGO)
	{
		base.Activate (lastActiveGO, true);

		savPlayer = BelviriaUserData.GetSelectedPlayerData ();

		playTabClickSound = false;
		// allTabs must hold at least one tab; index 0 is the default, and EnableCallback also
		// falls back to it.
		defaultTab = allTabs [0];
		defaultTab.Selected ();
		OnBlackMarketTabSelected (defaultTab);
		blackMarketScrollView.NormalizePosition ();

		BelviriaMenuEvents.core.ExecuteEvent ("Tutorial31_2");
	}

	/// <summary>
	/// Called when getting deactivated
	/// </summary>
	public override void Deactivate ()
	{
		base.Deactivate ();

		if (currentSelectedTab != null) {
			currentSelectedTab.Deselected ();
		}

		currentSelectedTab = null;
	}

	public void OnBlackMarketTabSelected (BelviriaTabListBlackMarket selectedTab)
	{
		if (currentSelectedTab != null) {
			if (currentSelectedTab == selectedTab) {
				return;
			} else {
				currentSelectedTab.Deselected ();
			}
		}

		currentSelectedTab = selectedTab;
		currentSelectedTab.Selected ();

		#region Get Last Blackmarket

		string lastBlackMarketID = savPlayer.lastBlackMarketID;
		bool needReroll = false;

		Debug.Log ("Last Blackmarket ID : " + lastBlackMarketID);

		// The timer resumes from the saved elapsed value and date, and the seven arguments wire
		// this menu's four callbacks into it.
		timeSync.Initialize (
			savPlayer.blackMarketReRollElapsed,
			savPlayer.blackMarketEncryptedDate,
			false,
			EnableCallback,
			DisableCallback,
			TickCallback,
			CompleteCallback
		);

		float elapsed = timeSync.CalculateElapsedBasedOnLastTimeDate ();

		// Zero or less means the listing is due for refresh, so the value is clamped to 0 for the
		// label and price and the timer is stopped before a new listing is drawn.
		if (elapsed <= 0) {
			elapsed = 0;
			needReroll = true;

			timeSync.DeInitialized ();
		}

		rerollText.text = "Re Roll in " + BelviriaMath.GetSmartElapsedWithTimeFormat (elapsed, true);
		rerollPriceText.text = BelviriaGameData.GetDiamondPriceBasedOnTime (elapsed).ToString ();


		// Starts from the saved listing; it is replaced below only when a reroll is needed.
		currentBlackMarketData = SOGameDatabase.core.GetBlackMarketData (lastBlackMarketID);

		SOBlackMarketData blackMarketData = null;

		if (needReroll) {
			bool found = false;

			// Random.Range with ints excludes the upper bound, so any index can be drawn; draws
			// are repeated until the id differs from the last one, e.g. with entries A, B, C and
			// last B, only A or C is accepted.
			do {
				found = false;

				blackMarketData = SOGameDatabase.core.allBlackMarketData [UnityEngine.Random.Range (0, 
					                  SOGameDatabase.core.allBlackMarketData.Length)];

				if (blackMarketData.id != lastBlackMarketID) {
					found = true;
				}
			} while (!found);

			currentBlackMarketData = blackMarketData;

			// New item data is saved with the full refresh time before the timer is initialized
			// again, so the restarted countdown reads the fresh values.
			savPlayer.InitializeBlackMarketItemData (currentBlackMarketData);
			savPlayer.SaveBlackMarketData (currentBlackMarketData.id, BelviriaGameData.BLACKMARKET_REFRESH_TIME);
			savPlayer.Save ();

			//reinitialized the time sync
			timeSync.Initialize (
				savPlayer.blackMarketReRollElapsed,
				savPlayer.blackMarketEncryptedDate,
				false,
				EnableCallback,
				DisableCallback,
				TickCallback,
				CompleteCallback
			);

			elapsed = timeSync.CalculateElapsedBasedOnLastTimeDate ();

			lastBlackMarketID = currentBlackMarketData.id;

			Debug.Log ("NEW Blackmarket ID : " + lastBlackMarketID);
		}
		#endregion

		//load scrollview accordingly, bisa dari database atau dari userdata

		blackMarketScrollView.LoadData (currentBlackMarketData);
		blackMarketScrollView.NormalizePosition ();

		// Only user-driven selections play the sound; the first call after Activate or
		// CompleteCallback just arms the flag.
		if (playTabClickSound) {
			if (BelviriaResource.core != null) {
				BelviriaResource.core.PlayItemSelectSFX ();
			}
		} else {
			playTabClickSound = true;
		}
	}

	/// <summary>
	/// Stores the listing id with the current timer value so the countdown can resume later, then
	/// stops the timer and re-arms EnableCallback.
	/// </summary>
	public void DisableCallback ()
	{
		//store it
		savPlayer.SaveBlackMarketData (currentBlackMarketData.id, timeSync.timeElapsed);
		savPlayer.Save ();

		timeSync.DeInitialized ();
		//reset the callback
		timeSync.SetEnableCallback (EnableCallback);
	}

	void EnableCallback ()
	{
		// Clearing the selection first stops OnBlackMarketTabSelected from returning early, so the
		// first tab is rebuilt and the timer recomputed.
		currentSelectedTab = null;
		timeSync.DeInitialized ();
		OnBlackMarketTabSelected (allTabs [0]);
	}

	public void TickCallback ()
	{
		// Label and price are recomputed from the timer on every tick, so the reroll cost follows
		// the countdown.
		rerollText.text = "Re Roll in " + BelviriaMath.GetSmartElapsedWithTimeFormat (timeSync.timeElapsed, true);
		rerollPriceText.text = BelviriaGameData.GetDiamondPriceBasedOnTime (timeSync.timeElapsed).ToString ();

		//when shop is moved to hud console, then this is unnecessary
		if (timeSync.finishCallback == null) {
			timeSync.SetFinishCallback (CompleteCallback);
		}
	}

	public void CompleteCallback ()
	{
		// The current tab is kept, then the selection is cleared so reselecting it runs the full
		// refresh path, which rerolls when the recomputed time is zero or less.
		BelviriaTabListBlackMarket tmpTab = currentSelectedTab;
		playTabClickSound = false;

		if (currentSelectedTab != null) {
			currentSelectedTab.Deselected ();
		}
		
		currentSelectedTab = null;
		OnBlackMarketTabSelected (tmpTab);

		if (BelviriaDialogController.core != null) {
			BelviriaDialogController.core.AddDialog (
				(byte)BelviriaDialogAnatomy.TEMPLATE_ID.TextWithOk,
				string.Empty,
				"Black Market is just Refreshed",
				1
			);
		}
	}

	public void OnReRollBlackMarketBtnTriggered ()
	{
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}

		BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData ();
		
		// The price is checked before asking for confirmation; with too few diamonds, the dialog
		// offers the premium shop instead.
		if (savPlayer.diamonds >= BelviriaGameData.GetDiamondPriceBasedOnTime (timeSync.timeElapsed)) {
			BelviriaDialogController.core.AddDialog (
				(byte)BelviriaDialogAnatomy.TEMPLATE_ID.TextWithSure,
				string.Empty,
				"Reroll Black Market list now?",
				2,
				ProccessReroll
			);
		} else {
			BelviriaDialogController.core.AddDialog (
				(byte)BelviriaDialogAnatomy.TEMPLATE_ID.TextWithSure,
				string.Empty,
				"Insufficient Diamonds!\nGo to Premium Shop?",
				2,
				BelviriaMainController.core.OnMoreDiamondBtnTriggered
			);
		}
	}

	private void ProccessReroll ()
	{
		// The price is recomputed at confirmation because the timer keeps running while the dialog
		// is open.
		int cost = BelviriaGameData.GetDiamondPriceBasedOnTime (timeSync.timeElapsed);

		if (savPlayer.diamonds >= cost) {
			Debug.Log (timeSync.finishCallback);
			// The countdown is ended before diamonds are deducted and saved.
			timeSync.ForceFinish ();

			savPlayer.diamonds -= cost;

			savPlayer.SaveDiamond ();
			savPlayer.Save ();

			BelviriaResource.core.PlayGetGoldSFX ();

			if (BelviriaMainController.core != null) {
				BelviriaMainController.core.RefreshPlayerInfo ();
			}

			if (BelviriaServiceAnalytics.core != null) {
				BelviriaServiceAnalytics.core.Log ("ReRoll_BlackMarket");
			}
		} else {
			BelviriaDialogController.core.AddDialog (
				(byte)BelviriaDialogAnatomy.TEMPLATE_ID.TextWithSure,
				string.Empty,
				"Insufficient Diamonds!\nGo to Premium Shop?",
				2,
				BelviriaMainController.core.OnMoreDiamondBtnTriggered
			);
		}
	}

	public void OnBuyBlackMarketContentItem (BelviriaBlackMarketCellViewData cellData)
	{
		selectedItemData = cellData;

		BelviriaDialogController.core.AddDialog (
			(byte)BelviriaDialogAnatomy.TEMPLATE_ID.TextWithSure,
			string.Empty,
			"Purchase this item?",
			2,
			ConfirmPurchase
		);
		BelviriaResource.core.PlaySelectSFX ();
	}

	private void ConfirmPurchase ()
	{
		BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData ();

		BelviriaMaterialData costData = selectedItemData.data.price;

		// The price currency decides what is charged: golds and diamonds reduce the wallet fields,
		// and any other item is consumed from the inventory.
		if (costData.item.subCategory == ItemSubCategory.Golds) {
			savPlayer.golds -= costData.quantity;
		} else if (costData.item.subCategory == ItemSubCategory.Diamonds) {
			savPlayer.diamonds -= costData.quantity;
		} else {
			savPlayer.UseItemData (costData.item.id, costData.quantity);
		}

		savPlayer.BuyBlackMarketItem (selectedItemData.data.item.id, 1);

		BelviriaRewardsMenu.core.Activate ();

		BelviriaRewardsMenu.core.AddItem (selectedItemData.data.item, 1);

		BelviriaRewardsMenu.core.SaveAllItem ();

		// Both currencies and the listing state with the current timer value are written
		// regardless of which one paid.
		savPlayer.SaveGold ();
		savPlayer.SaveDiamond ();
		savPlayer.SaveBlackMarketData (currentBlackMarketData.id, timeSync.timeElapsed);

		savPlayer.Save ();

		// ScrollRect's vertical position is 1 at the top, so 1 minus it gives a top-based factor
		// (top: 1 → 0) that keeps the list near the same place after reload.
		blackMarketScrollView.ReloadData (1 - blackMarketScrollView.scrollRect.verticalNormalizedPosition);

		if (BelviriaMainController.core != null) {
			BelviriaMainController.core.RefreshPlayerInfo ();
		}

		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlayGetGoldSFX ();
		}

		if (BelviriaServiceAnalytics.core != null) {
			BelviriaServiceAnalytics.core.Log ("Buying_BlackMarket");
		}

		//progress achievement
		savPlayer.ProgressAchievement ("acv_market_buy", 1, 0);
	}
}
