/*
 * Defines a gacha asset: id, icons and closed and opened sprites, name, description, category,
 * rarity and loot entries. It also holds a price with an optional second price, a background color
 * and an item count. An editor button renames the asset after its id.
 */
using UnityEngine;

/// <summary>
/// Gacha Scriptable Object data.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Gacha Asset")]
public class SOGachaData : ScriptableObject
{
    [EasyEditor.Inspector(group = "Basic Settings")]
    public string id;
    [EasyEditor.Sprite]
    public Sprite icon;
    [EasyEditor.Sprite]
    public Sprite icon2;
    public Sprite gachaSpriteClosed;
    public Sprite gachaSpriteOpened;
    public string gachaName;
    public string description;
    public HGC.GachaCategory category;
    public HGC.GachaRarity rarity;
    /// <summary>
    /// Loot entries are stored as given; this class does not weigh or pick from them.
    /// </summary>
    public BelviriaMaterialLootsData[] gachaItems;
    
    [EasyEditor.Message(text = "If true, it randomizes totalItem from 1 to totalItem", messageType = EasyEditor.MessageType.Info)]
    public bool randomizeTotalItem;

    [Header("Price")]
    public BelviriaMaterialData priceData;
    
    [Header("Optional Price")]
    public BelviriaMaterialData optionalPriceData;

    [EasyEditor.Image(alignement = EasyEditor.ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";
    public Color bgColor = Color.white;

    [Header("Total Item Params")]
    public int totalItem = 1;

    /// <summary>
    /// Called when id is changed.
    /// </summary>
    [EasyEditor.Inspector]
    public void ChangeFileNameBasedOnGachaID()
    {
        string fileName = string.Empty;
        // A null or empty id renames the asset to the placeholder name.
        if (string.IsNullOrEmpty(id))
            fileName = "New Gacha";
        else
            fileName = id;
        
        name = fileName;
    }
}
