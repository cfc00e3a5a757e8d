// Heroes, items and crafting, and the item search, from the start; the player's goods are
// given through the save's own GetNewItemData, as a payout or a shop would.
using System.Linq;
using BelviriaHost;
using HGC;
using Xunit;

namespace Belviria.Tests
{
    public class HeroTests
    {
        /// <summary>
        /// Logs in with the regular login, with waits on either side; each test starts a new
        /// session with this script before driving any menu.
        /// </summary>
        const string Login = "wait 5\ncall BelviriaTitleScreenController RegulerLogin\nwait 3";
        /// <summary>
        /// Answers the open dialog through its left callback. Actions below append it after the
        /// call that opens their dialog, and their effects are checked only after it has run.
        /// </summary>
        const string Ok = "wait 1\ncall BelviriaDialog CallLeftCallback\nwait 1";
        /// <summary>
        /// Opens the heroes menu and clicks alice's entry. Tests run it again after changing her
        /// level or goods, before calling the next action on her info menu.
        /// </summary>
        const string OpenAlice = "call BelviriaMainController OnHeroesBtnTriggered\nwait 1\ncall BelviriaHeroesMenu OnClickHeroItem heroItem_alice\nwait 1";

        /// <summary>
        /// A property rather than a field, so each use asks for the currently selected player,
        /// including the one loaded from disk in a second session.
        /// </summary>
        static BelviriaSavePlayer P { get { return BelviriaUserData.GetSelectedPlayerData(); } }

        [Fact]
        public void CraftingSpendsTheMaterialsForTheItem_ShortOfThemTheCraftButtonStaysShut()
        {
            // Keeps the first session's data folder so a second session can reload the same save
            // and check what was written.
            string path;
            using (var s = new Session())
            {
                path = s.DataPath;
                s.Run(Login);
                s.Place("equipment");                          // the forge opens crafting
                // Gold is granted as an item id through the same call. The amounts are set so the
                // long sword uses up all the iron and wood, and the gold falls one short of the
                // shown price.
                P.GetNewItemData("potion_exp", 4);
                P.GetNewItemData("iron", 3);
                P.GetNewItemData("wood", 2);
                P.GetNewItemData("gold", 99);
                // Opens crafting from the main screen, then activates the menu with a null first
                // argument and the recipe id of the long sword.
                s.Run("call BelviriaMainController OnCraftBtnTriggered\nwait 1\ncall BelviriaCraftingMenu Activate null sword_longSword_B\nwait 1");
                var menu = s.Find<BelviriaCraftingMenu>();
                Assert.Equal("Long Sword", menu.craftNameText.text);
                Assert.Equal("100", menu.craftPriceText.text);
                Assert.False(menu.craftBtn.interactable);      // 99 of 100 gold: refused
                P.GetNewItemData("gold", 1);
                // With 100 gold now held, resetting the quantity makes the menu check its
                // requirements again, and the craft button then opens.
                s.Run("call BelviriaCraftingMenu OnResetQuantityButtonTriggered");
                Assert.True(menu.craftBtn.interactable);
                s.Run("call BelviriaCraftingMenu OnCraftingItem\n" + Ok);
                Assert.Equal(1, P.GetSavedItemQuantity("sword_longSword_B"));
                // Everything granted is gone: 100 to 0 gold, 3 to 0 iron, 2 to 0 wood. So the
                // recipe takes exactly the price and all of both materials, and nothing is left
                // over.
                Assert.Equal(new[] { 0, 0, 0 }, new[] { (int)(float)P.golds, P.GetSavedItemQuantity("iron"), P.GetSavedItemQuantity("wood") });

                // The big potion takes 3 small ones (the 1/3 shown later), so with 4 held the plus
                // button stops at 4/3 rounded down = 1. Gold is already zero here, and the craft
                // still goes through.
                s.Run("call BelviriaCraftingMenu Activate null potion_exp_big\nwait 1\ncall BelviriaCraftingMenu OnPlusQuantityButtonTriggered");
                Assert.Equal(1, menu.craftQuantity);           // four potions make one, not two
                Assert.True(menu.craftBtn.interactable);
                s.Run("call BelviriaCraftingMenu OnCraftingItem\n" + Ok);
                // 4 small potions less 3 leaves 1, beside the one big potion made.
                Assert.Equal(1, P.GetSavedItemQuantity("potion_exp"));
                Assert.Equal(1, P.GetSavedItemQuantity("potion_exp_big"));
                Assert.StartsWith("refused", s.Run("call BelviriaCraftingMenu OnCraftingItem"));   // 1 of 3 left
                // The shortage is rendered in the text output with the held count in red over the
                // required count.
                Assert.Contains("[itemReqStatus] <color=#FF0000FF>1</color>/3", s.Run("show"));
            }
            // Reopens the same data folder, so every quantity below comes from the save written by
            // the first session.
            using (var s = new Session(path))
            {
                s.Run(Login);
                Assert.Equal(1, P.GetSavedItemQuantity("potion_exp"));
                Assert.Equal(1, P.GetSavedItemQuantity("potion_exp_big"));
                Assert.Equal(1, P.GetSavedItemQuantity("sword_longSword_B"));
                Assert.Equal(0, P.GetSavedItemQuantity("iron"));
            }
        }

        [Fact]
        public void TheBagSortsAndShowsItems_SearchTellsWhereToFindOne_SmeltingTurnsOneIntoItsMaterials()
        {
            using (var s = new Session())
            {
                s.Run(Login);
                // Granted in the order wood, sword, iron, so a correct sort by name has to reorder
                // them.
                P.GetNewItemData("wood", 5);
                P.GetNewItemData("sword_shortSword_A");
                P.GetNewItemData("iron", 2);
                // Opens the bag, unfolds the sort combo box and picks sorting by name.
                s.Run("call BelviriaMainController OnBagBtnTriggered\nwait 1\ncall BelviriaUIComboBox OnComboMainBtnTriggered\ncall BelviriaUIComboBox OnClickComboBoxItem sort_Name\nwait 1");
                var bag = s.Find<BelviriaInventoryMenu>();
                // Ids come out alphabetically, unlike the order in which they were granted.
                Assert.Equal(new[] { "iron", "sword_shortSword_A", "wood" }, bag.inventoryScrollview._data[0].data.Select(d => d.item.id));
                // Three entries against 50, so wood's five count as one entry.
                Assert.Equal("3/50", bag.quantityText.text);

                // The clicked item is iron, first in the sorted list, as the name check below
                // confirms; its search dialog is opened.
                s.Run("call BelviriaItem OnItemClicked\nwait 1\ncall BelviriaInventoryItemInfoMenu OnSearchItem\nwait 1");
                var info = s.Find<BelviriaInventoryItemInfoMenu>();
                Assert.EndsWith("Iron", info.itemNameText.text);
                var rows = info.searchDialog.scrollView._data;
                // Each row names a place where iron can be got: the forge building and the trade
                // store.
                Assert.Equal(new[] { "Building: Forge", "Trade Store" }, Enumerable.Range(0, rows.Count).Select(i => rows[i].data));

                s.Run("call BelviriaInventorySearchDialog Deactivate\ncall BelviriaInventoryMenu OnClickInventoryItem item_Warrior\nwait 1");   // the sword, named after its class
                Assert.True(info.smeltBtn.interactable);
                // Opens the smelt dialog, smelts and confirms. Iron rises from 2 to 3, so this
                // sword yields one iron.
                s.Run("call BelviriaInventoryItemInfoMenu OnSmeltItem\nwait 1\ncall BelviriaInventorySmeltDialog OnSmeltingItem\n" + Ok);
                Assert.Equal(0, P.GetSavedItemQuantity("sword_shortSword_A"));
                Assert.Equal(3, P.GetSavedItemQuantity("iron"));
                // The bag list is rebuilt without the smelted sword.
                Assert.Equal(new[] { "iron", "wood" }, bag.inventoryScrollview._data[0].data.Select(d => d.item.id));
            }
        }

        [Fact]
        public void AHeroEquipsEnhancesAndModifiesAnItem_TheSaveKeepsItAndUnequipFreesIt()
        {
            string path;
            // Held from before equipping, so that Assert.Same can show the hero holds this very
            // object and later checks can read its upgrade and bonuses.
            BelviriaSavePlayer.InventorySaveData sword;
            using (var s = new Session())
            {
                path = s.DataPath;
                s.Run(Login);
                P.GetNewItemData("sword_longSword_B");
                P.GetNewItemData("armor_leather_A");
                P.GetNewItemData("iron", 2);
                P.GetNewItemData("gold", 100);
                // The sword was granted first, so the first inventory entry is its save data,
                // looked up again by its id.
                sword = P.GetInventorySaveData(P.inventorySaveData[0].id);
                s.Run(OpenAlice + "\ncall BelviriaHeroItemList OnItemClicked\nwait 1");   // the weapon slot: the bag shows her weapons
                // Only the weapon appears; the leather armor is left out of a weapon slot's list.
                Assert.Equal(new[] { "sword_longSword_B" }, s.Find<BelviriaInventoryMenu>().inventoryScrollview._data[0].data.Select(d => d.item.id));
                s.Run("call BelviriaItem OnItemClicked\nwait 1\ncall BelviriaInventoryItemInfoMenu OnEquipItem\nwait 1");
                // The hero's first equipment slot holds the same object as the bag's entry, and
                // the item records its wearer.
                Assert.Same(sword, P.GetCharacterData("alice").equipments[0].data);
                Assert.Equal("alice", sword.usedByUnitID);

                s.Run("call BelviriaInventoryItemInfoMenu OnEnhanceItem\nwait 1");
                var upgrade = s.Find<BelviriaEquipmentUpgradeMenu>();
                Assert.True(upgrade.upgradeBtn.interactable);
                s.Run("call BelviriaEquipmentUpgradeMenu OnEnhanceItem\n" + Ok);
                // 100 gold and 2 iron in, one upgrade level out, leaving both at zero as checked
                // next.
                Assert.Equal(1, sword.upgradeLevel);
                Assert.Equal(0, (int)(float)P.golds);           // Uncommon: 100 gold and 2 iron at +0
                Assert.Equal(0, P.GetSavedItemQuantity("iron"));
                Assert.StartsWith("refused", s.Run("call BelviriaEquipmentUpgradeMenu OnEnhanceItem"));   // +1 asks 600 gold and 4 iron

                // Closes the upgrade menu, then modifies the equipped item and confirms.
                s.Run("call BelviriaEquipmentUpgradeMenu Deactivate\nwait 1\ncall BelviriaInventoryItemInfoMenu OnModifyItem\n" + Ok);
                Assert.Single(sword.bonusData);                  // grade 2 rolls one bonus
            }
            using (var s = new Session(path))
            {
                s.Run(Login);
                // Read from the reloaded save: slot 0 is the weapon slot equipped in the first
                // session.
                var saved = P.GetCharacterData("alice").equipments[0].data;
                Assert.Equal("sword_longSword_B", saved.item.id);
                Assert.Equal(1, saved.upgradeLevel);
                Assert.Single(saved.bonusData);
                s.Run("call BelviriaMainController OnBagBtnTriggered\nwait 1\ncall BelviriaInventoryMenu OnClickInventoryItem item_Warrior\nwait 1");
                Assert.StartsWith("refused", s.Run("call BelviriaInventoryItemInfoMenu OnSmeltItem"));   // alice wears it
                s.Run("call BelviriaInventoryMenu Deactivate\nwait 1");
                // Reopens alice's weapon slot, clicks the sword in it and unequips it.
                s.Run(OpenAlice + "\ncall BelviriaHeroItemList OnItemClicked\nwait 1\ncall BelviriaItem OnItemClicked\nwait 1\ncall BelviriaInventoryItemInfoMenu OnUnEquipItem\nwait 1");
                Assert.Null(P.GetCharacterData("alice").equipments[0].data);
                // The wearer is cleared to an empty string, not null, while the slot itself
                // becomes null.
                Assert.Equal("", saved.usedByUnitID);
            }
        }

        [Fact]
        public void TheRosterAssignsAndUnassigns_FragmentsSummonAHero_ThePremiumHeroStaysShutUnpaid()
        {
            using (var s = new Session())
            {
                // Assigning without a hero argument puts alice into the first unit of the first
                // hero slot.
                s.Run(Login + "\ncall BelviriaMainController OnHeroesBtnTriggered\nwait 1\ncall BelviriaHeroItem OnHeroAssign");
                Assert.Equal("alice", P.heroSlotSaveData[0].unit[0].charID);
                s.Run("call BelviriaHeroesMenu OnUnassignHero heroItem_alice");
                // Unassigning leaves the slot entry null instead of removing it.
                Assert.Null(P.heroSlotSaveData[0].unit[0]);

                s.Run("call BelviriaHeroesMenu OnClickHeroItem heroItem_cedric\nwait 1");
                var info = s.Find<BelviriaHeroSubMenuInfo>();
                // Cedric is the premium hero: no craft cost is shown, the premium button is shut
                // and the craft is refused, so he stays unowned.
                Assert.False(info.craftTF.gameObject.activeSelf);
                Assert.False(info.craftPremiumBtn.interactable);
                Assert.StartsWith("refused", s.Run("call BelviriaHeroSubMenuInfo OnCraftUnitTriggered"));
                Assert.False(P.GetCharacterData("cedric").owned);

                P.GetNewItemData("crestArcher", 9);
                // The info menu is closed and reopened so it reads the crests just granted; 10 are
                // needed to summon.
                s.Run("call BelviriaHeroInfoMenu Deactivate\nwait 1\ncall BelviriaHeroesMenu OnClickHeroItem heroItem_bernard\nwait 1");
                info = s.Find<BelviriaHeroSubMenuInfo>();      // the info menu is loaded anew
                Assert.False(info.craftBtn.interactable);       // 9 of 10 crests: refused
                P.GetNewItemData("crestArcher", 1);
                s.Run("call BelviriaHeroInfoMenu Deactivate\nwait 1\ncall BelviriaHeroesMenu OnClickHeroItem heroItem_bernard\nwait 1");
                info = s.Find<BelviriaHeroSubMenuInfo>();
                Assert.True(info.craftBtn.interactable);
                // Summons and confirms, then waits for the spawn animation that shows the new
                // hero's name.
                s.Run("call BelviriaHeroSubMenuInfo OnCraftUnitTriggered\n" + Ok + "\nwait 8");
                Assert.True(P.GetCharacterData("bernard").owned);
                // All 10 crests are spent on the summon.
                Assert.Equal(0, P.GetSavedItemQuantity("crestArcher"));
                Assert.Contains("Bernard", s.Find<BelviriaSpawnUnitAnimation>().nameText.text);
            }
        }

        [Fact]
        public void AHeroLevelsUpIsPromotedAndEnhancesASkill_EachCostPaid()
        {
            using (var s = new Session())
            {
                s.Run(Login);
                var alice = P.GetCharacterData("alice");
                // Set straight to 19 so a single level-up reaches 20, the level at which the
                // promote button appears.
                alice.level = 19;
                s.Run(OpenAlice);
                var info = s.Find<BelviriaHeroSubMenuInfo>();
                Assert.StartsWith("refused", s.Run("call BelviriaHeroSubMenuInfo OnLevelUpBtnTriggered"));   // no potion
                P.GetNewItemData("potion_exp", 1);
                // 60 gold in all; after the level-up, the promotion and one skill enhancement, 10
                // is left.
                P.GetNewItemData("gold", 60);
                s.Run(OpenAlice + "\ncall BelviriaHeroSubMenuInfo OnLevelUpBtnTriggered\n" + Ok);
                Assert.Equal(20, alice.level);
                Assert.Equal(0, P.GetSavedItemQuantity("potion_exp"));
                Assert.True(info.promoteBtn.gameObject.activeSelf);
                s.Run("call BelviriaHeroInfoMenu OnTabSelected tab_Status\nwait 1");   // HP 120, and a fifth of 99999 at level 20
                // A fifth of 99999 is 19999.8; shown as 20000 and added to the base 120, it gives
                // 20120.
                Assert.Equal("20120", s.Find<BelviriaHeroSubMenuStatus>().attDisplayes[0].attValue.text);
                P.GetNewItemData("potion_exp", 1);               // a promotion asks what a level-up asks
                s.Run(OpenAlice + "\ncall BelviriaHeroSubMenuInfo OnPromoteBtnTriggered\n" + Ok);
                // Promotion raises the star from 1 to 2 and sets the level back to 1.
                Assert.Equal(2, alice.star);
                Assert.Equal(1, alice.level);

                // Switches to the skill tab and enhances the listed skill with the method name as
                // it stands, then confirms.
                s.Run("call BelviriaHeroInfoMenu OnTabSelected tab_Skill\nwait 1\ncall BelviriaHeroInfoSkillList OnEhanceSkill\n" + Ok);
                Assert.Equal(2, alice.GetCharacterSkill2048Data("skill_shuffle").level);
                Assert.Equal(10, (int)(float)P.golds);
                Assert.StartsWith("refused", s.Run("call BelviriaHeroInfoSkillList OnEhanceSkill"));   // 10 of 50 gold
            }
        }

        [Fact]
        public void RebirthTurnsTheUsedHeroIntoItsRebornForm_SelectingAnotherHeroIsSavedAndShown()
        {
            string path;
            using (var s = new Session())
            {
                path = s.DataPath;
                // Opens rebirth, clicks the item and confirms. Alice is linked to her reborn form,
                // which becomes owned and the used hero.
                s.Run(Login + "\ncall BelviriaMainController OnRebirthTriggered\nwait 1\ncall BelviriaRebirthItem OnItemClicked\n" + Ok);
                Assert.Equal("alice_knight", P.GetCharacterData("alice").rebirthCharID);
                Assert.True(P.GetCharacterData("alice_knight").owned);
                Assert.Equal("alice_knight", P.usedCharacterID);
                // A second click on the same item only brings up a message, read through the text
                // output.
                s.Run("call BelviriaRebirthItem OnItemClicked\nwait 1");
                Assert.Contains("already been reborn", s.Run("show"));

                // Grants bernard directly, without crests, so he can be selected.
                P.GetNewCharacter("bernard");
                s.Run("call BelviriaRebirthMenu Deactivate\nwait 1\ncall BelviriaMainController OnHeroesBtnTriggered\nwait 1\ncall BelviriaHeroesMenu OnClickHeroItem heroItem_bernard\nwait 1\ncall BelviriaHeroInfoMenu SelectCurrentHero\nwait 1");
                Assert.Equal("bernard", P.usedCharacterID);
                // The main screen's hero card switches to the newly selected hero.
                Assert.Equal("card_bernard", s.Find<BelviriaMainController>().unitCharacterGraphics.sprite.name);
            }
            using (var s = new Session(path))
            {
                s.Run(Login);
                // The selection made in the first session is what the reloaded save reports.
                Assert.Equal("bernard", P.GetSelectedCharacterData().charID);
                Assert.Equal("alice_knight", P.GetCharacterData("alice").rebirthCharID);
                Assert.True(P.GetCharacterData("alice_knight").owned);
            }
        }
    }
}
