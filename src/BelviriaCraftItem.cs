/*
 * Displays one item cell in the crafting list. The scroll view passes cell data, the view and an
 * item definition to SetData, which fills in the name, the icon, the grade background and how many
 * of the item the selected player owns. Clicks are reported through OnItemClickTriggered with a
 * fixed quantity of one, and Selected and Deselected toggle the highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using HGC;

public class BelviriaCraftItem : MonoBehaviour {
    public Transform graphic;
    public Button bg;
    
    public ItemCategory category;
    public ItemSubCategory subCategory;

    public Image icon;
    public TextMeshProUGUI quantityText;
    public TextMeshProUGUI itemNameText;
    public BelviriaCraftItemCellView cellView;
    public BelviriaCraftItemCellViewData cellData;
    public SOItemData itemData;

    public delegate void OnItemClickTriggeredDelegate(BelviriaCraftItem value, int quantity);
    public OnItemClickTriggeredDelegate OnItemClickTriggered;
    
    public Image selectedImg;

    public Color disableColor = Color.white;

    public void Selected()
    {
        selectedImg.gameObject.SetActive(true);
    }

    public void Deselected()
    {
        selectedImg.gameObject.SetActive(false);
    }

    //called by scrollview when loading data
    public void SetData(BelviriaCraftItemCellViewData _data, BelviriaCraftItemCellView _view, SOItemData itemData)
    {
        cellData = _data;
        cellView = _view;
        this.itemData = itemData;

        // A null item only clears and hides the icon; the name, quantity, category and background
        // keep whatever they showed before.
        if (itemData != null)
        {
            BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();

            icon.gameObject.SetActive(true);

            int gradeID = (int)itemData.grade;
            
            itemNameText.text = itemData.itemName;
            icon.sprite = itemData.icon;
            icon.SetNativeSize();

            category = itemData.category;
            subCategory = itemData.subCategory;

            // The quantity is the saved count for this item id in the currently selected player's
            // save.
            UpdateQuantity(savePlayer.GetSavedItemQuantity(itemData.id));
            SOGradeData gradeData = SOGameDatabase.core.GetGradeData(itemData.grade);

            bg.image.sprite = gradeData.icon;
        }
        else
        {
            icon.sprite = null;
            icon.gameObject.SetActive(false);
        }
    }

    public void UpdateQuantity (int quantity)
    {
        quantityText.text = quantity.ToString();
    }

    public void OnItemClicked()
    {
        // With no subscriber, the click does nothing.
        if (OnItemClickTriggered != null)
            OnItemClickTriggered.Invoke(this, 1);
    }
}
