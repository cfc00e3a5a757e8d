using UnityEngine;
using EasyEditor;

/// <summary>
/// A news entry, found by id through SOGameDatabase.GetNewsData.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/News Asset")]
public class SONewsData : ScriptableObject
{
    [Inspector(group = "Basic Settings")]
    public string id;

    [Sprite]
    public Sprite icon;

    /// <summary>
    /// This field hides the name of the Unity object, so this.name writes to this field, not
    /// to the asset name.
    /// </summary>
    public string name;

    public string description;

    public string url;

    [Image(alignement = ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

    /// <summary>
    /// With the name field hidden, this sets the object name through base.name.
    /// </summary>
    [Inspector]
    public void ChangeFileNameBasedOnNewsID()
    {
        string newFileName = string.Empty;

        if (string.IsNullOrEmpty(id))
        {
            newFileName = "New News";
        }
        else
        {
            newFileName = id;
        }

        base.name = newFileName;
    }

}
