/*
 * Redeems a coupon code typed into the input field. Empty input gets a prompt; a code already
 * marked claimed in local prefs shows the "Claiming" overlay and, one second later, the
 * already-claimed message; any other code is remembered, the claim-finished event is subscribed
 * and the server request sent. The reply handler unsubscribes, clears the overlay and either
 * grants the reward items or shows an expired, invalid or connection message. The static core
 * points at this dialog only while it is active.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class BelviriaCouponDialog : BelviriaCustomDialog {
    public TMP_InputField inputField;
    private string currentEnteredCoupon;
    public static BelviriaCouponDialog core;

    public override void Activate() {
        base.Activate();
        // Set after base activation and cleared in Deactivate, so core is non-null only while the
        // dialog is open.
        core = this;
    }

    public void EnterCoupon() {
        string couponStr = inputField.text;
        Debug.Log("Entering Coupon Code : " + couponStr);

        BelviriaSavePlayer savedPlayer = BelviriaUserData.GetSelectedPlayerData();

        if (string.IsNullOrEmpty(couponStr)) {
            BelviriaDialogController.core.AddDialog(BelviriaDialog.TYPE_TOPBAR, string.Empty, "Please insert your coupon code.", BelviriaDialog.OK, null, null, "Ok", "Cancel");
        } else {
            if (BelviriaSavePref.HasKey("CouponClaimed_" + couponStr)) {
                BelviriaDialogController.core.AddDialog(BelviriaDialog.FULLSCREEN, string.Empty, "Claiming Coupon...", BelviriaDialog.NONE, null, null, "Ok", "Cancel");
                // Invoke finds the method by name, so renaming CouponAlreadyClaimed breaks this
                // delay without a compile error.
                Invoke("CouponAlreadyClaimed", 1);
            } else {
                currentEnteredCoupon = couponStr; //store it to remember once claimed
                BelviriaDialogController.core.AddDialog(BelviriaDialog.FULLSCREEN, string.Empty, "Claiming Coupon...", BelviriaDialog.NONE, null, null, "Ok", "Cancel");
                // Subscribed before the request is sent so the reply cannot arrive unhandled; the
                // handler removes itself when it runs.
                BelviriaMysqlConnector.core.OnClaimCouponFinish += GetCouponFromServerComplete;
                BelviriaMysqlConnector.core.ClaimCouponFromServer(couponStr);
            }
            //Dev_Analytic
            if (BelviriaServiceAnalytics.core != null)
                BelviriaServiceAnalytics.core.Log("Enter_Coupon_" + couponStr, "-");
        }

        // Every path through EnterCoupon, including empty input, plays the select sound.
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    void CouponFailed() {
        BelviriaDialogController.core.RemoveAllDialog();
        BelviriaDialogController.core.AddDialog(BelviriaDialog.TYPE_TOPBAR, string.Empty, "Coupon Code Not Found!\nPlease try another one.", BelviriaDialog.OK, null, null, "Ok", "Cancel");
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    void GetCouponFromServerComplete(BelviriaXML xmlDoc) {
        // Unsubscribe first so a later claim does not run this handler a second time.
        BelviriaMysqlConnector.core.OnClaimCouponFinish -= GetCouponFromServerComplete;
        BelviriaDialogController.core.RemoveAllDialog();
        if (xmlDoc != null) {
            System.Xml.XmlNodeList ns = xmlDoc.SelectNodes("Data");
            BelviriaXMLNode dataNode = new BelviriaXMLNode(ns[0]);
            if (dataNode != null) {

                // An error value of "0" means success, "-2" an expired code and anything else an
                // invalid one; a null document means no reply arrived.
                string errorStr = dataNode.GetAttributes("error"); 
                if (errorStr == "0") {
                    string couponResultStr = dataNode.GetAttributes("data");

                    // The claimed flag is keyed by the code remembered at request time and is
                    // written before the rewards are parsed.
                    BelviriaSavePref.Save("CouponClaimed_" + currentEnteredCoupon, 1);

                    // The data attribute holds comma-separated type:quantity pairs, e.g.
                    // "A:100,B:5" adds item A with quantity 100 and item B with quantity 5.
                    var splittedResult = couponResultStr.Split(',');
                    var splittedResultLen = splittedResult.Length;

                    if (splittedResultLen > 0) {
                        BelviriaSavePlayer savedPlayer = BelviriaUserData.GetSelectedPlayerData();

                        // The rewards menu is opened before items are added, and SaveAllItem plus
                        // savedPlayer.Save persist them after the loop.
                        BelviriaRewardsMenu.core.Activate();

                        for (int i = 0; i < splittedResultLen; i++) {
                            string[] itemType_quantity = splittedResult[i].Split(':');
                            string itemType = itemType_quantity[0];
                            int itemQuantity = int.Parse(itemType_quantity[1]);
                            
                            BelviriaRewardsMenu.core.AddItem(SOGameDatabase.core.GetItemData(itemType), itemQuantity);
                        }

                        BelviriaRewardsMenu.core.SaveAllItem();
                        savedPlayer.Save();
                    }
                } else if(errorStr == "-2") {
                    BelviriaDialogController.core.AddDialog(BelviriaDialog.TYPE_TOPBAR, string.Empty, "Coupon code has expired.", BelviriaDialog.OK, null, null, "Ok", "Cancel");
                } else {
                    BelviriaDialogController.core.AddDialog(BelviriaDialog.TYPE_TOPBAR, string.Empty, "Invalid coupon code!\nPlease check the coupon number again.", BelviriaDialog.OK, null, null, "Ok", "Cancel");
                }
            }
        } else {
            BelviriaDialogController.core.AddDialog(BelviriaDialog.TYPE_TOPBAR, string.Empty, "Coupon code failed!\nPlease check your Internet Connection!", BelviriaDialog.OK, null, null, "Ok", "Cancel");
        }

        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    public void CouponAlreadyClaimed() {
        BelviriaDialogController.core.RemoveAllDialog();
        BelviriaDialogController.core.AddDialog(BelviriaDialog.TYPE_TOPBAR, string.Empty, "You have claimed the coupon code.", BelviriaDialog.OK, null, null, "Ok", "Cancel");
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    public override void Deactivate() {
        core = null;
        base.Deactivate();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlayCancelSFX();
    }
}
