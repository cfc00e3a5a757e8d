/*
 * Shows a coupon result message with an icon picked by mode, hiding the coupon entry dialog while
 * open and showing it again, with the select sound, when closed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GooglePlayGames;

public class BelviriaCouponNotifDialog : BelviriaCustomDialog {
    public enum CouponMode { CLAIMED, EXPIRED, NOT_FOUND }
    public BelviriaCouponDialog couponDialog;
    public Sprite claimedIcon, expiredIcon, notFoundIcon;
    public Image icon;
    public Text couponText;


    string currentEnteredCoupon;
    
    public void Activate(string text, CouponMode mode) {
        base.Activate();

        couponText.text = text;
        // CLAIMED and EXPIRED have their own sprites; NOT_FOUND and any other value fall through
        // to notFoundIcon.
        if (mode == CouponMode.CLAIMED)
            icon.sprite = claimedIcon;
        else if (mode == CouponMode.EXPIRED)
            icon.sprite = expiredIcon;
        else
            icon.sprite = notFoundIcon;


        // Resizes the image to the chosen sprite's own pixel size.
        icon.SetNativeSize();
        couponDialog.gameObject.SetActive(false);
    }


    public override void Deactivate() {
        base.Deactivate();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();

        couponDialog.gameObject.SetActive(true);
    }
}
