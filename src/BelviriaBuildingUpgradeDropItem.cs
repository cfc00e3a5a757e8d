/*
 * Shows one possible drop in a building-upgrade list: an optional padlock, a quantity badge and a
 * press-and-hold tooltip that is hidden again on release, enable or disable.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class BelviriaBuildingUpgradeDropItem : MonoBehaviour {
    public Transform graphic;
    public Image bg;
    public Image item;
    public TextMeshProUGUI itemName;
    public Image padLockImg;
    public SOItemData itemData;
    public GameObject toolTip;

    public Transform quantityTF;
    public TextMeshProUGUI quantityText;
    public int quantity;

    public void SetLocked(bool cond) {
        padLockImg.gameObject.SetActive(cond);
    }

    /// <summary>
    /// Stores and prints the value but shows the badge only for positive counts, so 0 leaves the
    /// text "0" behind a hidden badge.
    /// </summary>
    public void SetQuantity(int value) {
        quantity = value;
        quantityTF.gameObject.SetActive(value > 0);
        quantityText.text = value.ToString();
    }
    public void OnItemClicked() {
    }
    void OnEnable() {
        toolTip.SetActive(false);
    }

    void OnDisable() {
        toolTip.SetActive(false);
    }

    public void OnPointerDown() {
        toolTip.SetActive(true);
    }

    public void OnPointerUp() {
        toolTip.SetActive(false);
    }
}
