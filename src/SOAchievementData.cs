/*
 * Defines achievement assets. Each SOAchievementData holds an achievement's id, display texts,
 * icons and enum settings. It also holds an incrementalData array of AchievementLevelData entries,
 * each with its own count, target, reward items and a spare string, int, bool and float value. An
 * editor button renames the asset after its id.
 */
using System;
using UnityEngine;

/// <summary>
/// Achievement level data.
/// </summary>
[Serializable]
public class AchievementLevelData
{
    [Header("General Settings")]
    public int count;
    public int target;
    [Header("Rewards")]
    public BelviriaMaterialData[] itemRewards;
    [Header("Additional Settings")]
    public string stringValue;
    public int intValue;
    public bool boolValue;
    public float floatValue;
}

/// <summary>
/// Achievement Scriptable Object data.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Achievement Asset")]
public class SOAchievementData : ScriptableObject
{
    [EasyEditor.Inspector(group = "Basic Settings")]
    public string id;
    [EasyEditor.Sprite]
    public Sprite icon;
    public string name;
    [EasyEditor.Sprite]
    public Sprite progressIcon;
    public string description;
    public HGC.AchievementType type;
    public HGC.AchievementSeason season;
    public HGC.AchievementCategory category;
    [Space(20)]
    public HGC.AchievementProgressMode progressMode;
    public HGC.AchievementTargetDisplayMode targetDisplayMode;
    public HGC.AchievementCompletionMode completionMode;
    /// <summary>
    /// Level entries are kept in array order, and this class does no sorting or checking of them.
    /// </summary>
    public AchievementLevelData[] incrementalData;

    [EasyEditor.Image(alignement = EasyEditor.ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";
    [Space(20)]
    public bool useAutomatedRomanNumber = true;
    public bool autoVisible = true;

    /// <summary>
    /// Called when id is changed.
    /// </summary>
    [EasyEditor.Inspector]
    public void ChangeFileNameBasedOnAchievementID()
    {
        // An id that is null or empty falls back to the placeholder name, so the asset is never
        // given an empty name.
        string fileName = string.Empty;
        if (string.IsNullOrEmpty(id))
            fileName = "New Achievement";
        else
            fileName = id;
        
        // base.name is the inherited Object.name, since the public name field above hides it.
        base.name = fileName;
    }
}
