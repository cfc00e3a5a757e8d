/*
 * Shows an equipment item's details. Activate sets the grade background, the grade-tagged name,
 * the icon and the upgrade level, then builds the attribute text from the saved item's bonus list
 * into a reused StringBuilder. Each bonus is wrapped in a color from the grade table and worded by
 * its addType, with the words looked up through the translation manager.
 */
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class BelviriaEquipmentModifyMenu : BelviriaMenu
{
	public BelviriaInventoryItemInfoMenu inventoryInfoMenu;

	public BelviriaSavePlayer.InventorySaveData selectedSavedItem;

	public SOItemData selectedItemData;

	public Image itemBG;

	public Image icon;

	public TextMeshProUGUI itemNameText;

	public TextMeshProUGUI itemAttributeDisplayText;

	public TextMeshProUGUI upgradeText;

	private PathologicalGames.SpawnPool uiPool;

	private StringBuilder attributeBuilder;

	public void Activate(GameObject lastActiveGO, SOItemData itemData,
        BelviriaSavePlayer.InventorySaveData itemSavData)
    {
        base.Activate(lastActiveGO, true);
        this.selectedItemData = itemData;
        this.selectedSavedItem = itemSavData;
		if (uiPool == null)
		{
			uiPool = PathologicalGames.PoolManager.Pools["UI"];
		}
		this.icon.gameObject.SetActive(value: true);
        SOGradeData gradeData = null;

        gradeData = SOGameDatabase.core.GetGradeData(itemData.grade);
		this.itemBG.sprite = gradeData.icon;
		// The name reads as the bracketed, translated grade name in the grade's color, followed by
		// the item name.
		this.itemNameText.text = "<color=" + BelviriaMath.ColorToRGBHex(gradeData.color) + ">[" + HinolanguageMgr.core.GetTranslateFromID(gradeData.id.ToString(), "GRADES") + "]</color> " + itemData.itemName;
		this.icon.sprite = itemData.icon;
		this.icon.SetNativeSize();

        // The upgrade label shows only for levels above 0, for example +2; at 0 or below it is
        // blank.
        if (itemSavData.upgradeLevel > 0)
        {
            this.upgradeText.text = "+" + itemSavData.upgradeLevel;
        }
        else
        {
            this.upgradeText.text = string.Empty;
        }

        // Created once and kept in the field, so later activations reuse it.
        if (this.attributeBuilder == null)
        {
            this.attributeBuilder = new StringBuilder();
        }

       this.attributeBuilder.Append("Default Value : XXX");
       this.attributeBuilder.Append("\nDefault Value 2 : XXX");
        // Each bonus adds a new line after the two fixed lines above.
        int attLen = itemSavData.bonusData.Count;
        if (attLen > 0)
        {

            for (int i = 0; i < attLen; i++)
            {
                BelviriaAttributesBonusData curData = itemSavData.bonusData[i];
                // Bonus i takes its color from grade entry i + 1, so the first bonus uses the
                // second grade's color; allGradeData needs more entries than there are bonuses.
                SOGradeData curGradeData =
                    SOGameDatabase.core.allGradeData[i + 1];
                    attributeBuilder.Append("\n");
                    attributeBuilder.Append("<color=");
                    attributeBuilder.Append(BelviriaMath.ColorToRGBHex(curGradeData.color));
                    attributeBuilder.Append(">");
                // Number reads as "+value attribute", Percentage as "+value% attribute", and
                // PercentageFrom as "increase attribute by value% of fromAttribute" with each word
                // translated. Any other addType leaves only the empty color tags.
                if (curData.addType == HGC.AdditionalType.Number)
                {
                    attributeBuilder.Append("+");
                    attributeBuilder.Append(curData.value);
                    attributeBuilder.Append(" ");
                    attributeBuilder.Append(
                        HinolanguageMgr.core.GetTranslateFromID(
                        curData.attributes.ToString(), "ATTRIBUTES"));

                }
                else if (curData.addType == HGC.AdditionalType.Percentage)
                {
                    attributeBuilder.Append("+");
                    attributeBuilder.Append(curData.value).Append("%");
                    attributeBuilder.Append(" ");
                    attributeBuilder.Append(
                        HinolanguageMgr.core.GetTranslateFromID(
                        curData.attributes.ToString(), "ATTRIBUTES"));
                }
                else if (curData.addType == HGC.AdditionalType.PercentageFrom)
                {
                    attributeBuilder.Append(HinolanguageMgr.core.GetTranslateFromID(
                        "increase",
                        "INFO"));
                    attributeBuilder.Append(" ");
                    attributeBuilder.Append(
                        HinolanguageMgr.core.GetTranslateFromID(curData.attributes.ToString(), "ATTRIBUTES"));
                    attributeBuilder.Append(" ");
                    attributeBuilder.Append(HinolanguageMgr.core.GetTranslateFromID(
                        "by",
                        "INFO"));
                    attributeBuilder.Append(" ");
                    attributeBuilder.Append(curData.value).Append("%");
                    attributeBuilder.Append(" ");
                    attributeBuilder.Append(HinolanguageMgr.core.GetTranslateFromID(
                        "of",
                        "INFO"));
                    attributeBuilder.Append(" ");
                    attributeBuilder.Append(
                        HinolanguageMgr.core.GetTranslateFromID(curData.fromAttribute.ToString(),
                        "ATTRIBUTES")); 
                }
                attributeBuilder.Append("</color>");
            }
        }
        this.itemAttributeDisplayText.text = this.attributeBuilder.ToString();

        // Called after the text is assigned, because the builder is kept and reused by the next
        // Activate.
        BelviriaUI46Extension.Clear(this.attributeBuilder, false);
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }
}
