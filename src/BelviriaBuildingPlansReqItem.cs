/*
 * Holds the widgets for one required item in a building-plan list and forwards its buy and craft
 * button presses to the subscribed listener, passing itself so the listener can read its item data
 * and price. The tooltip shows only while the pointer is held down and is forced hidden whenever
 * the object is enabled or disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class BelviriaBuildingPlansReqItem : MonoBehaviour {
    public Transform graphic;
    public Image item;
    public TextMeshProUGUI itemName;
    public TextMeshProUGUI itemReqStatus;

    public Button buyBtn;
    public TextMeshProUGUI buyBtnText;
    public float diamondPrice;
    public Image buyImg;

    public Image checkImg;
    public Image uncheckedImg;
    public Image quantBar;

    public SOItemData itemData;
    public Button craftBtn;

    public delegate void OnDiamondClickTriggeredDelegate(BelviriaBuildingPlansReqItem value);
    public OnDiamondClickTriggeredDelegate OnDiamondClickTriggered = null;

    public delegate void OnCraftClickTriggeredDelegate(BelviriaBuildingPlansReqItem value);
    public OnCraftClickTriggeredDelegate OnCraftClickTriggered = null;

    public GameObject toolTip;

    /// <summary>
    /// Does nothing while no delegate is assigned.
    /// </summary>
    public void OnDiamondClicked() {
        if (OnDiamondClickTriggered != null)
            OnDiamondClickTriggered(this);
    }

    public void OnCraftClicked() {
        if (OnCraftClickTriggered != null)
            OnCraftClickTriggered(this);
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
