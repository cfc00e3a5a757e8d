using UnityEngine;
using TMPro;
using PathologicalGames;
using UnityEngine.UI;

/// <summary>
/// One mailbox row. SetData fills it from the save entry and starts a countdown, and the claim and
/// delete buttons report back through the two delegates.
/// </summary>
public class BelviriaMailBoxCellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	public Transform graphic;
	public Image bg;
	public Image imgSlotBG;
	public Image img;
	public TextMeshProUGUI descText;
	public TextMeshProUGUI timeLeftText;
	public TextMeshProUGUI quantityText;
	public Transform timeTransform;
	public Button claimButton;

	public BelviriaMailBoxCellViewData cellData;

	public delegate void OnClaimItemTriggeredDelegate(BelviriaMailBoxCellView value);
	public OnClaimItemTriggeredDelegate OnClaimItemTriggered;

	public delegate void OnDeleteItemTriggeredDelegate(BelviriaMailBoxCellView value);
	public OnDeleteItemTriggeredDelegate OnDeleteItemTriggered;

	public BelviriaTimeSync timeSync;

	//--logic
	SpawnPool gamePool;

	/// <summary>
	/// The row can be recycled for another entry, so every visible field and the claim button state
	/// are set again on each call.
	/// </summary>
	public void SetData(BelviriaMailBoxCellViewData _data) {
		if (gamePool == null) {
			gamePool = PoolManager.Pools["Game"];
		}
		cellData = _data;
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		SOGradeData gdata = SOGameDatabase.core.GetGradeData(_data.saveData.itemRewardData.grade);
		imgSlotBG.sprite = gdata.icon;
		img.sprite = _data.saveData.itemRewardData.icon;
		img.SetNativeSize();
		quantityText.text = _data.saveData.itemRewardCount.ToString();
		descText.text = "Received " + _data.saveData.itemRewardCount + " " + _data.saveData.itemRewardData.itemName + " from " + _data.saveData.source.ToString().Replace("_", " ") + " Reward";

		// The timer is restarted from the saved remaining time and date. DisableCallback runs when
		// it stops or runs out and TickCallback runs on each tick.
		timeSync.Initialize(_data.saveData.expireElapsed, _data.saveData.encryptedDate, false, null, DisableCallback, TickCallback, DisableCallback);
		// The remaining time is worked out from the stored date. Zero or less means the entry has
		// already run out.
		float elapsed = timeSync.CalculateElapsedBasedOnLastTimeDate();
		timeLeftText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(elapsed, true);

		// A claimed reward wins over expiry, so a claimed entry shows "Claimed" even after its
		// time is up. Both end states stop the timer, and an expired one saves its zero time left.
		if (_data.saveData.rewardClaimed) {
			claimButton.interactable = false;
			timeLeftText.text = "Claimed";
			timeSync.DeInitialized();
		} else {
			if (elapsed <= 0) {
				claimButton.interactable = false;
				timeLeftText.text = "Expired";
				DisableCallback();
			} else {
				claimButton.interactable = true;
			}
		}
	}
	/// <summary>
	/// This writes the final remaining time and the current encoded date back to the save entry so
	/// the countdown resumes from there, then stops the timer.
	/// </summary>
	public void DisableCallback() {
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		savePlayer.SaveMailBox(cellData.saveData.id, cellData.saveData.read, 
			timeSync.timeElapsed, cellData.saveData.rewardClaimed, timeSync.GetEncodedCurrentTime());
		timeSync.DeInitialized();
	}
	public void TickCallback() {
		timeLeftText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(timeSync.timeElapsed, true);
	}
	public void OnClaimButtonClicked() {
		if (OnClaimItemTriggered != null) {
			OnClaimItemTriggered(this);
		}
	}
	public void OnDeleteButtonClicked() {
		if (OnDeleteItemTriggered != null) {
			OnDeleteItemTriggered(this);
		}
	}
}
