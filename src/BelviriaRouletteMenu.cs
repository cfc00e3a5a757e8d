using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using HGC;

/// <summary>
/// Lucky spin menu
/// </summary>
public class BelviriaRouletteMenu : BelviriaMenu
{
    /// <summary>
    /// Set on Activate and cleared on Deactivate, so core is only non-null while the menu is open.
    /// </summary>
    public static BelviriaRouletteMenu core;
    public bool doubleSpinExecuted;
    public BelviriaRouletteSpiningWheel spiningWheel;

    public Button spinBtn;
    public CanvasGroup spinCanvas;
    public Image effectImg;
    public Button closeBtn;

    private GameObject lastActivateGameObject;
    public BelviriaGameDoubleSpin doubleSpinDialog;
    public bool IsDoubleSpinEnable;

    /// <summary>
    /// Resets the visuals and doubleSpinExecuted, so each opening allows one double-spin offer
    /// again.
    /// </summary>
    public void Activate(GameObject lastActivateGameObject)
    {
        this.Activate(lastActivateGameObject, true);
        core = this;
        doubleSpinExecuted = false;
        spinBtn.interactable = true;
        closeBtn.interactable = true;
        spinCanvas.alpha = 1;
        effectImg.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Spining the machine, player get the reward
    /// </summary>
    public void Spin()
    {        
        // Ignored while spinning. Both buttons stay disabled until SpinComplete enables close
        // again.
        if (!spiningWheel.IsSpinning){
            spinBtn.interactable = false;
            closeBtn.interactable = false;
            spinCanvas.alpha = 1;
            effectImg.transform.localScale = Vector3.one;
            spiningWheel.Spin(SpinComplete);
            // The spin canvas fades out and the effect scales to 3 over 0.4 seconds; Activate or
            // the next Spin resets them.
            spinCanvas.DOFade(0, .4f);
            effectImg.transform.DOScale(3, .4f);

            //Reset spin wheel timer
            if (BelviriaSpinWheelTimeSync.core != null) BelviriaSpinWheelTimeSync.core.ResetTimer();
        }        
    }

    /// <summary>
    /// Call when the machine finished spining
    /// - Add rewards
    /// - Check for double spin video/ads
    /// </summary>
    private void SpinComplete(BelviriaRouletteItem reward)
    {
        // Rewards are granted only when a player save exists, but the close button is enabled
        // either way.
        BelviriaSavePlayer save = BelviriaUserData.GetSelectedPlayerData();
        if (save != null)
        {
            BelviriaRewardsMenu.core.Activate();
            BelviriaRewardsMenu.core.AddItem(reward.spinWheelData.itemReward.item, reward.spinWheelData.itemReward.quantity);
            BelviriaRewardsMenu.core.SaveAllItem();
            // CheckVideo is hooked up so the double-spin offer only comes after the rewards menu
            // closes.
            BelviriaRewardsMenu.core.OnDeactivateHandler += CheckVideo;

            // sfx
            if (BelviriaResource.core != null) BelviriaResource.core.PlaySE(BelviriaResource.core.getGoldSfx);
        }

        closeBtn.interactable = true;
        if (BelviriaServiceAnalytics.core != null)
        {
            BelviriaServiceAnalytics.core.Log("Spin_Reward_" + reward, "-");
        }
    }

    /// <summary>
    /// Must be activated after the player spins
    /// -Used to enable to replay the roulette/tambola
    /// - Automatically will call replay when the video is watched
    /// </summary>
    private void CheckVideo()
    {
        // Unsubscribes first, so the offer runs once for each reward screen.
        BelviriaRewardsMenu.core.OnDeactivateHandler -= CheckVideo;
        // Offers at most one double spin per opening, and only when an ad is ready and the feature
        // is enabled.
        if (BelviriaServiceVideoAds.core.IsVideoAvailable("rewardedVideo") && !doubleSpinExecuted && IsDoubleSpinEnable)
        {
            doubleSpinExecuted = true;
            doubleSpinDialog.Activate();
        }
    }

    /// <summary>
    /// Play button click sfx -> Deactivate this menu
    /// </summary>
    public void OnCloseBtnTriggered()
    {
        if (BelviriaResource.core != null) BelviriaResource.core.PlaySelectSFX();
        Deactivate();
    }

    public override void Deactivate()
    {
        // Closing is refused mid-spin, so the reward callback never finds the menu closed.
        if (spiningWheel.IsSpinning)
        {
            return;
        }

        base.Deactivate();
        core = null;

        // Activate last active game object
        if (lastActivateGameObject != null) lastActivateGameObject.SetActive(true);

        lastActivateGameObject = null;
    }
}
