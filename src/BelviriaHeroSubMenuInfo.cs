/*
 * Fills the hero info sub menu for one unit and runs its three actions: level up, promote and
 * summon. Activate reads the selected player's saved character and shows its level, experience,
 * stars and class. It then builds requirement rows from craftItemRoot, using level-up materials
 * for an owned hero or craft fragments for an unowned one, and sets which buttons can be used.
 * Each button opens a confirm dialog, and the Ok callback changes and saves the data. Promote and
 * level-up then call Activate again so the view matches the save. curUnitData is set by Activate
 * and read by every callback, so Activate must run before any button is used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaHeroSubMenuInfo : BelviriaSubMenu
{
    public BelviriaHeroInfoMenu infoMenu;

    public TextMeshProUGUI levelText;
    public Image expBar;
    public TextMeshProUGUI charNameText;
    public Image[] stars;
    public TextMeshProUGUI expText;
    public TextMeshProUGUI classText;
    public Image classIcon;
    public TextMeshProUGUI personalityText;
    public TextMeshProUGUI combatPowerText;
    public Button levelUpBtn;
    public Button promoteBtn;

    /// <summary>
    /// Unit shown by the last Activate; ExecuteSummoningUnit, ProcessLevelUp and ProcessPromote all
    /// act on it.
    /// </summary>
    private SOUnitData curUnitData = null;

    public Transform regularInfoTF;

    public Transform craftInfoTF;
    public Transform craftTF;
    public Transform craftPremiumTF;
    public BelviriaCraftReqItem craftItemRoot;
    public Transform lootsTF;
    public Transform levelUpReqsTF;
    /// <summary>
    /// Rows spawned by the last Activate, kept so the next Activate can destroy them before
    /// building new ones.
    /// </summary>
    private List<BelviriaCraftReqItem> craftReqItems = new List<BelviriaCraftReqItem>();

    public Button craftBtn;
    public Button craftPremiumBtn;

    public override void Activate(SOUnitData data)
    {
        base.Activate(data);

        curUnitData = data;

        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        BelviriaSaveCharacter charData = playerData.GetCharacterData(data.id);

        // The level cap grows with stars: 3 stars gives 60 and 5 stars gives 100.
        int charMaxLevel = charData.star * 20;
        
        int exp = charData.exp;
        // The bar shows progress toward the next level; for example 150 exp of 300 needed fills it
        // halfway.
        int maxExp = BelviriaGameData.GetEXPToLevel(charData.level + 1);
        expBar.fillAmount = ((float)exp / (float)maxExp);

        // At level 100 the bar is forced full and the displayed maximum becomes 0.
        if (charData.level == 100)
        {
            exp = 0;
            maxExp = 0;
            expBar.fillAmount = 1;
        }

        charNameText.text = HinolanguageMgr.core.GetTranslateFromID(data.id, "UNIT");

        int slen = stars.Length;
        for (int i = 0; i < slen; i++)
        {
            // Stars beyond the unit's count are hidden, not just dimmed.
            if (i+1 <= charData.star) { stars[i].sprite = BelviriaMenuReferences.core.star_enable; stars[i].gameObject.SetActive(true); }
            else { stars[i].sprite = BelviriaMenuReferences.core.star_disable; stars[i].gameObject.SetActive(false); }
        }

        levelText.text = HinolanguageMgr.core.GetTranslateFromID("level", "GLOBAL") + " " + charData.level + "/" + charMaxLevel;
        expText.text = HinolanguageMgr.core.GetTranslateFromID("exp", "GLOBAL") + " " + charData.exp + "/" + maxExp;

        classText.text = HinolanguageMgr.core.GetTranslateFromID(data.job.id.ToString(), "CLASSES");
        classIcon.sprite = data.job.icon;
        personalityText.text = data.unitStory;

        // combat calculation
        slen = data.baseAttributes.Length;
        // Adds base value plus equipment value for every attribute index the unit defines.
        int combatPower = 0;
        for (int i = 0; i < slen; i++)
        {
            combatPower += charData.GetAttributeValue(i) + charData.GetEquipmentsAttributeValue(i);
        }

        combatPowerText.text = HinolanguageMgr.core.GetTranslateFromID("personality", "GLOBAL") + " : " + HinolanguageMgr.core.GetTranslateFromID(data.personality.ToString(), "PERSONALITY");

        // level up button or promote button
        if (charData.level < charMaxLevel)
        {
            // Below the cap only level up is shown. At the cap, promote takes its place and is
            // disabled once the hero has 5 stars.
            levelUpBtn.gameObject.SetActive(true);
            promoteBtn.gameObject.SetActive(false);
        }
        else
        {
            levelUpBtn.gameObject.SetActive(false);
            promoteBtn.gameObject.SetActive(true);
            promoteBtn.interactable = charData.star < 5;
        }

        // Clears rows from the previous Activate. Removing index 0 on each pass empties the list
        // while destroying each row's object.
        while (craftReqItems.Count > 0)
        {
            Destroy(craftReqItems[0].gameObject); // destroy game object
            craftReqItems.RemoveAt(0);
        }

        if (charData.owned)
        {
            // Owned heroes see level-up requirements; unowned heroes see the craft panel instead.
            regularInfoTF.gameObject.SetActive(true);
            craftInfoTF.gameObject.SetActive(false);

            // updates for level up
            if (curUnitData.levelUpRequirementData != null)
            {
                // Each requirement with an item gets a row under levelUpReqsTF, and a single short
                // item disables level up.
                int RLen = curUnitData.levelUpRequirementData.Length;

                bool enableLevelUp = true;
                for (int i = 0; i < RLen; i++)
                {
                    SOItemData item = curUnitData.levelUpRequirementData[i].item;
                    if (item != null)
                    {
                        BelviriaCraftReqItem g = Instantiate(craftItemRoot);
                        g.transform.SetParent(levelUpReqsTF, false);
                        g.item.sprite = item.icon;
                        g.item.SetNativeSize();
                        // The row is named after the item id so it can be found in the hierarchy.
                        g.name = "req_" + item.id;
                        g.itemName.text = item.itemName;
                        int unitQuantity = playerData.GetSavedItemQuantity(item.id);
                        int reqQuantity = curUnitData.levelUpRequirementData[i].quantity;
                        g.diamondPrice = item.diamondPrice;
                        if (unitQuantity < reqQuantity)
                        {
                            // The owned count shows red when short and green when there is enough,
                            // followed by the required amount.
                            g.itemReqStatus.text = "<color=#FF0000FF>" + unitQuantity + "</color>/" + reqQuantity;
                        }
                        else
                        {
                            g.itemReqStatus.text = "<color=#00FF00FF>" + unitQuantity + "</color>/" + reqQuantity;
                        }
                        g.buyBtnText.text = g.diamondPrice.ToString();
                        // Fill is owned divided by required, capped at 1. For example, 2 of 5
                        // gives 0.4, and 7 of 5 gives 1.4, which becomes full.
                        float barValue = (float)((float)unitQuantity / (float)reqQuantity);
                        if (barValue > 1) { barValue = 1; }
                        g.quantBar.fillAmount = barValue;
                        g.itemData = item;
                        craftReqItems.Add(g);

                        if (unitQuantity < reqQuantity)
                        {
                            // A short item shows the diamond buy button in place of the check
                            // mark.
                            enableLevelUp = false;
                            g.checkImg.gameObject.SetActive(false);
                            g.buyBtn.gameObject.SetActive(true);
                        }
                        else
                        {
                            g.checkImg.gameObject.SetActive(true);
                            g.buyBtn.gameObject.SetActive(false);
                        }
                    }
                }
                // Both buttons share this material check, which replaces the star-based promote
                // setting made above.
                levelUpBtn.interactable = promoteBtn.interactable = enableLevelUp;
            }
            else
            {
                // Without requirement data neither button can be used.
                levelUpBtn.interactable = promoteBtn.interactable = false;
            }
        }
        else
        {
            regularInfoTF.gameObject.SetActive(false);
            craftInfoTF.gameObject.SetActive(true);
            // summon requirements
            // char has items options
            // 1. requiring fragments
            // 2. or directly purchasing unit with premium version

            // updates for craft
            if (curUnitData.craftFragmentData != null)
            {
                // Premium-bonus units skip fragments. Only the premium panel is shown, and its
                // button follows the player's premium flag.
                if (!curUnitData.premiumBonus)
                {
                    craftTF.gameObject.SetActive(true);
                    craftPremiumTF.gameObject.SetActive(false);
                    // Builds fragment rows under lootsTF with the same count, colour and bar rules
                    // as the level-up rows.
                    int RLen = curUnitData.craftFragmentData.Length;

                    bool enableCraft = true;
                    for (int i = 0; i < RLen; i++)
                    {
                        SOItemData item = curUnitData.craftFragmentData[i].item;
                        if (item != null)
                        {
                            BelviriaCraftReqItem g = Instantiate(craftItemRoot);
                            g.transform.SetParent(lootsTF, false);
                            g.item.sprite = item.icon;
                            g.item.SetNativeSize();
                            g.itemName.text = item.itemName;
                            int unitQuantity = playerData.GetSavedItemQuantity(item.id);
                            int reqQuantity = curUnitData.craftFragmentData[i].quantity;
                            g.diamondPrice = item.diamondPrice;
                            if (unitQuantity < reqQuantity)
                            {
                                g.itemReqStatus.text = "<color=#FF0000FF>" + unitQuantity + "</color>/" + reqQuantity;
                            }
                            else
                            {
                                g.itemReqStatus.text = "<color=#00FF00FF>" + unitQuantity + "</color>/" + reqQuantity;
                            }
                            g.buyBtnText.text = g.diamondPrice.ToString();
                            float barValue = (float)((float)unitQuantity / (float)reqQuantity);
                            if (barValue > 1) { barValue = 1; }
                            g.quantBar.fillAmount = barValue;
                            g.itemData = item;
                            craftReqItems.Add(g);

                            if (unitQuantity < reqQuantity)
                            {
                                // One short fragment is enough to disable crafting.
                                enableCraft = false;
                                g.checkImg.gameObject.SetActive(false);
                                g.buyBtn.gameObject.SetActive(true);
                            }
                            else
                            {
                                g.checkImg.gameObject.SetActive(true);
                                g.buyBtn.gameObject.SetActive(false);
                            }
                        }
                    }
                    craftBtn.interactable = enableCraft;
                }
                else
                {
                    craftTF.gameObject.SetActive(false);
                    craftPremiumTF.gameObject.SetActive(true);
                    craftPremiumBtn.interactable = playerData.premiumUser;
                }
            }
            else
            {
                // Without fragment data the craft button is disabled.
                craftBtn.interactable = false;
            }
        }
        // Opening this panel moves the tutorial on: a completed step 17 starts step 18, and a
        // completed step 22 starts step 23.
        if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial17"))
        {
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial18");
        }

        if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial22"))
        {
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial23");
        }
    }

    public void OnCraftUnitTriggered()
    {
        // Summoning runs only from the dialog's Ok callback; Cancel passes null, so nothing
        // changes.
        BelviriaDialogController.core.AddDialog(HGC.DialogType.Confirm, string.Empty, "Summon this Hero?", 2,
        ExecuteSummoningUnit, null, "Ok", "Cancel");

        if (BelviriaResource.core != null) BelviriaResource.core.PlaySelectSFX();
    }

    private void ExecuteSummoningUnit()
    {
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        // The new character is created and saved before any fragments are spent.
        playerData.GetNewCharacter(curUnitData.id);
        playerData.SaveCharacter(curUnitData.id);
        // Premium-bonus units consume no fragments.
        if (!curUnitData.premiumBonus)
        {
            // Deducts each fragment's quantity, then writes the item save once after the loop.
            int cLen = curUnitData.craftFragmentData.Length;
            for (int i = 0; i < cLen; i++)
            {
                BelviriaMaterialData mD = curUnitData.craftFragmentData[i];
                playerData.UseItemData(mD.item.id, mD.quantity);
            }
            playerData.SaveAllItems();
        }
        
        // Hands control to the owning info menu once the new character is saved.
        infoMenu.SummoningUnit();

        if (BelviriaResource.core != null) BelviriaResource.core.PlaySelectSFX();

        if (BelviriaServiceCenter.core != null)
        {
            // Each successful summon adds one step to all three hero achievements.
            BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_UNLOCK_HERO", 1);
            BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_PROGRESS_HERO", 1);
            BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_COMPLETE_HERO", 1);
        }
    }

    public void OnLevelUpBtnTriggered()
    {
        // ProcessLevelUp runs only if the player confirms.
        BelviriaDialogController.core.AddDialog(HGC.DialogType.Confirm, string.Empty, "Level Up this Character?", 2,
        ProcessLevelUp, null, "Ok", "Cancel");    
        // The tutorial advances on the button press itself, before the player confirms or cancels.
        if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial18"))
        {
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial19");
        }
        if (BelviriaResource.core != null) BelviriaResource.core.PlaySelectSFX();
    }

    private void ProcessLevelUp()
    {
        // Materials are not checked again here; whether the button could be pressed depends on the
        // interactable state set in Activate.
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        BelviriaSaveCharacter charData = playerData.GetCharacterData(curUnitData.id);
        
        // Like the display loop, this loop skips entries without an item.
        int l = curUnitData.levelUpRequirementData.Length;
        for (int i = 0; i < l; i++)
        {
            BelviriaMaterialData mData = curUnitData.levelUpRequirementData[i];
            if (mData.item != null) playerData.UseItemData(mData.item.id, mData.quantity);
        }
        playerData.SaveAllItems();

        // Same cap as in Activate: star times 20.
        int charMaxLevel = charData.star * 20;

        // Level rises by one per confirm and never goes past the cap.
        if (charData.level < charMaxLevel) charData.level++;

        playerData.SaveCharacter(charData.charID);
        playerData.Save();

        // Activate rebuilds rows and buttons for the new level, so a hero that just reached the
        // cap now shows promote.
        Activate(curUnitData);
        infoMenu.ShowLevelUpEffect();
        if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial19"))
        {
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial19_2");
        }

        if (BelviriaServiceAnalytics.core != null) BelviriaServiceAnalytics.core.Log("LevelUpUnit_" + curUnitData.id, "Debug");
        playerData.ProgressAchievement("acv_daily_upgrade", 1, 0);
        playerData.ProgressAchievement("acv_hero_level", 1, 0);
        // Example: a 2-star hero reaching level 40 counts toward acv_hero_max.
        if (charData.level == charMaxLevel) {
            playerData.ProgressAchievement("acv_hero_max", 1, 0);
        } 

        // Levels rise one at a time, so each milestone from 10 to 60 is reached exactly once per
        // hero. Platform achievements are reported only when the service is present.
        if (BelviriaServiceCenter.core == null) return;
        if (charData.level == 10)
        {
            BelviriaServiceCenter.core.ReportAchievement("ACHIEVEMENT_ID_LEVEL_HERO_10");
        }
        else if (charData.level == 20)
        {
            BelviriaServiceCenter.core.ReportAchievement("ACHIEVEMENT_ID_LEVEL_HERO_20");
        }
        else if (charData.level == 30)
        {
            BelviriaServiceCenter.core.ReportAchievement("ACHIEVEMENT_ID_LEVEL_HERO_30");
        }
        else if (charData.level == 40)
        {
            BelviriaServiceCenter.core.ReportAchievement("ACHIEVEMENT_ID_LEVEL_HERO_40");
        }
        else if (charData.level == 50)
        {
            BelviriaServiceCenter.core.ReportAchievement("ACHIEVEMENT_ID_LEVEL_HERO_50");
        }
        else if (charData.level == 60)
        {
            BelviriaServiceCenter.core.ReportAchievement("ACHIEVEMENT_ID_LEVEL_HERO_60");
        }
    }

    public void OnPromoteBtnTriggered()
    {
        // ProcessPromote runs only if the player confirms.
        BelviriaDialogController.core.AddDialog(HGC.DialogType.Confirm, string.Empty, "Promote this Character?", 2,
        ProcessPromote, null, "Ok", "Cancel");
        if (BelviriaResource.core != null) BelviriaResource.core.PlaySelectSFX();
    }

    private void ProcessPromote()
    {
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        BelviriaSaveCharacter charData = playerData.GetCharacterData(curUnitData.id);

        int charMaxLevel = charData.star * 20;
        // Promotion resets the level to 1 and adds a star, which raises the cap by 20. At 5 stars
        // the level and star stay unchanged.
        if (charData.star < 5)
        {
            charData.level = 1;
            charData.star += 1;
        }

        playerData.SaveCharacter(charData.charID);
        playerData.Save();

        // Refreshing shows the new stars and brings back the level-up button, since level 1 is
        // below the new cap.
        Activate(curUnitData);
        playerData.ProgressAchievement("acv_hero_promote", 1, 0);
    }
    
    public override void Deactivate()
    {
        base.Deactivate();
    }
}
