/*
 * Runs the friends screen, whose connected or disconnected panel follows the Facebook login state.
 * Activate makes sure the Facebook service is initialized, waiting one second behind a wait dialog
 * if it has to start it, and then selects the first tab. Selecting a tab shows the matching panel;
 * the connected path subscribes to the service's user, picture and friend events and asks it to
 * load that data. Each handler unsubscribes itself when it runs, so each subscription serves one
 * reply. IsFBProcessing blocks new login, logout or invite requests while one is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using PathologicalGames;
using Facebook.Unity;

public class BelviriaFriendMenu : BelviriaMenu {

	public BelviriaTabListFriend[] allTabs;

	private BelviriaTabListFriend currentSelectedTab;
	private BelviriaTabListFriend defaultTab;

	public BelviriaFriendScrollView friendScrollView;

	private bool playTabClickSound = false;

	public RawImage profilePict;
	public TextMeshProUGUI profileName;

	public TextMeshProUGUI loadingFriendInfo;

	public Transform friendListContainer;

	public GameObject connectedPanel;
	public GameObject disconnectedPanel;

	public bool IsFBProcessing = false;
	public bool IsFBConnected = false;

	private SpawnPool uiPool;

	public override void Init ()
	{
		base.Init ();
	}

	public void Activate (GameObject lastActiveGO)
	{
		// Both panels start hidden until the login state is known; if the Facebook service object
		// is absent, they stay hidden.
		base.Activate (lastActiveGO, true);

		disconnectedPanel.SetActive (false); 
		connectedPanel.SetActive (false);

		if (BelviriaServiceFB.core != null) {
			if (!BelviriaServiceFB.core.IsInitialized) {
				BelviriaServiceFB.core.Init ();
				BelviriaDialogController.core.AddDialog (0, string.Empty, "Please Wait...", 0, null, null, "Ok", "Cancel");
				StartCoroutine (IEDelayActivateComplete ());
			} else {
				ActivateComplete ();
			}
		}

	}

	/// <summary>
	/// Waits a fixed second for initialization instead of a completion signal, then closes the wait
	/// dialog and continues.
	/// </summary>
	IEnumerator IEDelayActivateComplete ()
	{
		yield return new WaitForSeconds (1.0f);
		BelviriaDialogController.core.RemoveAllDialog ();
		ActivateComplete ();
	}

	void ActivateComplete ()
	{
		// Resetting the flag keeps the default tab's selection silent; later tab clicks play the
		// sound.
		playTabClickSound = false;
		defaultTab = allTabs [0];
		defaultTab.Selected ();
		OnFriendTabSelected (defaultTab);

		friendScrollView.NormalizePosition ();
	}

	public override void Deactivate ()
	{
		base.Deactivate ();

		if (currentSelectedTab != null) {
			currentSelectedTab.Deselected ();
		}
		currentSelectedTab = null;
	}

	public void OnFriendTabSelected (BelviriaTabListFriend selectedTab)
	{
		if (currentSelectedTab != null) {
			// Picking the tab that is already current does nothing.
			if (currentSelectedTab == selectedTab) {
				return;
			} else {
				currentSelectedTab.Deselected ();
			}
		}

		currentSelectedTab = selectedTab;

		currentSelectedTab.Selected ();

		// Clears any unfinished request flag before the panel is redrawn from IsLoggedIn.
		IsFBProcessing = false;

		if (BelviriaServiceFB.core.IsLoggedIn) {
			Connected ();
		} else {
			Disconnected ();
		}

		if (playTabClickSound) {
			if (BelviriaResource.core != null) {
				BelviriaResource.core.PlayItemSelectSFX ();
			}
		} else {
			playTabClickSound = true;
		}



	}

	public void OnClickFriendItem (BelviriaFriendCellViewData cellData)
	{
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}
	}

	public void OnSendFriend (BelviriaFriendCellViewData cellData)
	{
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}
	}

	/***Facebook***/

	public void ConnectWithFBTriggered ()
	{
		if (IsFBProcessing) {
			return;
		}

		IsFBProcessing = true;

		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}

		// OnAuth removes itself when the login reply comes.
		BelviriaServiceFB.OnAuthCompleteAction += OnAuth;
		BelviriaServiceFB.core.Login ();
	}

	public void DisconnectFromFBTriggered ()
	{
		if (IsFBProcessing) {
			return;
		}

		// Logging out waits for the player to confirm in a dialog; DisconnectConfirm does the
		// work.
		BelviriaDialogController.core.AddDialog (2, string.Empty, "Disconnect from Facebook?", 2, DisconnectConfirm);

		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}
	}

	public void InviteFriendButtonTriggered() 
	{
		if (IsFBProcessing) {
			return;
		}
		// Removing before adding keeps the handler from being attached twice when the button is
		// pressed again.
		BelviriaServiceFB.OnInviteComplete  -= HandleResultInvite;
		BelviriaServiceFB.OnInviteComplete  += HandleResultInvite;
		BelviriaServiceFB.core.InviteFriends ();
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}
	}

	void HandleResultInvite(IResult result) 
	{
		BelviriaServiceFB.OnInviteComplete -= HandleResultInvite;
		// Reads didComplete and callback_id from the raw JSON reply; an empty reply grants
		// nothing.
		if (!string.IsNullOrEmpty (result.RawResult)) {
			if (BelviriaGameData.showLogs)
				Debug.Log (result.RawResult);
			
			var responseObject = ANMiniJSON.Json.Deserialize (result.RawResult) as System.Collections.IDictionary;
			var success = false;
			var callback = -1;
			if (responseObject.Contains ("didComplete")) {
				success = System.Convert.ToBoolean (responseObject ["didComplete"]);
			}
			if (responseObject.Contains ("callback_id")) {
				callback = int.Parse (System.Convert.ToString (responseObject ["callback_id"]));
			}

			if (BelviriaGameData.showLogs) {
				Debug.Log ("Success : " + success + " - Callback ID : " + callback);
			}

			// Only a reply with didComplete true adds the invite gold bonus, saves the gold and
			// tells the player.
			if (success) {
				if (BelviriaGameData.showLogs) {
					Debug.Log ("Invite Friend Success! Rewarding Players");
				}

				BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();

				savePlayer.golds += BelviriaGameData.INVITE_FRIEND_COIN_BONUS;
				savePlayer.SaveGold ();

				if (BelviriaMainController.core != null) {
					BelviriaMainController.core.RefreshPlayerInfo ();
				}

				BelviriaDialogController.core.AddDialog (1, string.Empty, "Thank you for sharing\nYou have rewarded " + BelviriaGameData.INVITE_FRIEND_COIN_BONUS + " coins", 1, null, null, "Ok", "Cancel");

				if (BelviriaResource.core != null) {
					BelviriaResource.core.PlaySE (BelviriaResource.core.getGoldSfx);
				}

				if (BelviriaServiceAnalytics.core != null) {
					BelviriaServiceAnalytics.core.Log ("InviteFriend_Complete", "-");
				}
			}

		}
	}

	void DisconnectConfirm ()
	{
		// The flag stays set until OnLogOut runs.
		IsFBProcessing = true;

		BelviriaServiceFB.OnLogOut += OnLogOut;
		BelviriaServiceFB.core.Logout ();
	}

	void OnAuth (IResult result)
	{
		BelviriaServiceFB.OnAuthCompleteAction -= OnAuth;

		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}

		if (BelviriaServiceFB.core.IsLoggedIn) {
			Connected ();

			if (BelviriaServiceAnalytics.core != null) {
				BelviriaServiceAnalytics.core.Log ("FB_Login", "-");
			}

		} else {
			Disconnected ();
		}
	}

	void Connected ()
	{
		disconnectedPanel.SetActive (false);
		connectedPanel.SetActive (true);

		IsFBConnected = true;

		// Picture and user info handlers are added before LoadUserInfo, so a fast reply is not
		// missed.
		BelviriaServiceFB.OnPlayerInfoLoaded += OnPlayerInfoLoaded;
		BelviriaServiceFB.OnPlayerPictureLoaded += OnPlayerPictureLoaded;

		BelviriaServiceFB.core.LoadUserInfo ();

		loadingFriendInfo.gameObject.SetActive (true);

		BelviriaServiceFB.OnPlayerFriendInfoLoaded += OnPlayerFriendInfoLoaded;

		// The loading label stays up until the friend list arrives in OnPlayerFriendInfoLoaded.
		BelviriaServiceFB.core.LoadFriendInfo (50);

		friendScrollView.NormalizePosition ();

		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData ();
		// Credited every time the connected state is shown, including on each tab selection while
		// logged in.
		savePlayer.ProgressAchievement ("acv_basic_fb", 1);

	}

	/// <summary>
	/// Runs when the profile picture arrives, closing dialogs and allowing new requests.
	/// </summary>
	void LoadComplete ()
	{
		BelviriaDialogController.core.RemoveAllDialog ();
		IsFBProcessing = false;
	}

	void OnLogOut ()
	{
		BelviriaServiceFB.OnLogOut -= OnLogOut;

		Disconnected ();
		IsFBProcessing = false;
	}

	void Disconnected ()
	{
		connectedPanel.SetActive (false);
		disconnectedPanel.SetActive (true);
		IsFBConnected = false;

		IsFBProcessing = false;

	}

	void OnPlayerInfoLoaded (IGraphResult result)
	{
		BelviriaServiceFB.OnPlayerInfoLoaded -= OnPlayerInfoLoaded;

		if (BelviriaServiceFB.core.userInfo != null) {
			Debug.Log (BelviriaServiceFB.core.userInfo.UserName + " - " + BelviriaServiceFB.core.userInfo.FirstName + " - " + BelviriaServiceFB.core.userInfo.LastName + " - " + BelviriaServiceFB.core.userInfo.Name);
			// The greeting uses only the first name.
			profileName.text = "Hello, " + BelviriaServiceFB.core.userInfo.FirstName;
		}

	}

	void OnPlayerPictureLoaded (IGraphResult result)
	{
		BelviriaServiceFB.OnPlayerPictureLoaded -= OnPlayerPictureLoaded;

		if (BelviriaServiceFB.core.userTexture != null) {
			profilePict.texture = BelviriaServiceFB.core.userTexture;
		}

		LoadComplete ();

	}

	/// <summary>
	/// Hands the service's friend list to the scroll view and hides the loading label.
	/// </summary>
	void OnPlayerFriendInfoLoaded (IGraphResult result)
	{
		BelviriaServiceFB.OnPlayerFriendInfoLoaded -= OnPlayerFriendInfoLoaded;

		List<BelviriaFBUserInfo> friends = BelviriaServiceFB.core.friendList;

		friendScrollView.LoadData (friends);
		friendScrollView.NormalizePosition ();

		friends = null;

		loadingFriendInfo.gameObject.SetActive (false);
	}

}
