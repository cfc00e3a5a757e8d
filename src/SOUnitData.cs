using UnityEngine;
using HGC;
using EasyEditor;
#if UNITY_EDITOR

using UnityEditor;
using EasyEditor;
#endif

[CreateAssetMenu(menuName="Custom Assets/Unit Asset")]
[System.Serializable]
public class SOUnitData : ScriptableObject
{
    #region Basic Settings
    [Inspector(group = "Basic Settings")]
    public string id;
    public string animId;
    public int formationIndex;
    public int dataIndex;
    public string unitStory;
    [Sprite] public Sprite cardSprite;
    public string introductionTextID;
    
    [Space(20)]
    public SOClassesData job;
    public UnitGender gender;
    public Personality personality;
    public Expressions expression;
    public GradeTier startingGrade;

    [Space(20)]
    public BelviriaUnit unitObject;
    //unit skills
    [Space(20)]
    public SOSkillData[] skills;
    public SOSkill2048Data[] skill2048s;
    //unit attributes
    public BelviriaUnitBaseAttributeData[] baseAttributes;

    //unit upgrades
    [Space(20)]
    public BelviriaUnitUpgradeData[] advancements;
    public SOUnitData advancementFrom;

    //unit crafting requirements
    [Space(20)]
    public BelviriaMaterialData[] craftFragmentData;
    public BelviriaMaterialData[] levelUpRequirementData;

    //unit BG menu display settings
    [Space(20)]
    public Vector2 menuDisplayOffset;
    public Vector2 iconDisplayOffset;

    //unit combat sound voice
    [Space(20)]
    public AudioClip greetingSfx;
    public AudioClip skillSfx;
    public AudioClip loseSfx;
    public AudioClip winSfx;
    public AudioClip inDangerSfx;

    //unit is coming soon 
    public bool comingSoon;

    public bool premiumBonus;

    [Image(alignement = ImageAlignement.Center, size =60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";
    #endregion

    #region Optional Advance Settings
    [Space(20)]
    public bool available = true;
    #endregion

    #region Visibility
    bool IsAttributeNotInitialized()
	{
        return baseAttributes.Length != System.Enum.GetValues(typeof(UnitAttributes)).Length;
	}
    #endregion

    #region For Editor
    [Visibility("IsAttributeNotInitialized")]
    [Inspector]
    public void InitializeAttributeData()
	{
        int length = System.Enum.GetValues(typeof(UnitAttributes)).Length;

        baseAttributes = new BelviriaUnitBaseAttributeData[length];

        for (int i = 0; i < length; i++)
        {
            baseAttributes[i] = new BelviriaUnitBaseAttributeData();
            baseAttributes[i].attributes = (UnitAttributes)i;
            baseAttributes[i].maxLevelValue = 99999;
        }
    }

    [Inspector]
    public void ChangeFileNameBasedOnUnitID()
    {
        string newName = string.Empty;

        if(string.IsNullOrEmpty(id))
		{
        newName = "New Unit";
		}
		else
		{
        newName = id;
		}

        name = newName;
    }

    #endregion
}
