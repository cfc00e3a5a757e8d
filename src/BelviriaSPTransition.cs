/*
 * Plays the title and loading transition. FadeIn drops the game title from off-screen and can also
 * reveal the background and the loading panel. FadeOut sends the title back up and fades
 * everything before hiding it. StartLoading fills a progress bar in random steps. FadeIn and
 * FadeOut share one callback field, so a later call replaces a pending callback, which
 * FadeInComplete or FadeOutComplete runs when the deciding tween ends. Awake publishes the
 * instance as the static core and records the inspector alphas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using PathologicalGames;

public class BelviriaSPTransition : BelviriaMonoBehaviour
{
    public static BelviriaSPTransition core;

    Action callback;

    public UnityEngine.UI.Image background;
    public UnityEngine.UI.Image gameTitle;
    public UnityEngine.UI.Image loadingBG;
    public UnityEngine.UI.Image loadingBar;
    public CanvasGroup loadingGO;

    float backgroundAlpha = 1f;
    float loadingAlpha = 1f;

    void Awake()
    {
        core = this;
        // These alphas are recorded because FadeOut fades both elements to zero, and FadeIn must
        // restore their authored values.
        backgroundAlpha = background.color.a;
        loadingAlpha = loadingGO.alpha;
    }
    public void FadeIn(bool showLoading = false, Action callback = null)
    {
        float duration = 0.55f;

        this.callback = callback;

        gameTitle.color = Color.white;
        gameTitle.gameObject.SetActive(true);

        if (showLoading == true)
        {
            background.gameObject.SetActive(true);
            Color bgColor = background.color;
            bgColor.a = backgroundAlpha;
            background.color = bgColor;

            loadingGO.transform.localScale = new Vector3(0, 1, 1);
            loadingGO.alpha = loadingAlpha;
            loadingGO.gameObject.SetActive(true);
            // With loading shown, the callback waits for the panel's scale-in, which ends 0.85s
            // after the call (0.3s delay plus 0.55s).
            loadingGO.transform.DOScaleX(1, duration).SetDelay(0.3f).SetEase(Ease.OutBack).OnComplete(FadeInComplete);
        }
        else
        {
            loadingGO.gameObject.SetActive(false);
        }

        // 828 places the title above view, and both FadeIn paths start the drop from there.
        gameTitle.rectTransform.anchoredPosition = new Vector2(0f, 828f);

        if (showLoading == false)
        {
            // Without loading, the callback fires as the title finishes its 0.55s drop to 50. With
            // loading, the title stops higher, at 115, and its tween fires nothing.
            gameTitle.rectTransform.DOAnchorPosY(50f, duration).SetEase(Ease.OutBack).OnComplete(FadeInComplete);
        }
        else
        {
            gameTitle.rectTransform.DOAnchorPosY(115f, duration).SetEase(Ease.OutBack);
        }

        // A squash starts at 0.22s (0.55 − 0.33) and lasts 0.2s, then BackScaleToNormal eases back
        // to scale 1 over 0.15s.
        gameTitle.rectTransform.DOScale(new Vector3(1.2f, 0.6f, 1f), 0.2f).SetDelay(duration - 0.33f).OnComplete(BackScaleToNormal);
    }
    public void FadeOut(Action callback = null)
    {
        float duration = 0.5f;

        this.callback = callback;

        gameTitle.color = Color.white;

        gameTitle.rectTransform.DOAnchorPosY(828f, duration).SetEase(Ease.InBack);
        gameTitle.DOFade(0f, duration).SetDelay(duration - 0.2f);
        gameTitle.rectTransform.DOScale(new Vector3(1.2f, 0.6f, 1f), 0.25f).OnComplete(BackScaleToNormal);

        // Only elements that are showing are faded.
        if (loadingGO.gameObject.activeSelf == true)
        {
            loadingGO.DOFade(0, 0.3f);
        }

        if (background.gameObject.activeSelf == true)
        {            
            // Either branch completes after 0.7s. The Invoke path calls FadeOutComplete by name,
            // so renaming that method breaks the no-background case.
            background.DOFade(0, duration + 0.2f).OnComplete(FadeOutComplete);
        }
        else
        {
            Invoke("FadeOutComplete", duration + 0.2f);
        }
    }
    void BackScaleToNormal()
    {
        gameTitle.rectTransform.DOScale(1, 0.15f);
    }
    public void FadeInComplete()
    {
        if (callback != null)
        {
            callback();
        }
    }
    public void FadeOutComplete()
    {
        // Everything is deactivated so that the next FadeIn starts from hidden elements.
        background.gameObject.SetActive(false);
        gameTitle.gameObject.SetActive(false);
        loadingGO.gameObject.SetActive(false);

        if (callback != null)
        {
            callback();
        }
    }
    public void StartLoading(Action _callback)
    {
        StartCoroutine(IEStartLoading(_callback));
    }
    IEnumerator IEStartLoading(Action _callback)
    {
        yield return new WaitForSeconds(0.2f);

        // Each step kills any running fill tween and tweens the bar up by 0.05–0.1 over 0.2s, then
        // waits 0.2–0.5s. The bar is never reset here, so a bar that is already full skips
        // straight to the final one-second wait.
        while (loadingBar.fillAmount < 1)
        {
            float randFill = UnityEngine.Random.Range(0.05f, 0.1f);

            if (DOTween.IsTweening(loadingBar) == true)
            {
                DOTween.Kill(loadingBar);
            }

            loadingBar.DOFillAmount(loadingBar.fillAmount + randFill, 0.2f);

            if (loadingBar.fillAmount > 1)
            {
                loadingBar.fillAmount = 1;
            }

            yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.5f));
        }

        yield return new WaitForSeconds(1f);

        if (_callback != null)
        {
            _callback();
        }
    }
}
