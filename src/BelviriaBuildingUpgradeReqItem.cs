/*
 * Represents one requirement row for a building upgrade: its buy and craft buttons call back to
 * the subscribed listener with this row, so one handler can serve every row and read the row's
 * item data and diamond price.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class BelviriaBuildingUpgradeReqItem : MonoBehaviour {
    public Transform graphic;
    public Image item;
    public TextMeshProUGUI itemName;
    public TextMeshProUGUI itemReqStatus;
    public Button buyBtn;
    public TextMeshProUGUI buyBtnText;
    public Button craftBtn;
    public float diamondPrice;
    public Image buyImg;
    public Image checkImg;
    public Image quantBar;
    public SOItemData itemData;

    public delegate void OnDiamondClickTriggeredDelegate(BelviriaBuildingUpgradeReqItem value);
    public OnDiamondClickTriggeredDelegate OnDiamondClickTriggered = null;

    public delegate void OnCraftClickTriggeredDelegate(BelviriaBuildingUpgradeReqItem value);
    public OnCraftClickTriggeredDelegate OnCraftClickTriggered = null;

    public GameObject toolTip;

    /// <summary>
    /// Both click handlers do nothing while their delegate is null.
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

    /// <summary>
    /// The tooltip is visible only between pointer down and pointer up; enabling or disabling the
    /// row hides it.
    /// </summary>
    public void OnPointerDown() {
        toolTip.SetActive(true);
    }

    public void OnPointerUp() {
        toolTip.SetActive(false);
    }
}
