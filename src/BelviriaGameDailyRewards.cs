/*
 * Shows a seven-day login reward calendar and sends the chosen day's reward to the mailbox.
 * UpdateDisplay first advances the saved attendance count when a new day has begun, then paints
 * each day slot as claimed, claimable, coming next or locked. GetReward remembers the pressed slot
 * and opens a confirm dialog, telling it whether a rewarded video is available. ExecuteGetReward
 * sends the reward, doubled if DoubleRewardAccepted ran first, marks the day claimed and repaints.
 */
using UnityEngine;
using TMPro;

public class BelviriaGameDailyRewards : BelviriaCustomDialog {

	public const int MAX_DAYS = 7;

	public BelviriaDailyRewardsItem[] rewardsItem;

	public Sprite bgClaimedSprite;
	public Sprite bgEnabledSprite;
	public Sprite bgDisabledSprite;
	public Sprite textBoxNormalSprite;
	public Sprite textBoxHighlightSprite;

	public TextMeshProUGUI dayDetailedInfoText;

	public static BelviriaGameDailyRewards core;

	private BelviriaDailyRewardsItem selectedItem;

	public BelviriaDoubleRewardNotif dailyRewardConfirmDialog;

	/// <summary>
	/// Reward multiplier: 1 normally, 2 after a watched video; set back to 1 after each claim.
	/// </summary>
	private int bonusMultiplier = 1;

	void Awake ()
	{
		core = this;
	}

	[ContextMenu ("Activate")]
	public override void Activate ()
	{
		base.Activate ();
		bonusMultiplier = 1;
		UpdateDisplay ();

		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}
	}

	void UpdateDisplay ()
	{
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData ();

		if (savePlayer.IsNewDayDetected) {
			// Attendance moves forward one day unless day 7 is reached with rewards still
			// unclaimed. Once day 7 is fully claimed, the cycle wraps: the count is set to 0,
			// rewards are reset, and the increment makes it day 1.
			if ((savePlayer.daysAttended != MAX_DAYS) || (savePlayer.daysAttended == MAX_DAYS && !savePlayer.IsThereAnyUnclaimedRewards ())) {
				if (savePlayer.daysAttended == MAX_DAYS) {
					savePlayer.daysAttended = 0;
					savePlayer.ResetAllDailyRewards ();
				}

				savePlayer.daysAttended++;
				savePlayer.ReInitializeDailyRewardDates ();

				savePlayer.SaveDailyRewards ();
				savePlayer.Save ();
			}
			
		}

		// The same advance rule, triggered when the time until the next reward is a whole day or
		// more.
		if (savePlayer.GetNextRewardTimeSpan ().Days >= 1) {
			if ((savePlayer.daysAttended != MAX_DAYS) || (savePlayer.daysAttended == MAX_DAYS && !savePlayer.IsThereAnyUnclaimedRewards ())) {
				if (savePlayer.daysAttended == MAX_DAYS) {
					savePlayer.daysAttended = 0;
					savePlayer.ResetAllDailyRewards ();
				}

				savePlayer.daysAttended++;
				savePlayer.ReInitializeDailyRewardDates ();

				savePlayer.SaveDailyRewards ();
				savePlayer.Save ();
			}
		}

		dayDetailedInfoText.text = "Days Attended : " + savePlayer.daysAttended + " Day(s)";

		// Slot index i is day i + 1, and index daysAttended - 1 is today.
		for (int i = 0; i < MAX_DAYS; i++) {
			int day = i + 1;
			BelviriaDailyRewardsItem ri = rewardsItem [i];
			SODailyRewardData rData = SOGameDatabase.core.GetDailyRewardData (day);

			ri.indexInArray = i;
			ri.dayInfo.text = "Day " + day;
			ri.SetData (rData);

			if (i == savePlayer.daysAttended - 1) {

				if (savePlayer.dailyRewardData [i].claimed) {
					ri.Obtained ();
				} else {
					ri.Enabled ();
				}

				// Tomorrow's slot index equals daysAttended; after day 7 it wraps to slot 0, and
				// that slot is shown only when nothing is left unclaimed.
				int tomorrowRewardID = savePlayer.daysAttended;

				if (tomorrowRewardID >= MAX_DAYS) {
					tomorrowRewardID = 0;
				}

				if (tomorrowRewardID != 0 || (tomorrowRewardID == 0 && !savePlayer.IsThereAnyUnclaimedRewards ())) {

					ri = rewardsItem [tomorrowRewardID];
					SODailyRewardData tomorrowRData = SOGameDatabase.core.GetDailyRewardData (tomorrowRewardID + 1);

					ri.indexInArray = tomorrowRewardID;
					ri.dayInfo.text = "Day " + (tomorrowRewardID + 1);
					ri.SetData (tomorrowRData);

					ri.EnabledWithDelay ();

					// Skips tomorrow's slot so the loop does not repaint it as locked. With
					// daysAttended 3, slot 2 is today, slot 3 (day 4) is shown with a delay, and
					// slots 4 to 6 are locked.
					i++;
				}
			
			} else if (i < savePlayer.daysAttended - 1) {
				
				if (savePlayer.dailyRewardData [i].claimed) {
					ri.Obtained ();
				} else {
					ri.Enabled ();
				}

			} else {
				// Days beyond tomorrow are locked.
				ri.Disabled ();
			}

		}
		
		BelviriaNotifSignDailyReward.core.CheckNotification ();
	}

	public void GetReward (BelviriaDailyRewardsItem item)
	{
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ();
		if (playerData != null) {
			bonusMultiplier = 1;
			selectedItem = item;
			// The confirm dialog gets whether a rewarded video is available.
			if (BelviriaServiceVideoAds.core.IsVideoAvailable ("rewardedVideo")) {
				if (BelviriaResource.core != null) {
					BelviriaResource.core.PlaySelectSFX ();
				}
				dailyRewardConfirmDialog.Activate (true);
			} else {
				if (BelviriaResource.core != null) {
					BelviriaResource.core.PlaySelectSFX ();
				}
				dailyRewardConfirmDialog.Activate (false);
			}
		}	
	}


	public void DoubleRewardAccepted ()
	{
		bonusMultiplier = 2;

		if (BelviriaServiceAnalytics.core != null) {
			BelviriaServiceAnalytics.core.Log ("DailyReward_DoubleReward", "Reward");
		}

		// ExecuteGetReward runs as the video's completion callback, with the multiplier already 2.
		BelviriaServiceVideoAds.core.PlayVideo (true, ExecuteGetReward, string.Empty);
	}

	public void ExecuteGetReward (int val)
	{
		int itemReward = selectedItem.rewardValue * bonusMultiplier;

		BelviriaSavePlayer playerGameData = BelviriaUserData.GetSelectedPlayerData ();

		selectedItem.Obtained ();

		// The reward goes to the mailbox, not straight into the inventory, with its quantity
		// multiplied by the bonus.
		playerGameData.AddNewMailbox ("mailbox" + BelviriaMath.GetUniqueRandomPrefix (), selectedItem.rewardData.itemReward.item, selectedItem.rewardData.itemReward.quantity * bonusMultiplier, HGC.RewardSource.Daily_Login, BelviriaMath.GetEncodedCurrentTime (), string.Empty);

		BelviriaDialogController.core.AddDialog (1, string.Empty, "Your reward is sent to your mailbox!", 1, null, null, "Ok", "Cancel");

		// The claim is recorded before UpdateDisplay repaints, so the slot shows as claimed.
		playerGameData.dailyRewardData [selectedItem.indexInArray].claimed = true;

		UpdateDisplay ();

		playerGameData.SaveDailyRewards ();
		playerGameData.Save ();

		bonusMultiplier = 1;

		if (BelviriaServiceAnalytics.core != null) {
			BelviriaServiceAnalytics.core.Log ("DailyReward_Claim", "Reward");
		}

		dailyRewardConfirmDialog.Deactivate ();

		BelviriaNotifSignDailyReward.core.CheckNotification ();

		// Mailbox badge refresh, since a new mail was just added.
		if (BelviriaNotifSignMailbox.core != null && BelviriaNotifSignMailbox.core != null) {
			BelviriaNotifSignMailbox.core.CheckNotification ();
		}

		if (BelviriaMainController.core != null) {
			BelviriaMainController.core.CheckOtherMenuPopup ();
		}
	}

	public override void Deactivate ()
	{
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlayCancelSFX ();
		}

		base.Deactivate ();
	}

}
