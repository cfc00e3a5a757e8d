/*
 * Pops up a localized speech bubble over a game object. Show points the follower at the target,
 * fills the text from the translation manager and bounces the container in from zero scale;
 * Deactivate kills that tween without completing it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class BelviriaBubbleDialog : MonoBehaviour {
    public Text dialogText;
    public Transform contTransform;
    public BelviriaObjectFollowTarget followTarget;
    public Canvas canvas;

    public void Show(string textID, GameObject target) {
        if (canvas.worldCamera == null)
            canvas.worldCamera = Camera.main;

        followTarget.SetTarget(target);

        dialogText.text = HinolanguageMgr.core.GetTranslateFromID(textID, "RANDOM_TALK", false);

        // Z stays 1, so only X and Y grow from zero.
        contTransform.localScale = new Vector3(0, 0, 1);

        contTransform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutBounce);        
    }

    public void Deactivate() {
        contTransform.DOKill(false);
    }
}
