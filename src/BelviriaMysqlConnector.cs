using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Client of the game's server. Each request is a form sent over HTTP; its finish event gets the
/// reply as a BelviriaXML (a Data node with an error attribute), or null when the request failed.
/// </summary>
public class BelviriaMysqlConnector : MonoBehaviour
{
	#region Static Data
	public static BelviriaMysqlConnector	core;
	#endregion

	#region Settings
	/// <summary>
	/// Base address of the server; each request name is appended to it.
	/// </summary>
	public string serverURL = "http://203.0.113.10/conn_fantasy_story/";
	#endregion

	#region Events
	public event Action<BelviriaXML> OnClaimCouponFinish = delegate{};
	public event Action<BelviriaXML> OnGetConstantFinish = delegate{};
	public event Action<BelviriaXML> OnPostPlayerSharedDataFinish = delegate{};
	public event Action<BelviriaXML> OnGetPlayerSharedDataFinish = delegate{};
	#endregion

	#region Mono Methods
	void Awake () {
		core = this;
	}
	#endregion

	#region Public Methods
	public void ClaimCouponFromServer(string code) {
		WWWForm form = NewPlayerForm();
		form.AddField("code", code);
		StartCoroutine(IESendRequest("claim_coupon", form, xmlDoc => OnClaimCouponFinish(xmlDoc)));
	}

	public void GetConstantFromServer() {
		StartCoroutine(IESendRequest("get_constant", null, xmlDoc => OnGetConstantFinish(xmlDoc)));
	}

	public void PostPlayerSharedDataToServer(string gameVer, string gameVerCode, string level, string usedCharacter, string villageData, string heroData, string levelData, string furthestLevel, string totalScore, string totalStar, string inventory, string golds, string diamonds, string energy) {
		WWWForm form = NewPlayerForm();
		form.AddField("gameVer", gameVer);
		form.AddField("gameVerCode", gameVerCode);
		form.AddField("level", level);
		form.AddField("used_character", usedCharacter);
		form.AddField("village_data", villageData);
		form.AddField("heroes_data", heroData);
		form.AddField("level_data", levelData);
		form.AddField("furthest_level", furthestLevel);
		form.AddField("total_score", totalScore);
		form.AddField("total_star", totalStar);
		form.AddField("inventory", inventory);
		form.AddField("golds", golds);
		form.AddField("diamonds", diamonds);
		form.AddField("energy", energy);
		StartCoroutine(IESendRequest("post_shared_data", form, xmlDoc => OnPostPlayerSharedDataFinish(xmlDoc)));
	}

	public void GetPlayerSharedDataFromServer(string sID, string facebookID) {
		WWWForm form = new WWWForm();
		form.AddField("sID", sID);
		form.AddField("facebookID", facebookID);
		StartCoroutine(IESendRequest("get_shared_data", form, xmlDoc => OnGetPlayerSharedDataFinish(xmlDoc)));
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// A form that names the player: sID is the Google Play player id and facebookID the Facebook
	/// user id, each empty while that service is not signed in.
	/// </summary>
	WWWForm NewPlayerForm() {
		WWWForm form = new WWWForm();
		GooglePlayerTemplate player = GooglePlayManager.Instance.player;
		form.AddField("sID", (player != null) ? player.playerId : string.Empty);
		form.AddField("facebookID", (BelviriaServiceFB.core != null && BelviriaServiceFB.core.userInfo != null) ? BelviriaServiceFB.core.userInfo.Id : string.Empty);
		return form;
	}

	/// <summary>
	/// Sends the request (a POST when there is a form) and hands the parsed reply to finish; a
	/// network error or a reply that is not XML gives null.
	/// </summary>
	IEnumerator IESendRequest(string request, WWWForm form, Action<BelviriaXML> finish) {
		WWW www = (form != null) ? new WWW(serverURL + request, form) : new WWW(serverURL + request);

		yield return www;

		BelviriaXML xmlDoc = null;
		if (string.IsNullOrEmpty(www.error)) {
			try {
				xmlDoc = new BelviriaXML(www.text);
			}
			catch (System.Xml.XmlException e) {
				Debug.LogWarning("Server reply of " + request + " is not XML: " + e.Message);
			}
		}
		else {
			Debug.Log("Server request " + request + " failed: " + www.error);
		}

		finish(xmlDoc);
	}
	#endregion
}
