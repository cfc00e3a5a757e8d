/*
 * Describes one personality keyed by the Personality enum, with an icon and colour. An inspector
 * button renames the asset after that enum value.
 */
using UnityEngine;
using HGC;
using EasyEditor;

[CreateAssetMenu(menuName = "Custom Assets/Personality Asset")]
public class SOPersonalityData : ScriptableObject
{
    [Inspector(group = "Basic Settings")]
    public Personality id;

    [Sprite]
    public Sprite icon;

    [Image(alignement = ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

    public Color color = Color.white;

    [Inspector]
    public void ChangeFileNameBasedOnPersonalityID()
    {
        string newFileName = string.Empty;

        // An enum's ToString never returns an empty string, so the asset is always named after the
        // personality value.
        if (string.IsNullOrEmpty(id.ToString()))
        {
            newFileName = "New Personality";
        }
        else
        {
            newFileName = id.ToString();
        }

        this.name = newFileName;
    }

}
