using UnityEngine;
using HGC;
using EasyEditor;
#if UNITY_EDITOR

using UnityEditor;
using EasyEditor;
#endif

[CreateAssetMenu(menuName ="Custom Assets/Skill 2048 Asset")]
[System.Serializable]
public class SOSkill2048Data : ScriptableObject
{ 
    //basic settings
    #region Basic Settings
    [Inspector(group = "Basic Settings")]
    public string id;
    public string skillName;
    public string skillDesc;
    [Sprite] public Sprite icon;
    [Sprite] public Sprite additionalIcon;
    public Transform additionalObject;
    public GradeTier grade;
    
    [Space(20)]
    public Skill2048Type skillType;
    [Visibility("skillType", Skill2048Type.SpawnTile)] public Skill2048TileType skillTileType;
    [Visibility("skillType", Skill2048Type.Field)] public Skill2048FieldType skillFieldType;
    public Skill2048Category skillCategory;
    [Visibility("skillCategory", Skill2048Category.Passive)] public Skill2048Time skillExecutionTime;
    public Skill2048ExecuteMode skillExecuteMode;
    [Header("Upgrade Material")]
    public BelviriaMaterialData upgradeMaterial;

    [Space(20)]
    public LevelTileTypeCombo[] tileTypeValue;
    public int[] totalCountValue;
    public int[] damageValue;
    public float[] percentageValue;
    public float[] skillChargeValue;
    public float[] executionPercentage;
    public int[] levelToUnlock;

    [Space(20)]
    [Message(text="Skill value is increasing based on level",messageType = MessageType.Info)]
    public float skillValueGradeMultiplier;
    [Message(text="Skill percentage is increasing based on level",messageType = MessageType.Info)]
    public float skillPercentageGradeMultiplier;


    [Image(alignement = ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";
    #endregion

    public int maxLevel = 5;

    #region Method
    public string GetAutomatedDescription(int level = 1)
    {
        if (level == 0) level = 1;

        string desc = string.Empty;
        int index = 0;

        if(skillCategory == Skill2048Category.Passive)
        {
            desc += "<color=#72AEFFFF>[" + HinolanguageMgr.core.GetTranslateFromID(skillCategory.ToString(),"SKILL") + "]</color>\n";
        }
        else if(skillCategory == Skill2048Category.Active)
        {
            desc += "<color=#FF6E44FF>[" + HinolanguageMgr.core.GetTranslateFromID(skillCategory.ToString(), "SKILL") + "]</color>\n";

        }

        if (skillType == Skill2048Type.SpawnTile)
		{
			if (skillTileType == Skill2048TileType.MultipleTheSmallestTile)
			{
				desc += "Multiple the smallest value tiles.";
			}
			else if (skillTileType == Skill2048TileType.SpawnTile)
			{
                index = level - 1;

                if (index >= totalCountValue.Length) index = totalCountValue.Length - 1;
                if (index < 0) index = 0;

                int total = 1;

                if (totalCountValue.Length > 0)
                {
                    total = totalCountValue[index];
                }

                index = level - 1;
                if (index >= tileTypeValue.Length) index = tileTypeValue.Length - 1;
                if (index < 0) index = 0;

                LevelTileTypeCombo target = tileTypeValue[index];

                desc += "Spawn " + HinolanguageMgr.core.GetTranslateFromID(target.ToString(), "TILE") + " tile(s) "+total+" times.";
            }
		}
		else if (skillType == Skill2048Type.DestroyObstacle)
		{
            index = level - 1;

            if (index >= totalCountValue.Length) index = totalCountValue.Length - 1;
            if (index < 0) index = 0;

            int total = 1;

            if (totalCountValue.Length > 0)
            {
                total = totalCountValue[index];
            }

            index = level - 1;
            if (index >= this.damageValue.Length) index = this.damageValue.Length - 1;
            if (index < 0) index = 0;

            int damageValue = 1;

            if (this.damageValue.Length > 0)
            {
                damageValue = this.damageValue[index];
            }

            if(skillExecuteMode == Skill2048ExecuteMode.Auto)
			{
                desc += "Damage random obstacle(s) " + total + " times.\n<color=#00FF00FF>Damage Power : "+damageValue+"</color>";
            }
            else if (skillExecuteMode == Skill2048ExecuteMode.WithChoice)
            {
                desc += "Damage the choosen obstacle(s) " + total + " times.\n<color=#00FF00FF>Damage Power : " + damageValue + "</color>";
            }
        }
		else if (skillType == Skill2048Type.Field)
		{
			if (skillFieldType == Skill2048FieldType.ReArrangeTiles)
			{
                desc += "Rearrange tile(s) from the lowest to highest value.";
			}
			else if (skillFieldType == Skill2048FieldType.ShuffleTiles)
			{
                desc += "Suffle tile(s).";
			}
			else if (skillFieldType == Skill2048FieldType.SwapAnyDesirableTiles)
			{
                desc += "Swap 2 choosen tiles.";
			}
		}
        else if (skillType == Skill2048Type.Movement)
		{
            index = level - 1;

            if (index >= totalCountValue.Length) index = totalCountValue.Length - 1;
            if (index < 0) index = 0;

            int total = 1;

            if (totalCountValue.Length > 0)
            {
                total = totalCountValue[index];
            }
            desc += "Movement <color=#00FF00FF>+"+total+ "</color>.";
        }   
        else if (skillType == Skill2048Type.Score)
		{
            index = level - 1;

            if (index >= percentageValue.Length) index = percentageValue.Length - 1;
            if (index < 0) index = 0;

            float percent = 0;

            if (percentageValue.Length > 0)
            {
                percent = percentageValue[index];
            }
            desc += "Game Score <color=#00FF00FF>+" + percent + "%</color>.";
        }
        else if (skillType == Skill2048Type.Gold)
        {
            index = level - 1;

            if (index >= percentageValue.Length) index = percentageValue.Length - 1;
            if (index < 0) index = 0;

            float percent = 0;

            if (percentageValue.Length > 0)
            {
                percent = percentageValue[index];
            }
            desc += "Obtained Gold <color=#00FF00FF>+" + percent + "%</color>.";
        }
        return desc;
    }
    public string GetOptimizedAutomatedDescription(int level = 1)
    {
        string desc = string.Empty;

        desc += "<color=#72AEFFFF>[" + HinolanguageMgr.core.GetTranslateFromID(skillCategory.ToString(), "SKILL") + "]</color>\n";


        desc += skillDesc;

        int index = level;


        if (totalCountValue.Length > 0)
        {
            if (index >= totalCountValue.Length) index = totalCountValue.Length - 1;
            desc = desc.Replace("%count%", "<color=#00FF00FF>" + totalCountValue[index] + "</color>");
        }
        index = level;

        if (percentageValue.Length > 0)
        {
            if (index >= percentageValue.Length) index = percentageValue.Length - 1;
            desc = desc.Replace("%percent%", "<color=#00FF00FF>" + percentageValue[index] + "</color>");
        }
        index = level;

        if (skillChargeValue.Length > 0)
        {
            if (index >= skillChargeValue.Length) index = skillChargeValue.Length - 1;
            desc = desc.Replace("%charge%", "<color=#FBD34FFF>" + Mathf.RoundToInt(100f / (skillChargeValue[index] * 100f)) + "</color>");
        }
        index = level;
        if (executionPercentage.Length > 0)
        {
            if (index >= executionPercentage.Length) index = executionPercentage.Length - 1;
            desc = desc.Replace("%rate%", "<color=#FBD34FFF>" + (executionPercentage[index] * 100f) + "</color>");
        }
        else
        {
            desc = desc.Replace("%rate%", "<color=#FBD34FFF>100</color>");
        }
        return desc;
    }

    public int LevelToUnlock(int level = 1)
    {
        if (level == 0) level = 1;

        level--;

        if (level == -1) return level;

        if (levelToUnlock == null) return -1;

        if (levelToUnlock.Length == 0) return -1;

        int index = level;

        if (index >= levelToUnlock.Length) index = levelToUnlock.Length - 1;

        if (index < 0) index = 0;

        return levelToUnlock[index];
    }
    #endregion

    #region For Editor
    [Inspector]
    public void ChangeFileNameBasedOnSkillID()
    {
    	string newName = string.Empty;

    	if(string.IsNullOrEmpty(id))
    	{
    		newName = "New Skill 2048";
    	}
    	else
    	{
    		newName = id;
    	}

    	name = newName;
    }

    #endregion

}
