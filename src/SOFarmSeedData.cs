/*
 * Defines a farm seed asset: names, icon, gold and diamond prices, goods payout, harvest time,
 * unlock level, the seed GameObjects and loot entries, plus an editor button that renames the
 * asset after its id.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Custom Assets/Farm Seed Asset")]
public class SOFarmSeedData : ScriptableObject
{
    [EasyEditor.Inspector(group = "Basic Settings")]
    public string id;
    public string seedName;
    public string seedDesc;
    [EasyEditor.Sprite]
    public Sprite icon;
    [Space(20)]
    public float goldPrice;
    public float diamondPrice;
    [Space(20)]
    public int goodsPayout;
    [Space(20)]
    public float harvestTime;
    
    public int unlockAtLevel;

    public GameObject[] farmSeedObjects;
    public BelviriaMaterialData[] loots;

    [EasyEditor.Image(alignement = EasyEditor.ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

    /// <summary>
    /// Called when id is changed.
    /// </summary>
    [EasyEditor.Inspector]
    public void ChangeFileNameBasedOnFarmSeedID()
    {
        string fileName = string.Empty;
        // A null or empty id falls back to the placeholder name.
        if (string.IsNullOrEmpty(id))
            fileName = "New Farm Seed";
        else
            fileName = id;
        
        name = fileName;
    }
}
