/*
 * Represents one equipment slot on the hero screen. It shows the saved item's icon, upgrade level
 * and grade background, or a plus placeholder when empty. It toggles a selection highlight and
 * reports clicks through OnItemClickedDelegate.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using HGC;

public class BelviriaHeroItemList : MonoBehaviour {

	public Button bg;

	public ItemCategory category;
	public ItemSubCategory subCategory;
	public EquipmentCategory equipmentCategory;

	private BelviriaSavePlayer.InventorySaveData item;

	public delegate void ItemClickedDelegate(BelviriaHeroItemList value);
	public ItemClickedDelegate OnItemClickedDelegate;

	public Image icon;
	public TextMeshProUGUI upgradeText;
	public Image plusIcon;

	/// <summary>
	/// Kept public so the hero menu can pass it to the inventory menu for this slot.
	/// </summary>
	public BelviriaSavePlayer.InventorySaveData savData;
	public Image selectedImg;

	public void Selected()
	{
		selectedImg.gameObject.SetActive(true);
	}

	public void Deselected()
	{
		selectedImg.gameObject.SetActive(false);
	}

	/// <summary>
	/// With null save data the slot shows as empty with the Common grade background. With save data
	/// whose item is null, the visuals are left as they were.
	/// </summary>
	public void SetData(SOUnitData unitData, BelviriaSavePlayer.InventorySaveData itemSavData)
	{
		savData = itemSavData;

		if(itemSavData != null)
		{
			SOItemData savedItem = itemSavData.item;

			if(savedItem != null)
			{
				item = itemSavData;

				icon.sprite = savedItem.icon;
				icon.SetNativeSize();
				icon.gameObject.SetActive(true);

				// Upgrade level 2 shows "+2"; level 0 shows no text.
				if(itemSavData.upgradeLevel > 0)
				{
					upgradeText.text = "+"+itemSavData.upgradeLevel;
				}else{
					upgradeText.text = string.Empty;
				}

				plusIcon.gameObject.SetActive(false);

				bg.image.sprite = SOGameDatabase.core.GetGradeData(savedItem.grade).icon;
			}
		}else
		{
			upgradeText.text = string.Empty;
			bg.image.sprite = SOGameDatabase.core.GetGradeData(GradeTier.Common).icon;
			icon.sprite = null;
			icon.gameObject.SetActive(false);
			plusIcon.gameObject.SetActive(true);
		}
	}

	public void OnItemClicked()
	{
		if(OnItemClickedDelegate != null)
		{
			OnItemClickedDelegate(this);
		}
	}
}
