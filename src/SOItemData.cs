/*
 * Defines one item: display text, sprites, grade, usable class, prices, category and sub-category,
 * linked skills, effect, attribute bonuses, crafting and smelting materials, and rendering
 * settings. Two inspector buttons rename the asset: one from its id, and one that derives the id,
 * sub-category and usable class from the icon's name.
 */
using UnityEngine;
using HGC;
using EasyEditor;

[CreateAssetMenu(menuName = "Custom Assets/Item Asset")]
public class SOItemData : ScriptableObject
{
    [Inspector(group = "Basic Settings")]
    public string id;

    public string itemName;

    public string itemDesc;

    [Sprite]
    public Sprite icon;

    [Sprite]
    public Sprite gameSprite;

    public GradeTier grade;

    public UnitClass availableClass;

    public bool stackable;

    public float goldPrice;
    public float diamondPrice;

    [Space(20)]
    public ItemSource source;

    public ItemCategory category;
    public ItemSubCategory subCategory;

    /// <summary>
    /// The Visibility attribute ties this field's display to category being Equipment.
    /// </summary>
    [Visibility("category", ItemCategory.Equipment)]
    public EquipmentCategory equipmentCategory;

    /// <summary>
    /// Displayed only in step with subCategory being Weapon.
    /// </summary>
    [Visibility("subCategory", ItemSubCategory.Weapon)]
    public WeaponCategory weaponCategory;

    [Header("Inventory Settings")]
    public SOInventorySubCategoryData inventorySubCategory;

    [Space(20)]
    public SOSkillData[] skills;

    public SOSkill2048Data[] skill2048s;

    [Space(20)]
    public ItemEffect effect;

    /// <summary>
    /// Visibility here names the IsAttributeModification method below instead of a field value.
    /// </summary>
    [Visibility("IsAttributeModification")]
    public BelviriaAttributesBonusData[] attributes;

    [Space(20)]
    public string stringValue;

    public int intValue;

    public bool boolValue;

    public float floatValue;

    [Space(20)]
    public BelviriaMaterialData[] craftingRequirement;

    [Space(20)]
    public BelviriaMaterialData[] smeltedMaterialData;

    [Header("Trade Material Data")]
    public BelviriaMaterialData tradedMaterialData;

    [Space(20)]
    public string slotName;

    public bool applyPMA;

    public float rotate;

    public string animationSuffix;

    [Image(alignement = ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

    /// <summary>
    /// True for any effect other than None.
    /// </summary>
    bool IsAttributeModification()
    {
        return !(effect == ItemEffect.None);
    }

    [Inspector]
    public void ChangeFileNameBasedOnItemID()
    {
        string newFileName = string.Empty;

        if (string.IsNullOrEmpty(id))
        {
            newFileName = "New Item";
        }
        else
        {
            newFileName = id;
        }

        this.name = newFileName;
    }

    [Inspector]
    public void ChangeFileNameBasedIcon()
    {
        string newFileName = string.Empty;

        // Without an icon, nothing is changed.
        if (icon == null)
        {
            return;
        }

        if(string.IsNullOrEmpty(icon.name))
        {
            newFileName = "New Item";
        }
        else
        {
            newFileName = id;
        }

        // The id and asset name become the icon name minus its first five characters (the length
        // of "icon_"), whatever those characters are. For example, "icon_sword_01" gives
        // "sword_01". A name shorter than five characters makes Substring throw.
        string toReplace = "icon_";
        newFileName = icon.name.Substring(toReplace.Length, icon.name.Length - toReplace.Length);
        
        id = newFileName;
        this.name = newFileName;

        // When the name contains "img_item_", the id is recomputed by dropping the first nine
        // characters, which removes that prefix only when it begins the name. Such icons leave
        // subCategory and availableClass untouched.
        toReplace = "img_item_";

        if(icon.name.Contains(toReplace))
        {
            newFileName = icon.name.Substring(toReplace.Length, icon.name.Length - toReplace.Length);
        
            id = newFileName;
            this.name = newFileName;
        }
        else
        {
            // Otherwise the sub-category comes from the icon name and defaults to Weapon when
            // neither "armor" nor "headgear" appears.
            if(icon.name.Contains("armor"))
            {
                subCategory = ItemSubCategory.Armor;
            }
            else if(icon.name.Contains("headgear"))
            {
                subCategory = ItemSubCategory.Headgear;
            }
            else
            {
                subCategory = ItemSubCategory.Weapon;
            }

            if(icon.name.Contains("book"))
            {
                availableClass = UnitClass.Healer;
            }
            else if(icon.name.Contains("axe"))
            {
                availableClass = UnitClass.Merchant;
            }
            
            // This chain runs after the book/axe one, so its match overrides it. For example,
            // "icon_bow_01" ends as Weapon and Archer.
            if(icon.name.Contains("bow"))
            {
                availableClass = UnitClass.Archer;
            }
            else if(icon.name.Contains("gun"))
            {
                availableClass = UnitClass.Gunslinger;
            }
            else if(icon.name.Contains("lance"))
            {
                availableClass = UnitClass.Lancer;
            }
            else if(icon.name.Contains("sword"))
            {
                availableClass = UnitClass.Warrior;
            }
            else if(icon.name.Contains("wand"))
            {
                availableClass = UnitClass.Mage;
            }
        }
    }

}
