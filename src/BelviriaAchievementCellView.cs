using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// One achievement row showing its current step: the progress toward the step's count, and a
/// claim button that works once the step is completed and its reward is not yet claimed.
/// </summary>
public class BelviriaAchievementCellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	public Image img;
	public TextMeshProUGUI nameText;
	public TextMeshProUGUI descText;
	public TextMeshProUGUI progressText;
	public Button claimButton;

	public BelviriaAchievementCellViewData cellData;

	public delegate void OnClaimItemTriggeredDelegate(BelviriaAchievementCellView value);
	public OnClaimItemTriggeredDelegate OnClaimItemTriggered;

	static readonly int[] romanValues = { 10, 9, 5, 4, 1 };
	static readonly string[] romanNumerals = { "X", "IX", "V", "IV", "I" };

	/// <summary>
	/// The achievement's name, followed by the step as a Roman numeral (step 0 is I) when the
	/// data asks for it.
	/// </summary>
	public static string GetTitle(SOAchievementData data, int level) {
		if (!data.useAutomatedRomanNumber) {
			return data.name;
		}
		string roman = string.Empty;
		int n = level + 1;
		for (int i = 0; i < romanValues.Length; i++) {
			while (n >= romanValues [i]) {
				roman += romanNumerals [i];
				n -= romanValues [i];
			}
		}
		return data.name + " " + roman;
	}

	public void SetData(BelviriaAchievementCellViewData _data) {
		cellData = _data;
		BelviriaSavePlayer.AchievementSaveData saveData = BelviriaUserData.GetSelectedPlayerData().GetAchievementSaveData(_data.data.id);
		AchievementLevelData levelData = _data.data.incrementalData [saveData.incLevel];

		img.sprite = _data.data.icon;
		nameText.text = GetTitle(_data.data, saveData.incLevel);
		descText.text = _data.data.description;
		// A completed step shows as full even when its progress was reset on completion.
		progressText.text = (saveData.completed ? levelData.count : saveData.progress) + "/" + levelData.count;
		claimButton.interactable = saveData.completed && !saveData.rewardClaimed;
	}

	public void OnClaimButtonClicked() {
		if (OnClaimItemTriggered != null) {
			OnClaimItemTriggered (this);
		}
	}
}
