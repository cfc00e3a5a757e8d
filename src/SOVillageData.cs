/*
 * Holds a village's per-level building limits, with lookups by level and an inspector routine that
 * rebuilds them. The routine pads upgradeData up to maxLevel, gives every level an entry for each
 * non-decor, non-free building in the database, and raises limits so none drops below the level
 * before it.
 */
using UnityEngine;
using System.Collections.Generic;
using HGC;
using EasyEditor;

[CreateAssetMenu(menuName = "Custom Assets/Village Data Asset")]
public class SOVillageData : ScriptableObject
{
    public int maxLevel;
    public List<BelviriaVillageUpgradeData> upgradeData;
    public SOGameDatabase database;
    [Image(alignement = ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";
    public int GetTotalAvailableBuilding(int villageLevel, string buildingId)
	{
        // Uses list position, not the level field, so it expects entry villageLevel-1 to hold that
        // level (the inspector routine arranges this). villageLevel must be from 1 to
        // upgradeData.Count, or the List indexer throws.
        List<BelviriaBuildingLimitData> temp = upgradeData[villageLevel - 1].buildingLimitData;

        for (int i = 0, n = temp.Count; i < n; i++)
        {
           if(temp[i].building.id == buildingId)
		   {
               return temp[i].total;
		   }
        }
        // -1 means this level has no limit entry for the building.
        return -1;
	}

    /// <summary>
    /// Unlike GetTotalAvailableBuilding, this searches by each entry's level field and returns null
    /// when no entry matches.
    /// </summary>
    public BelviriaVillageUpgradeData GetVillageUpgradeData(int level)
	{
        for (int i = 0, n = upgradeData.Count; i < n; i++)
        {
            if(upgradeData[i].level == level)
			{
                return upgradeData[i];
			}
        }
        return null;
	}

    [Comment("Fix and Optimize Missing Building Data. Validate every level of Upgrades including the total Building Limitation")]
    [Inspector]
    public void OptimizeAllBuildingUpgradeData()
	{
        // If there are more entries than maxLevel, nothing is changed; extra levels are never
        // trimmed.
        int upgradeCount = upgradeData.Count;
        if(maxLevel < upgradeCount)
		{
            return;
		}

        BelviriaVillageUpgradeData previousUpgradeData = null;
        BelviriaVillageUpgradeData nextUpgradeData = null;

        if (upgradeCount > 0)
        {
            // This is the last existing level before any padding, and new levels copy limits from
            // it.
            previousUpgradeData = upgradeData[upgradeCount - 1];
        }

        for (int i = 0; i < maxLevel; i++)
        {
            bool isNew = false;

            if (i >= upgradeCount)
			{
                BelviriaVillageUpgradeData villageUpgradeData = new BelviriaVillageUpgradeData();
                upgradeData.Add(villageUpgradeData);
                isNew = true;
			}

            // Each entry is renamed and renumbered from its position, so level i+1 sits at index
            // i.
            upgradeData[i]._name = "Level " + (i + 1);
            upgradeData[i].level = i + 1;

            for (int j = 0, l = database.allBuildingData.Length; j < l; j++)
            {
                
                SOBuildingData building = database.allBuildingData[j];

                // Decor and Free buildings never get limit entries.
                if (building.subCategory == ShopSubCategory.Decor) continue;
                if (building.subCategory == ShopSubCategory.Free) continue;

                if (upgradeData[i].buildingLimitData == null)
                {
                    upgradeData[i].buildingLimitData = new List<BelviriaBuildingLimitData>();
                }


                // Buildings are matched by id, so an existing entry keeps its total and is not
                // duplicated.
                int temp = upgradeData[i].buildingLimitData.Count;

                bool isFound = false;
                for (int k = 0; k < temp; k++)
                {
                    if(upgradeData[i].buildingLimitData[k].building.id == building.id)
					{
                        isFound = true;
                        break;
                    }
                }

                if (!isFound)
                {
                    
                    BelviriaBuildingLimitData villageLimit = new BelviriaBuildingLimitData();
                    villageLimit.building = building;

                    // A newly added level copies the total from the last existing level, when one
                    // exists. A missing entry on an existing level starts at 0.
                    if (isNew && previousUpgradeData != null)
					{
                        for (int inner = 0, p = previousUpgradeData.buildingLimitData.Count; inner < p; inner++)
                        {
                           if(previousUpgradeData.buildingLimitData[inner].building.id == villageLimit.building.id)
							{
                                villageLimit.total = previousUpgradeData.buildingLimitData[inner].total;
                                break;
                            }
                        }
					}
					else
					{
                        villageLimit.total = 0;
                    }
                   
                    upgradeData[i].buildingLimitData.Add(villageLimit);
                }
            }

            // nextUpgradeData holds the level handled in the previous iteration. Any limit lower
            // than that level's is raised to match, so totals never fall as the level rises. For
            // example, a building capped at 3 on level 1 and 1 on level 2 ends with 3 on level 2.
            if (nextUpgradeData != null)
			{
                for (int p = upgradeData[i].buildingLimitData.Count, inner = 0; inner < p; inner++)
                {
                    for (int q = nextUpgradeData.buildingLimitData.Count, j = 0; j < q; j++)
                    {
                        
                        if(nextUpgradeData.buildingLimitData[j].building.id == upgradeData[i].buildingLimitData[inner].building.id)
						{
                            if (nextUpgradeData.buildingLimitData[j].total > upgradeData[i].buildingLimitData[inner].total)
                            {
                                upgradeData[i].buildingLimitData[inner].total = nextUpgradeData.buildingLimitData[j].total;
                            }
                            break;
                        }
                    }

                }
            }

            // Carried into the next iteration for the raise-to-previous pass.
            nextUpgradeData = upgradeData[i];
        }
    }
}
