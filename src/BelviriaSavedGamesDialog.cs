/*
 * Menu for cloud saves through the Google Play saved-games service. Saving closes the menu,
 * records total play time, shows a blocking wait overlay and subscribes to the save result before
 * creating a snapshot; the result handler clears the overlay, unsubscribes and reports success or
 * failure. Both load options first ask for confirmation because loading overwrites progress, and
 * only the confirmed callback closes the menu and starts the load.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using GooglePlayGames;
using UnityEngine.SceneManagement;

public class BelviriaSavedGamesDialog : BelviriaCustomDialog {

    public void OnSaveGame() {
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
        Deactivate();

        BelviriaUserData.GetSelectedPlayerData().SaveTotalTime();

        BelviriaDialogController.core.AddDialog(BelviriaDialog.FULLSCREEN, string.Empty, "Please Wait...", BelviriaDialog.NONE, null, null, "Ok", "Cancel");
        // Subscribed before CreateNewSnapshot so a quick result is not missed.
        GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;
        BelviriaServiceSavedGames.core.CreateNewSnapshot();
        BelviriaServiceAnalytics.core.Log("OnGoogleSaveGame", "-");
    }

    public void OnLoadGame() {
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();


        // ExecuteLoadGame runs only on OK; this menu stays open until then.
        BelviriaDialogController.core.AddDialog(2, string.Empty, "It will OVERWRITE all of your previous progress.\n\nLoad Game?", BelviriaDialog.OK_CANCEL, ExecuteLoadGame, null, "Ok", "Cancel");
    }

    public void OnLoadAutoSaveGame() {
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();


        BelviriaDialogController.core.AddDialog(2, string.Empty, "It will OVERWRITE all of your previous progress.\n\nLoad Game?", BelviriaDialog.OK_CANCEL, ExecuteLoadAutoSave, null, "Ok", "Cancel");
    }

    void ExecuteLoadGame() {
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();

        Deactivate();
        BelviriaServiceSavedGames.core.ShowSavedGamesUI(5, false);
        BelviriaServiceAnalytics.core.Log("OnGoogleLoadGame", "-");
    }

    void ExecuteLoadAutoSave() {
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();

        Deactivate();
        BelviriaServiceSavedGames.core.LoadAutoSaveGames();
        BelviriaServiceAnalytics.core.Log("OnGoogleLoadAutoSaveGame", "-");
    }

    /// <summary>
    /// Every close, including those from OnSaveGame and the load confirmations, plays the select
    /// sound.
    /// </summary>
    public override void Deactivate() {
        base.Deactivate();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    void ActionGameSaveResult(GP_SpanshotLoadResult result) {
        // Clears every dialog, including the wait overlay, before showing the outcome.
        BelviriaDialogController.core.RemoveAllDialog();

        // Unsubscribing here keeps the handler from running again on later saves.
        GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;

        Debug.Log("ActionGameSaveResult: " + result.Message);
        // Snapshot metadata is read only on success.
        if (result.IsSucceeded) {
            BelviriaDialogController.core.AddDialog(BelviriaDialog.TYPE_TOPBAR, string.Empty, "Games Saved", BelviriaDialog.OK, null, null, "Ok", "Cancel");
            Debug.Log("Games Saved: " + result.Snapshot.meta.Title);
        } else {
            BelviriaDialogController.core.AddDialog(BelviriaDialog.TYPE_TOPBAR, string.Empty, "Games Save Failed\nPlease check your Internet Connection!", BelviriaDialog.OK, null, null, "Ok", "Cancel");

            Debug.Log("Games Save Failed");
        }

        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }
}
