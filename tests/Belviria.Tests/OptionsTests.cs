// The village's options and social menus: options, help, news, coupon, friends, Google Play, cloud save,
// info and links, rate. Each job from the start: log in, the village's button, then the menu's own buttons.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Facebook.Unity;
using Xunit;

namespace Belviria.Tests
{
    public class OptionsTests
    {
        /// <summary>
        /// Script prefix the tests share: wait, log in through the title screen controller's
        /// regular login, then wait again. Options adds the village's options button, so anything
        /// that follows it assumes the login has finished.
        /// </summary>
        const string Login = "wait 5\ncall BelviriaTitleScreenController RegulerLogin\nwait 3\n";
        const string Options = Login + "call BelviriaMainController OnGameOptionsBtnTriggered\nwait 1\n";

        /// <summary>Runs the commands, none of which may fail, and returns what they print.</summary>
        static string Run(Session s, string commands)
        {
            // Session.Run returns what the commands print. Any "error:" in that text fails the
            // test here, so a command that goes wrong stops the test at once instead of surfacing
            // later as a confusing assertion.
            string printed = s.Run(commands);
            Assert.DoesNotContain("error:", printed);
            return printed;
        }

        /// <summary>Runs the commands and returns what they print and what the game logs meanwhile.</summary>
        static string Logged(Session s, string commands)
        {
            string printed = null;
            // The lambda sets printed while the console is captured. The result is the game's log
            // first, with the printed text appended after it. printed must be declared before the
            // lambda so the closure can write to it.
            return Logged(() => printed = Run(s, commands)) + printed;
        }

        static string Logged(Action act)
        {
            // Console.Out is swapped for the StringWriter only while act runs. The finally
            // restores the old writer even when act throws, such as an assertion failing inside
            // Run. In that case the captured log is dropped and the exception goes on up.
            var log = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetOut(log);
            try { act(); return log.ToString(); }
            finally { Console.SetOut(old); }
        }

        /// <summary>
        /// Reads the selected player's gold fresh on each call, so it reflects every command run
        /// before it. The tests compare it with exact sums such as golds + 500.
        /// </summary>
        static float Golds() { return BelviriaUserData.GetSelectedPlayerData().golds; }

        [Fact]
        public void OptionsKeepVolumesAndTogglesAcrossARestartAndSignOutAsksFirst()
        {
            string data;
            using (var s = new Session())
            {
                // Kept so the second Session(data) loads from the folder the first session wrote
                // to, which stands in for a restart.
                data = s.DataPath;
                // Sets music to 0.3 and effects to 0.6, and turns vibration and the tutorial off,
                // all through the general tab's own handlers.
                Run(s, Options + "call BelviriaGameOptionSubGeneral OnBGMSliderChange 0.3\ncall BelviriaGameOptionSubGeneral OnSfxSliderChange 0.6\n"
                    + "call BelviriaGameOptionSubGeneral OnVibrationCheck false\ncall BelviriaGameOptionSubGeneral OnGameTutorialCheck false");
                // Both audio sources take the new volumes at once, before any restart.
                Assert.Equal(0.3f, BelviriaResource.core.bgmSource.volume);
                Assert.Equal(0.6f, BelviriaResource.core.sfxSource.volume);
            }
            using (var s = new Session(data))
            {
                Run(s, Login);
                // Only the login has run, yet the music is already at 0.3, so the saved volume is
                // applied when the game loads, not when the options open.
                Assert.Equal(0.3f, BelviriaResource.core.bgmSource.volume);
                Run(s, "call BelviriaMainController OnGameOptionsBtnTriggered\nwait 1");
                // Once the menu opens, the sliders and toggles show the values saved in the first
                // session.
                var general = s.Find<BelviriaGameOptionSubGeneral>();
                Assert.Equal(0.3f, general.bgmSlider.value);
                Assert.Equal(0.6f, general.sfxSlider.value);
                Assert.False(general.vibrationToggle.isOn);
                Assert.False(general.gameTutorialToggle.isOn);

                // Opening the leaderboard connects the Play service, which makes the sign-out
                // button appear; the Play Games test shows the "serviceConnected" key being set
                // the same way.
                Run(s, "call BelviriaGameOptionsMenu OpenLeaderboard\nwait 0.5");
                Assert.True(general.logoutButton.activeSelf);
                Run(s, "call BelviriaGameOptionSubGeneral OnLogoutService");
                // Signing out asks first, and the service stays connected while the question is
                // open.
                Assert.Equal("Sign out from Google Play Service?", Session.DialogText());
                Assert.True(BelviriaServiceCenter.core.IsConnected());
                // The left button confirms. Afterwards the connection, the "serviceConnected" pref
                // and the sign-out button are all gone.
                Run(s, "call BelviriaDialog CallLeftCallback\nwait 0.5");
                Assert.False(BelviriaServiceCenter.core.IsConnected());
                Assert.False(BelviriaSavePref.HasKey("serviceConnected"));
                Assert.False(general.logoutButton.activeSelf);
            }
        }

        [Fact]
        public void ExitFromTheVillagesOptionsAsksFirstAndQuitsOnOk()
        {
            using (var s = new Session())
            {
                // Exiting from the village's sub options opens a confirmation dialog instead of
                // quitting.
                Run(s, Login + "call BelviriaSubOptions OnExitTriggered");
                Assert.Equal("Are you sure want to exit?", Session.DialogText());
                // The right button backs out: no quit is requested, and the exit can be triggered
                // again.
                Run(s, "call BelviriaDialog CallRightCallback\nwait 0.5");
                Assert.False(BelviriaHost.Game.QuitRequested);
                // The left button is the one that requests the quit.
                Run(s, "call BelviriaSubOptions OnExitTriggered\ncall BelviriaDialog CallLeftCallback");
                Assert.True(BelviriaHost.Game.QuitRequested);
            }
        }

        [Fact]
        public void HelpListsCategoriesAndPagesThroughTheChosenOnesEntries()
        {
            using (var s = new Session())
            {
                Run(s, Options + "call BelviriaGameOptionSubGeneral OnHelpTriggered\nwait 1");
                var help = s.Find<BelviriaHelpMenu>();
                var cells = help.GetComponentsInChildren<BelviriaHelpCategoryCellView>();
                // Categories appear as cells, in this order.
                Assert.Equal(new[] { "Basics", "Battle" }, cells.Select(c => c.categoryName.text));

                // Choosing the second category hides the category list and shows that category's
                // first entry. The label joins the entry name with "(index/count)".
                cells[1].OnClicked();
                Assert.False(help.categoryViewTF.gameObject.activeSelf);
                Assert.Equal("Merging tiles (1/2)", help.contentName.text + " " + help.numLabel.text);
                // On the first page the previous button is disabled, and on the last page the next
                // button is.
                Assert.False(help.prevButton.interactable);
                Run(s, "call BelviriaHelpMenu OnNextContent");
                Assert.Equal("Hero skills (2/2)", help.contentName.text + " " + help.numLabel.text);
                Assert.False(help.nextButton.interactable);
                // Calling next on the last page stays at 2/2: paging neither wraps around nor runs
                // past the end.
                Run(s, "call BelviriaHelpMenu OnNextContent");
                Assert.Equal("(2/2)", help.numLabel.text);
                Run(s, "call BelviriaHelpMenu OnPreviousContent");
                Assert.Equal("Merging tiles (1/2)", help.contentName.text + " " + help.numLabel.text);

                // Going back shows the category list again and hides the content panel.
                Run(s, "call BelviriaHelpMenu OnBackToCategoryTriggered");
                Assert.True(help.categoryViewTF.gameObject.activeSelf);
                Assert.False(help.categoryContentTF.gameObject.activeSelf);
            }
        }

        [Fact]
        public void NewsListsTheDatabasesNewsAndOpensTheChosenLink()
        {
            using (var s = new Session())
            {
                Run(s, Login + "call BelviriaMainController OnNewsBtnTriggered\nwait 1");
                var cells = s.Find<BelviriaMenuNews>().GetComponentsInChildren<BelviriaNewsCellView>();
                // One cell per news entry in the game database, in the same order, matched by id.
                Assert.Equal(SOGameDatabase.core.allNewsData.Select(n => n.id), cells.Select(c => c.cellData.data.id));
                // Clicking the second cell opens that entry's url, which shows up in the log as an
                // "OpenURL: " line.
                Assert.Contains("OpenURL: " + SOGameDatabase.core.allNewsData[1].url, Logged(() => cells[1].OnItemClicked()));
            }
        }

        [Fact]
        public void CouponGivesItsItemsOnceAndTheSameCodeIsRefusedLocally()
        {
            string data;
            float golds;
            using (var s = new Session())
            {
                data = s.DataPath;
                // The coupon dialog's text field is filled through TMP_InputField's setter, just
                // as if the player had typed it.
                Run(s, Login + "call BelviriaMainController OnGameCouponTriggered\ncall TMP_InputField set_text WELCOME");
                int energy = BelviriaUserData.GetSelectedPlayerData().energy;
                golds = Golds();
                // The claim finishes later, so the test polls until the claimed key for this code
                // appears in the save prefs.
                Logged(s, "call BelviriaCouponDialog EnterCoupon");
                Session.WaitFor(() => BelviriaSavePref.HasKey("CouponClaimed_WELCOME"));
                // WELCOME gives 500 gold and 5 energy. The top bar's gold text is updated at the
                // same moment.
                Assert.Equal(golds + 500, Golds());
                Assert.Equal((golds + 500).ToString(), BelviriaMainController.core.goldText.text);   // the top bar shows it at once
                Assert.Equal(energy + 5, (int)BelviriaUserData.GetSelectedPlayerData().energy);

                // The second attempt sends no "claim_coupon" request. The claimed key is checked
                // locally first, the dialog reports the earlier claim, and the gold stays where it
                // was.
                string again = Logged(s, "call BelviriaCouponDialog EnterCoupon\nwait 1.5");
                Assert.DoesNotContain("claim_coupon", again);
                Assert.Equal("You have claimed the coupon code.", Session.DialogText());
                Assert.Equal(golds + 500, Golds());
            }
            using (var s = new Session(data))
            {
                // After a restart, both the gold and the claimed key are still there.
                Run(s, Login);
                Assert.Equal(golds + 500, Golds());
                Assert.True(BelviriaSavePref.HasKey("CouponClaimed_WELCOME"));
            }
        }

        [Fact]
        public void ExpiredUnknownAndEmptyCouponsGiveNothingAndAnEmptyOneIsNotSent()
        {
            using (var s = new Session())
            {
                Run(s, Login + "call BelviriaMainController OnGameCouponTriggered");
                // Each pair holds a code and the message it should bring: an expired code and an
                // unknown one.
                foreach (var c in new[] { new[] { "OLDGIFT", "Coupon code has expired." }, new[] { "NOPE", "Invalid coupon code!\nPlease check the coupon number again." } })
                {
                    Run(s, "call TMP_InputField set_text " + c[0] + "\ncall BelviriaCouponDialog EnterCoupon");
                    // Waits until the "Claiming Coupon..." dialog is replaced by the answer.
                    Session.WaitFor(() => Session.DialogText() != "Claiming Coupon...");
                    Assert.Equal(c[1], Session.DialogText());
                    // A refused code writes no claimed key.
                    Assert.False(BelviriaSavePref.HasKey("CouponClaimed_" + c[0]));
                    // Closes the message so the next code starts from the coupon dialog.
                    Run(s, "call BelviriaDialog CallLeftCallback");
                }
                // A new player starts with 0 gold, so still having 0 here means neither code paid
                // anything.
                Assert.Equal(0f, Golds());

                // The empty text is given as "". No "claim_coupon" request is logged, and the
                // dialog asks for a code instead.
                string log = Logged(s, "call TMP_InputField set_text \"\"\ncall BelviriaCouponDialog EnterCoupon\nwait 1");
                Assert.DoesNotContain("claim_coupon", log);
                Assert.Equal("Please insert your coupon code.", Session.DialogText());
            }
        }

        /// <summary>
        /// CallerFilePath fills in this source file's path at compile time. The fixture is
        /// therefore found two folders up, in stubs/Facebook, whatever the working directory is.
        /// </summary>
        static string FbData([CallerFilePath] string here = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "stubs", "Facebook", "fb_sample.json"));
        }

        [Fact]
        public void FriendsConnectWithFacebookListFriendsInviteForGoldAndDisconnect()
        {
            // Points the Facebook stub at the sample data. The finally clears the variable so no
            // other test sees it.
            Environment.SetEnvironmentVariable("BELVIRIA_FB_DATA", FbData());
            try
            {
                using (var s = new Session())
                {
                    Run(s, Login);
                    // Logging in does not initialize Facebook; opening the friends menu does.
                    Assert.False(FB.IsInitialized);
                    Run(s, "call BelviriaMainController OnFriendBtnTriggered\nwait 1.5");
                    Assert.True(FB.IsInitialized);
                    var menu = s.Find<BelviriaFriendMenu>();
                    Assert.True(menu.disconnectedPanel.activeSelf);

                    // Connecting switches to the connected panel with the profile greeting and the
                    // sample's friends, in order.
                    Run(s, "call BelviriaFriendMenu ConnectWithFBTriggered\nwait 0.5");
                    Assert.True(menu.connectedPanel.activeSelf);
                    Assert.Equal("Hello, Rina", menu.profileName.text);
                    Assert.Equal(new[] { "Doni Friend", "Sari Friend" },
                        menu.friendScrollView.GetComponentsInChildren<BelviriaFriendCellView>().Select(c => c.nameText.text));

                    float golds = Golds();
                    Run(s, "call BelviriaFriendMenu InviteFriendButtonTriggered\nwait 0.5");
                    // Inviting adds exactly INVITE_FRIEND_COIN_BONUS to the gold.
                    Assert.Equal(golds + BelviriaGameData.INVITE_FRIEND_COIN_BONUS, Golds());

                    // The first left callback clears the open dialog. Disconnecting then asks
                    // first, and the second left callback at 217 confirms it.
                    Run(s, "call BelviriaDialog CallLeftCallback\ncall BelviriaFriendMenu DisconnectFromFBTriggered");
                    Assert.Equal("Disconnect from Facebook?", Session.DialogText());
                    Run(s, "call BelviriaDialog CallLeftCallback\nwait 0.5");
                    Assert.False(FB.IsLoggedIn);
                    Assert.True(menu.disconnectedPanel.activeSelf);
                    // The greeting is gone from what "show" prints.
                    Assert.DoesNotContain("Hello, Rina", s.Run("show"));
                }
            }
            finally { Environment.SetEnvironmentVariable("BELVIRIA_FB_DATA", null); }
        }

        [Fact]
        public void LeaderboardAchievementsAndQuestsOpenGooglePlaysScreens()
        {
            using (var s = new Session())
            {
                // Each of the three Play Games screens writes its own "[PlayGames]" line to the
                // log. Opening them also leaves the "serviceConnected" key set.
                string log = Logged(s, Options + "call BelviriaGameOptionsMenu OpenLeaderboard\ncall BelviriaGameOptionsMenu OpenAchievement\n"
                    + "call BelviriaGameOptionsMenu OpenQuest");
                Assert.Contains("[PlayGames] leaderboard screen", log);
                Assert.Contains("[PlayGames] achievements screen", log);
                Assert.Contains("[PlayGames] quests screen", log);
                Assert.True(BelviriaSavePref.HasKey("serviceConnected"));
            }
        }

        // The save's byte form keeps what a player would see come back; loading it replaces a changed save, writes
        // it to the local save (with the spin wheel and the ads' counts, which the local save keeps apart) and rebuilds
        // the village.
        [Fact]
        public void CloudSaveWritesASnapshotAndLoadBringsItBack()
        {
            using (var s = new Session())
            {
                Run(s, Login);
                // p is the live selected player. Play fills it in, the first item gets an extra
                // bonus, and the spin wheel and an ad count get values. saved is the summary taken
                // before the snapshot.
                BelviriaSavePlayer p = BelviriaUserData.GetSelectedPlayerData();
                SaveTests.Play(p);
                p.inventorySaveData[0].bonusData.Add(new BelviriaAttributesBonusData { attributes = HGC.UnitAttributes.Attack, addType = HGC.AdditionalType.Percentage, fromAttribute = HGC.UnitAttributes.Attack, value = 12.5f });
                p.SaveSpinWheelData(500f);
                p.SaveAdvancedRewardedVideoAdsData("ad1", 100f, 3, false, true);
                string saved = SaveTests.Summary(p);
                // Saving through the saved-games dialog writes exactly one .snapshot file under
                // the data path's SavedGames folder.
                Run(s, "call BelviriaMainController OnGameOptionsBtnTriggered\nwait 1\ncall BelviriaGameOptionsMenu OpenSavedGames\ncall BelviriaSavedGamesDialog OnSaveGame\nwait 0.5");
                Assert.Equal("Games Saved", Session.DialogText());
                Assert.Single(Directory.GetFiles(Path.Combine(s.DataPath, "SavedGames"), "*.snapshot"));

                // The save changes: a coupon's gold and energy, the spin wheel, an ad's count.
                p.SaveSpinWheelData(0f);
                // The spin wheel and the ad record are changed after the snapshot, so restoring
                // them proves the load overwrote them.
                p.SaveAdvancedRewardedVideoAdsData("ad1", 0f, 7, true, false);
                Run(s, "call BelviriaDialog CallLeftCallback\ncall BelviriaGameOptionsMenu Deactivate\nwait 0.5\n"
                    + "call BelviriaMainController OnGameCouponTriggered\ncall TMP_InputField set_text WELCOME\ncall BelviriaCouponDialog EnterCoupon");
                // WELCOME adds 500 to Play's 1250, giving 1750. The test waits for the gold to
                // rise before checking the exact sum.
                Session.WaitFor(() => Golds() > 1250f);
                Assert.Equal(1750f, Golds());

                Run(s, "call BelviriaCouponDialog Deactivate\nwait 0.5\ncall BelviriaMainController OnGameOptionsBtnTriggered\nwait 1\n"
                    + "call BelviriaGameOptionsMenu OpenSavedGames\ncall BelviriaSavedGamesDialog OnLoadGame");
                // Starting the load changes nothing by itself; the gold only changes once the left
                // callback confirms.
                Assert.Equal(1750f, Golds());
                // read back before the village is rebuilt from it (its building then writes its own state into the save)
                Run(s, "call BelviriaDialog CallLeftCallback\nwait 0.5");
                BelviriaSavePlayer loaded = BelviriaUserData.GetSelectedPlayerData();
                // The loaded player matches the summary taken before the snapshot, so the coupon's
                // gold is gone.
                Assert.Equal(saved, SaveTests.Summary(loaded));
                Assert.Equal(12.5f, loaded.inventorySaveData[0].bonusData[0].value);
                // The local prefs hold Play's values again: 1250 gold, 7 diamonds, level 3.
                Assert.Equal(new[] { 1250f, 7f, 3f }, new[] { BelviriaSavePref.LoadFloat("golds"), BelviriaSavePref.LoadFloat("diamonds"), (float)BelviriaSavePref.LoadInt("level") });
                // The spin wheel's 500 and the ad's count of 3 come back, replacing the 0 and 7
                // written after the snapshot.
                Assert.Equal(500, BelviriaSavePref.LoadInt("spinWheelRechargeElapsed"));
                Assert.StartsWith("ad1,3,", BelviriaObscurePlayerPrefsX.GetStringArray("AdvancedVideoAdsX")[0]);
                // Gives the village time to rebuild; the main controller exists again afterwards.
                Run(s, "wait 3");
                Assert.NotNull(BelviriaMainController.core);
                // Closes the rewards and tutorial popups, then sends Escape, which must reach the
                // new scene and open the exit dialog.
                Run(s, "call BelviriaRewardsMenu OKBtnTriggered\ncall BelviriaMenuEvents HideTutorialButtonTriggered\nkey Escape");   // no menu of the old scene is left to take the key
                Assert.True(BelviriaExitDialog.core != null);
            }
        }

        [Fact]
        public void InfoShowsTheServersConstantsAndTheLinksOpen()
        {
            using (var s = new Session())
            {
                // Tab1 is the info tab. Its text reads "Obtaining Info..." until the server
                // answers, which is what the WaitFor polls for.
                Run(s, Options + "call BelviriaGameOptionsMenu OnGameOptionTabSelected Tab1");
                var info = s.Find<BelviriaGameOptionSubInfo>();
                Session.WaitFor(() => info.infoText.text != "Obtaining Info...");
                Assert.StartsWith("Your Game Version : " + BelviriaGameData.GAME_VERSION + "\nNewest Game Version : 1\n", info.infoText.text);
                Assert.Contains("Welcome to the village!", info.infoText.text);
                // The update is refused because the newest version does not exceed the game's own.
                Assert.StartsWith("refused", s.Run("call BelviriaGameOptionSubInfo OnUpdateGame"));   // no newer version

                string log = Logged(s, "call BelviriaGameOptionsMenu OnGameOptionTabSelected Tab2\n"
                    + "call BelviriaGameOptionSubSocial OnFacebookBtnTriggered\ncall BelviriaGameOptionSubSocial OnYoutubeBtnTriggered\n"
                    + "call BelviriaGameOptionSubSocial OnWebsiteBtnTriggered");
                // Each of the three social buttons opens one url, counted as "OpenURL: " lines in
                // the log.
                Assert.Equal(3, log.Split('\n').Count(l => l.StartsWith("OpenURL: ")));

                // The credits show and scroll down to their end.
                Run(s, "call BelviriaGameOptionsMenu OnGameOptionTabSelected Tab3\nwait 0.5");
                var credits = s.Find<BelviriaGameOptionSubCredits>();
                Assert.True(credits.gameObject.activeInHierarchy);
                // Half a second after opening, the credits are partway down. A second later they
                // sit at 0, which is the bottom in ScrollRect's normalized position.
                Assert.InRange(credits.scrollRect.normalizedPosition.y, 0.01f, 0.99f);
                Run(s, "wait 1");
                Assert.Equal(0f, credits.scrollRect.normalizedPosition.y);
            }
        }

        [Fact]
        public void RateUsOpensTheStoreAndRemembersThePlayerRated()
        {
            string data;
            using (var s = new Session())
            {
                data = s.DataPath;
                // RateUs opens the store page and closes the dialog, so its core is null
                // afterwards.
                string log = Logged(s, Login + "call BelviriaMainController OnRateDialogTriggered\ncall BelviriaRateDialog RateUs\nwait 0.5");
                Assert.Contains("OpenURL: market://details?id=com.example.fs", log);
                Assert.Null(BelviriaRateDialog.core);
            }
            using (var s = new Session(data))
            {
                Run(s, Login);
                // The rated flag survives a restart.
                Assert.True(BelviriaUserData.GetSelectedPlayerData().alreadyRated);
            }
        }

        [Fact]
        public void RemindMeAndNeverOutsideGameplayLeaveThePlayerUnrated()
        {
            using (var s = new Session())
            {
                // Rating opened from the options tab. Both "remind me" and "never" close the
                // dialog, yet neither marks the player as rated.
                Run(s, Options + "call BelviriaGameOptionSubGeneral OnRateTriggered\ncall BelviriaRateDialog RateRemindMe\nwait 0.5");
                Assert.Null(BelviriaRateDialog.core);
                Run(s, "call BelviriaGameOptionSubGeneral OnRateTriggered\ncall BelviriaRateDialog RateNever\nwait 0.5");
                Assert.Null(BelviriaRateDialog.core);
                Assert.False(BelviriaUserData.GetSelectedPlayerData().alreadyRated);
            }
        }
    }
}
