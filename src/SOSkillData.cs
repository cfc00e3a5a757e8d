using UnityEngine;
using HGC;
using EasyEditor;
#if UNITY_EDITOR

using UnityEditor;
using EasyEditor;
#endif

[CreateAssetMenu(menuName ="Custom Assets/Skill Asset")]
[System.Serializable]
public class SOSkillData : ScriptableObject
{ 
    //basic settings
    #region Basic Settings
    [Inspector(group = "Basic Settings")]
    public string id;
    public string skillName;
    public string skillDesc;
    [Sprite] public Sprite icon;
    public GradeTier grade;
    [Message(text = "Magical Damage Based Skill", messageType = MessageType.Info, id = "attackType", value = UnitAttackType.Magic)]
    [Message(text = "Physical Damage Based Skill", messageType = MessageType.Info, id = "attackType", value = UnitAttackType.Physical)]
    [Message(text = "Magical Melee Damage Based Skill", messageType = MessageType.Info, id = "attackType", value = UnitAttackType.MagicMelee)]
    [Message(text = "Physical Range Damage Based Skill", messageType = MessageType.Info, id = "attackType", value = UnitAttackType.PhysicalRange)]
    public UnitAttackType attackType;
    
    [Space(20)]
    public SkillType type;

    [Visibility("type",SkillType.Active)] public SkillCastDelay castTime;
    [Visibility("type",SkillType.Active)] public float coolDown;
    [Visibility("type",SkillType.Passive)] public float chance;

    //mode settings
    [Space(20)]
    public SkillMode mode;
    [Visibility("mode",SkillMode.DamageOverTime)] public float lifeTime;
    [Visibility("mode",SkillMode.ContinuousDamage)] public int count;
    [Visibility("IsUsingInterval")] public float interval;
    [Visibility("IsGivesDamage")] public float damage;
    [Visibility("IsGivesDamage")] public AdditionalType damageType;
    [Visibility("IsAttributeModification")] public UnitAttributes affectedAttribute;
    [Visibility("IsAttributeModification")] public AdditionalType affectedAttributeType;
    [Visibility("IsAttributeModification")] public float threshold;

    //target/affected
    [Space(20)]
    public SkillTarget target;
    public SkillTargetMode targetMode;

    //delivery
    [Space(20)]
    public SkillDelivery delivery;
    [Visibility("delivery", SkillDelivery.Projectile)] public BelviriaSkillProjectile projectileObject;

    //impact
    [Space(20)]
    [Message(text = "This will ignore the Damage Value in Skill Mode Settings",messageType = MessageType.Warning, id = "impact", value = SkillImpact.AbnormalStatusOnly)]
    public SkillImpact impact;
    [Visibility("IsInflictAbnormalStatus")] public AbnormalStatus abnormalStatus;
    [Visibility("IsInflictAbnormalStatus")] public float abnormalLifeTime;

    //skill value setting
    [Space(20)]
    public string stringValue;
    public int intValue;
    public bool boolValue;
    public float floatValue;

    [Image(alignement = ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";
    #endregion

    public int maxLevel = 5;

    #region Visibility
    bool IsInflictAbnormalStatus()
	{
        return impact == SkillImpact.DamageAndAbnormalStatus || impact == SkillImpact.AbnormalStatusOnly;
	}
    bool IsAttributeModification()
	{
        return mode == SkillMode.Buff || mode == SkillMode.Debuff || type == SkillType.Passive;
	}
    bool IsGivesDamage()
	{
        return !IsAttributeModification();
	}
    
    bool IsUsingInterval()
	{
        return mode == SkillMode.DamageOverTime || mode == SkillMode.ContinuousDamage;
	}
    #endregion

    #region For Editor
    [Inspector]
    public void ChangeFileNameBasedOnSkillID()
    {
    	string newName = string.Empty;

    	if(string.IsNullOrEmpty(id))
    	{
    		newName = "New Skill";
    	}
    	else
    	{
    		newName = id;
    	}

    	name = newName;
    }

    #endregion
}
