/*
 * Defines an attribute asset keyed by a unit attribute enum, with an icon, a maximum value and a
 * display color, and offers an editor button that renames the asset.
 */
using UnityEngine;

/// <summary>
/// Attributes Scriptable Object data.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Attributes Asset")]
public class SOAttributesData : ScriptableObject
{
    [EasyEditor.Inspector(group = "Basic Settings")]
    public HGC.UnitAttributes id;
    [EasyEditor.Sprite]
    public Sprite icon;
    public float maxValue;

    [EasyEditor.Image(alignement = EasyEditor.ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";
    public Color color = Color.white;

    /// <summary>
    /// Called when id is changed.
    /// </summary>
    [EasyEditor.Inspector]
    public void ChangeFileNameBasedOnAttributeID()
    {
        string fileName = string.Empty;
        // An enum's ToString gives its member name, or its number for an undefined value, and the
        // asset is named after that.
        if (string.IsNullOrEmpty(id.ToString()))
            fileName = "New Attribute";
        else
            fileName = id.ToString();

        name = fileName;
    }
}
