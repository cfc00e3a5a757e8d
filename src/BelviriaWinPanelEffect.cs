using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

/// <summary>
/// This simple component will be triggered when user wins a game. It will animate the scale of 'midPanel' and spawn a fireworks. 
/// </summary>
public class BelviriaWinPanelEffect : MonoBehaviour 
{
	/// <summary>
	/// Notify our caller we are finished animating
	/// </summary>
    public Action finishCallback;

    /// <summary>
    /// Plays once, together with the BGM fade-out in Activate.
    /// </summary>
    public AudioClip winSfx;
	
	/// <summary>
	/// A transform that contains main UI graphics that need to be animated
	/// </summary>
	public Transform midPanel;
	
	/// <summary>
	/// Xplosion prefabs
	/// </summary>
	public GameObject[] fireworks;
	
	/// <summary>
	/// This originally used for fade in or fade out, it just adjust the alpha and used to hide the animation before triggering "Finish" delegate
	/// </summary>
	public CanvasGroup cg;

    public AudioClip[] fireWorksSfx;



	/// <summary>
	/// Activate the specified _callback.
	/// </summary>
	/// <param name="_callback">The delegate we will use to notify our caller</param>
	public void Activate(Action _callback)
	{
		// Set delegate
		finishCallback = _callback;
		
		// activate panel
		gameObject.SetActive(true);
		
		// Fade the BGM to make a silence
		BelviriaResource.core.FadeOutBGM(0, 0.5f);
		
		// Play sfx
		BelviriaResource.core.PlaySE(winSfx);
		
		// Set the midPanel scale to be small
		midPanel.localScale = new Vector3(0.2f, 0.2f, 1f);
		cg.alpha = 1f;
		
		// Activate this game object
		gameObject.SetActive(true);
		
		// Animate the scale of the midpanel to the normal size
		midPanel.DOScale(Vector3.one, 0.8f).SetEase(Ease.OutElastic, 1.05f, 0.0f);
		
		// Activate the fireworks effect
		StartCoroutine(IEFireWorks());
	}
	
	/// <summary>
	/// Triggires the firework
	/// </summary>
	IEnumerator IEFireWorks()
	{
		// The first firework waits 0.5s, letting the panel scale-in get under way.
		yield return new WaitForSeconds(0.5f);
		
		int curFireworks = 0;
		// The do-while touches index 0 before any check, so fireworks must hold at least one
		// entry, and fireWorksSfx must not be empty either.
		do
		{
            fireworks[curFireworks].SetActive(true);

            BelviriaResource.core.PlaySE(fireWorksSfx[UnityEngine.Random.Range(0, fireWorksSfx.Length)]);

			// Fireworks go off 0.4s apart, so three of them take 0.5 + 3 × 0.4 = 1.7s before the
			// fade begins.
			yield return new WaitForSeconds(0.4f);
			curFireworks++;
		} while (curFireworks < fireworks.Length);
		
		// We have spawn all fireworks particles, we just need to wait until it disperse
		cg.DOFade(0, 0.5f).OnComplete(AnimFinish);
	}
	
	/// <summary>
	/// Called when all animation is already finished
	/// </summary>
	void AnimFinish()
	{
        // Notify our caller
        if (finishCallback != null) { finishCallback(); }

        // Clean the delegate
        finishCallback = null;
        
		// Deactivate this game object
		gameObject.SetActive(false);
	}
}
