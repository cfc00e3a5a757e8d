/*
 * Holds scene-wide references behind a static core field set in Awake. These include unit icon and
 * illustration sprites, building info objects, the XP item, and the transforms used as targets for
 * object-to-UI effects. Unit sprites are found by a linear scan that matches the sprite asset
 * name.
 */
using UnityEngine;

public class BelviriaGameResource : MonoBehaviour
{

    public static BelviriaGameResource core;

    [Header("--- Unit")]
    [SerializeField]
    public Sprite[] unitIconSprites;

    public Sprite[] unitIllustSprites;

    [Header("--- Building")]
    public BelviriaBuildingEditorInfo buildingEditorInfo;

    public BelviriaBuildingUpgradeInfo buildingUpgradeInfo;

    [Header("--- Item")]
    public SOItemData xpItem;

    [Header("--- Object To UI")]
    public Transform goldTargetTransform;

    public Transform gemsTargetTransform;

    public Transform energyTargetTransform;

    public Transform inventoryTargetTransform;

    public Transform expTargetLeftTransform;

    public Transform expTargetRightTransform;

    public Transform objectToUIFinishParticle;

    public BelviriaBubbleDialog bubbleDialog;

    public BelviriaBuildingPayoutInfo buildingPayoutInfo;

    public BelviriaObjectToUISpawnerItem spawnerItemRoot;

    private void Awake()
    {
        core = this;
    }

    /// <summary>
    /// Returns the first icon sprite whose name equals spriteID under case-sensitive ordinal
    /// comparison, or null when none matches.
    /// </summary>
    public Sprite GetUnitIconSprite(string spriteID)
    {
        int length = unitIconSprites.Length;

        for (int i = 0; i < length; i++)
        {
            if (unitIconSprites[i].name == spriteID)
            {
                return unitIconSprites[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Same name lookup as GetUnitIconSprite, over the illustration array.
    /// </summary>
    public Sprite GetUnitIllustSprite(string spriteID)
    {
        int length = unitIllustSprites.Length;

        for (int i = 0; i < length; i++)
        {
            if (unitIllustSprites[i].name == spriteID)
            {
                return unitIllustSprites[i];
            }
        }

        return null;
    }

}
