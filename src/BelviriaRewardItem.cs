/*
 * Displays one reward with a grade background, icon, name and quantity, plus an optional
 * percentage label, a trail effect, and a tooltip shown only while pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaRewardItem : MonoBehaviour {
    public Transform graphic;

    public Image bg;
    public Image item;
    public TextMeshProUGUI itemName;
    
    public SOItemData itemData;
    public Transform quantityTF;
    public TextMeshProUGUI quantityText;

    public TextMeshProUGUI percentText;
    public GameObject toolTip;
    public int quantity;

    public Transform trail;

    public void SetItemData(SOItemData itemData, int quantity = 1, bool activateTrail = false, int percentage = 0)
    {
        this.itemData = itemData;
        bg.sprite = SOGameDatabase.core.GetGradeData(itemData.grade).icon;
        item.sprite = itemData.icon;
        item.SetNativeSize();
        itemName.text = itemData.itemName;

        this.SetQuantity(quantity);

		trail.gameObject.SetActive(activateTrail);
        // The percentage label is shown only for values above zero, though its text is always
        // written.
        percentText.gameObject.SetActive(percentage > 0);
        percentText.text = percentage + "%";

        // The tooltip starts hidden after each SetItemData call and is hidden again on disable.
        toolTip.SetActive(false);
    }

    void OnDisable()
    {
        toolTip.SetActive(false);
    }

    public void SetQuantity(int value)
    {
        quantity = value;
        // A zero or negative quantity hides the quantity badge but still stores the value.
        quantityTF.gameObject.SetActive(value > 0);
        quantityText.text = value.ToString();
    }

    public void OnItemClicked () {

    }

    public void OnPointerDown()
    {
        toolTip.SetActive(true);
    }

    public void OnPointerUp()
    {
        toolTip.SetActive(false);
    }
}
