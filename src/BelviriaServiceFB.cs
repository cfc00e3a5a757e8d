/*
 * Wraps the Facebook Unity SDK in one MonoBehaviour whose instance is reachable through the static
 * core field once Awake runs. Callers call Init first, then Login or LoginForPublish. SDK
 * callbacks return to private handlers that log when BelviriaGameData.showLogs is set, cache data
 * on the instance and re-raise static events. LoadUserInfo and LoadFriendInfo query the Graph API
 * only while logged in, filling the cached user info, profile texture and friend dictionary that
 * the properties expose. ShareScreenshot captures the screen in a coroutine and posts it as a
 * photo.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class BelviriaServiceFB : MonoBehaviour
{
	#region Static Data
	/// <summary>
	/// Set in Awake, so it stays null until an instance has awoken; if several instances exist, the
	/// last one to run Awake wins.
	/// </summary>
	public static BelviriaServiceFB	core;
	#endregion
	
	#region Private Data
	private BelviriaFBUserInfo			_userInfo;
	private Texture2D				_userProfileTexture;
	/// <summary>
	/// Keyed by each friend's Id. It is cleared and refilled on every friend parse, not merged.
	/// </summary>
	private Dictionary<string, BelviriaFBUserInfo>	_friends = new Dictionary<string, BelviriaFBUserInfo>();
	#endregion
	public static bool Inited = false;
	#region Static Events
	/// <summary>
	/// Every event starts with an empty delegate, so raising it with no subscribers does not throw
	/// a NullReferenceException.
	/// </summary>
	static public event Action OnPostStarted = delegate{};
	static public event Action OnLoginStarted = delegate{};
	static public event Action OnLogOut = delegate{};
	static public event Action OnInitCompleteAction = delegate{};
	static public event Action<bool> OnFocusChangedAction = delegate{};
	static public event Action<IResult> OnAuthCompleteAction = delegate{};
	static public event Action<IResult> OnInviteComplete = delegate{};
	static public event Action<IGraphResult> OnPlayerInfoLoaded = delegate{};
	static public event Action<IGraphResult> OnPlayerPictureLoaded = delegate{};
	static public event Action<IGraphResult> OnPlayerFriendInfoLoaded = delegate{};
	static public event Action<IGraphResult> OnTakeScreenshotComplete = delegate{};
	#endregion
	
	#region Mono Methods
	void Awake () {
		core = this;
	}
	#endregion
	
	#region Public Methods

	public void Init() {
		// init Facebook API
		if(IsInitialized) return;
		FB.Init(OnInitComplete, OnHideUnity);

		if(BelviriaGameData.showLogs)
			Debug.Log("FB.Init() called with " + FB.AppId);
	}

	public void Login() {
		// start login progress event
		OnLoginStarted();

		FB.LogInWithReadPermissions(new List<string>() {"public_profile", "email", "user_friends"}, HandleResult);
	}

	public void LoginForPublish() {
		// start login progress event
		OnLoginStarted();
		
		FB.LogInWithPublishPermissions(new List<string>() {"publish_actions"}, HandleResult);
	}

	public void Logout() {
		FB.LogOut();
		
		// notify events that we're logged out
		OnLogOut();
	}
	#endregion
	
	#region FB Events
	private void OnInitComplete() {
		if(BelviriaGameData.showLogs) {
			Debug.Log("Success - Check logk for details");
			Debug.Log("Success Response: OnInitComplete Called");
			String logMessage = String.Format (
				"OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'",
				FB.IsLoggedIn,
				FB.IsInitialized);
			Debug.Log(logMessage);
		}
		
		// notify init complete events
		OnInitCompleteAction();
	}

	private void OnHideUnity(bool isGameShown) {
		if(BelviriaGameData.showLogs) {
			Debug.Log ("Success - Check logk for details");
			Debug.Log ("Success Response: OnHideUnity Called " + isGameShown + "\n");
		}

		// The SDK reports whether the game is visible. Setting timeScale to 0 pauses time-scaled
		// updates while an overlay covers the game, and 1 resumes them.
		if (!isGameShown) {
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}

		// notify focus changed events
		OnFocusChangedAction(isGameShown);
	}

	protected void HandleResultInvite(IResult result) {
		OnInviteComplete(result);
	}

	/// <summary>
	/// Every non-null result reaches OnAuthCompleteAction, including errors and cancellations, so
	/// listeners must inspect the result themselves. A null result returns without raising the
	/// event.
	/// </summary>
	protected void HandleResult(IResult result)
	{
		if (result == null)
		{
			if(BelviriaGameData.showLogs)
				Debug.Log("Null Response");
			return;
		}
		
		// Some platforms return the empty string instead of null.
		if (!string.IsNullOrEmpty(result.Error))
		{
			if(BelviriaGameData.showLogs) {
				Debug.Log("Error - Check log for details");
				Debug.Log("Error Response: " + result.Error);
			}
		}
		else if (result.Cancelled)
		{
			if(BelviriaGameData.showLogs) {
				Debug.Log("Cancelled - Check log for details");
				Debug.Log("Cancelled Response:\n" + result.RawResult);
			}
		}
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			if(BelviriaGameData.showLogs) {
				Debug.Log("Success - Check log for details");
				Debug.Log("Success Response received");
			}
		}
		else
		{
			if(BelviriaGameData.showLogs)
				Debug.Log("Empty Response");
		}
		OnAuthCompleteAction(result);
	}

	public void InviteFriends() {
		FB.Mobile.AppInvite(new Uri("https://fb.me/YOUR_APP_LINK_ID"), null, HandleResultInvite);
	}
	#endregion
	
	#region Properties
	public bool IsLoggedIn { get { return FB.IsLoggedIn; } }
	public bool IsInitialized { get { return FB.IsInitialized; } }
	public string AppId { get { return FB.AppId; } }
	/// <summary>
	/// Null until the first successful player-info request.
	/// </summary>
	public BelviriaFBUserInfo userInfo { get { return _userInfo; } }
	public Texture2D userTexture { get { return _userProfileTexture; } }
	public Dictionary<string, BelviriaFBUserInfo> friends { get { return _friends; } }
	/// <summary>
	/// Builds a new list on each read, so repeated access inside a loop reallocates every time.
	/// </summary>
	public List<string> friendIds { get { 
			if(_friends==null) return null;
			List<string> ids = new List<string>();
			foreach(KeyValuePair<string, BelviriaFBUserInfo> p in _friends) {
				ids.Add(p.Key);
			}
			return ids;
		} }
	public List<BelviriaFBUserInfo> friendList { get { 
			if(_friends==null) return null;
			List<BelviriaFBUserInfo> friends = new List<BelviriaFBUserInfo>();
			foreach(KeyValuePair<string, BelviriaFBUserInfo> p in _friends) {
				friends.Add(p.Value);
			}
			return friends;
		} }
	#endregion

	#region User Info
	public void LoadUserInfo() {
		if(IsLoggedIn) {
			// The info and picture requests are independent, and this code does not fix which
			// callback runs first.
			FB.API("/me?fields=first_name,id,last_name,name,link,locale,location", HttpMethod.GET, PlayerInfoLoaded);
			FB.API("/me/picture?width=150&height=150", HttpMethod.GET, PlayerPictureLoaded);
		}
	}

	public void LoadFriendInfo(int limit) {
		if(IsLoggedIn) {
			// The limit is inserted into the field expression, e.g. 25 gives
			// friends.limit(25).fields(...).
			FB.API("/me?fields=friends.limit(" + limit.ToString() + ").fields(first_name,id,last_name,name,link,locale,location)", HttpMethod.GET, FriendInfoLoaded);
		}
	}

	public void ShareScreenshot() {
		StartCoroutine(TakeScreenshot());
	}

	IEnumerator TakeScreenshot() {
		// Waiting for the end of the frame lets ReadPixels read the fully rendered frame rather
		// than a partial one.
		yield return new WaitForEndOfFrame();
		
		var width = Screen.width;
		var height = Screen.height;
		// RGB24 has no alpha, and the texture matches the screen, e.g. a 1920x1080 screen yields a
		// 1920x1080 PNG.
		var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		byte[] screenshot = tex.EncodeToPNG();
		
		var wwwForm = new WWWForm();
		wwwForm.AddBinaryData("image", screenshot, "Screenshot.png");
		
		FB.API("me/photos", HttpMethod.POST, TakeScreenshotComplete, wwwForm);
	}

	void ParseFriendFromJson(string data, Dictionary<string, BelviriaFBUserInfo> friends, bool invitable = false) {
		if(BelviriaGameData.showLogs) {
			Debug.Log("Parse Friend Data");
			Debug.Log(data);
		}

		try {
			// Clears the dictionary first. If parsing then fails partway, for example on a missing
			// key or a duplicate Id that makes Dictionary.Add throw, the catch only logs and the
			// dictionary keeps only the friends added before the failure.
			_friends.Clear();
			var dict = ANMiniJSON.Json.Deserialize(data) as IDictionary;
			// With invitable set, the list is read from the invitable_friends key instead of
			// friends.
			var jsonFriends = !invitable ? dict["friends"] as IDictionary : dict["invitable_friends"] as IDictionary;
			var friendsData = jsonFriends["data"] as IList;
			for (int i=0; i<friendsData.Count; i++) {
				var friend = new BelviriaFBUserInfo(friendsData[i] as IDictionary);
				_friends.Add(friend.Id, friend);
			}
		}
		catch(Exception e) {
			Debug.LogWarning("Parsing Friend Data failed");
			Debug.LogWarning(e.Message);
		}
	}

	public void ParseFriendData(string data) {
		ParseFriendFromJson(data, _friends);
	}
	#endregion

	#region API Events

	void PlayerInfoLoaded(IGraphResult result) {
		if(BelviriaGameData.showLogs) {
			Debug.Log("Player Info Loaded");
			Debug.Log(result.RawResult);
		}

		// OnPlayerInfoLoaded fires only when the response has content; an empty response leaves
		// the previous user info in place and raises nothing.
		if(!string.IsNullOrEmpty(result.RawResult)) {
			_userInfo = new BelviriaFBUserInfo(result.RawResult);
			OnPlayerInfoLoaded(result);
		}
	}

	void PlayerPictureLoaded(IGraphResult result) {
		if(BelviriaGameData.showLogs) {
			Debug.Log("Player Picture Loaded");
		}

		if(BelviriaGameData.showLogs) {
			Debug.Log(result.RawResult);
			Debug.Log(result.Texture);
		}
		
		// Stored even when the result has no texture. It is attached to the user info only if
		// player info has already loaded.
		_userProfileTexture = result.Texture;
		if(_userInfo != null) {
			_userInfo.ProfilePicture = _userProfileTexture;
		}
		OnPlayerPictureLoaded(result);
	}

	void FriendInfoLoaded(IGraphResult result) {
		if(BelviriaGameData.showLogs) {
			Debug.Log("Player Friends Info Loaded");
			Debug.Log(result.RawResult);
		}

		if(!string.IsNullOrEmpty(result.RawResult)) {
			ParseFriendData(result.RawResult);
		}

		// Unlike PlayerInfoLoaded, this event fires even when the response is empty or parsing
		// failed.
		OnPlayerFriendInfoLoaded(result);
	}

	void TakeScreenshotComplete(IGraphResult result) {
		OnTakeScreenshotComplete(result);
	}
	#endregion
}
