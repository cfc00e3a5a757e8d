using UnityEngine;
using HGC;
using UnityEngine.UI;

/// <summary>
/// Insufficient energy class will be called when player tap the ENTER when the player doesn't have enough energy
/// - Include, TroopPanel or WorldMap UI
/// </summary>
public class BelviriaInsufficientEnergyMenu : BelviriaCustomDialog
{
    public GameObject singleButton;
    public GameObject twoButton;

    /// <summary>
    /// Opens the dialog with either the two-button row or the single-button row, never both.
    /// </summary>
    public void Activate(bool _twoButton)
    {
        this.Activate();
        if (_twoButton)
        {
            twoButton.SetActive(true);
            singleButton.SetActive(false);
        }
        else
        {
            twoButton.SetActive(false);
            singleButton.SetActive(true);
        }
    }

    /// <summary>
    /// The select sound plays only if the resource manager exists.
    /// </summary>
    public override void Deactivate()
    {
        base.Deactivate();
        if (BelviriaResource.core != null) BelviriaResource.core.PlaySelectSFX();
    }
}
