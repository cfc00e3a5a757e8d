/*
 * Saves the selected player's data on request, with calls throttled by one coroutine handle.
 * AutoSavePlayerDataToServer starts IEAutoSave only when no run is in progress and a player is
 * selected. The coroutine waits one second, then saves only for players at level 10 or above. It
 * clears the handle after a further 15 seconds. A call at t=0 saves at t=1, and the next call is
 * accepted from about t=16.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;

public class BelviriaAutoSavePlayerDataToServer : MonoBehaviour
{
    /// <summary>
    /// Set to the instance in Awake, so the most recently awakened instance wins.
    /// </summary>
    public static BelviriaAutoSavePlayerDataToServer core;

    /// <summary>
    /// Non-null while IEAutoSave is running, including its 15-second cooldown; this is what rejects
    /// overlapping requests.
    /// </summary>
    Coroutine saveCoroutine;

    void Awake()
    {
        core = this;
    }

    public void AutoSavePlayerDataToServer()
    {
        if (saveCoroutine == null)
        {
            BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();

            if (savPlayer == null)
                return;

            saveCoroutine = StartCoroutine(IEAutoSave());
        }
    }

    IEnumerator IEAutoSave()
    {
        yield return new WaitForSeconds(1f);

        BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();

        // Players below level 10 skip both the shared-data post and the saved-games save, but
        // still go through the cooldown.
        if (savPlayer.level >= 10)
        {
            savPlayer.PostSharedDataToServer();
            
            // The saved-games service is optional; without it only the shared-data post happens.
            if (BelviriaServiceSavedGames.core != null)
                BelviriaServiceSavedGames.core.AutoSavePlayerData();
        }

        //wait for 15 seconds to prevent it called again too soon
        yield return new WaitForSeconds(15f);

        // Clearing the handle is the only way AutoSavePlayerDataToServer can start a new run.
        saveCoroutine = null;
    }
}
