/*
 * Defines a black market asset: an id, icon, market name and description plus an array of material
 * shop entries, and an editor button that renames the asset after its id.
 */
using UnityEngine;

/// <summary>
/// Black Market Scriptable Object data.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Black Market Asset")]
public class SOBlackMarketData : ScriptableObject
{
    [EasyEditor.Inspector(group = "Basic Settings")]
    public string id;
    [EasyEditor.Sprite]
    public Sprite icon;
    public string marketName;
    public string description;

    public BelviriaMaterialShopData[] shopItemData;

    [EasyEditor.Image(alignement = EasyEditor.ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

    /// <summary>
    /// Called when id is changed.
    /// </summary>
    [EasyEditor.Inspector]
    public void ChangeFileNameBasedOnBlackMarketID()
    {
        string fileName = string.Empty;
        // A null or empty id renames the asset to the placeholder instead.
        if (string.IsNullOrEmpty(id))
            fileName = "New Black Market Item";
        else
            fileName = id;

        name = fileName;
    }
}
