/*
 * Toggles a pop-out options menu with DOTween. Showing it rotates the arrow and slides each option
 * to its own show position in a staggered order, and hiding plays the reverse into one shared
 * hidden position. IsAnimating and IsShowing gate repeated input, and the canvas group accepts
 * clicks only once the arrow tween finishes. Exit asks for confirmation before quitting the
 * application.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BelviriaSubOptions : MonoBehaviour {
	public Vector2 hidePositions;
	public Vector2[ ] showPositions;
	public RectTransform[ ] allRectTransforms;
	public Image optionsOverlay;
	public RectTransform rootButton;
	public RectTransform arrow;
	public bool IsAnimating;

	public Image bg;
	public float bgShowAlpha = 0.9f;
	public float bgHideAlpha;

	public CanvasGroup cg;

	public bool IsShowing;

	public UnityEngine.Audio.AudioMixer audioMixer;


	public void InitMenus ( ) {
		this.IsShowing = false;
	}

	public void ShowMenus ( ) {
		// Clicks during an animation are dropped; the flag is cleared only by the arrow tween's
		// completion callback.
		if ( this.IsAnimating == true ) {
			return;
		}

		if ( this.IsShowing == true ) {
			this.HideMenus ( );
		} else {
			this.IsAnimating = true;
			this.IsShowing = true;
			
			if ( DOTween.IsTweening ( this.arrow ) ) {
				DOTween.Kill ( this.arrow );
			}
			this.arrow.DORotate ( new Vector3 ( 0, 0, 180 ), 0.5f, RotateMode.FastBeyond360 ).OnComplete ( this.MenuShowComplete );
			
			int count = this.allRectTransforms.Length;
			for ( int i = 0; i < count; i++ ) {
				if ( DOTween.IsTweening ( this.allRectTransforms[ i ] ) ) {
					DOTween.Kill ( this.allRectTransforms[ i ] );
				}
				
				// The delay grows by 0.1 s per index, so three options start at 0, 0.1 and 0.2 s
				// and the last one ends at 0.5 s together with the arrow. showPositions needs at
				// least as many entries as allRectTransforms.
				this.allRectTransforms[ i ].DOAnchorPos ( this.showPositions[ i ], 0.3f ).SetDelay ( i * 0.1f ).SetEase ( Ease.OutBack );
			}
			
			if ( DOTween.IsTweening ( bg ) ) {
				DOTween.Kill ( bg );
			}
			bg.DOFade ( bgShowAlpha, 0.5f );
			// The backdrop catches clicks while the menu is open.
			bg.raycastTarget = true;

			if ( BelviriaResource.core != null ) {
				BelviriaResource.core.PlaySelectSFX ( );
			}
		}
	}

	public void HideMenus ( ) {
		if ( this.IsShowing == false ) {
			return;
		}
		
		this.IsAnimating = true;
		this.IsShowing = false;
		// Hiding is not blocked by IsAnimating. Killing the arrow tween drops a pending show
		// callback, so MenuHideComplete is what clears the flag.
		if ( DOTween.IsTweening ( this.arrow ) ) {
			DOTween.Kill ( this.arrow );
		}
		this.arrow.DORotate ( new Vector3 ( 0, 0, 0 ), 0.5f, RotateMode.FastBeyond360 ).OnComplete ( this.MenuHideComplete );

		int count = this.allRectTransforms.Length;
		// Walks backwards so the last option leaves first: with three options, index 2 waits 0 s,
		// index 1 waits 0.1 s and index 0 waits 0.2 s.
		for ( int i = count - 1; i >= 0; i-- ) {
			if ( DOTween.IsTweening ( this.allRectTransforms[ i ] ) ) {
				DOTween.Kill ( this.allRectTransforms[ i ] );
			}
			
			this.allRectTransforms[ i ].DOAnchorPos ( this.hidePositions, 0.3f ).SetDelay ( ( count - i - 1 ) * 0.1f ).SetEase ( Ease.InBack );
		}
		
		if ( DOTween.IsTweening ( this.bg ) ) {
			DOTween.Kill ( this.bg );
		}
		this.bg.raycastTarget = false;
		this.bg.DOFade ( bgHideAlpha, 0.5f );

		if ( BelviriaResource.core != null ) {
			BelviriaResource.core.PlaySelectSFX ( );
		}
	}

	
	public void OnExitTriggered ( ) {
		if ( BelviriaResource.core != null ) {
			BelviriaResource.core.PlaySelectSFX ( );
		}
		// Confirming calls ExitComplete; cancelling only closes the dialog.
		BelviriaDialogController.core.AddDialog ( 2, "Exit Confirmation", "Are you sure want to exit?", 2, ExitComplete, null );
	}

	private void ExitComplete ( ) {
		Application.Quit ( );
	}
	
	private void MenuShowComplete ( ) {
		this.IsAnimating = false;
		this.cg.blocksRaycasts = true;
	}
	
	private void MenuHideComplete ( ) {
		this.IsAnimating = false;
		this.cg.blocksRaycasts = false;
	}
}
