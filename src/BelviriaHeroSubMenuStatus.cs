/*
 * Shows each attribute of a unit with its value, its equipment bonus and a bar scaled to that
 * attribute's maximum. core refers to the most recently awakened instance, so other code can call
 * UpdateAttributesDisplay directly.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaHeroSubMenuStatus : BelviriaSubMenu
{
    /// <summary>
    /// Set in Awake; a later instance replaces an earlier one.
    /// </summary>
    public static BelviriaHeroSubMenuStatus core;

    public BelviriaAttributeDisplay[] attDisplayes;

    private void Awake()
    {
        core = this;
    }

    public override void Activate(SOUnitData data)
    {
        base.Activate(data);

        UpdateAttributesDisplay(data);
    }

    public void UpdateAttributesDisplay(SOUnitData data)
    {
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        BelviriaSaveCharacter charData = playerData.GetCharacterData(data.id);

        int alen = data.baseAttributes.Length;
        // attDisplayes must have at least one entry per base attribute of the unit.
        for (int i = 0; i < alen; i++)
        {
            attDisplayes[i].attribute = data.baseAttributes[i].attributes;

            int value = charData.GetAttributeValue(i);
            int equipBonus = charData.GetEquipmentsAttributeValue(i);

            attDisplayes[i].attLabel.text = HinolanguageMgr.core.GetTranslateFromID(
                    data.baseAttributes[i].attributes.ToString(), "ATTRIBUTES")
            ;
            attDisplayes[i].attValue.text = value.ToString();
            // The bonus is shown only when it is positive, such as +12; zero or a negative value
            // leaves it blank.
            if (equipBonus > 0)
            {
                attDisplayes[i].attAddValue.text = "+" + equipBonus;
            }
            else
            {
                attDisplayes[i].attAddValue.text = string.Empty;
            }
            SOAttributesData attData = SOGameDatabase.core.GetAttributeData(attDisplayes[i].attribute);
            if (attData != null)
            {
                // The bar is value over the attribute maximum, clamped to 0 to 1; for example 50
                // of 200 gives 0.25. Without attribute data, the bar and icon are left unchanged.
                float barVal = (float)value / attData.maxValue;
                if (barVal > 1f) barVal = 1f;
                if (barVal < 0f) barVal = 0f;
                attDisplayes[i].attValBar.fillAmount = barVal;
                attDisplayes[i].icon.sprite = attData.icon;
            }
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }
}
