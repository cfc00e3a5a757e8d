using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// This menu will enable the player to visit our social link. facebook, youtube, website
/// </summary>
public class BelviriaGameOptionSubSocial : MonoBehaviour 
{
	/// <summary>
	/// Left empty because the options menu calls Activate and Deactivate on every sub-panel.
	/// </summary>
	public void Activate()
	{
	}

	public void Deactivate()
	{
	}
	
	/* We use open URL instead of FB.Feed() or FB.Show()
	 * Because they make the application goes fullscreen
	 * and we will need to change our UI design.
	 * I don't think I have the time to change the design
	 * and after development period we will be busy to improve
	 * our existing game.
	 */
	
	public void OnFacebookBtnTriggered()
	{
        // The select sound plays before the URL opens, since opening it may send the app to the
        // background.
        if (BelviriaResource.core != null) { BelviriaResource.core.PlaySelectSFX(); }

		Application.OpenURL("https://www.facebook.com/examplegame/");
	}
	
	public void OnYoutubeBtnTriggered()
	{
        if (BelviriaResource.core != null) { BelviriaResource.core.PlaySelectSFX(); }

		Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
	}
	
	public void OnWebsiteBtnTriggered()
	{
        if (BelviriaResource.core != null) { BelviriaResource.core.PlaySelectSFX(); }

		Application.OpenURL("http://studio.example/");
	}
}
