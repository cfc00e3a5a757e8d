/*
 * Holds one help category's id, display name, icon and description. An inspector button renames
 * the asset after its id, using a placeholder when the id is empty.
 */
using UnityEngine;
using EasyEditor;
using HGC;

[CreateAssetMenu(menuName = "Custom Assets/Help Category Data Asset")]
public class SOHelpCategoryData : ScriptableObject
{
    [Inspector(group = "Basic Settings")]
    public string id;

    public string categoryName;

    [Sprite]
    public Sprite icon;

    public string description;

    [Image(alignement = ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

    [Inspector]
    public void ChangeFileNameBasedOnID()
    {
        string newFileName = string.Empty;

        if (string.IsNullOrEmpty(id))
        {
            newFileName = "New Help Category Data";
        }
        else
        {
            newFileName = id;
        }

        this.name = newFileName;
    }

}
