/*
 * Runs the title screen. On start it sets the version label, starts the title music after 0.15 s,
 * fades the scene cover out and begins resource loading after 3.5 s. When the loader calls back,
 * the button group is shown and faded in over 0.5 s. Either login button then loads the Gameplay
 * scene and plays the select sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class BelviriaTitleScreenController : MonoBehaviour
{
    public BelviriaSPTransition resourceLoader;
    public AudioClip titleScreenBGM;

    bool IsEnableTouch = false;

    [Header("Button Components")]
    public CanvasGroup buttonCG;
    [Header("Others")]
    public TextMeshProUGUI versionText;

    void Start()
    {
        // Shows the version constant from BelviriaGameData, e.g. "Ver. " followed by that code.
        versionText.text = "Ver. " + BelviriaGameData.GAME_VERSION_CODE;

        // Invoke looks the method up by its string name, so renaming PlayBGM or StartLoading makes
        // these calls fail without any compile error.
        Invoke("PlayBGM", 0.15f);

        if (BelviriaSceneCover.core != null)
            BelviriaSceneCover.core.FadeOut(0.1f, null);

        Invoke("StartLoading", 3.5f);
    }

    void StartLoading()
    {
        resourceLoader.StartLoading(FinishLoadingCallback);
    }

    void FinishLoadingCallback()
    {
        buttonCG.gameObject.SetActive(true);
        // AutoLogin runs only after the fade-in completes.
        buttonCG.DOFade(1, 0.5f).OnComplete(AutoLogin);
    }

    void AutoLogin()
    {
    }

    IEnumerator IEAutoLogin()
    {
        // When started as a coroutine, this waits 5 seconds and then performs the regular login.
        yield return new WaitForSeconds(5f);
        RegulerLogin();
    }

    void PlayBGM()
    {
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlayBGM(titleScreenBGM);
    }
    
    void EnablingTouch()
    {
        IsEnableTouch = true;
    }
    
    #region Button Triggered Method
    public void RegulerLogin()
    {
        BelviriaRootController.instance.LoadScene("Gameplay", 2f, false, true, true, false);

        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    public void FacebookLogin()
    {
        // Both login handlers make the same LoadScene call with identical arguments.
        BelviriaRootController.instance.LoadScene("Gameplay", 2f, false, true, true, false);

        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }
    #endregion
}
