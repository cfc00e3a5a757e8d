using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Globalization;

/// <summary>
/// This menu will appears in our game option general. It will enable the player to receive our hints about the game, new updates, bug reports, etc.
/// </summary>
public class BelviriaGameOptionSubInfo : MonoBehaviour
{
	/// <summary>
	/// A text component where all info will be placed
	/// </summary>
	public TextMeshProUGUI infoText;
    public Button updateBtn;

	public void Activate()
	{
		infoText.text = "Obtaining Info...";
        updateBtn.gameObject.SetActive(false);

        BelviriaDialogController.core.AddDialog(BelviriaDialogController.DialogType.Timer, string.Empty, "Obtaining Info...", 0, null
            , null, "Ok", "Cancel");

        // This handler must come off again through every exit path, which GetConstantFinish and
        // ObtainInfoFailed both do, so repeated opens do not stack handlers.
        BelviriaMysqlConnector.core.OnGetConstantFinish += GetConstantFinish;
        BelviriaMysqlConnector.core.GetConstantFromServer();

        // Logging
        if (BelviriaServiceAnalytics.core != null)
        {
            BelviriaServiceAnalytics.core.Log("Open_Release_Notes", "-");
        }
        if (BelviriaResource.core != null) { BelviriaResource.core.PlaySelectSFX(); }

        // A 15-second timeout, cancelled as soon as a reply of any kind arrives.
        Invoke("ObtainInfoFailed", 15f);
	}

    /// <summary>
    /// Callback methods from ConstantFromServer
    /// </summary>
    /// <param name="xmlDoc"></param>
    void GetConstantFinish(BelviriaXML xmlDoc)
    {
        // The timeout is cancelled first, so the failure dialog cannot show up after a reply has
        // been handled.
        CancelInvoke("ObtainInfoFailed");

        BelviriaMysqlConnector.core.OnGetConstantFinish -= GetConstantFinish;

        BelviriaDialogController.core.RemoveAllDialog();

        if (xmlDoc != null)
        {
            // Convert xml to BelviriaXMLNode
            BelviriaXMLNode node = new BelviriaXMLNode(xmlDoc.SelectNodes("Data")[0]);
            if (node != null)
            {
                string error = node.GetAttributes("error");
                // The server reports success as an "error" attribute equal to "0"; any other value
                // counts as a failed lookup.
                if (error == "0")
                {
                    // Get info
                    string info = node.GetAttributes("news");

                    // Get game version
                    float curVersion = BelviriaGameData.GAME_VERSION;
                    
                    // Obtain the newest game version from database
                    float newestVersion = float.Parse( node.GetAttributes("app_version"), CultureInfo.InvariantCulture);

                    // Prepare text
                    string text = "Your Game Version : " + curVersion + "\n" +
                        "Newest Game Version : " + newestVersion + "\n\n\n\n";

                    // Enable the Update Button
                    updateBtn.gameObject.SetActive(true);

                    /* Disable the UpdateButton if game version from database is lower
                     * or same with the current game version
                     * the button will be disabled.
                     */
                    updateBtn.interactable = (newestVersion > curVersion);

                    // Set the text
                    infoText.text = text + info;
                }
                else
                {
                    if(BelviriaDialogController.core != null)
                    {
                        BelviriaDialogController.core.AddDialog(BelviriaDialogController.DialogType.Ok, string.Empty,
                            "Please check your Internet Connection!", 1, null, null, "Ok", "Cancel");

                        infoText.text = "Obtaining Info Failed.\nPlease check your Internet Connection!";
                    }
                }
            }
        }
        else
        {
            if (BelviriaDialogController.core != null)
            {
                BelviriaDialogController.core.AddDialog(BelviriaDialogController.DialogType.Ok, string.Empty,
                    "Please check your Internet Connection!", 1, null, null, "Ok", "Cancel");

                infoText.text = "Obtaining Info Failed.\nPlease check your Internet Connection!";
            }
        }

        if (BelviriaResource.core != null) {BelviriaResource.core.PlaySelectSFX(); }
    }

    /// <summary>
    /// Called when Info can't loaded within 15 secs
    /// </summary>
    void ObtainInfoFailed()
    {
        // Unhooking here means a reply that arrives late is ignored.
        BelviriaMysqlConnector.core.OnGetConstantFinish -= GetConstantFinish;

        if(BelviriaDialogController.core != null)
        {
            BelviriaDialogController.core.RemoveAllDialog();
            // On a timeout the info text keeps reading "Obtaining Info...".
            BelviriaDialogController.core.AddDialog(BelviriaDialogController.DialogType.Ok, string.Empty,
                "Please check your Internet Connection!", 1, null, null, "Ok", "Cancel");
        }
    }

    /// <summary>
    /// Deactivate this menu
    /// </summary>
	public void Deactivate()
	{
       if (BelviriaResource.core != null) { BelviriaResource.core.PlaySelectSFX(); }
	}

    /// <summary>
    /// In case we find a bug or we already update this game, we can press the update button
    /// </summary>
    public void OnUpdateGame()
    {
        Application.OpenURL("market://details?id=com.example.game");

        if (BelviriaResource.core != null) { BelviriaResource.core.PlaySelectSFX(); }
    }
}
