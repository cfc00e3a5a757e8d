/*
 * Holds every category of game data asset in arrays and answers lookups against them by string id,
 * enum key, day number or VIP type. When Unity enables the asset, it registers itself in the
 * static core field, so other code reaches the data through SOGameDatabase.core. Each lookup walks
 * its array in order and returns the first entry whose key matches, or null (-1 for the index
 * lookups) when nothing matches. Inspector buttons reassign category arrays or edit item and
 * building assets in place, which changes what later lookups return.
 */
using EasyEditor;
using HGC;
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Custom Assets/Manager/Game Database")]
public class SOGameDatabase : ScriptableObject
{
    /// <summary>
    /// Single village asset kept apart from the category arrays below; no lookup in this class
    /// reads it.
    /// </summary>
    [Inspector(group = "Basic Settings", foldable = true)]
    public SOVillageData villageData = null;

    /// <summary>
    /// Each array from here down backs one Get...Data lookup. Every slot must hold an asset,
    /// because the lookups read the entry's key without a null check, and a null array throws on
    /// its Length.
    /// </summary>
    [Inspector(group = "Class Data", foldable = true)]
    public SOClassesData[] allClassData;

    [Inspector(group = "Personality Data", foldable = true)]
    public SOPersonalityData[] allPersonalityData;

    /// <summary>
    /// Keyed by the GradeTier enum. If two assets share a tier, GetGradeData returns the earlier
    /// one and the later one can't be reached.
    /// </summary>
    [Inspector(group = "Grade Tier Data", foldable = true)]
    public SOGradeData[] allGradeData;

    [Inspector(group = "Attributes Data", foldable = true)]
    public SOAttributesData[] allAttributesData;

    [Inspector(group = "Skill Data", foldable = true)]
    public SOSkillData[] allSkillData;

    /// <summary>
    /// Besides GetItemData, the two OptimizeAllItemData methods rewrite these assets in place.
    /// </summary>
    [Inspector(group = "Item Data", foldable = true)]
    public SOItemData[] allItemData;

    [Inspector(group = "Equipment Potential Attributes Data", foldable = true)]
    public SOEquipmentPotentialAttributesData[] allEquipmentPotentialAttributesData;

    /// <summary>
    /// Order matters here: GetUnitIndex returns positions in this array, so reordering or
    /// reassigning it changes those indices.
    /// </summary>
    [Inspector(group = "Unit Data", foldable = true)]
    public SOUnitData[] allUnitData;

    [Inspector(group = "Building Data", foldable = true)]
    public SOBuildingData[] allBuildingData;

    [Inspector(group = "Farm Seed Data", foldable = true)]
    public SOFarmSeedData[] allFarmSeedData;

    [Inspector(group = "Achievement Data", foldable = true)]
    public SOAchievementData[] allAchievementData;

    [Inspector(group = "Black Market Data", foldable = true)]
    public SOBlackMarketData[] allBlackMarketData;

    /// <summary>
    /// Searched by string id in GetPremiumShopData and by VIP type in GetPremiumShopDataByVIPType.
    /// </summary>
    [Inspector(group = "Premium Shop Data", foldable = true)]
    public SOPremiumShopData[] allPremiumShopData;

    [Inspector(group = "News Data", foldable = true)]
    public SONewsData[] allNewsData;

    /// <summary>
    /// Keyed by day number rather than a string id.
    /// </summary>
    [Inspector(group = "Daily Reward Data", foldable = true)]
    public SODailyRewardData[] allDailyRewardData;

    [Inspector(group = "Gacha Data", foldable = true)]
    public SOGachaData[] allGachaData;

    [Inspector(group = "Skill 2048 Data", foldable = true)]
    public SOSkill2048Data[] allSkill2048Data;

    [Inspector(group = "Spin Wheel Data", foldable = true)]
    public SOSpinWheelData[] allSpinWheelData;

    [Inspector(group = "Help Data", foldable = true)]
    public SOHelpData[] allHelpData;

    [Inspector(group = "Help Category Data", foldable = true)]
    public SOHelpCategoryData[] allHelpCategoryData;

    [Inspector(group = "Inventory Category Data", foldable = true)]
    public SOInventoryCategoryData[] allInventoryCategoryData;

    /// <summary>
    /// Position in this array is what GetInventorySubCategoryIndex returns.
    /// </summary>
    [Inspector(group = "Inventory Sub Category Data", foldable = true)]
    public SOInventorySubCategoryData[] allInventorySubCategoryData;

    [Inspector(group = "Difficulty Data", foldable = true)]
    public SODifficultyData[] allDifficultyData;

    /// <summary>
    /// Static, so it holds the ID of whichever database asset last ran SetInstanceID, not one value
    /// per asset.
    /// </summary>
    static int instanceID;
    /// <summary>
    /// Global access point set in OnEnable. It stays null until a database asset has been enabled,
    /// and when several are enabled the last one to run OnEnable wins.
    /// </summary>
    public static SOGameDatabase core;

    /// <summary>
    /// Path to the banner image that the Image attribute draws in the inspector; no lookup or edit
    /// method reads it.
    /// </summary>
    [Image(alignement = ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

    /// <summary>
    /// Registers this asset as core first, then records its instance ID, so the static reference
    /// and the stored ID point to the same asset.
    /// </summary>
    private void OnEnable()
    {
        core = this;
        SetInstanceID();
    }

    /// <summary>
    /// Also on the inspector context menu, so the stored ID can be refreshed without reloading the
    /// asset.
    /// </summary>
    [ContextMenu("Set Instance ID")]
    public void SetInstanceID()
    {
        instanceID = GetInstanceID();
    }

    #region -- Set All Database ---

    /// <summary>
    /// Each Update...List button replaces its whole category array with the result of
    /// FindAssetsByType for that type and then calls UpdateDatabaseAsset. The old contents are
    /// discarded, not merged, so manual ordering in the array is lost.
    /// </summary>
    [Inspector]
    public void UpdateAllUnitDataList()
    {
        allUnitData = FindAssetsByType<SOUnitData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllItemDataList()
    {
        allItemData = FindAssetsByType<SOItemData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllSkillDataList()
    {
        allSkillData = FindAssetsByType<SOSkillData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllBuildingDataList()
    {
        allBuildingData = FindAssetsByType<SOBuildingData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllFarmSeedDataList()
    {
        allFarmSeedData = FindAssetsByType<SOFarmSeedData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllClassDataList()
    {
        allClassData = FindAssetsByType<SOClassesData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllAttributeDataList()
    {
        allAttributesData = FindAssetsByType<SOAttributesData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllGradeDataList()
    {
        allGradeData = FindAssetsByType<SOGradeData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllPersonalityDataList()
    {
        allPersonalityData = FindAssetsByType<SOPersonalityData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllEquipmentPotentialAttributesDataList()
    {
        allEquipmentPotentialAttributesData = FindAssetsByType<SOEquipmentPotentialAttributesData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllAchievementDataList()
    {
        allAchievementData = FindAssetsByType<SOAchievementData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllBlackMarketDataList()
    {
        allBlackMarketData = FindAssetsByType<SOBlackMarketData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllPremiumShopDataList()
    {
        allPremiumShopData = FindAssetsByType<SOPremiumShopData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllNewsDataList()
    {
        allNewsData = FindAssetsByType<SONewsData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllDailyRewardDataList()
    {
        allDailyRewardData = FindAssetsByType<SODailyRewardData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllGachaDataList()
    {
        allGachaData = FindAssetsByType<SOGachaData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllSkill2048DataList()
    {
        allSkill2048Data = FindAssetsByType<SOSkill2048Data>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllSpinWheelDataList()
    {
        allSpinWheelData = FindAssetsByType<SOSpinWheelData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllHelpDataList()
    {
        allHelpData = FindAssetsByType<SOHelpData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllHelpCategoryDataList()
    {
        allHelpCategoryData = FindAssetsByType<SOHelpCategoryData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllInventoryCategoryDataList()
    {
        allInventoryCategoryData = FindAssetsByType<SOInventoryCategoryData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllInventorySubCategoryDataList()
    {
        allInventorySubCategoryData = FindAssetsByType<SOInventorySubCategoryData>().ToArray();
        UpdateDatabaseAsset();
    }

    [Inspector]
    public void UpdateAllDifficultyDataList()
    {
        allDifficultyData = FindAssetsByType<SODifficultyData>().ToArray();
        UpdateDatabaseAsset();
    }

    void UpdateDatabaseAsset()
    {
    }

    /// <summary>
    /// Asks every building asset to rename its upgrade elements. An empty array does nothing, and a
    /// null slot throws before the buildings after it are reached.
    /// </summary>
    [Inspector]
    public void UpdateAllBuildingUpgradeElementName()
    {
        int buildingDataSize = allBuildingData.Length;

        for(int i = 0; i < buildingDataSize; i++)
        {
            allBuildingData[i].ChangeAllUpgradeElementName();
        }
    }

    /// <summary>
    /// Moves items left at GradeTier.None to Common and leaves every other grade as set. Example:
    /// grades None, Rare, None become Common, Rare, Common.
    /// </summary>
    [Inspector]
    public void OptimizeAllItemDataGrades()
    {
        int size = allItemData.Length;

        for(int i = 0; i < size; i++)
        {
            if (allItemData[i].grade == GradeTier.None)
                allItemData[i].grade = GradeTier.Common;
        }

        UpdateDatabaseAsset();
    }

    /// <summary>
    /// Overwrites each item's id with its asset name, then picks availableClass from substrings of
    /// that id. The string.Contains match is case-sensitive, so "Bow" does not match "bow".
    /// </summary>
    [Inspector]
    public void OptimizeAllItemDataID()
    {
        int size = allItemData.Length;

        for(int i = 0; i < size; i++)
        {
            allItemData[i].id = allItemData[i].name;

            // This chain and the next one are separate, so a match in the second overrides the
            // first. An id containing both "axe" and "sword" ends as Warrior. An id that matches
            // no keyword keeps its current class.
            if(allItemData[i].id.Contains("book"))
                allItemData[i].availableClass = UnitClass.Healer;
            else if(allItemData[i].id.Contains("axe"))
                allItemData[i].availableClass = UnitClass.Merchant;

            if(allItemData[i].id.Contains("bow"))
                allItemData[i].availableClass = UnitClass.Archer;
            else if(allItemData[i].id.Contains("gun"))
                allItemData[i].availableClass = UnitClass.Gunslinger;
            else if(allItemData[i].id.Contains("lance"))
                allItemData[i].availableClass = UnitClass.Lancer;
            else if(allItemData[i].id.Contains("sword"))
                allItemData[i].availableClass = UnitClass.Warrior;
            else if(allItemData[i].id.Contains("wand"))
                allItemData[i].availableClass = UnitClass.Mage;
        }
    }

    #endregion -- Set All Database ---

    public List<T> FindAssetsByType<T>() where T : Object
    {
        List<T> assets = new List<T>();

        return assets;
    }

    #region - Addressable Asset Launcher Related -

    public static void PingDatabase()
    {
    }

    #endregion - Addressable Asset Launcher Related -

    #region - Use Database -

    /// <summary>
    /// The Get...Data lookups below share this shape: a linear scan in array order that returns the
    /// first entry whose key equals the argument, or null when none does. Cost grows with array
    /// length. A null string argument matches only entries whose id is also null.
    /// </summary>
    public SOBuildingData GetBuildingData(string id)
    {
        for(int i = 0; i < allBuildingData.Length; i++)
        {
            if(allBuildingData[i].id == id)
            {
                return allBuildingData[i];
            }
        }

        return null;
    }

    public SOFarmSeedData GetFarmSeedData(string id)
    {
        for(int i = 0; i < allFarmSeedData.Length; i++)
        {
            if (allFarmSeedData[i].id == id)
            {
                return allFarmSeedData[i];
            }
        }

        return null;
    }

    public SOUnitData GetUnitData(string id)
    {
        for (int i = 0; i < allUnitData.Length; i++)
        {
            if (allUnitData[i].id == id)
            {
                return allUnitData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Enum-keyed lookups compare enum values, so an asset left at the enum's default value answers
    /// a request for that default.
    /// </summary>
    public SOClassesData GetClassData(UnitClass id)
    {
        for (int i = 0; i < allClassData.Length; i++)
        {
            if (allClassData[i].id == id)
            {
                return allClassData[i];
            }
        }

        return null;
    }

    public SOGradeData GetGradeData(GradeTier id)
    {
        for (int i = 0; i < allGradeData.Length; i++)
        {
            if (allGradeData[i].id == id)
            {
                return allGradeData[i];
            }
        }

        return null;
    }

    public SOEquipmentPotentialAttributesData GetEquipmentPotentialAttributesData(ItemSubCategory id)
    {
        for (int i = 0; i < allEquipmentPotentialAttributesData.Length; i++)
        {
            if (allEquipmentPotentialAttributesData[i].id == id)
            {
                return allEquipmentPotentialAttributesData[i];
            }
        }

        return null;
    }

    public SOAttributesData GetAttributeData(UnitAttributes id)
    {
        for (int i = 0; i < allAttributesData.Length; i++)
        {
            if (allAttributesData[i].id == id)
            {
                return allAttributesData[i];
            }
        }

        return null;
    }

    public SOPersonalityData GetPersonalityData(Personality id)
    {
        for (int i = 0; i < allPersonalityData.Length; i++)
        {
            if (allPersonalityData[i].id == id)
            {
                return allPersonalityData[i];
            }
        }

        return null;
    }

    public SOItemData GetItemData(string id)
    {
        for (int i = 0; i < allItemData.Length; i++)
        {
            if (allItemData[i].id == id)
            {
                return allItemData[i];
            }
        }

        return null;
    }

    public SOSkillData GetSkillData(string id)
    {
        for (int i = 0; i < allSkillData.Length; i++)
        {
            if (allSkillData[i].id == id)
            {
                return allSkillData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the position in allUnitData rather than the asset, or -1 when no unit has this id.
    /// The index is valid only until the array is reassigned or reordered.
    /// </summary>
    public int GetUnitIndex(string id)
    {
        int size = allUnitData.Length;

        for(int i = 0; i < size; i++)
        {
            if(id == allUnitData[i].id)
            {
                return i;
            }
        }

        return -1;
    }

    public SOAchievementData GetAchievementData(string id)
    {
        for (int i = 0; i < allAchievementData.Length; i++)
        {
            if (allAchievementData[i].id == id)
            {
                return allAchievementData[i];
            }
        }

        return null;
    }

    public SOBlackMarketData GetBlackMarketData(string id)
    {
        for (int i = 0; i < allBlackMarketData.Length; i++)
        {
            if (allBlackMarketData[i].id == id)
            {
                return allBlackMarketData[i];
            }
        }

        return null;
    }

    public SOPremiumShopData GetPremiumShopData(string id)
    {
        for (int i = 0; i < allPremiumShopData.Length; i++)
        {
            if (allPremiumShopData[i].id == id)
            {
                return allPremiumShopData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Scans by VIP type instead of id. When several entries share a type, the one earliest in the
    /// array is returned.
    /// </summary>
    public SOPremiumShopData GetPremiumShopDataByVIPType(VIPType vipType)
    {
        for (int i = 0; i < allPremiumShopData.Length; i++)
        {
            if (allPremiumShopData[i].vipType == vipType)
            {
                return allPremiumShopData[i];
            }
        }

        return null;
    }

    public SONewsData GetNewsData(string id)
    {
        for (int i = 0; i < allNewsData.Length; i++)
        {
            if (allNewsData[i].id == id)
            {
                return allNewsData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Looks up by day number. A day with no entry, such as 0 when entries start at 1, returns
    /// null.
    /// </summary>
    public SODailyRewardData GetDailyRewardData(int day)
    {
        for (int i = 0; i < allDailyRewardData.Length; i++)
        {
            if (allDailyRewardData[i].day == day)
            {
                return allDailyRewardData[i];
            }
        }

        return null;
    }

    public SOGachaData GetGachaData(string id)
    {
        for (int i = 0; i < allGachaData.Length; i++)
        {
            if (allGachaData[i].id == id)
            {
                return allGachaData[i];
            }
        }

        return null;
    }

    public SOSkill2048Data GetSkill2048Data(string id)
    {
        for (int i = 0; i < allSkill2048Data.Length; i++)
        {
            if (allSkill2048Data[i].id == id)
            {
                return allSkill2048Data[i];
            }
        }

        return null;
    }

    public SOSpinWheelData GetSpinWheelData(string id)
    {
        for (int i = 0; i < allSpinWheelData.Length; i++)
        {
            if (allSpinWheelData[i].id == id)
            {
                return allSpinWheelData[i];
            }
        }

        return null;
    }

    public SOHelpData GetHelpData(string id)
    {
        for (int i = 0; i < allHelpData.Length; i++)
        {
            if (allHelpData[i].id == id)
            {
                return allHelpData[i];
            }
        }

        return null;
    }

    public SOHelpCategoryData GetHelpCategoryData(string id)
    {
        for (int i = 0; i < allHelpCategoryData.Length; i++)
        {
            if (allHelpCategoryData[i].id == id)
            {
                return allHelpCategoryData[i];
            }
        }

        return null;
    }

    public SOInventoryCategoryData GetInventoryCategoryData(string id)
    {
        for (int i = 0; i < allInventoryCategoryData.Length; i++)
        {
            if (allInventoryCategoryData[i].id == id)
            {
                return allInventoryCategoryData[i];
            }
        }

        return null;
    }

    public SOInventorySubCategoryData GetInventorySubCategoryData(string id)
    {
        for (int i = 0; i < allInventorySubCategoryData.Length; i++)
        {
            if (allInventorySubCategoryData[i].id == id)
            {
                return allInventorySubCategoryData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Matches by object reference rather than id, so a different asset that carries the same id
    /// string is not found. Returns -1 when the asset is not in the array.
    /// </summary>
    public int GetInventorySubCategoryIndex(SOInventorySubCategoryData data)
    {
        for(int i = 0; i < allInventorySubCategoryData.Length; i++)
        {
            if(allInventorySubCategoryData[i] == data)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Keyed by the LevelDifficulty enum; same first-match and null-on-miss rules as the other
    /// lookups.
    /// </summary>
    public SODifficultyData GetDifficultyData(LevelDifficulty id)
    {
        for(int i = 0; i < allDifficultyData.Length; i++)
        {
            if(allDifficultyData[i].id == id)
            {
                return allDifficultyData[i];
            }
        }

        return null;
    }

    #endregion - Use Database -
}
