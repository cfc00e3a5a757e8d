/*
 * Holds save data for characters and player settings, and writes whole objects to disk. A
 * character record is filled from its unitData by SetInitialData. That call must come after
 * unitData is set and before the skill lookups or the equipment bonus query, since those read the
 * arrays it creates. Attribute values come from unitData's base attributes scaled by level, and
 * equipment bonuses are summed from the slot data. BelviriaSavePersistent stores and loads objects
 * with BinaryFormatter under Application.persistentDataPath.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class BelviriaSaveCharacter
{
    public int charIndex;
    public string charID, rebirthCharID;
    public bool owned, discovered;
    public int level, exp;
    public int star;

    public string currentUnitID;
    public Skills[] skills;
    public Skills2048[] skills2048;
    public Equipments[] equipments;
    public class Skills
    {
        public SOSkillData data;
        public int level;
    }
    public class Skills2048
    {
        public SOSkill2048Data data;
        public int level;
    }
    public class Runes
    {
        public SOItemData data;
        public int grade;
        BelviriaAttributesBonusData[] bonusData;
    }
    public class Equipments
    {
        public BelviriaSavePlayer.InventorySaveData data;
    }
    public Runes[] runes;
    public SOUnitData unitData; 

    public bool IsLeader = false;
    public bool IsMain = false;

    /// <summary>
    /// Resets progress to level 1 with no experience and not owned. It then rebuilds every skill
    /// slot from unitData at level 1, plus two empty equipment slots and four empty rune slots,
    /// replacing any existing arrays.
    /// </summary>
    public void SetInitialData()
    {
        owned = false;
        level = 1;
        exp = 0;

        star = (int)unitData.startingGrade;        
        
        rebirthCharID = "none";

        InitSkillData();
        InitSkill2048Data();
        InitEquipmentData();
        InitRunesData();
    }

    void InitSkillData()
    {
        int l = unitData.skills.Length;
        skills = new Skills[l];

        for (int i = 0; i < l; i++)
        {
            skills[i] = new Skills();
            skills[i].data = unitData.skills[i];
            skills[i].level = 1;
        }
    }

    void InitSkill2048Data()
    {
        int l = unitData.skill2048s.Length;
        skills2048 = new Skills2048[l];

        for (int i = 0; i < l; i++)
        {
            skills2048[i] = new Skills2048();
            skills2048[i].data = unitData.skill2048s[i];
            skills2048[i].level = 1;
        }
    }

    void InitEquipmentData()
    {
        // Each slot starts with null data, which GetEquipmentsAttributeValue skips.
        equipments = new Equipments[2];
        for (int i = 0; i < 2; i++)
            equipments[i] = new Equipments();
    }

    void InitRunesData()
    {
        runes = new Runes[4];

        for (int i = 0; i < 4; i++)
        {
            runes[i] = new Runes();
        }
    }

    /// <summary>
    /// Linear search by skill id; returns the first match, or null when nothing matches or the
    /// array is empty.
    /// </summary>
    public Skills GetCharacterSkillData(string id)
    {
        int l = skills.Length;
        for (int i = 0; i < l; i++)
        {
            if (skills[i].data.id == id)
                return skills[i];
        }

        return null;
    }
    /// <summary>
    /// Same lookup over the 2048 skills.
    /// </summary>
    public Skills2048 GetCharacterSkill2048Data(string id)
    {
        int l = skills2048.Length;
        for (int i = 0; i < l; i++)
        {
            if (skills2048[i].data.id == id)
                return skills2048[i];
        }

        return null;
    }
    public int GetAttributeValue(HGC.UnitAttributes idIdx)
    {
        return GetAttributeValue((int)idIdx);
    }
    /// <summary>
    /// Base value plus the level's share of the max value, rounded up. For example, base 50 and max
    /// 200 at level 25 give 50 + ceil(0.25 * 200) = 100, and level 100 adds the full max value.
    /// idIdx must be a valid index into baseAttributes.
    /// </summary>
    public int GetAttributeValue(int idIdx)
    {
        return unitData.baseAttributes[idIdx].baseLevelValue + Mathf.CeilToInt((level / 100f) * unitData.baseAttributes[idIdx].maxLevelValue);
    }

    public int GetEquipmentsAttributeValue(HGC.UnitAttributes idIdx)
    {
        return GetEquipmentsAttributeValue((int)idIdx);
    }
    /// <summary>
    /// Sums the bonuses for one attribute over every filled slot, visiting bonuses in slot order
    /// and then list order.
    /// </summary>
    public int GetEquipmentsAttributeValue(int idIdx)
    {
        int value = 0;
        for (int i = equipments.Length, q = 0; q < i; q++)
        {
            Equipments equip = equipments[q];
            if (equip.data == null)
                continue;

            for(int e = equip.data.bonusData.Count,w = 0; w < e; w++)
            {
                BelviriaAttributesBonusData data = equip.data.bonusData[w];
                if ((int)data.attributes == idIdx)
                {
                    // Flat bonus, rounded up and added to the running total.
                    if (data.addType == HGC.AdditionalType.Number)
                    {
                        value += Mathf.CeilToInt(data.value);
                        continue;
                    }
                    // Percentage bonuses apply to the total gathered so far, not to the base
                    // attribute, so order matters. A total of 20 with a 10 percent bonus becomes
                    // 20 + ceil(2) = 22, while a percentage met before any flat bonus adds 0.
                    if (data.addType == HGC.AdditionalType.Percentage)
                    {
                        value += Mathf.CeilToInt(value * data.value * 0.01f);
                        continue;
                    }
                    // Takes a percentage of another attribute's level-scaled base value, computed
                    // as in GetAttributeValue; a value of 100 at 30 percent adds ceil(30) = 30.
                    if (data.addType == HGC.AdditionalType.PercentageFrom)
                    {
                        BelviriaUnitBaseAttributeData baseAtt = unitData.baseAttributes[(int)data.fromAttribute];
                        int bonusValue = baseAtt.baseLevelValue + Mathf.CeilToInt(level / 100f * baseAtt.maxLevelValue);
                        value += Mathf.CeilToInt(bonusValue * data.value * 0.01f);
                    }                  
                }
            }
        }
        return value;
    }
}

/// <summary>
/// Player settings whose defaults turn sound on at full volume and every display option on.
/// </summary>
public class BelviriaSaveConfig
{
    public bool bgm = true;
    public bool sfx = true;

    public float bgmVolume = 1;
    public float sfxVolume = 1;

    public bool gameFog = true;
    public bool miniMap = true;
    public bool damage = true;
    public bool effect = true;
}



public class BelviriaSavePersistent
{
    /// <summary>
    /// Writes data to persistentDataPath/path.extension, creating the file or overwriting an
    /// existing one.
    /// </summary>
    public static void Save(object data, string path, string customExtension = "dat")
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/" + path + "." + customExtension);
        if (file != null)
        {
            bf.Serialize(file, data);
            file.Close();
        }
    }

    /// <summary>
    /// Returns the deserialized object, which the caller must cast to its saved type, or null when
    /// the file does not exist.
    /// </summary>
    public static object Load(string path, string customExtension = "dat")
    {
        if (File.Exists(Application.persistentDataPath + "/" + path + "." + customExtension))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/" + path + "." + customExtension, FileMode.Open);
            object returnData = bf.Deserialize(file);
            file.Close();

            return returnData;
        }
        else
            return null;
    }
}
