using UnityEngine;
using HGC;

/// <summary>
/// Open window double spin ? if player watch the video, restart the spinning machine
/// </summary>
public class BelviriaGameDoubleSpin : BelviriaCustomDialog
{
    public BelviriaRouletteMenu rouletteSpin;

    /// <summary>
    /// Deactivate this menu
    /// </summary>
    public override void Deactivate()
    {
        base.Deactivate();
        if (BelviriaResource.core != null) BelviriaResource.core.PlaySelectSFX();
    }

    /// <summary>
    /// Spin Again (request video first -> start spining machine again
    /// </summary>
    public void SpinAgain()
    {
        // StartSpin runs as the video callback, so the wheel only spins again after the ad reports
        // back. Its reward argument is ignored.
        BelviriaServiceVideoAds.core.PlayVideo(true, StartSpin, string.Empty);
        if (BelviriaResource.core != null) BelviriaResource.core.PlaySelectSFX();
    }

    /// <summary>
    /// Spin the machine
    /// </summary>
    public void StartSpin(int reward)
    {
        rouletteSpin.Spin();
        this.Deactivate();
    }
}
