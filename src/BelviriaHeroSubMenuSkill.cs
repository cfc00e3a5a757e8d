/*
 * Shows a unit's skills and lets the player pay to upgrade one. UpdateView hides every skill row,
 * then fills one row per skill. It also disables enhance wherever the upgrade cost cannot be paid
 * from gold, diamonds or items. An enhance click stores the row in curSelectedSkill and opens a
 * confirm dialog. ConfirmUpgrade then spends the cost, raises the skill level, saves, plays the
 * effects and refreshes the view.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaHeroSubMenuSkill : BelviriaSubMenu
{
    public BelviriaHeroInfoSkillList[] skillList;
    /// <summary>
    /// Row last clicked or enhanced. ConfirmUpgrade reads it, so it must be set before the dialog
    /// is confirmed.
    /// </summary>
    private BelviriaHeroInfoSkillList curSelectedSkill;

    private SOUnitData curUnitData = null;

    public Transform upgradeParticle;
    public AudioClip upgradeSfx;

    public override void Activate(SOUnitData data)
    {
        base.Activate(data);

        // The upgrade particle starts hidden each time the menu opens.
        upgradeParticle.gameObject.SetActive(false);

        curUnitData = data;
        UpdateView();
    }

    private void UpdateView()
    {
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

        int slen = skillList.Length;
        for (int i = 0; i < slen; i++)
        {
            // Hiding every row first means that, for a unit with fewer skills than rows, the extra
            // rows stay hidden.
            skillList[i].gameObject.SetActive(false);
        }

        // skillList must have at least as many rows as the unit has skills.
        slen = curUnitData.skill2048s.Length;

        if (slen > 0)
        {
            for (int i = 0; i < slen; i++)
            {
                skillList[i].SetData(curUnitData, curUnitData.skill2048s[i]);
                skillList[i].OnSkillEnhanceDelegate = OnEnhanceSkill;
                skillList[i].OnItemClickedDelegate = OnClickSkill;

                BelviriaMaterialData mData = skillList[i].skillData.upgradeMaterial;
                // The affordability check only narrows a button that SetData enabled; it never
                // enables one that SetData disabled.
                if (skillList[i].enhanceBtn.interactable)
                {
                    // Gold and diamond costs are checked against the wallet; other materials are
                    // checked against the item store.
                    if (mData.item.subCategory == HGC.ItemSubCategory.Golds)
                    {
                        skillList[i].enhanceBtn.interactable = playerData.golds >= mData.quantity;
                    }
                    else if (mData.item.subCategory == HGC.ItemSubCategory.Diamonds)
                    {
                        skillList[i].enhanceBtn.interactable = playerData.diamonds >= mData.quantity;
                    }
                    else
                    {
                        skillList[i].enhanceBtn.interactable = playerData.GetSavedItemQuantity(mData.item.id) >= mData.quantity;
                    }
                }
            }
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    private void OnEnhanceSkill(BelviriaHeroInfoSkillList skillList)
    {
        curSelectedSkill = skillList;
        BelviriaResource.core.PlaySelectSFX();
        BelviriaDialogController.core.AddDialog(HGC.DialogType.Confirm, string.Empty, "Enhance this skill?", 2,
            ConfirmUpgrade, null, "Ok", "Cancel");
    }

    private void OnClickSkill(BelviriaHeroInfoSkillList skillList)
    {
        curSelectedSkill = skillList;
        BelviriaResource.core.PlaySelectSFX();
    }

    private void ConfirmUpgrade()
    {
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        BelviriaSaveCharacter charData = playerData.GetCharacterData(curUnitData.id);

        BelviriaSaveCharacter.Skills2048 skill = charData.GetCharacterSkill2048Data(curSelectedSkill.skillData.id);

        BelviriaMaterialData mData = curSelectedSkill.skillData.upgradeMaterial;
        // Pays with the same currency rule used by UpdateView's affordability check.
        if (mData.item.subCategory == HGC.ItemSubCategory.Golds)
        {
            playerData.golds -= mData.quantity;
        }
        else if (mData.item.subCategory == HGC.ItemSubCategory.Diamonds)
        {
            playerData.diamonds -= mData.quantity;
        }
        else
        {
            playerData.UseItemData(mData.item.id, mData.quantity);
            playerData.SaveAllItems();
        }
        // Both currencies are saved, whichever one was spent.
        playerData.SaveGold();
        playerData.SaveDiamond();

        // Switching the particle off and on again restarts it at the skill icon's position.
        upgradeParticle.gameObject.SetActive(false);
        upgradeParticle.position = curSelectedSkill.icon.transform.position;
        upgradeParticle.gameObject.SetActive(true);

        skill.level++;
        playerData.SaveCharacter(charData.charID);
        playerData.Save();
        BelviriaResource.core.PlaySE(upgradeSfx);
        // UpdateView recomputes affordability after the spend, so enhance buttons may now turn
        // off.
        UpdateView();
        if (BelviriaMainController.core != null) BelviriaMainController.core.RefreshPlayerInfo();
        playerData.ProgressAchievement("acv_hero_skill", 1, 0);

        // Each upgrade adds exactly one level, so levels 5 and 10 are each matched when they are
        // reached.
        if (skill.level == 5)
        {
            BelviriaServiceCenter.core.ReportAchievement("ACHIEVEMENT_ID_UPGRADE_FIRST");
        }
        else if (skill.level == 10)
        {
            BelviriaServiceCenter.core.ReportAchievement("ACHIEVEMENT_ID_UPGRADE_MAX");
        }
    }
}
