/*
 * Groups inventory sub-category assets under one category with a name, icon and description, and
 * answers whether a sub-category id belongs to it. An inspector button renames the asset after its
 * id.
 */
using UnityEngine;
using EasyEditor;
using HGC;

[CreateAssetMenu(menuName = "Custom Assets/Inventory Category Data Asset")]
public class SOInventoryCategoryData : ScriptableObject
{
    [Inspector(group = "Basic Settings")]
    public string id;

    public string categoryName;

    [Sprite]
    public Sprite icon;

    public string description;

    public SOInventorySubCategoryData[] subCategories;

    [Image(alignement = ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

    /// <summary>
    /// Checks the listed sub-categories' ids, not asset references. An empty array gives false, and
    /// a null slot throws before the entries after it are checked.
    /// </summary>
    public bool IsInCategory(string subCategoryID)
    {
        for (int i = 0; i < subCategories.Length; i++)
        {
            if (subCategories[i].id == subCategoryID)
            {
                return true;
            }
        }
        return false;
    }

    [Inspector]
    public void ChangeFileNameBasedOnID()
    {
        string newFileName = string.Empty;

        if (string.IsNullOrEmpty(id))
        {
            newFileName = "New Inventory Category Data";
        }
        else
        {
            newFileName = id;
        }

        this.name = newFileName;
    }

}
