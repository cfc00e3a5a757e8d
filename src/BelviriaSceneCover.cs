/*
 * Drives a full-screen white cover image whose alpha Update animates frame by frame. FadeIn raises
 * alpha from 0 to 1 over the delay, and FadeOut lowers it from 1 to 0. FadeFinish then clears the
 * flags, deactivates the cover after a fade-out and runs the stored callback. The component
 * disables itself while hidden, so Update runs only while the cover is shown or fading.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using PathologicalGames;

public class BelviriaSceneCover : BelviriaMonoBehaviour
{
    public bool IsFading;
    public bool IsFadeIn;
    public bool IsFadeOut;

    float stateElapsed;
    float fadeDelay;

    public static BelviriaSceneCover core;

    Action callback;

    public Image coverImage;

    void Awake()
    {
        core = this;

        Hide();
    }
    public void Show()
    {
        coverImage.color = new Color(1f, 1f, 1f, 1f);
        coverImage.gameObject.SetActive(true);

        // Enabling the component lets Update run.
        enabled = true;
    }
    public void Hide()
    {
        coverImage.color = new Color(1f, 1f, 1f, 0f);
        coverImage.gameObject.SetActive(false);

        enabled = false;
    }
    public void FadeIn(float delay = 0.1f, Action callback = null)
    {
        // A call made during a running fade is ignored entirely, and its callback is dropped.
        if (IsFading == true)
        {
            return;
        }

        if (coverImage.gameObject.activeSelf == false)
        {
            coverImage.gameObject.SetActive(true);
        }
        enabled = true;

        IsFadeIn = true;
        IsFadeOut = false;
        IsFading = true;
        stateElapsed = 0;

        fadeDelay = delay;
        this.callback = callback;

        if (coverImage != null)
        {
            coverImage.color = new Color(1f, 1f, 1f, 0f);
        }
    }
    public void FadeOut(float delay = 0.1f, Action callback = null)
    {
        if (IsFading == true)
        {
            return;
        }

        if (coverImage.gameObject.activeSelf == false)
        {
            coverImage.gameObject.SetActive(true);
        }
        enabled = true;

        IsFadeIn = false;
        IsFadeOut = true;
        IsFading = true;
        stateElapsed = 0;

        fadeDelay = delay;
        this.callback = callback;

        if (coverImage != null)
        {
            coverImage.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    void Update()
    {
        // Example: with a delay of 0.1 and 0.04s frames, alpha goes 0.4, then 0.8, then the
        // elapsed time of 0.12 clamps progress to 1 and the fade finishes. The exact comparison at
        // the end works because progress is set to 1f.
        if ((IsFading == true) && (stateElapsed < fadeDelay))
        {
            stateElapsed += Time.deltaTime;

            float progress = stateElapsed / fadeDelay;
            float alpha = 0f;

            if (stateElapsed >= fadeDelay)
            {
                progress = 1f;
            }

            if (IsFadeIn == true)
            {
                alpha = progress;
            }
            else if (IsFadeOut == true)
            {
                alpha = 1f - progress;
            }

            if (coverImage != null)
            {
                coverImage.color = new Color(1f, 1f, 1f, alpha);
            }

            if (progress == 1f)
            {
                FadeFinish();
            }
        }
    }

    void FadeFinish()
    {
        IsFading = false;

        // Only a fade-out hides and disables the cover, so a completed fade-in leaves it opaque
        // and active.
        if (IsFadeOut == true)
        {
            coverImage.gameObject.SetActive(false);
            enabled = false;
        }

        IsFadeIn = false;
        IsFadeOut = false;

        if (callback != null)
        {
            callback();
        }

        // The callback is cleared so it cannot be reused by a later fade that passes none.
        callback = null;
    }
}
