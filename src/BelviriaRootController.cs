using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The persistent root: it is kept across scenes, carries the managers that every scene reaches
/// through their static core, and loads the scenes behind the scene cover.
/// </summary>
public class BelviriaRootController : MonoBehaviour
{
    public static BelviriaRootController instance;

    void Awake()
    {
        instance = this;

        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Covers the screen (the scene cover and/or the title transition), waits the delay, then loads
    /// the scene. The new scene fades the cover out itself when it starts.
    /// </summary>
    public void LoadScene(string sceneName, float delay, bool useTransition = false, bool useCover = true, bool fadeCover = true, bool showLoading = false)
    {
        StartCoroutine(IELoadScene(sceneName, delay, useTransition, useCover, fadeCover, showLoading));
    }

    IEnumerator IELoadScene(string sceneName, float delay, bool useTransition, bool useCover, bool fadeCover, bool showLoading)
    {
        if (useCover && BelviriaSceneCover.core != null)
        {
            if (fadeCover)
                BelviriaSceneCover.core.FadeIn(0.1f);
            else
                BelviriaSceneCover.core.Show();
        }

        if (useTransition && BelviriaSPTransition.core != null)
            BelviriaSPTransition.core.FadeIn(showLoading);

        yield return new WaitForSeconds(delay);

        SceneManager.LoadScene(sceneName);
    }
}
