/*
 * Displays one inventory cell from an inventory save entry. SetData stores the cell data, view and
 * entry, then sets the icon, upgrade and quantity labels, a translated "used" marker and a grade
 * background. It dims the cell when the item does not suit the cell's unit or the inventory menu's
 * current category. OnItemClicked forwards clicks to whatever is subscribed to
 * OnItemClickTriggered.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

/// <summary>
/// Component class that display item's icon and properties
/// </summary>
public class BelviriaItem : MonoBehaviour
{

    public Transform graphic;

    public Button bg;

    /// <summary>
    /// Tint given to both background and icon when the item is not usable in the current context.
    /// </summary>
    public Color disableColor = Color.white;

    [HideInInspector]
    public HGC.ItemCategory category;

    [HideInInspector]
    public HGC.ItemSubCategory subCategory;

    public Image icon;

    public TextMeshProUGUI upgradeText;

    public TextMeshProUGUI quantityText;

    [HideInInspector]
    public BelviriaInventoryCellView cellView;

    [HideInInspector]
    public BelviriaInventoryCellViewData cellData;

    [HideInInspector]
    public BelviriaSavePlayer.InventorySaveData itemSavData;

    public delegate void OnItemClickTriggeredDelegate(BelviriaItem value);
    public OnItemClickTriggeredDelegate OnItemClickTriggered;

    public TextMeshProUGUI infoText;

    public Image selectedImg;

    public void Selected()
    {
    }

    public void Deselected()
    {
    }

    /// <summary>
    /// Update item data, graphic and text
    /// </summary>
    public void SetData(BelviriaInventoryCellViewData _data, BelviriaInventoryCellView _view, BelviriaSavePlayer.InventorySaveData itemSavData)
    {
        cellData = _data;

        cellView = _view;

        this.itemSavData = itemSavData;

        // A null unitData means no unit context, and the item is then drawn at full colour.
        SOUnitData unitData = cellData.unitData;

        if (itemSavData.item != null)
        {
            // The graphic is renamed after the item's available class, giving "item_" followed by
            // the enum name.
            graphic.name = "item_" + itemSavData.item.availableClass.ToString();
        }

        if (itemSavData.item != null)
        {
            SOItemData itemData = itemSavData.item;

            if (itemData != null)
            {
                BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
                SOItemData item = itemSavData.item;

                icon.gameObject.SetActive(true);

                HGC.GradeTier grade = item.grade;

                int intGrade = (int)grade;

                icon.sprite = item.icon;
                icon.SetNativeSize();
                category = item.category;
                subCategory = item.subCategory;

                // Level 3 shows "+3"; a level of 0 or below leaves the label empty.
                if (itemSavData.upgradeLevel > 0)
                {
                    upgradeText.text = "+" + itemSavData.upgradeLevel;
                }
                else
                {
                    upgradeText.text = string.Empty;
                }

                // Only stackable items show a count, e.g. quantity 5 gives "x5".
                if (item.stackable)
                {
                    quantityText.text = "x" + itemSavData.quantity;
                }
                else
                {
                    quantityText.text = string.Empty;
                }

                // A non-empty usedByUnitID shows the translated "used" label, looked up by id
                // "used" in the "INFO" section.
                if (string.IsNullOrEmpty(itemSavData.usedByUnitID))
                {
                    infoText.gameObject.SetActive(false);
                }
                else
                {
                    infoText.text = HinolanguageMgr.core.GetTranslateFromID("used", "INFO", false);
                    infoText.gameObject.SetActive(true);
                }

                //For inventory UI
                SOGradeData gradeData = null;

                // The background sprite comes from the grade data for the item's grade.
                gradeData = SOGameDatabase.core.GetGradeData(item.grade);

                bg.image.sprite = gradeData.icon;

                if (unitData != null)
                {
                    // Full colour needs two things: the item's class must match the unit's base
                    // class, or be NONE for any class. Its category and subcategory must also
                    // equal the menu's current selection. Anything else gets disableColor.
                    if (unitData.job.baseClass == item.availableClass || item.availableClass == HGC.UnitClass.NONE)
                    {
                        if (category == BelviriaInventoryMenu.core.category && subCategory == BelviriaInventoryMenu.core.subCategory)
                        {
                            bg.image.color = Color.white;
                            icon.color = Color.white;
                        }
                        else
                        {
                            bg.image.color = disableColor;
                            icon.color = disableColor;
                        }

                    }
                    else
                    {
                        bg.image.color = disableColor;
                        icon.color = disableColor;
                    }
                }
                else
                {
                    bg.image.color = Color.white;
                    icon.color = Color.white;
                }
            }
        }
        else
        {
            // For an empty entry only the upgrade text and icon are reset, so the quantity text,
            // info text and colours keep whatever they last showed.
            upgradeText.text = string.Empty;

            icon.sprite = null;

            icon.gameObject.SetActive(false);

            return;
        }

    }

    /// <summary>
    /// Passes this item to the subscribed handler; without a subscriber the click does nothing.
    /// </summary>
    public void OnItemClicked()
    {
        if (OnItemClickTriggered != null)
        {
            OnItemClickTriggered(this);
        }
    }

}
