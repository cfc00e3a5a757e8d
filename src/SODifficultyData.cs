/*
 * Defines a level difficulty asset keyed by a difficulty enum, with an icon and display color,
 * plus an editor button that renames the asset.
 */
using UnityEngine;

/// <summary>
/// Difficulty Scriptable Object data.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Difficulty Asset")]
public class SODifficultyData : ScriptableObject
{
    [EasyEditor.Inspector(group = "Basic Settings")]
    public HGC.LevelDifficulty id;
    [EasyEditor.Sprite]
    public Sprite icon;

    [EasyEditor.Image(alignement = EasyEditor.ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";
    public Color color = Color.white;

    /// <summary>
    /// Called when id is changed.
    /// </summary>
    [EasyEditor.Inspector]
    public void ChangeFileNameBasedOnID()
    {
        string fileName = string.Empty;
        // The new name is the id's enum member name, or its number when the value is not a defined
        // member.
        if (string.IsNullOrEmpty(id.ToString()))
            fileName = "New Difficulty Data";
        else
            fileName = id.ToString();

        name = fileName;
    }
}
