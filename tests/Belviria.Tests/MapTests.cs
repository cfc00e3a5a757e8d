// The world map: choosing levels, starting them with energy, back to the village, and the custom level from
// the server. Coming back from a won battle is in BattleTests' whole loop.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Belviria.Tests
{
    public class MapTests
    {
        /// <summary>
        /// Logs in, then presses the adventure button and waits for the map selection scene.
        /// </summary>
        const string ToMap = "wait 5\ncall BelviriaTitleScreenController RegulerLogin\nwait 3\ncall BelviriaMainController OnAdventureButtonTriggered\nwait 3";

        /// <summary>
        /// Finds a scene object by its name and returns its level-list component; a missing name
        /// makes GameObject.Find return null, and the GetComponent call then throws.
        /// </summary>
        static BelviriaMapLevelList Level(string name)
        {
            return GameObject.Find(name).GetComponent<BelviriaMapLevelList>();
        }

        [Fact]
        public void TheMapShowsTheSavedLocksAndAnUnlockedLevelOpensItsGoal()
        {
            using (var s = new Session())
            {
                s.Run(ToMap);
                Assert.Equal("MapSelection", SceneManager.GetActiveScene().name);
                var map = s.Find<BelviriaMapLevelSelectionController>();
                // Easy difficulty lists chapters 1 and 2.
                Assert.Equal(new[] { "1", "2" }, map.mapList.Select(m => m.chapterData.chapterID));
                Assert.True(Level("Level1-1").coreBtn.interactable);
                // A locked level is refused and keeps its lock icon shown.
                Assert.StartsWith("refused", s.Run("call BelviriaMapLevelSelectionController SelectLevel Level1-2"));
                Assert.True(Level("Level1-2").lockTF.gameObject.activeSelf);

                s.Run("call BelviriaMapLevelSelectionController OnChangeMediumDifficulty");
                // Medium difficulty swaps the list for chapters 1001 and 1002.
                Assert.Equal(new[] { "1001", "1002" }, map.mapList.Select(m => m.chapterData.chapterID));
                // The expected value is read from the save's lock flag, so the check holds
                // whichever way medium 1-1 is saved.
                Assert.Equal(!BelviriaUserData.GetSelectedPlayerData().GetLevelSaveData(HGC.LevelDifficulty.MEDIUM, "1001", "1").locked,
                    Level("Level1-1").coreBtn.interactable);

                // Back to easy; selecting the chapter and then the level fills in the current
                // chapter and level and opens the level's menu.
                s.Run("call BelviriaMapLevelSelectionController OnChangeEasyDifficulty\n" +
                      "call BelviriaMapChapterSelectionController SelectChapter ChapterList1\n" +
                      "call BelviriaMapLevelSelectionController SelectLevel Level1-1");
                Assert.Equal("1", BelviriaUserData.GetSelectedPlayerData().curSelectedChapter);
                Assert.Equal("1", BelviriaGameData.currentSelectedChapterData.chapterID);
                Assert.Equal("1", BelviriaGameData.currentSelectedLevelData.levelID);
                Assert.True(map.mapSelectMenu.gameObject.activeSelf);
                // The goal and move count shown in the menu come from the selected level's data.
                Assert.Equal("Collect 32-Tile 1 time(s)", map.mapSelectMenu.missionDescriptionText.text);
                Assert.Equal("30", map.mapSelectMenu.moveText.text);
            }
        }

        [Fact]
        public void StartingALevelSpendsOneSavedEnergyAndLoadsTheBattle()
        {
            string path;
            using (var s = new Session())
            {
                path = s.DataPath;
                // the level menu is shut until a level is chosen: its play button can't be pressed
                Assert.Contains("refused: BelviriaMapLevelSelectMenu is shut", s.Run(ToMap + "\ncall BelviriaMapLevelSelectMenu OnPlayTriggered"));
                s.Run("call BelviriaMapLevelSelectionController SelectLevel Level1-1\ncall BelviriaMapLevelSelectMenu OnPlayTriggered");
                // The player starts with 5 energy, as the next test's five UseEnergy calls show;
                // playing spends one, leaving 4.
                Assert.Equal(4, (int)BelviriaUserData.GetSelectedPlayerData().energy);
                // Gives the battle scene time to load before its name is checked.
                s.Run("wait 8");
                Assert.Equal("BattleField2048", SceneManager.GetActiveScene().name);
                Assert.Equal("1", BelviriaGameData.currentSelectedChapterData.chapterID);
                Assert.Equal("1", BelviriaGameData.currentSelectedLevelData.levelID);
            }
            using (var s = new Session(path))
            {
                s.Run("wait 5\ncall BelviriaTitleScreenController RegulerLogin\nwait 3");
                // The spent energy was saved: the reloaded player still has 4.
                Assert.Equal(4, (int)BelviriaUserData.GetSelectedPlayerData().energy);
            }
        }

        [Fact]
        public void WithNoEnergyTheMenuOffersAnAdThatGivesTwo()
        {
            using (var s = new Session())
            {
                // Five UseEnergy calls drain the starting 5 to 0, so pressing play opens the
                // energy menu instead of the battle.
                s.Run(ToMap + string.Concat(Enumerable.Repeat("\ncall BelviriaMapLevelSelectionController UseEnergy", 5)) +
                      "\ncall BelviriaMapLevelSelectionController SelectLevel Level1-1\ncall BelviriaMapLevelSelectMenu OnPlayTriggered\nwait 5");
                var map = s.Find<BelviriaMapLevelSelectionController>();
                Assert.Equal("MapSelection", SceneManager.GetActiveScene().name);
                Assert.Equal(0, (int)BelviriaUserData.GetSelectedPlayerData().energy);
                Assert.True(map.energyMenu.gameObject.activeSelf);
                Assert.True(map.energyMenu.twoButton.activeSelf);

                // The ad action adds two energy and closes the menu.
                s.Run("call BelviriaMapLevelSelectionController GetEnergyAction\nwait 1");
                Assert.False(map.energyMenu.gameObject.activeSelf);
                Assert.Equal(2, (int)BelviriaUserData.GetSelectedPlayerData().energy);
                Assert.StartsWith("refused", s.Run("call BelviriaMapLevelSelectionController GetEnergyAction"));   // the menu has closed
            }
        }

        [Fact]
        public void BackToVillageLoadsTheVillageAsSaved()
        {
            using (var s = new Session())
            {
                s.Run("wait 5\ncall BelviriaTitleScreenController RegulerLogin\nwait 3");
                // Counts the village units before leaving, to compare after coming back.
                int villagers = UnityEngine.Object.FindObjectsOfType<BelviriaUnit>().Length;
                Assert.True(villagers > 0);
                // BackToVillage asks for confirmation first, so the scene is still the map.
                s.Run("call BelviriaMainController OnAdventureButtonTriggered\nwait 3\ncall BelviriaMapLevelSelectionController BackToVillage");
                Assert.Equal("MapSelection", SceneManager.GetActiveScene().name);
                // Confirms the dialog and waits for the village scene to load.
                s.Run("call BelviriaDialog CallLeftCallback\nwait 4");
                Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
                Assert.NotNull(s.Find<BelviriaMainController>());
                // The reloaded village has as many units as before it was left.
                Assert.Equal(villagers, UnityEngine.Object.FindObjectsOfType<BelviriaUnit>().Length);
            }
        }

        /// <summary>From the title to the map with the scene's custom level box ticked, until its fetch has ended.</summary>
        static BelviriaMapLevelSelectionController ToCustomLevelMap(Session s)
        {
            s.Run("wait 5\ncall BelviriaTitleScreenController RegulerLogin\nwait 3");
            // Marks the easy world's name before the map opens: a fetched custom level replaces
            // it, while a failed fetch leaves the mark in place.
            BelviriaGameData.allWorldData[(int)HGC.LevelDifficulty.EASY].worldName = "built in";
            s.Run("call BelviriaMainController OnAdventureButtonTriggered\nwait 2");
            // the reply comes in real time, while frames run game time faster
            Session.WaitFor(() => !s.Run("show").Contains("Fetching Custom Level"));
            return s.Find<BelviriaMapLevelSelectionController>();
        }

        [Fact]
        public void TheCustomLevelIsTheServersLevelXml()
        {
            // Turns the custom-level fetch on; the finally block clears it so later tests run with
            // the built-in levels.
            Environment.SetEnvironmentVariable("BELVIRIA_CUSTOM_LEVEL", "1");
            try
            {
                using (var s = new Session())
                {
                    var map = ToCustomLevelMap(s);
                    // The server's level replaced the marked name with its own and supplies
                    // chapters 1 and 2.
                    Assert.Equal("Easy", BelviriaGameData.GetWorldData(HGC.LevelDifficulty.EASY).worldName);
                    Assert.Equal(new[] { "1", "2" }, map.mapList.Select(m => m.chapterData.chapterID));
                }
            }
            finally { Environment.SetEnvironmentVariable("BELVIRIA_CUSTOM_LEVEL", null); }
        }

        [Fact]
        public void ACustomLevelThatCannotBeFetchedLeavesTheBuiltInLevels()
        {
            // Keeps the earlier host map so it can be restored after the test.
            string hostMap = Environment.GetEnvironmentVariable("BELVIRIA_HOST_MAP");
            Environment.SetEnvironmentVariable("BELVIRIA_CUSTOM_LEVEL", "1");
            // Points the custom-level host at a local port where the fetch can't succeed.
            Environment.SetEnvironmentVariable("BELVIRIA_HOST_MAP", "203.0.113.10=127.0.0.1:9");
            try
            {
                using (var s = new Session())
                {
                    var map = ToCustomLevelMap(s);
                    Assert.Equal("built in", BelviriaGameData.GetWorldData(HGC.LevelDifficulty.EASY).worldName);
                    // Every chapter id in the list is null or empty.
                    Assert.All(map.mapList, m => Assert.True(string.IsNullOrEmpty(m.chapterData.chapterID)));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("BELVIRIA_CUSTOM_LEVEL", null);
                // Restores the earlier value; if there was none, the variable is removed.
                Environment.SetEnvironmentVariable("BELVIRIA_HOST_MAP", hostMap);
            }
        }
    }
}
