/*
 * Describes one grade tier keyed by the GradeTier enum: its icon, colour, level cap, rebirth
 * level, and the materials needed to upgrade weapons and armor at that tier. The database finds it
 * by that enum value.
 */
using UnityEngine;
using HGC;
using EasyEditor;

[CreateAssetMenu(menuName = "Custom Assets/Grade Tier Asset")]
public class SOGradeData : ScriptableObject
{
    [Inspector(group = "Basic Settings")]
    public GradeTier id;

    [Sprite]
    public Sprite icon;

    [Space(20)]
    public int maxLevel;

    public int rebirthRequirementLevel;

    [Header("Weapon Upgrade Material")]
    [Space(20)]
    public BelviriaMaterialData[] weaponUpgradeMaterials;

    [Header("Armor Upgrade Material")]
    public BelviriaMaterialData[] armorUpgradeMaterials;

    [Image(alignement = ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

    public Color color = Color.white;

    [Inspector]
    public void ChangeFileNameBasedOnGradeID()
    {
        string newFileName = string.Empty;

        // An enum's ToString is never null or empty, so this branch is never taken and the asset
        // is always named after the tier, for example "Common".
        if (string.IsNullOrEmpty(id.ToString()))
        {
            newFileName = "New Grade Tier";
        }
        else
        {
            newFileName = id.ToString();
        }

        this.name = newFileName;
    }


}
