/*
 * Holds one help entry with its display name, icon and description, and points at the category
 * asset it belongs to. An inspector button renames the asset after its id, or uses a placeholder
 * when the id is empty.
 */
using UnityEngine;

using EasyEditor;
using HGC;

[CreateAssetMenu(menuName = "Custom Assets/Help Data Asset")]
public class SOHelpData : ScriptableObject
{
    [Inspector(group = "Basic Settings")]
    public string id;

    public string helpName;

    [Sprite]
    public Sprite icon;
    /// <summary>
    /// Linked by asset reference, not by the category's id string.
    /// </summary>
    public SOHelpCategoryData category;
    public string description;

    [Image(alignement = ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

    [Inspector]
    public void ChangeFileNameBasedOnID()
    {
        string newFileName = string.Empty;

        if (string.IsNullOrEmpty(id))
        {
            newFileName = "New Help Data";
        }
        else
        {
            newFileName = id;
        }

        this.name = newFileName;
    }

}
