/*
 * Opens the Google Play Games quests screen through the static core. When the screen closes, the
 * result is logged if showLogs is on, and the returned quest and milestone are not used.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Quests;

/// <summary>
/// Google Play Games quests and events.
/// </summary>
public class BelviriaServiceQuestsAndEvents : MonoBehaviour
{
	#region Static Data
	public static BelviriaServiceQuestsAndEvents	core;
	#endregion

	#region Mono Methods
	void Awake () {
		core = this;
	}
	#endregion

	#region Public Methods
	public void ShowAllQuests() {
		PlayGamesPlatform.Instance.Quests.ShowAllQuestsUI(OnQuestUIFinish);
	}
	#endregion

	#region Private Methods
	void OnQuestUIFinish(QuestUiResult result, IQuest quest, IQuestMilestone milestone) {
		if (BelviriaGameData.showLogs)
			Debug.Log("Quests screen closed : " + result);
	}
	#endregion
}
