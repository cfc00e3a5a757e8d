/*
 * Dialog that quits the application on confirm and plays the cancel sound when closed; Awake
 * exposes the instance through the static core.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BelviriaExitDialog : BelviriaCustomDialog {
    public static BelviriaExitDialog core;

    void Awake() {
        core = this;
    }
    
    public void OnExit() {
        Application.Quit();
    }

    public override void Deactivate() {
        base.Deactivate();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlayCancelSFX();
    }
}
