/*
 * Stores one set of loading-screen tip strings with an icon, plus settings for when the tips
 * unlock: by player level, by stage chapter and level, or by a placed building id. An inspector
 * button renames the asset after its id.
 */
using UnityEngine;
using HGC;
using EasyEditor;

[CreateAssetMenu(menuName = "Custom Assets/Game Loading Tips Asset")]
public class SOGameLoadingTips : ScriptableObject
{
    [Inspector(group = "Basic Settings")]
    public string id;

    [Sprite]
    public Sprite icon;

    public string[] tips;

    [Header("Unlock Mode")]
    public bool unlockWithPlayerLevel = true;

    public int unlockAtLevel;

    [Space(20)]
    public bool unlockWithStageProgression;

    public int unlockAtStageChapter;
    public int unlockAtStageLevel;

    [Space(20)]
    public bool unlockWithPlacedBuilding;

    public string buildingID;

    [Image(alignement = ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

    [Inspector]
    public void ChangeFileNameBasedOnNewsID()
    {
        string newFileName = string.Empty;

        // A null or empty id falls back to a placeholder name, so the asset is never renamed to an
        // empty string.
        if (string.IsNullOrEmpty(id))
        {
            newFileName = "New Game Loading Tips";
        }
        else
        {
            newFileName = id;
        }

        this.name = newFileName;
    }

}
