// The village: buildings, farms, villagers, energy and player level, from the title's login on.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Belviria.Tests
{
    public class VillageTests
    {
        // Screen 1080x1920, camera at (0, 5) with orthographic size 3: 320 pixels a world unit.
        const string Centre = "540 960";

        /// <summary>
        /// The selected player is re-read on every use. After a second Login with the same folder,
        /// Save refers to the data loaded in that session.
        /// </summary>
        static BelviriaSavePlayer Save { get { return BelviriaUserData.GetSelectedPlayerData(); } }

        /// <summary>
        /// The 5 s wait lets the title buttons fade in, and the 4 s wait covers the switch to the
        /// village. Passing dataPath reopens an earlier session's save folder.
        /// </summary>
        static Session Login(string dataPath = null)
        {
            var s = new Session(dataPath);
            s.Run("wait 5\ncall BelviriaTitleScreenController RegulerLogin\nwait 4");
            return s;
        }

        /// <summary>
        /// FirstOrDefault returns null when no saved building has that id. The sale test relies on
        /// this after the flower is removed.
        /// </summary>
        static BelviriaSavePlayer.BuildingSaveData Saved(string id)
        {
            return Save.buildingSaveData.FirstOrDefault(b => b.buildingID == id);
        }

        [Fact]
        public void BuyAndPlaceABuilding_OnlyWithTheGoldForIt()
        {
            // The folder path is kept so that the second Login loads the same save.
            string path;
            using (var s = Login())
            {
                path = s.DataPath;
                // With no gold, the farm's purchase does not happen: the shop stays open and no
                // farm exists.
                s.Buy("farm");                       // 50 gold, the player has none
                Assert.True(BelviriaMenu.IsActive);
                Assert.Null(Object.FindObjectOfType<BelviriaBuildingFarm>());
                Assert.Equal(0f, (float)Save.golds);

                // 120 gold minus the farm's 50 leaves 70. The shop is closed first so that Buy can
                // open it fresh.
                Save.golds = 120f;
                s.Run("call BelviriaShopMenu Deactivate\nwait 1");
                s.Buy("farm");
                s.Run("call BelviriaMainController OnPlaceDraggedBuilding\nwait 1");
                Assert.Equal(70f, (float)Save.golds);
                // The shop places a new building at tile (10,10), the tile drawn at the screen's
                // centre.
                Assert.Equal(10, Saved("farm").tileX);
            }
            // The second session reads the same folder, so both the 70 gold and the farm at
            // (10,10) come back from the save.
            using (var s = Login(path))
            {
                Assert.Equal(70f, (float)Save.golds);
                Assert.Single(s.Find<BelviriaMainController>().activeBuildings, b => b is BelviriaBuildingFarm && b.tileX == 10 && b.tileY == 10);
            }
        }

        [Fact]
        public void MoveABuildingThenSellItForHalfItsPrice()
        {
            string path;
            using (var s = Login())
            {
                path = s.DataPath;
                // Gold trace: 60 minus the farm's 50 minus the flower's 10 leaves 0. Selling the
                // flower for half its price then gives the 5 gold checked below.
                Save.golds = 60f;
                s.Buy("farm");
                s.Run("call BelviriaMainController OnPlaceDraggedBuilding\nwait 1");

                // Tile (10,10) is drawn at world (0, 5), the screen's centre; (13,13) at (0, 6.5), 480 pixels higher.
                s.Run("call BelviriaMainController OnEditBtnTriggered\ntap " + Centre + "\ndrag " + Centre + " 540 1520\n"
                    + "call BelviriaMainController OnPlaceDraggedBuilding\ncall BelviriaMainController OnEditExitBtnTriggered\nwait 1");
                Assert.Equal(13, Saved("farm").tileX);
                Assert.Equal(13, Saved("farm").tileY);
                s.Buy("flower", "BelviriaTabListShop1");                     // a decoration
                s.Run("call BelviriaMainController OnPlaceDraggedBuilding\nwait 1");
            }
            using (var s = Login(path))
            {
                Assert.Equal(13, Saved("farm").tileY);
                // Starting edit mode shuts the shops, so the button for more gold is refused.
                Assert.StartsWith("refused", s.Run("call BelviriaMainController OnEditBtnTriggered\ncall BelviriaMainController OnMoreGoldBtnTriggered"));   // shops are shut while editing
                // only a decoration can be sold: the sell button stays hidden for the farm
                Assert.StartsWith("refused", s.Run("tap 540 1440\ncall BelviriaMainController OnRemoveDraggedBuilding"));
                // Cancelling drops the farm selection. The tap at the centre then picks the
                // flower, placed at (10,10), and removing it asks for confirmation at half price.
                Assert.Contains("Sell this for 5 Golds?", s.Run("call BelviriaMainController OnCancelDraggedBuilding\ntap " + Centre + "\n"
                    + "call BelviriaMainController OnRemoveDraggedBuilding\nshow"));
                s.Run("call BelviriaDialog CallLeftCallback\nwait 1");
                Assert.Equal(5f, (float)Save.golds);
                // After the sale the flower has no saved entry, and one building, the farm,
                // remains.
                Assert.Null(Saved("flower"));
                Assert.Single(s.Find<BelviriaMainController>().activeBuildings);
            }
        }

        [Fact]
        public void ATapCollectsThePayoutOnceItIsDue()
        {
            using (var s = Login())
            {
                Save.golds = 200f;
                // The 200 gold is the store's whole price, so any gold seen later comes only from
                // its payout.
                s.Buy("general_store");                             // built in 15 s, then pays every 60 s
                // 16 s covers the 15 s build, after which the store counts as level 1.
                s.Run("call BelviriaMainController OnPlaceDraggedBuilding\nwait 16");
                Assert.Equal(1, Saved("general_store").level);
                // Timing trace: built at 15 s, the first payout is due at 75 s. This tap comes at
                // about 71 s, so it opens the upgrade menu instead of collecting.
                s.Run("wait 55\ntap " + Centre + "\nwait 1");
                Assert.Equal(0f, (float)Save.golds);   // not due yet: the tap opened the upgrade menu instead
                // This tap comes at about 78 s, past the 75 s due time, so it collects the payout.
                s.Run("call BelviriaUpgradeBuildingMenu Deactivate\nwait 6\ntap " + Centre + "\nwait 2");
                Assert.Equal(100f, (float)Save.golds); // 2 gold drops, 50 each
                Assert.Equal(1, Save.GetSavedItemQuantity("wood"));
                // Collecting the payout resets it, so the store is not ready again right away.
                Assert.False(s.Find<BelviriaMainController>().activeBuildings.Single().IsPayoutReady);
            }
        }

        [Fact]
        public void UpgradeAndSpeedItUpWithDiamonds_OrBeOfferedThePremiumShop()
        {
            using (var s = Login())
            {
                s.Buy("house");
                // 31 s covers the house's build time. The two taps open its upgrade menu.
                s.Run("call BelviriaMainController OnPlaceDraggedBuilding\nwait 31\ntap " + Centre + "\nwait 1\ntap " + Centre + "\nwait 1");
                // The three diamonds are spent between the two missing wood and the speed-up. None
                // are left for the second upgrade.
                Save.diamonds = 3f;
                // Without the two wood the upgrade button is refused. Each OnDiamondClicked covers
                // one missing wood with diamonds.
                Assert.StartsWith("refused", s.Run("call BelviriaUpgradeBuildingMenu OnUpgradeBuilding"));   // 0 of 2 wood
                s.Run("call BelviriaBuildingUpgradeReqItem OnDiamondClicked\ncall BelviriaBuildingUpgradeReqItem OnDiamondClicked\n"
                    + "call BelviriaUpgradeBuildingMenu OnUpgradeBuilding\ncall BelviriaDialog CallLeftCallback\nwait 1");
                Assert.Equal(0f, (float)Save.golds);
                Assert.Equal(0, Save.GetSavedItemQuantity("wood"));
                Assert.True(Saved("house").IsUpgrading);

                // Speeding up with diamonds ends the upgrade at once, so both the save and the
                // live building show level 2.
                s.Run("wait 1\ntap " + Centre + "\nwait 1\ncall BelviriaUpgradeBuildingMenu OnSpeedUpUpgradeBuilding\ncall BelviriaDialog CallLeftCallback\nwait 1");
                Assert.Equal(0f, (float)Save.diamonds);
                Assert.Equal(2, Saved("house").level);
                Assert.Equal(2, s.Find<BelviriaMainController>().activeBuildings.Single().level);

                // A second upgrade (to 3) has no diamonds left to speed it up: the premium shop is offered.
                Save.golds = 250f;
                Save.GetNewItemData("wood", 3);
                Save.GetNewItemData("stone", 2);
                s.Run("call BelviriaUpgradeBuildingMenu Deactivate\nwait 1\ntap " + Centre + "\nwait 1\ncall BelviriaUpgradeBuildingMenu OnUpgradeBuilding\n"
                    + "call BelviriaDialog CallLeftCallback\nwait 1\ntap " + Centre + "\nwait 1");
                // With no diamonds, the speed-up shows a dialog. Confirming it opens the premium
                // shop, and the house stays at level 2 because the upgrade is still running.
                Assert.Contains("Insufficient Diamonds!", s.Run("call BelviriaUpgradeBuildingMenu OnSpeedUpUpgradeBuilding\nshow"));
                s.Run("call BelviriaDialog CallLeftCallback\nwait 1");
                Assert.NotNull(s.Find<BelviriaPremiumShopMenu>());
                Assert.Equal(2, Saved("house").level);
            }
        }

        [Fact]
        public void PlantASeedAndHarvestItWhenRipe()
        {
            using (var s = Login())
            {
                // 60 gold is exactly the farm's 50 plus the wheat seed's 10, which leaves the 0
                // checked below.
                Save.golds = 60f;
                s.Buy("farm");
                s.Run("call BelviriaMainController OnPlaceDraggedBuilding\nwait 1\ntap " + Centre + "\nwait 1");
                var seeds = Object.FindObjectsOfType<BelviriaFarmSeedCellView>();
                // Carrot needs player level 2, and a new player is level 1, so its cell refuses
                // the press.
                Assert.StartsWith("refused", s.Press(seeds.First(c => c.cellData.data.id == "carrot"), "OnItemClicked"));   // level 2
                s.Press(seeds.First(c => c.cellData.data.id == "wheat"), "OnItemClicked");
                s.Run("wait 1");
                Assert.Equal(0f, (float)Save.golds);                  // farm 50, wheat 10
                // The planted seed is stored in the farm's save param. That is what the harvest
                // later clears.
                Assert.Equal("wheat", Saved("farm").param);

                // Eleven seconds after planting the wheat is not ripe. The tap harvests nothing,
                // and goods stay at their starting 5.
                s.Run("wait 10\ntap " + Centre + "\nwait 1");
                Assert.Equal(5f, (float)Save.goods);                  // still growing: nothing to harvest
                // After about 23 s the wheat is ripe. Goods go from 5 to 10 (payout 5), and one
                // gold drop gives 50.
                s.Run("wait 11\ntap " + Centre + "\nwait 2");
                Assert.Equal(10f, (float)Save.goods);                 // goodsPayout 5
                Assert.Equal(50f, (float)Save.golds);                 // loot: 1 gold = 50
                // After harvest the param no longer names a seed, so the farm is empty again.
                Assert.Equal("", Saved("farm").param);
            }
        }

        [Fact]
        public void TheProfileShowsLevelNameAndOwnedHeroes()
        {
            using (var s = Login())
            {
                string screen = s.Run("call BelviriaMainController OnPlayerProfileBtnTriggered\nwait 1\nshow");
                // The trailing newline keeps the check from also matching levels such as 10 or 12.
                Assert.Contains("[levelText] 1\n", screen);
                Assert.Contains("[expText] Exp : 0/200", screen);
                Assert.Contains("[nameText] No Name", screen);
                Assert.Contains("[charNameText] Alice", screen);
                // A hero the player does not own at the start is absent from the profile's list.
                Assert.DoesNotContain("Bernard", screen);             // not owned at the start
            }
        }

        [Fact]
        public void EnergyRechargesWithTimeAndAcrossARestart()
        {
            string path;
            using (var s = Login())
            {
                path = s.DataPath;
                // Energy trace: using three points leaves 2. Nothing has recharged by 290 s, and
                // one point has by 302 s, so a point recharges between those two times.
                s.Run("call BelviriaMainController UseEnergy\ncall BelviriaMainController UseEnergy\ncall BelviriaMainController UseEnergy\nwait 290");
                Assert.Equal(2, (int)Save.energy);
                s.Run("wait 12");
                Assert.Equal(3, (int)Save.energy);
            }
            // The game stays closed for 6 minutes: the save's encoded date is that much older.
            string prefs = System.IO.Path.Combine(path, "PlayerPrefs.json");
            var json = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(prefs));
            json["ObscuredPrefs.energyEncryptedDate"] = Session.EncodedDateAgo(360);
            System.IO.File.WriteAllText(prefs, json.ToString());
            // The new session counts the 360 closed seconds from that date and adds one point, 3
            // to 4, out of a maximum of 5.
            using (var s = Login(path))
            {
                Assert.Equal(4, (int)Save.energy);
                Assert.Contains("[energyValueText] 4/5", s.Run("show"));
            }
        }

        [Fact]
        public void AVillagerWalksAroundABuildingNeverCuttingItsCorner()
        {
            using (var s = Login())
            {
                s.Buy("house");                                      // tiles (10..11, 10..11); only (11,11) blocks
                s.Run("call BelviriaMainController OnPlaceDraggedBuilding\nwait 1");
                Vector3[] path = null;
                bool found = false;
                // Flat-plane points: tile (row r, col c) is at (c, r) * 0.5.
                BelviriaPathRequestMgr.core.RequestPath(new Vector3(5f, 5.5f), new Vector3(6f, 5.5f), (p, ok, same) => { path = p; found = ok; });
                s.Run("wait 1");
                Assert.True(found);
                Assert.DoesNotContain(new Vector3(5.5f, 5.5f), path);
                // With diagonals past the blocked corner, the path would be two points. Going
                // round it orthogonally takes four, for example (10,12), (11,12), (12,12) and then
                // the goal.
                Assert.Equal(4, path.Length);                         // round the blocked tile, no diagonal past it
                Assert.Equal(new Vector3(6f, 5.5f), path[path.Length - 1]);
            }
        }

        [Fact]
        public void ABuildingOnAnOccupiedTileIsRefused()
        {
            using (var s = Login())
            {
                s.Buy("house");
                s.Run("call BelviriaMainController OnPlaceDraggedBuilding\nwait 1");
                // The second house is placed at the same centre tile as the first. The overlap
                // makes the selector invalid, and placing it adds nothing to the save.
                s.Buy("house");                                      // lands on the first one, at the screen's centre
                s.Run("call BelviriaMainController OnPlaceDraggedBuilding\nwait 1");
                Assert.Single(Save.buildingSaveData);
                Assert.False(s.Find<BelviriaIsometricSelector>().IsAllSelectorValid);

                // Dropping it one tile up, at (11,11), still overlaps the first house's corner, so
                // it is refused again.
                s.Run("drag " + Centre + " 540 1200\ncall BelviriaMainController OnPlaceDraggedBuilding\nwait 1");   // tile (11,11): overlaps its corner
                Assert.Single(Save.buildingSaveData);

                // At (12,12) the house no longer overlaps the first one's tiles (10..11), so it is
                // saved as the second entry.
                s.Run("drag 540 1200 540 1360\ncall BelviriaMainController OnPlaceDraggedBuilding\nwait 1");       // tile (12,12): free
                Assert.Equal(2, Save.buildingSaveData.Count);
                Assert.Equal(12, Save.buildingSaveData[1].tileX);
            }
        }

        [Fact]
        public void EditingASeededFarm_SellingIsRefusedAndCancellingPutsItBack()
        {
            using (var s = Login())
            {
                Save.golds = 60f;
                s.Buy("farm");
                s.Run("call BelviriaMainController OnPlaceDraggedBuilding\nwait 1\ntap " + Centre + "\nwait 1");
                s.Press(Object.FindObjectsOfType<BelviriaFarmSeedCellView>().First(c => c.cellData.data.id == "wheat"), "OnItemClicked");
                // A farm with a seed in it cannot be sold, so removal is refused even while the
                // farm is being dragged.
                Assert.StartsWith("refused", s.Run("wait 1\ncall BelviriaMainController OnEditBtnTriggered\ntap " + Centre
                    + "\ndrag " + Centre + " 540 1520\ncall BelviriaMainController OnRemoveDraggedBuilding"));
                var iso = s.Find<BelviriaIsometricMgr>();
                // While the farm is held, its tile (11,11) is cleared in the isometric grid.
                Assert.Equal(0, iso.tiles[11, 11].tileType);          // lifted while held

                // Cancelling puts the farm back where it was. Its tiles are marked and unwalkable
                // again, and the tile it was dragged toward stays clear.
                s.Run("call BelviriaMainController OnCancelDraggedBuilding\nwait 1");
                var farm = (BelviriaBuildingFarm)s.Find<BelviriaMainController>().activeBuildings.Single();
                Assert.Equal(new Vector3(0, 5, 5), farm.transform.position);
                Assert.Equal(2, iso.tiles[11, 11].tileType);
                Assert.False(s.Find<BelviriaMapGrid>().gridData[11, 11].walkable);
                Assert.Equal(0, iso.tiles[14, 14].tileType);
                // The seed survives the cancelled edit, and the saved tile is still the original
                // 10.
                Assert.Equal("wheat", Saved("farm").param);
                Assert.Equal(10, Saved("farm").tileY);
            }
        }
    }
}
