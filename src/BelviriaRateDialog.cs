/*
 * Handles the rating prompt's buttons: Activate records the static core and the selected player's
 * save data, and each handler logs analytics and closes through Deactivate. Rating saves
 * alreadyRated whenever save data exists, declining saves it only when the game marks the prompt
 * as coming from gameplay, and remind-me stores nothing.
 */
using UnityEngine;

//1. Rate & Review/Comment
//2. Remind me later
//3. Decline

using DG.Tweening;
using UnityEngine.UI;

public class BelviriaRateDialog : BelviriaCustomDialog {
    public static BelviriaRateDialog core;
    public GameObject laterBtn;
    public bool withLaterButton;
    public BelviriaSavePlayer savePlayerData;

    public void Activate(bool withLaterButton = true) {
        base.Activate();
        core = this;
        this.withLaterButton = withLaterButton;
        savePlayerData = BelviriaUserData.GetSelectedPlayerData();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    public override void Deactivate() {
        core = null;
        base.Deactivate();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    public void RateUs() {
        Application.OpenURL("market://details?id=com.example.fs");
        Debug.Log("RATED button pressed");

        // The global flag is set even when no save data was loaded; the save steps below need
        // savePlayerData.
        BelviriaGameData.rateButtonTriggered = true;
        if (savePlayerData != null) {
            
            savePlayerData.alreadyRated = true;
            savePlayerData.SaveCustomAnalytics();
            savePlayerData.Save();
        }

        if (BelviriaServiceAnalytics.core != null)
            BelviriaServiceAnalytics.core.Log("RateGame_Rated", "-");

        Deactivate();
    }

    public void RateRemindMe() {
        Debug.Log("REMIND button pressed");
        if (BelviriaServiceAnalytics.core != null)
            BelviriaServiceAnalytics.core.Log("RateGame_RemindMe", "-");
        Deactivate();
    }

    public void RateNever() {
        Debug.Log("DECLINED button pressed");
        // Outside gameplay a decline saves nothing and logs no analytics, so only the dialog
        // closes.
        if (BelviriaGameData.fromGameplay) {
            if (savePlayerData != null) {
                savePlayerData.alreadyRated = true;
                savePlayerData.SaveCustomAnalytics();
                savePlayerData.Save();

                if (BelviriaServiceAnalytics.core != null)
                    BelviriaServiceAnalytics.core.Log("RateGame_Declined", "-");
            }
        }
        
        Deactivate();
    }
}
