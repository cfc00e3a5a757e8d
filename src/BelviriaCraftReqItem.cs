/*
 * Shows one required ingredient for crafting, with a buy button whose press is reported through
 * OnDiamondClickTriggered. A tooltip appears while the item is pressed. It is hidden on release
 * and whenever the object is enabled or disabled, so it never stays open across visibility
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using HGC;

public class BelviriaCraftReqItem : MonoBehaviour
{
    public Transform graphic;

    public Image item;

    public TextMeshProUGUI itemName;
    public TextMeshProUGUI itemReqStatus;

    public Button buyBtn;
    public TextMeshProUGUI buyBtnText;
    public float diamondPrice;

    public Image buyImg;
    public Image checkImg;

    public Image quantBar;

    public SOItemData itemData;

    public delegate void OnDiamondClickTriggeredDelegate(BelviriaCraftReqItem value);
    public OnDiamondClickTriggeredDelegate OnDiamondClickTriggered;
    public GameObject toolTip;

    public void OnDiamondClicked()
    {
        // With no subscriber, the press is ignored.
        if (OnDiamondClickTriggered != null)
            OnDiamondClickTriggered.Invoke(this);
    }

    public void OnItemClicked()
    {
        
    }

    void OnEnable()
    {
        toolTip.SetActive(false);
    }

    void OnDisable()
    {
        toolTip.SetActive(false);
    }

    public void OnPointerDown ()
    {
        toolTip.SetActive(true);
    }

    public void OnPointerUp()
    {
        toolTip.SetActive(false);
    }
}
