// The village's shop and reward menus, run from the start through the host's commands.
using System;
using System.Linq;
using BelviriaHost;
using EnhancedUI.EnhancedScroller;
using Xunit;
using Object = UnityEngine.Object;

namespace Belviria.Tests
{
    /// <summary>
    /// Each test boots its own Session, so no game state carries over between them. A test that
    /// checks what survives a restart keeps the first session's DataPath and passes it to a second
    /// Start. Session then leaves that folder in place and the second boot loads the same save.
    /// </summary>
    public class ShopTests
    {
        /// <summary>
        /// Fetched on every access, so once a second Session has reset the game's statics and
        /// booted again, this returns what that session selected rather than an object from the
        /// previous one.
        /// </summary>
        static BelviriaSavePlayer Player { get { return BelviriaUserData.GetSelectedPlayerData(); } }

        /// <summary>
        /// The tests count gold and diamonds as items too: after Player.golds is set to 100, a
        /// purchase is checked as Has("gold") == 80.
        /// </summary>
        static int Has(string item) { return Player.GetSavedItemQuantity(item); }

        /// <summary>
        /// Boots a session (on a kept data folder when a path is given), lets it run 5 seconds,
        /// then logs in from the title screen and lets the village start.
        /// </summary>
        static Session Start(string dataPath = null)
        {
            var s = new Session(dataPath);
            // Login is a step apart from boot, so a test can change the save in between; the
            // daily-reward test builds its session by hand for this.
            s.Run("wait 5\ncall BelviriaTitleScreenController RegulerLogin\nwait 3");
            return s;
        }

        /// <summary>The row of a list showing that data index: its button, as the player presses it.</summary>
        static string Press<T>(Session s, int row, string button = "OnBuyButtonClicked") where T : EnhancedScrollerCellView
        {
            // Scroller cells are recycled, so an inactive cell may still hold an old dataIndex and
            // only active ones count. If the list is not open, First throws
            // InvalidOperationException.
            T cell = Object.FindObjectsOfType<T>().First(c => c.active && c.dataIndex == row);
            // The press output comes first in the returned text, so a "refused" answer is seen by
            // StartsWith; the short wait lets the press's effects run.
            return s.Press(cell, button) + s.Run("wait 0.1");
        }


        [Fact]
        public void BlackMarketSellsFromItsStockRerollsForDiamondsAndKeepsItsOffersInTheSave()
        {
            string dataPath;
            using (var s = Start())
            {
                dataPath = s.DataPath;
                // Place lends 100000 gold for the purchase, then restores and saves the old
                // amount; the 100 set next is what the market purchase spends.
                s.Place("blackmarket");
                Player.golds = 100;
                s.Run("call BelviriaMainController OnBlackMarketTriggered\nwait 1");
                // Row 0 costs 20 gold (100 before, 80 after); the press opens a confirm dialog
                // that the left callback accepts.
                Press<BelviriaBlackMarketCellView>(s, 0);
                s.Run("call BelviriaDialog CallLeftCallback\nwait 1");
                Assert.Equal(80, Has("gold"));
                Assert.Equal(1, Has("wood"));
                // One unit leaves the offer's stock and reaches the player's items; show prints
                // widgets as "[field] text", which the next check matches.
                Assert.Equal(4, Player.GetCurrentBlackMarketItemDataQuantity("wood"));
                Assert.Contains("[stockText] x4", s.Run("show"));

                // a reroll costs diamonds by the time left: with too few it sends the player to the premium shop
                s.Run("call BelviriaRewardsMenu OKBtnTriggered\ncall BelviriaBlackMarketMenu OnReRollBlackMarketBtnTriggered");
                // A fresh save holds 2 diamonds (as the VIP test checks), too few for the reroll
                // here.
                Assert.StartsWith("Insufficient Diamonds!", Session.DialogText());
                // The right-hand choice is taken so the test stays in the black market for the
                // paid retry below.
                s.Run("call BelviriaDialog CallRightCallback");
                Player.diamonds = 100;
                s.Run("call BelviriaBlackMarketMenu OnReRollBlackMarketBtnTriggered\ncall BelviriaDialog CallLeftCallback\nwait 1");
                Assert.Equal("bm_mountain", Player.lastBlackMarketID);
                // The reroll took 72 of the 100 diamonds given, leaving 28.
                Assert.Equal(100 - 72, Has("diamond"));
                Assert.Equal("Black Market is just Refreshed", Session.DialogText());
                // The refresh notice is closed first so the next row press reaches the list.
                s.Run("call BelviriaDialog CallLeftCallback");
                // Row 1 of the new offers is iron; buying one leaves 2 in its stock.
                Press<BelviriaBlackMarketCellView>(s, 1);
                s.Run("call BelviriaDialog CallLeftCallback\nwait 1");
                Assert.Equal(2, Player.GetCurrentBlackMarketItemDataQuantity("iron"));
            }
            // Same data folder: the offer set, its stock and the reroll timer are read back from
            // the save.
            using (var s = Start(dataPath))
            {
                Assert.Equal("bm_mountain", Player.lastBlackMarketID);
                Assert.Equal(2, Player.GetCurrentBlackMarketItemDataQuantity("iron"));
                // The window leaves room for the real time the first session took; the 25200
                // seconds used below lie above its top.
                Assert.InRange(Player.blackMarketReRollElapsed, 21000, 21600);
                // once the time is up the offers are new
                Player.blackMarketEncryptedDate = Session.EncodedDateAgo(25200);
                s.Run("call BelviriaMainController OnBlackMarketTriggered\nwait 1");
                Assert.Equal("bm_forest", Player.lastBlackMarketID);
                Assert.Equal(5, Player.GetCurrentBlackMarketItemDataQuantity("wood"));
            }
        }

        [Fact]
        public void TradeStoreTradesMaterialsForAnItem()
        {
            using (var s = Start())
            {
                s.Place("general_store");
                // Five wood is what row 1's trade takes: the count drops to 0 and one EXP potion
                // is added.
                Player.GetNewItemData("wood", 5);
                s.Run("call BelviriaMainController OnTradeStoreTriggered\nwait 1");
                Assert.Contains("[itemNameText] EXP Potion", s.Run("show"));
                Press<BelviriaTradeStoreCellView>(s, 1);
                s.Run("call BelviriaDialog CallLeftCallback\nwait 1");
                Assert.Equal(0, Has("wood"));
                Assert.Equal(1, Has("potion_exp"));
                // A completed trade also marks the trade achievement.
                Assert.True(Player.GetAchievementSaveData("acv_trade").completed);
            }
        }

        [Fact]
        public void VIPShopGrantsNothingUnpaidAndAPaidPurchaseItsPackOrVIP()
        {
            string dataPath;
            using (var s = Start())
            {
                dataPath = s.DataPath;
                // No product is marked as bought yet, so billing answers unpaid.
                s.Run("call BelviriaMainController OnVIPBtnTriggered\nwait 1");
                Press<BelviriaVIPShopCellView>(s, 0);
                Assert.Equal("Purchase Starter Pack?", Session.DialogText());
                s.Run("call BelviriaDialog CallLeftCallback\nwait 1");
                Assert.Equal("Purchase was cancelled.\nNo charges have been made.", Session.DialogText());
                // Nothing is granted on a cancelled purchase: diamonds stay at the fresh save's 2,
                // the VIP flag at -1, and the starter-pack key is never written.
                Assert.Equal(2, Has("diamond"));
                Assert.False(Player.premiumUser);
                Assert.Equal(-1, Player.vipUser);
                Assert.False(BelviriaSavePref.HasKey("vip_starter_pack"));

                // paid by this test's own call: the VIP subscription and its rewards
                s.Run("call BelviriaDialog CallLeftCallback\ncall BelviriaVIPShopMenu OnVIPShopTabSelected tab1\nwait 1");
                // Marks that product as bought, so the next purchase of it is answered as paid.
                AndroidInAppPurchaseManager.SetPurchasedForTest("vip_monthly");
                Press<BelviriaVIPShopCellView>(s, 0);
                s.Run("call BelviriaDialog CallLeftCallback\nwait 1");
                Assert.Equal((int)HGC.VIPType.VIP, Player.vipUser);
                // The VIP rewards take diamonds from 2 to 12.
                Assert.Equal(12, Has("diamond"));
                Assert.True(Player.premiumUser);
            }
            using (var s = Start(dataPath))
            {
                Assert.Equal((int)HGC.VIPType.VIP, Player.vipUser);
                Assert.True(Player.premiumUser);
                // Only the paid purchase counts; the cancelled starter pack adds nothing.
                Assert.Equal(1, Player.totalBuyPremium);
            }
        }

        [Fact]
        public void PremiumShopTabsListTheOffersAndBuyingPaysOrIsRefused()
        {
            using (var s = Start())
            {
                s.Run("call BelviriaMainController OnMoreGoldBtnTriggered\nwait 1");
                var list = s.Find<BelviriaPremiumShopScrollView>();
                // tab1 comes last, so the list is left on it for the purchases that follow.
                foreach (string tab in new[] { "tab2", "tab0", "tab1" })
                {
                    s.Run("call BelviriaPremiumShopMenu OnPremiumShopTabSelected " + tab + "\nwait 0.5");
                    // tab[3] is the tab's digit: "tab2" gives '2' - '0' = 2, the index into
                    // allTabs.
                    var sub = s.Find<BelviriaPremiumShopMenu>().allTabs[tab[3] - '0'].itemSubCategory;
                    // The list must show exactly the database's entries of that sub-category, in
                    // database order.
                    Assert.Equal(SOGameDatabase.core.allPremiumShopData.Where(d => d.itemSubCategory == sub).Select(d => d.id),
                        Enumerable.Range(0, list._data.Count).Select(i => list._data[i].data.id));
                }

                // On tab1, row 0 is a bag of gold paid in diamonds: 2 diamonds become 0 and gold
                // goes from 0 to 500.
                Press<BelviriaPremiumShopCellView>(s, 0);
                Assert.Equal("Purchase Bag of Gold?", Session.DialogText());
                s.Run("call BelviriaDialog CallLeftCallback\nwait 1");
                Assert.Equal(500, Has("gold"));
                Assert.Equal(0, Has("diamond"));

                // With 0 diamonds left, row 1 cannot be paid; gold stays at 500 after the dialog
                // closes.
                Press<BelviriaPremiumShopCellView>(s, 1);
                Assert.Equal("Insufficient Diamond!", Session.DialogText());
                s.Run("call BelviriaDialog CallLeftCallback");
                Assert.Equal(500, Has("gold"));

                // diamonds are sold for real money: billing answers unpaid
                s.Run("call BelviriaPremiumShopMenu OnPremiumShopTabSelected tab0\nwait 0.5");
                // Tab0 sells diamonds for real money; unpaid, so the purchase is cancelled and
                // nothing changes.
                Press<BelviriaPremiumShopCellView>(s, 0);
                s.Run("call BelviriaDialog CallLeftCallback\nwait 1");
                Assert.StartsWith("Purchase was cancelled.", Session.DialogText());
                Assert.Equal(0, Has("diamond"));
                Assert.False(Player.premiumUser);
                s.Run("call BelviriaDialog CallLeftCallback");
                AndroidInAppPurchaseManager.SetPurchasedForTest("pack_diamond_small");
                Press<BelviriaPremiumShopCellView>(s, 0);
                s.Run("call BelviriaDialog CallLeftCallback\nwait 1");
                // Once paid, the small diamond pack takes diamonds from 0 to 10 and makes the
                // player premium.
                Assert.Equal(10, Has("diamond"));
                Assert.True(Player.premiumUser);
            }
        }

        [Fact]
        public void GachaPullPaysAndGivesItemsFromItsLootTable()
        {
            string dataPath;
            SOGachaData chest;
            // Declared outside the sessions so the reopened save can be checked against what the
            // first session drew.
            var got = new System.Collections.Generic.Dictionary<string, int>();
            using (var s = Start())
            {
                dataPath = s.DataPath;
                s.Run("call BelviriaMainController OnGachaTriggered\nwait 1");
                // A fresh save has no gold, so the gold chest in row 0 is refused.
                Assert.StartsWith("refused", Press<BelviriaGachaCellView>(s, 0));   // short of gold

                chest = SOGameDatabase.core.allGachaData.First(g => g.id == "gacha_premium");
                // A snapshot of every loot item's count, so each gain can be checked exactly.
                var before = chest.gachaItems.ToDictionary(l => l.item.id, l => Has(l.item.id));
                Press<BelviriaGachaCellView>(s, 1);
                s.Run("call BelviriaDialog CallLeftCallback\nwait 1");
                Assert.Equal(0, Has("diamond"));
                var scene = s.Find<BelviriaGachaSceneAnimation>();
                Assert.InRange(scene.gachaRewardItems.Count, 1, chest.totalItem);
                foreach (var drawn in scene.gachaRewardItems)
                {
                    // Single requires each drawn item to appear exactly once in the chest's loot
                    // table, matched by reference.
                    var loot = chest.gachaItems.Single(l => l.item == drawn.item);
                    Assert.InRange(drawn.quantity, 1, loot.quantity);
                    // Draws of the same item add up: two draws of 2 and 3 give 5.
                    got[drawn.item.id] = (got.ContainsKey(drawn.item.id) ? got[drawn.item.id] : 0) + drawn.quantity;
                }
                foreach (var kv in before)
                    Assert.Equal(kv.Value + (got.ContainsKey(kv.Key) ? got[kv.Key] : 0), Has(kv.Key));

                // the chest shows each item as its opening clip's event comes, then the scene closes
                s.Run("wait 3\ncall BelviriaGachaSceneAnimation OnChestClicked\nwait " + 1.5f * scene.gachaRewardItems.Count);
                Assert.Equal(scene.gachaRewardItems.Count, scene.rewardItems.Count);
                Assert.True(scene.backButton.gameObject.activeSelf);
                s.Run("call BelviriaGachaSceneAnimation Deactivate\nwait 2");
                Assert.False(scene.gameObject.activeSelf);
                Assert.False(s.Find<BelviriaMenuGachaShop>().coverOverlay.gameObject.activeSelf);
            }
            using (var s = Start(dataPath))
            {
                foreach (var kv in got)
                    Assert.Equal(kv.Value, Has(kv.Key));
                Assert.Equal(0, Has("diamond"));
            }
        }

        [Fact]
        public void RouletteGivesTheRewardItStopsOnRestartsItsTimerAndSpinsAgainAfterAnAd()
        {
            using (var s = Start())
            {
                s.Run("call BelviriaMainController OnSpinWheelBtnTriggered\nwait 1");
                var wheel = s.Find<BelviriaRouletteSpiningWheel>();
                // The first spin is the menu's own; the second comes from the double-spin offer
                // that follows it.
                for (int spin = 0; spin < 2; spin++)
                {
                    var counts = SOGameDatabase.core.allItemData.ToDictionary(i => i.id, i => Has(i.id));
                    s.Run(spin == 0 ? "call BelviriaRouletteMenu Spin" : "call BelviriaGameDoubleSpin SpinAgain");
                    // The recharge timer restarts as soon as the spin begins, before the wheel
                    // stops.
                    Assert.Equal(86400f, Player.spinWheelRechargeElapsed);
                    s.Run("wait 6");
                    Assert.False(wheel.IsSpinning);
                    // Eight 45-degree slots: the angle is rounded to a slot, shifted by 2, and +8
                    // keeps the sum positive before % 8. For example, z = 350 rounds to 8, and (8
                    // + 2 + 8) % 8 = 2.
                    int slot = ((int)Math.Round(wheel.bg.transform.eulerAngles.z / 45f) + 2 + 8) % 8;
                    var reward = wheel.items[slot].spinWheelData.itemReward;
                    foreach (var kv in counts)
                        Assert.Equal(kv.Value + (kv.Key == reward.item.id ? reward.quantity : 0), Has(kv.Key));
                    Assert.DoesNotContain("[itemName]", s.Run("call BelviriaRewardsMenu OKBtnTriggered\nwait 0.5\nshow"));   // the popup's rows close with it
                    // The double-spin offer is shown after the first spin only.
                    Assert.Equal(spin == 0, s.Find<BelviriaGameDoubleSpin>().gameObject.activeSelf);
                }
                Assert.True(BelviriaSpinWheelTimeSync.core.timeSync.Initialized);
            }
        }

        [Fact]
        public void DailyRewardGoesToTheMailboxAndOnANewDayOpensByItselfAndDoublesAfterAnAd()
        {
            string dataPath;
            // Built by hand instead of with Start so the level can be raised before login.
            using (var s = new Session())
            {
                dataPath = s.DataPath;
                s.Run("wait 5");
                Player.level = 3;                              // the daily rewards open at level 3
                // the village sets up the rewards 1.5 s after it starts: day 1
                s.Run("call BelviriaTitleScreenController RegulerLogin\nwait 5\ncall BelviriaMainController OnDailyRewardsBtnTriggered\nwait 1");
                Assert.Contains("Days Attended : 1 Day(s)", s.Run("show"));
                // GetReward picks day 1; ExecuteGetReward 0 is the claim dialog's confirm.
                s.Run("call BelviriaGameDailyRewards GetReward day1\ncall BelviriaGameDailyRewards ExecuteGetReward 0");
                Assert.Equal("Your reward is sent to your mailbox!", Session.DialogText());
                Assert.True(Player.dailyRewardData[0].claimed);
                // the claim dialog has closed: its claim can't be pressed again
                Assert.StartsWith("refused", s.Run("call BelviriaDialog CallLeftCallback\ncall BelviriaGameDailyRewards ExecuteGetReward 0"));
                var mail = Player.mailboxSaveData.Single();
                Assert.Equal("gold", mail.itemRewardData.id);
                Assert.Equal(100, mail.itemRewardCount);
                // The reward waits in the mailbox; gold is not credited at claim time.
                Assert.Equal(0, Has("gold"));
                Assert.StartsWith("refused", s.Run("call BelviriaGameDailyRewards GetReward day1"));   // claimed

                // a day later, past the tutorial
                Player.SaveLevelAndEXP();
                BelviriaMenuEvents.core.ExecuteEvent("Tutorial26");
                // Setting the last reward date to yesterday makes the next boot count a new day.
                DateTime y = DateTime.Now.AddDays(-1);
                Player.lastRewardYear = y.Year; Player.lastRewardMonth = y.Month; Player.lastRewardDay = y.Day;
                Player.SaveDailyRewards();
                Player.Save();
            }
            using (var s = Start(dataPath))
            {
                // The daily reward menu opens by itself here; nothing calls it.
                s.Run("wait 2");
                var menu = s.Find<BelviriaGameDailyRewards>();
                Assert.True(menu != null && menu.gameObject.activeSelf);
                Assert.Equal(2, Player.daysAttended);
                s.Run("call BelviriaGameDailyRewards GetReward day2\ncall BelviriaGameDailyRewards DoubleRewardAccepted");
                Assert.True(Player.dailyRewardData[1].claimed);
                var mail = Player.mailboxSaveData.Last();
                Assert.Equal("energy", mail.itemRewardData.id);
                // Day 2 gives 2 energy, doubled by the accepted ad.
                Assert.Equal(2 * 2, mail.itemRewardCount);
                Assert.Equal(2, Player.mailboxSaveData.Count);
            }
        }

        [Fact]
        public void MailClaimsOneOrAllAndDeletesButAnExpiredMailIsNotClaimed()
        {
            string dataPath;
            using (var s = Start())
            {
                dataPath = s.DataPath;
                var db = SOGameDatabase.core;
                Player.AddNewMailbox("m1", db.GetItemData("gold"), 100, HGC.RewardSource.Daily_Login, BelviriaMath.GetEncodedCurrentTime());
                Player.AddNewMailbox("m2", db.GetItemData("wood"), 3, HGC.RewardSource.Daily_Login, BelviriaMath.GetEncodedCurrentTime());
                // Dated eight days back; its row reads it as expired.
                Player.AddNewMailbox("m3", db.GetItemData("gold"), 500, HGC.RewardSource.Daily_Login, Session.EncodedDateAgo(8 * 24 * 3600));
                Player.AddNewMailbox("m4", db.GetItemData("iron"), 2, HGC.RewardSource.Daily_Login, BelviriaMath.GetEncodedCurrentTime());
                // Saved before the session ends so the second boot loads all four.
                Player.Save();
            }
            using (var s = Start(dataPath))
            {
                Assert.True(Player.IsThereAnyUnreadMailBox());   // unread mail comes back unread
                // a mail that runs out while the game runs: its row finds it expired
                Player.AddNewMailbox("m5", SOGameDatabase.core.GetItemData("gold"), 500, HGC.RewardSource.Daily_Login, Session.EncodedDateAgo(8 * 24 * 3600));
                s.Run("call BelviriaMainController OnMailBoxBtnTriggered\nwait 1");
                Assert.Contains("[timeLeftText] Expired", s.Run("show"));
                // Row 0 is m1: its 100 gold is added and the mail removed.
                Press<BelviriaMailBoxCellView>(s, 0, "OnClaimButtonClicked");
                Assert.Equal(100, Has("gold"));
                Assert.Equal(new[] { "m2", "m3", "m4", "m5" }, Player.mailboxSaveData.Select(m => m.id));
                Assert.True(Player.GetAchievementSaveData("acv_basic_mailbox").completed);
                // The rewards popup is closed so later presses reach the mail list.
                s.Run("call BelviriaRewardsMenu OKBtnTriggered");

                // Row 1 is now m3, which has expired: the claim is refused and gold stays at 100,
                // not 600.
                Assert.StartsWith("refused", Press<BelviriaMailBoxCellView>(s, 1, "OnClaimButtonClicked"));
                Assert.Equal(100, Has("gold"));

                // Claim-all takes m2 and m4 only; the expired m3 and m5 are left.
                s.Run("call BelviriaMailBoxMenu OnClaimAllMailItem\nwait 0.5\ncall BelviriaRewardsMenu OKBtnTriggered");
                Assert.Equal(3, Has("wood"));
                Assert.Equal(2, Has("iron"));
                Assert.Equal(100, Has("gold"));
                Assert.Equal(new[] { "m3", "m5" }, Player.mailboxSaveData.Select(m => m.id));

                // Deleting row 0 twice removes m3, then m5, which moved up into row 0.
                Press<BelviriaMailBoxCellView>(s, 0, "OnDeleteButtonClicked");
                Assert.Equal("Delete this mail?", Session.DialogText());
                s.Run("call BelviriaDialog CallLeftCallback\nwait 0.1");
                Press<BelviriaMailBoxCellView>(s, 0, "OnDeleteButtonClicked");
                s.Run("call BelviriaDialog CallLeftCallback\nwait 0.1");
                Assert.DoesNotContain(Object.FindObjectsOfType<BelviriaMailBoxCellView>(), c => c.active);   // the last one's row goes too
                // The save is checked after the menu closes; the reopened session below confirms
                // it was written.
                s.Run("call BelviriaMailBoxMenu Deactivate\nwait 1");
                Assert.Empty(Player.mailboxSaveData);
            }
            using (var s = Start(dataPath))
            {
                Assert.Empty(Player.mailboxSaveData);
                Assert.Equal(100, Has("gold"));
                Assert.Equal(3, Has("wood"));
            }
        }

        [Fact]
        public void AchievementsShowProgressPerSeasonAndGiveTheirRewardOnce()
        {
            string dataPath;
            using (var s = Start())
            {
                dataPath = s.DataPath;
                s.Place("blackmarket");
                // Exactly the price of black market row 0, leaving 0 gold, so the reward below is
                // the only gold.
                Player.golds = 20;
                s.Run("call BelviriaMainController OnBlackMarketTriggered\nwait 1");
                Press<BelviriaBlackMarketCellView>(s, 0);
                s.Run("call BelviriaDialog CallLeftCallback\nwait 1\ncall BelviriaRewardsMenu OKBtnTriggered\ncall BelviriaBlackMarketMenu Deactivate\nwait 1");
                Assert.Equal(0, Has("gold"));

                s.Run("call BelviriaMainController OnNativeAchievementBtnTriggered\nwait 1");
                var list = s.Find<BelviriaAchievementScrollView>();
                // Reads the ids in list order each call, since switching tabs replaces the list's
                // data.
                Func<string[]> ids = () => Enumerable.Range(0, list._data.Count).Select(i => list._data[i].data.id).ToArray();
                Assert.Contains("acv_market_buy", ids());
                // The first tab's badge is lit while a completed achievement has an unclaimed
                // reward.
                Assert.True(s.Find<BelviriaAchievementMenu>().allTabs[0].notification.activeSelf);
                s.Run("call BelviriaAchievementMenu OnAchievementTabSelected tab1\nwait 0.5");
                Assert.Equal(SOGameDatabase.core.allAchievementData.Where(a => a.season == HGC.AchievementSeason.Daily).Select(a => a.id), ids());
                // Back on tab0, the list the market achievement sits in.
                s.Run("call BelviriaAchievementMenu OnAchievementTabSelected tab0\nwait 0.5");

                int row = Array.IndexOf(ids(), "acv_market_buy");
                // The cell is kept so the same button can be pressed again after claiming.
                var cell = Object.FindObjectsOfType<BelviriaAchievementCellView>().First(c => c.active && c.dataIndex == row);
                Assert.Equal("1/1", cell.progressText.text);
                int unclaimed = Player.TotalAchievementThatHasCompletedWithUnclaimedReward();
                Press<BelviriaAchievementCellView>(s, row, "OnClaimButtonClicked");
                // The reward takes gold from 0 to 50.
                Assert.Equal(50, Has("gold"));
                // A second press on the same cell is refused and no gold is added.
                Assert.StartsWith("refused", s.Press(cell, "OnClaimButtonClicked"));
                Assert.True(Player.GetAchievementSaveData("acv_market_buy").rewardClaimed);
                Assert.Equal(unclaimed - 1, Player.TotalAchievementThatHasCompletedWithUnclaimedReward());
            }
            using (var s = Start(dataPath))
            {
                Assert.True(Player.GetAchievementSaveData("acv_market_buy").rewardClaimed);
                s.Run("call BelviriaMainController OnNativeAchievementBtnTriggered\nwait 1");
                // After the restart, the achievement's row offers no claim button that can be
                // pressed.
                Assert.DoesNotContain(Object.FindObjectsOfType<BelviriaAchievementCellView>(), c => c.active && c.claimButton.interactable && c.cellData.data.id == "acv_market_buy");
                Assert.Equal(50, Has("gold"));
            }
        }
    }
}
