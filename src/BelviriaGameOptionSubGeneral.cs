/*
 * Keeps the general option tab's controls and stored settings in step. Activate copies saved audio
 * levels and toggle states from PlayerPrefs into the controls, and the change handlers write them
 * back, applying volumes to BelviriaResource.core's sources and mixer. The coupon, rate and help
 * buttons open dialogs through BelviriaMenuResourcesRef. Sign-out goes through a confirmation
 * dialog whose callback disconnects the service, and FixedUpdate keeps the logout button matched
 * to the connection state.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using TMPro;

/// <summary>
/// This menu should be in Google Play format, so the player can select their achievements, their accomplishments. ok, they are over rated
/// </summary>
public class BelviriaGameOptionSubGeneral : MonoBehaviour
{
    /// <summary>
    /// Our general bgm and sfx slider
    /// </summary>
	public Slider bgmSlider;
	public Slider sfxSlider;

    public Toggle vibrationToggle;
    public Toggle gameTutorialToggle;

	public Image bgmFillImage;
	public Image sfxFillImage;

    /// <summary>
    /// We just experiment with these colors, what a waste of time
    /// </summary>
	public Color maxColor = Color.white;
	public Color minColor = Color.white;

    public GameObject savedGamesButton;
    public TextMeshProUGUI serviceLabel;
    public GameObject logoutButton;

	public void Activate()
	{
        // A missing key leaves the control at whatever value it already has, so a first run keeps
        // the scene's defaults.
        if (PlayerPrefs.HasKey("bgmValue")) 
		{
            bgmSlider.value = PlayerPrefs.GetFloat("bgmValue");
		}

		if (PlayerPrefs.HasKey("sfxValue")) 
        {
            sfxSlider.value = PlayerPrefs.GetFloat("sfxValue");
		}

        if (PlayerPrefs.HasKey("vibration"))
        {
            // Any stored value other than 1 reads as off.
            vibrationToggle.isOn = PlayerPrefs.GetInt("vibration") == 1 ? true : false;
        }

        if (PlayerPrefs.HasKey("gameTutorial"))
        {
            gameTutorialToggle.isOn = PlayerPrefs.GetInt("gameTutorial") == 1 ? true : false;
        }

        savedGamesButton.SetActive(true);
        serviceLabel.text = "Google Games Services";
    }

	public void OnBGMSliderChange(float val)
	{
        PlayerPrefs.SetFloat("bgmValue", val);
		BelviriaResource.core.bgmSource.volume = val;
		// Color.Lerp clamps its factor to 0..1, so 0 gives minColor, 1 gives maxColor and 0.5 a
		// colour halfway between.
		bgmFillImage.color = Color.Lerp(minColor, maxColor, val);
	}
	
	public void OnSfxSliderChange(float val)
	{
        PlayerPrefs.SetFloat("sfxValue", val);
    	BelviriaResource.core.sfxSource.volume = val;
        // The mixer level is set in decibels and falls linearly with the slider: 1 gives 0 dB, 0.5
        // gives -40 dB and 0 gives -80 dB.
        BelviriaResource.core.masterMixer.SetFloat("FungusVolume", (1f - val) * -80);
		sfxFillImage.color = Color.Lerp(minColor, maxColor, val);
	}

    public void OnVibrationCheck(bool cond)
    {
        PlayerPrefs.SetInt("vibration", cond ? 1 : 0);
        if (BelviriaResource.core != null) { BelviriaResource.core.PlaySelectSFX(); }
    }

    public void OnGameTutorialCheck(bool cond)
    {
        PlayerPrefs.SetInt("gameTutorial", cond ? 1 : 0);
        if (BelviriaResource.core != null) { BelviriaResource.core.PlaySelectSFX(); }
    }
	
	public void Deactivate()
	{
        if (BelviriaResource.core != null) { BelviriaResource.core.PlaySelectSFX(); }
	}

    public void OnCouponTriggered()
    {
        // If ActivateMenu returns null, no dialog is set up, but the select sound below still
        // plays.
        GameObject go = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_CouponDialog, null);
        if(go != null)
        {
            BelviriaCouponDialog couponDialog = go.GetComponent<BelviriaCouponDialog>();
            // The loading flag and menu name are set before Activate, so they are in place when it
            // runs.
            couponDialog.IsLoadFromResource = true;
            couponDialog.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_CouponDialog;
            couponDialog.Activate();
        }

        if (BelviriaResource.core != null) { BelviriaResource.core.PlaySelectSFX(); }
        if (BelviriaResource.core != null) { BelviriaResource.core.PlaySelectSFX(); }
    }

    public void OnRateTriggered()
    {
        GameObject go = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_RateDialog, null);
        if (go != null)
        {
            BelviriaRateDialog rateDialog = go.GetComponent<BelviriaRateDialog>();
            rateDialog.IsLoadFromResource = true;
            rateDialog.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_RateDialog;
            rateDialog.Activate(true);
        }

        if (BelviriaResource.core != null) { BelviriaResource.core.PlaySelectSFX(); }
    }

    public void OnHelpTriggered()
    {
        GameObject go = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuHelp, null);
        if (go != null)
        {
            BelviriaHelpMenu helpMenu = go.GetComponent<BelviriaHelpMenu>();
            helpMenu.IsLoadFromResource = true;
            helpMenu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuHelp;
            helpMenu.Activate();

        }

        if (BelviriaResource.core != null) { BelviriaResource.core.PlaySelectSFX(); }
    }

    public void OnLogoutService()
    {
        if (BelviriaResource.core != null) { BelviriaResource.core.PlaySelectSFX(); }

        // ConfirmLogout runs only from the dialog's confirm choice, and no callback is given for
        // cancel.
        BelviriaDialogController.core.AddDialog(BelviriaDialogController.DialogType.Confirmation, string.Empty, "Sign out from Google Play Service?", 2,
            ConfirmLogout, null, "Sign out", "Cancel");
    }

    void ConfirmLogout()
    {
        BelviriaServiceCenter.core.Disconnect();

        // The key is deleted only when it exists, after Disconnect has run.
        if (BelviriaSavePref.HasKey("serviceConnected"))
        {
            BelviriaSavePref.DeleteKey("serviceConnected");
        }
    }

    void FixedUpdate()
    {
        // Polling every physics step means the button hides on its own once ConfirmLogout
        // disconnects, with no event needed.
        logoutButton.SetActive(BelviriaServiceCenter.core.IsConnected());
    }
}
