/*
 * Defines a building asset with identity and shop placement enums, a footprint dimension, skills,
 * per-level upgrade data and display offsets. Two editor buttons relabel the upgrade entries and
 * rename the asset after its id. GetTotalPopulation sums the population that upgrades add, up to a
 * given level.
 */
using System;
using UnityEngine;

/// <summary>
/// Building Scriptable Object data.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Building Asset")]
public class SOBuildingData : ScriptableObject
{
    [EasyEditor.Inspector(group = "Basic Settings")]
    public string id;
    public string buildingName;
    public string buildingDesc;
    [Space(20)]
    public HGC.ShopSource shopSource;
    public HGC.ShopCategory category;
    public HGC.ShopSubCategory subCategory;
    public HGC.BuildingType buildingType;
    public Vector2 dimension;
    
    [Space(20)]
    public SOSkillData[] skills; // Skill
    public SOSkill2048Data[] skill2048s; // Skill2048
    
    [Space(20)]
    public BelviriaBuildingUpgradeData[] upgradeData;

    public Sprite shopSprite;
    public Vector3 buildingDisplayOffset;
    public Vector3 buildingStoreDisplayOffset;

    [EasyEditor.Image(alignement = EasyEditor.ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";
    
    public bool generateResourcesAndPayout = true;
    public float shopImgScale = 1f;

    /// <summary>
    /// Renames every upgrade element after its level.
    /// </summary>
    [EasyEditor.Inspector]
    public void ChangeAllUpgradeElementName()
    {
        // Each entry's label comes from its own level field, not from its array position.
        var total = upgradeData.Length;
        for (var i = 0; i < total; i++)
        {
            upgradeData[i]._name = "Level " + upgradeData[i].level;
        }
    }

    /// <summary>
    /// Gets total population.
    /// </summary>
    /// <param name="level">Building level.</param>
    /// <returns></returns>
    public int GetTotalPopulation(int level)
    {
        var totalPopulation = 0;
        // upgradeData is indexed by level minus one, so entries must be in level order starting at
        // level 1. Levels past the end are clamped to the last entry, and levels below 1 sum
        // nothing. With addPopulation of 2, 3 and 5, level 2 gives 5, level 7 gives 10 and level 0
        // gives 0.
        var lvl = level - 1;
        if (lvl >= upgradeData.Length)
            lvl = upgradeData.Length - 1;

        for (var i = lvl; i >= 0; i--)
        {
            totalPopulation += upgradeData[i].addPopulation;
        }
        return totalPopulation;
    }
    
    /// <summary>
    /// Called when id is changed.
    /// </summary>
    [EasyEditor.Inspector]
    public void ChangeFileNameBasedOnBuildingID()
    {
        string fileName = string.Empty;
        if (string.IsNullOrEmpty(id))
            fileName = "New Building";
        else
            fileName = id;
        
        name = fileName;
    }
}
