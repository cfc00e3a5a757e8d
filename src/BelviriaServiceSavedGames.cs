using UnityEngine;
using System;

/// <summary>
/// Google Play saved games: the save's byte form is written to a snapshot, and a loaded snapshot
/// replaces the player's save, which is then written locally and the village rebuilt from it.
/// </summary>
public class BelviriaServiceSavedGames : MonoBehaviour
{
	#region Static Data
	public static BelviriaServiceSavedGames	core;
	#endregion

	/// <summary>
	/// The snapshot that AutoSavePlayerData overwrites and LoadAutoSaveGames reads.
	/// </summary>
	private const string AUTO_SAVE_TITLE = "AutoSave";

	#region Mono Methods
	void Awake () {
		core = this;
		GooglePlaySavedGamesManager.ActionGameLoadResult += OnGameLoadResult;
	}

	void OnDestroy () {
		GooglePlaySavedGamesManager.ActionGameLoadResult -= OnGameLoadResult;
	}
	#endregion

	#region Public Methods
	public void CreateNewSnapshot() {
		SaveSnapshot("Save_" + DateTime.Now.ToString("yyyyMMddHHmmss"));
	}

	public void AutoSavePlayerData() {
		SaveSnapshot(AUTO_SAVE_TITLE);
	}

	public void LoadAutoSaveGames() {
		GooglePlaySavedGamesManager.Instance.LoadSnapshot(AUTO_SAVE_TITLE);
	}

	/// <summary>
	/// Opens the picker of saved games; the one the player picks is loaded.
	/// </summary>
	public void ShowSavedGamesUI(int maxNumberOfSavedGamesToShow, bool allowAddButton) {
		GooglePlaySavedGamesManager.Instance.ShowSavedGamesUI("Saved Games", maxNumberOfSavedGamesToShow, allowAddButton, false);
	}
	#endregion

	#region Private Methods
	void SaveSnapshot(string title) {
		BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
		string description = "Level " + savPlayer.level + ", Golds " + savPlayer.golds + ", Diamonds " + savPlayer.diamonds;
		GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(title, description, savPlayer.GetSaveDataByteArray());
	}

	/// <summary>
	/// The snapshot is read into a new player record, as at launch, so nothing of the replaced
	/// save is kept.
	/// </summary>
	void OnGameLoadResult(GP_SpanshotLoadResult result) {
		Debug.Log("ActionGameLoadResult: " + result.Message);

		if (result.IsSucceeded) {
			new BelviriaUserData().Init();
			BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
			savPlayer.LoadPlayerData(result.Snapshot.bytes);
			savPlayer.SavePlayerData();
			// SavePlayerData does not write the spin wheel and video ad data.
			savPlayer.SaveSpinWheelData();
			savPlayer.SaveAllAdvancedRewardedVideoAdsData();

			BelviriaRootController.instance.LoadScene("Gameplay", 2f, false, true, true, false);
		} else {
			BelviriaDialogController.core.AddDialog(BelviriaDialog.TYPE_TOPBAR, string.Empty, "Games Load Failed\nPlease check your Internet Connection!", BelviriaDialog.OK, null, null, "Ok", "Cancel");
		}
	}
	#endregion
}
