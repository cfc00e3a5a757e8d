/*
 * Offers two alternative ways to pay, each costing a quantity of one material. SetItem shows both
 * costs, enables a button only when the selected player holds enough of that material and stores
 * the callback; pressing a button hands the chosen material to that callback and closes the
 * dialog.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class BelviriaPurchaseOptionDialog : BelviriaCustomDialog {
    public BelviriaMaterialData item1;
    public BelviriaMaterialData item2;
    public Button buyBtn1;
    public Button buyBtn2;
    public Image buyBtnIcon1;
    public Image buyBtnIcon2;
    public TextMeshProUGUI buyBtnText1;
    public TextMeshProUGUI buyBtnText2;

    System.Action<BelviriaMaterialData> buttonCallback;

    public void SetItem(BelviriaMaterialData item1, BelviriaMaterialData item2, System.Action <BelviriaMaterialData> callback) {
        BelviriaSavePlayer savedPlayer = BelviriaUserData.GetSelectedPlayerData();
        this.item1 = item1;
        this.item2 = item2;

        buyBtnIcon1.sprite = item1.item.icon;
        buyBtnIcon1.SetNativeSize();
        buyBtnText1.text = item1.quantity.ToString();
        // For example a cost of 5 with 3 owned leaves this button disabled.
        buyBtn1.interactable = savedPlayer.GetSavedItemQuantity(item1.item.id) >= item1.quantity;

        buyBtnIcon2.sprite = item2.item.icon;
        buyBtnIcon2.SetNativeSize();
        buyBtnText2.text = item2.quantity.ToString();
        buyBtn2.interactable = savedPlayer.GetSavedItemQuantity(item2.item.id) >= item2.quantity;
        
        buttonCallback = callback;


    }

    public override void Deactivate() {
        base.Deactivate();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlayCancelSFX();
    }

    public void OnBuyUsingItem1Triggered() {
        buttonCallback(item1);

        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
        // Calling base.Deactivate directly skips this class's override, so a purchase plays the
        // select sound but not the cancel sound.
        base.Deactivate();
    }


    public void OnBuyUsingItem2Triggered() {
        buttonCallback(item2);

        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
        base.Deactivate();
    }

}
