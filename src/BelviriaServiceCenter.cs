using UnityEngine;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Google Play Games: sign-in, achievements and leaderboards. A sign-in is remembered in
/// "serviceConnected", and a later launch signs in again only while that key is kept.
/// </summary>
public class BelviriaServiceCenter : MonoBehaviour
{
	#region Static Data
	public static BelviriaServiceCenter	core;
	#endregion

	#region Mono Methods
	void Awake () {
		core = this;
		PlayGamesPlatform.Activate();
	}

	void Start () {
		if (BelviriaSavePref.HasKey("serviceConnected"))
			Connect(null);
	}
	#endregion

	#region Public Methods
	public bool IsConnected() {
		return PlayGamesPlatform.Instance.IsAuthenticated();
	}

	public void Disconnect() {
		PlayGamesPlatform.Instance.SignOut();
	}

	public void ReportAchievement(string achievementID) {
		PlayGamesPlatform.Instance.ReportProgress(achievementID, 100.0, OnReportFinish);
	}

	public void IncrementAchievement(string achievementID, int steps) {
		PlayGamesPlatform.Instance.IncrementAchievement(achievementID, steps, OnReportFinish);
	}

	public void SubmitScore(int score, string leaderboardID) {
		PlayGamesPlatform.Instance.ReportScore(score, leaderboardID, OnReportFinish);
	}

	/// <summary>
	/// Opening a screen while signed out signs in first, then opens it.
	/// </summary>
	public void ShowAchievement() {
		if (IsConnected())
			PlayGamesPlatform.Instance.ShowAchievementsUI();
		else
			Connect(PlayGamesPlatform.Instance.ShowAchievementsUI);
	}

	public void ShowLeaderBoard() {
		if (IsConnected())
			PlayGamesPlatform.Instance.ShowLeaderboardUI();
		else
			Connect(PlayGamesPlatform.Instance.ShowLeaderboardUI);
	}
	#endregion

	#region Private Methods
	void Connect(Action onConnected) {
		PlayGamesPlatform.Instance.Authenticate(status => {
			if (BelviriaGameData.showLogs)
				Debug.Log("Google Play sign-in : " + status);

			if (status == SignInStatus.Success) {
				BelviriaSavePref.Save("serviceConnected", 1);
				if (onConnected != null)
					onConnected();
			}
		});
	}

	void OnReportFinish(bool success) {
		if (BelviriaGameData.showLogs)
			Debug.Log("Google Play report : " + (success ? "sent" : "failed"));
	}
	#endregion
}
