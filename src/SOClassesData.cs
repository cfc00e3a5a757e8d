/*
 * Defines a unit class asset keyed by a class enum, with a base class, formation index, icon,
 * attack type and display color, and an editor button that renames the asset.
 */
using UnityEngine;

/// <summary>
/// Class Scriptable Object data.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Class Asset")]
public class SOClassesData : ScriptableObject
{
    [EasyEditor.Inspector(group = "Basic Settings")]
    public HGC.UnitClass id;
    public HGC.UnitClass baseClass;
    public int formationIndex;
    [EasyEditor.Sprite]
    public Sprite icon;
    public HGC.UnitAttackType attackType;

    [EasyEditor.Image(alignement = EasyEditor.ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";
    public Color color = Color.white;

    /// <summary>
    /// Called when id is changed.
    /// </summary>
    [EasyEditor.Inspector]
    public void ChangeFileNameBasedOnClassID()
    {
        string fileName = string.Empty;
        // Renaming uses the id's enum member name, or its number if the value is not a defined
        // member.
        if (string.IsNullOrEmpty(id.ToString()))
            fileName = "New Class";
        else
            fileName = id.ToString();

        name = fileName;
    }
}
