/*
 * Ads are initialized with gameId in Start, after Awake has set core. PlayVideo picks the zone
 * from rewarded, and its result callback decides whether onFinished runs.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;

/// <summary>
/// Video ads. A rewarded video calls back only when it was watched to the end.
/// </summary>
public class BelviriaServiceVideoAds : MonoBehaviour
{
	#region Static Data
	public static BelviriaServiceVideoAds	core;
	#endregion

	#region Settings
	public string gameId = "YOUR_ADS_GAME_ID";
	#endregion

	#region Mono Methods
	void Awake () {
		core = this;
	}

	void Start () {
		Advertisement.Initialize(gameId);
	}
	#endregion

	#region Public Methods
	public bool IsVideoAvailable(string zone) {
		return Advertisement.IsReady(zone);
	}

	public void PlayVideo(bool rewarded, Action<int> onFinished, string placement) {
		string zone = rewarded ? "rewardedVideo" : "video";

		ShowOptions options = new ShowOptions();
		options.resultCallback = result => {
			if (BelviriaGameData.showLogs)
				Debug.Log("Video " + zone + " at " + placement + " : " + result);

			// A rewarded video needs Finished, while a plain video also counts a skip; a failed
			// show never calls back, and the value passed is always 1.
			if (result == ShowResult.Finished || (!rewarded && result == ShowResult.Skipped)) {
				if (onFinished != null)
					onFinished(1);
			}
		};
		Advertisement.Show(zone, options);
	}
	#endregion
}
