// The host's table: the hero, inventory, crafting, equipment, rebirth and spawn-animation menus and dialogs, the parts
// of their prefabs (Menus/* in SceneMenus.cs) that a blank placeholder would not do: tabs and slots as children, in the
// order the code indexes them, sub-menus and dialogs hidden at start, and references to the menu that holds them.
using System;
using System.Linq;
using HGC;
using UnityEngine;

namespace BelviriaHost
{
    public static partial class Scenes
    {
        static void AddHeroes()
        {
            foreach (string key in noneAtStart)
                given[key] = None;

            // A list entry's graphic is the entry itself: the list hides unused entries through it (and a hero entry is named
            // after its hero through it, heroItem_<id>, which a typed call can name).
            foreach (string entry in new[] { "BelviriaItem", "BelviriaCraftItem", "BelviriaHeroItem", "BelviriaRebirthItem" })
                given[entry + ".graphic"] = c => c.transform;

            // Inventory: tab 0 lists every item, tab 1 the category a hero's slot asks for; the sort box with its five sorts.
            given["BelviriaInventoryMenu.allTabs"] = c => new[] { ItemCategory.All, ItemCategory.Equipment }
                .Select(cat => Part<BelviriaTabListInventory>(c, "tab_" + cat, true, t => t.category = cat)).ToArray();
            given["BelviriaUIComboBox.expandedPanel"] = c => Part<RectTransform>(c, "expandedPanel", false);
            given["BelviriaUIComboBox.items"] = c => Enum.GetValues(typeof(InventorySort)).Cast<InventorySort>()
                .Select(s => (BelviriaUIComboBoxItem)Part<BelviriaUIComboBoxItemSortInventory>(((BelviriaUIComboBox)c).expandedPanel, "sort_" + s, true,
                    t => { t.sortType = s; Fill(t); t.buttonText.text = s.ToString(); })).ToArray();
            given["BelviriaUIComboBoxItemSortInventory.button"] = Wired("button", "OnClickComboBoxItem", target: Holder<BelviriaUIComboBox>(), argument: c => c);
            given["BelviriaUIComboBox.currentSelectedComboBoxItem"] = c => ((BelviriaUIComboBox)c).items[0];
            given["BelviriaInventoryItemInfoMenu.smeltDialog"] = c => Part<BelviriaInventorySmeltDialog>(c, "smeltDialog", false,
                d => WiredButton(d.gameObject, "smeltBtn", d, "OnSmeltingItem"));
            given["BelviriaInventoryItemInfoMenu.searchDialog"] = c => Part<BelviriaInventorySearchDialog>(c, "searchDialog", false);
            given["BelviriaInventorySmeltDialog.infoMenu"] = Holder<BelviriaInventoryItemInfoMenu>();
            given["BelviriaInventorySearchDialog.infoMenu"] = Holder<BelviriaInventoryItemInfoMenu>();
            given["BelviriaInventorySmeltDialog.rewardItemRoot"] = One("RewardItem", "RectTransform", "BelviriaRewardItem");

            // Heroes: the formation's slots (TOTAL_HERO_SLOT of them, by slotIndex).
            given["BelviriaHeroesMenu.activeHeroSlots"] = c => Enumerable.Range(0, BelviriaGameData.TOTAL_HERO_SLOT)
                .Select(i => Part<BelviriaHeroSlotList>(c, "heroSlot" + i, true, t => t.slotIndex = i)).ToList();
            given["BelviriaHeroSlotList.stars"] = Kids(5, "Image");
            given["BelviriaHeroSubMenuInfo.stars"] = Kids(5, "Image");
            // An owned hero's level-up and promote buttons are on its info panel, the summon panels on the unowned hero's.
            given["BelviriaHeroSubMenuInfo.craftTF"] = c => Child(Panel(c, "craftInfoTF"), "craftTF", "RectTransform");
            given["BelviriaHeroSubMenuInfo.craftPremiumTF"] = c => Child(Panel(c, "craftInfoTF"), "craftPremiumTF", "RectTransform");
            given["BelviriaHeroSubMenuInfo.levelUpBtn"] = Wired("levelUpBtn", "OnLevelUpBtnTriggered", "regularInfoTF");
            given["BelviriaHeroSubMenuInfo.promoteBtn"] = Wired("promoteBtn", "OnPromoteBtnTriggered", "regularInfoTF");
            // Both summon buttons call OnCraftUnitTriggered: the premium one only while it is interactable (a paid player).
            given["BelviriaHeroSubMenuInfo.craftBtn"] = Wired("craftBtn", "OnCraftUnitTriggered", "craftTF");
            given["BelviriaHeroSubMenuInfo.craftPremiumBtn"] = Wired("craftPremiumBtn", "OnCraftUnitTriggered", "craftPremiumTF");
            // The buttons that the menus turn off or hide, each calling its menu's (or row's) method.
            WireAll(new[,]
            {
                { "BelviriaHeroInfoSkillList.enhanceBtn", "OnEhanceSkill" },
                { "BelviriaHeroInfoMenu.selectCharacterButton", "SelectCurrentHero" }, { "BelviriaHeroInfoMenu.backBtn", "Deactivate" },
                { "BelviriaHeroInfoMenu.nextPreviewButton", "OnNextPreviewTriggered" }, { "BelviriaHeroInfoMenu.prevPreviewButton", "OnPreviousPreviewTriggered" },
                { "BelviriaCraftingMenu.craftBtn", "OnCraftingItem" }, { "BelviriaCraftingMenu.speedUpCraftBtn", "OnSpeedUpCraftingProccess" },
                { "BelviriaCraftReqItem.buyBtn", "OnDiamondClicked" },
                { "BelviriaEquipmentUpgradeMenu.upgradeBtn", "OnEnhanceItem" },
                { "BelviriaInventoryItemInfoMenu.equipBtn", "OnEquipItem" }, { "BelviriaInventoryItemInfoMenu.replaceBtn", "OnEquipItem" },
                { "BelviriaInventoryItemInfoMenu.unequipBtn", "OnUnEquipItem" }, { "BelviriaInventoryItemInfoMenu.enhanceBtn", "OnEnhanceItem" },
                { "BelviriaInventoryItemInfoMenu.levelUpBtn", "OnLevelUpItem" }, { "BelviriaInventoryItemInfoMenu.modifyBtn", "OnModifyItem" },
                { "BelviriaInventoryItemInfoMenu.smeltBtn", "OnSmeltItem" }, { "BelviriaInventoryItemInfoMenu.searchBtn", "OnSearchItem" },
            });
            // The inventory's close button (locked while an item's info is open) and its tabs, each selecting itself.
            given["BelviriaInventoryMenu.infoCloseButton"] = Wired("infoCloseButton", "Deactivate", argument: c => true);
            given["BelviriaTabListInventory.button"] = Wired("button", "OnInventoryTabSelected", target: Holder<BelviriaInventoryMenu>(), argument: c => c);
            given["BelviriaSpawnUnitAnimation.okBtn"] = c => ((Component)Wired("okBtn", "Deactivate")(c)).transform;

            // Hero info: one tab per HeroMenuInfo (the code indexes allTabs by it) with its sub-menu, hidden until selected;
            // one character graphic per SOUnitData.dataIndex; the weapon and armor slots (BelviriaSaveCharacter.equipments).
            given["BelviriaHeroInfoMenu.allTabs"] = c => Enum.GetValues(typeof(HeroMenuInfo)).Cast<HeroMenuInfo>()
                .Select(info => Part<BelviriaTabListHeroInfo>(c, "tab_" + info, true, t =>
                {
                    t.category = info;
                    t.subMenu = (BelviriaSubMenu)Part(c, "subMenu_" + info, false, Game.FindType("BelviriaHeroSubMenu" + (info == HeroMenuInfo.Information ? "Info" : info.ToString())));
                })).ToArray();
            given["BelviriaHeroInfoMenu.characterGraphics"] = UnitGraphics;
            given["BelviriaSpawnUnitAnimation.characterGraphics"] = UnitGraphics;
            given["BelviriaHeroInfoMenu.equipmentSlots"] = c => new[] { EquipmentCategory.Weapon, EquipmentCategory.Armor }
                .Select(e => Part<BelviriaHeroItemList>(c, e.ToString().ToLower() + "Slot", true, t =>
                {
                    t.category = ItemCategory.Equipment;
                    t.subCategory = e == EquipmentCategory.Weapon ? ItemSubCategory.Weapon : ItemSubCategory.Armor;
                    t.equipmentCategory = e;
                })).ToArray();
            given["BelviriaHeroSubMenuInfo.infoMenu"] = Holder<BelviriaHeroInfoMenu>();
            given["BelviriaHeroSubMenuSkill.skillList"] = c => Enumerable.Range(0, SOGameDatabase.core.allUnitData.Max(u => u.skill2048s.Length))
                .Select(i => Part<BelviriaHeroInfoSkillList>(c, "skill" + i, true)).ToArray();
            given["BelviriaHeroSubMenuStatus.attDisplayes"] = c => Enum.GetValues(typeof(UnitAttributes)).Cast<UnitAttributes>()
                .Select(a => Part<BelviriaAttributeDisplay>(c, "att_" + a, true, t => t.attribute = a)).ToArray();
        }

        /// <summary>What the menus' files hold as None: the selection a menu keeps between its calls and the data a list entry
        /// is given at run time (a blank placeholder there would read as an item, a unit or a selected entry).</summary>
        static readonly string[] noneAtStart =
        {
            "BelviriaCraftingMenu.selectedCraftItem", "BelviriaCraftingMenu.craftItemData", "BelviriaCraftingMenu.craftProgressItemData",
            "BelviriaCraftItem.itemData", "BelviriaCraftReqItem.itemData",
            "BelviriaInventoryMenu.selectedItem", "BelviriaInventoryMenu.unitData",
            "BelviriaInventoryItemInfoMenu.unitData", "BelviriaInventoryItemInfoMenu.selectedItemData",
            "BelviriaEquipmentUpgradeMenu.selectedItemData", "BelviriaEquipmentUpgradeMenu.selectedUnitData",
            "BelviriaHeroesMenu.currentUnitData", "BelviriaHeroesMenu.selectedUnitItem", "BelviriaHeroesMenu.selectedHeroSlotList",
            "BelviriaHeroItem.itemData", "BelviriaHeroInfoMenu.selectedItemList", "BelviriaHeroInfoSkillList.unitData", "BelviriaHeroInfoSkillList.skillData",
            "BelviriaRebirthMenu.currentUnitData", "BelviriaRebirthItem.itemData",
        };

        /// <summary>One character graphic per SOUnitData.dataIndex: a BelviriaUnit with its skeleton on child "Skeleton".</summary>
        static object UnitGraphics(Component c)
        {
            int n = SOGameDatabase.core.allUnitData.Max(u => u.dataIndex) + 1;
            return Enumerable.Range(0, n).Select(i => Part<BelviriaUnit>(c, "character" + i, true, u =>
                u.animator = Child(u.gameObject, "Skeleton", "BelviriaUnitAnimator").GetComponent<BelviriaUnitAnimator>())).ToArray();
        }

        /// <summary>A part of a menu: a child (with a RectTransform) carrying T, set up, its other fields filled, shown or hidden.</summary>
        static T Part<T>(Component c, string name, bool active, Action<T> setup = null) where T : Component
        {
            return (T)Part(c, name, active, typeof(T), setup == null ? null : (Action<Component>)(x => setup((T)x)));
        }

        static Component Part(Component c, string name, bool active, Type type, Action<Component> setup = null)
        {
            GameObject go = Child(c.gameObject, name, "RectTransform", type.Name);
            Component t = go.GetComponent(type);
            if (setup != null) setup(t);
            Fill(t);
            go.SetActive(active);
            return t;
        }

        static void Fill(Component t)
        {
            EngineLoop.FillPlaceholders(t.gameObject);
        }

        /// <summary>The menu of that type that holds the component (a part refers to its own menu, not to a new one).</summary>
        static Func<Component, object> Holder<T>() where T : Component
        {
            return c => Above(c, typeof(T));
        }
    }
}
