// The save, the level data and the translations, from the start.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

namespace Belviria.Tests
{
    public class SaveTests
    {
        /// <summary>What a player would see come back: currencies, level, heroes, buildings, inventory, map progress.</summary>
        internal static string Summary(BelviriaSavePlayer p)
        {
            // The first line holds currencies, level and exp, followed by one line per hero,
            // building and item and one per chapter. Values are cast before concatenation, so two
            // summaries of the same data compare equal as strings.
            var sb = new StringBuilder();
            sb.AppendLine("gold " + (float)p.golds + " diamonds " + (float)p.diamonds + " energy " + (int)p.energy + " level " + (int)p.level + " exp " + (int)p.exp);
            foreach (BelviriaSaveCharacter c in p.characterDatas)
                sb.AppendLine("hero " + c.charID + " owned " + c.owned + " discovered " + c.discovered + " level " + c.level + " star " + c.star);
            foreach (BelviriaSavePlayer.BuildingSaveData b in p.buildingSaveData)
                sb.AppendLine("building " + b.id + " " + b.buildingID + " level " + b.level + " at " + b.tileX + "," + b.tileY + " upgrading " + b.IsUpgrading + " new " + b.IsNewBuilding);
            foreach (BelviriaSavePlayer.InventorySaveData i in p.inventorySaveData)
                sb.AppendLine("item " + i.id + " " + i.item.id + " x" + i.quantity + " " + i.gradeTier + " bonus " + i.bonusData.Count + " usedBy " + i.usedByUnitID);
            foreach (BelviriaSavePlayer.WorldSaveData w in p.worldSaveData)
                foreach (BelviriaSavePlayer.ChapterSaveData c in w.chapterSaveData)
                {
                    sb.Append("chapter " + c.id + " locked " + c.locked + " finished " + c.finished + ":");
                    foreach (BelviriaSavePlayer.LevelSaveData l in c.levelSaveData)
                        sb.Append(" " + l.id + (l.locked ? "L" : "") + (l.finished ? "F" : "") + l.star + "/" + l.score);
                    sb.AppendLine();
                }
            return sb.ToString();
        }

        /// <summary>A player who has played a little: gold, diamonds, energy used, a level, a hero, a building, items, a level won.</summary>
        internal static void Play(BelviriaSavePlayer p)
        {
            // Sets the currencies and level directly, uses 2 energy, and adds items, a hero and a
            // level-2 building at tile 4,6. It then finishes one easy level and unlocks the next.
            p.golds = 1250f;
            p.diamonds = 7f;
            p.level = 3;
            p.UseEnergy(2);
            p.GetNewItemData("wood", 4);
            p.GetNewItemData("sword_shortSword_A");
            p.GetNewCharacter("bernard");
            p.buildingSaveData.Add(new BelviriaSavePlayer.BuildingSaveData { id = "building1", buildingID = "house", level = 2, tileX = 4, tileY = 6,
                scaleX = 1, param = "", encryptedDate = BelviriaMath.GetEncodedCurrentTime(), upgradeEncryptedDate = BelviriaMath.GetEncodedCurrentTime(), IsNewBuilding = true });
            p.FinishLevel(HGC.LevelDifficulty.EASY, "1", "1", 180, 2);
            p.UnlockLevel(HGC.LevelDifficulty.EASY, "1", "2");
        }

        [Fact]
        public void NewPlayerThenReturningPlayerReadsBackTheSave()
        {
            string path, played;
            using (var s = new Session())
            {
                path = s.DataPath;
                BelviriaSavePlayer p = BelviriaUserData.GetSelectedPlayerData();
                // A new player gets the "fantasyStory" key and a PlayerPrefs.json under the data
                // path. They start with 0 gold, 2 diamonds, 5 energy and level 1.
                Assert.True(BelviriaSavePref.HasKey("fantasyStory"));
                Assert.True(File.Exists(Path.Combine(path, "PlayerPrefs.json")));
                Assert.Equal(new[] { 0f, 2f }, new[] { (float)p.golds, (float)p.diamonds });
                Assert.Equal(new[] { 5, 1 }, new[] { (int)p.energy, (int)p.level });

                Play(p);
                // Saved before the session is disposed, so the second session can read it back.
                p.SavePlayerData();
                played = Summary(p);
            }
            using (var s = new Session(path))
            {
                Assert.Equal(played, Summary(BelviriaUserData.GetSelectedPlayerData()));
            }
        }

        // Where the decimal mark is a comma, a fractional value must not split the save's comma-separated records.
        [Fact]
        public void ASaveMadeWhereTheDecimalMarkIsACommaReadsBack()
        {
            // A copy of the invariant culture with the comma and dot swapped. It is set as the
            // current culture and restored in the finally, so later tests run under the original.
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo before = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = comma;
            try
            {
                string path;
                using (var s = new Session())
                {
                    path = s.DataPath;
                    BelviriaSavePlayer p = BelviriaUserData.GetSelectedPlayerData();
                    p.GetNewItemData("sword_longSword_B");
                    BelviriaSavePlayer.InventorySaveData sword = p.inventorySaveData.Single(i => i.item.id == "sword_longSword_B");
                    // Under this culture 2.8 would print as "2,8". It must come back as 2.8, with
                    // the used-by field after it left intact.
                    sword.bonusData[0].value = 2.8f;
                    sword.usedByUnitID = "bernard";
                    p.SaveAllItems();
                    p.AddNewMailbox("m1", SOGameDatabase.core.GetItemData("gold"), 100, HGC.RewardSource.Daily_Login, BelviriaMath.GetEncodedCurrentTime());
                    p.SaveMailBox("m1", false, 3600.5f, false, BelviriaMath.GetEncodedCurrentTime());
                    p.Save();
                }
                using (var s = new Session(path))
                {
                    BelviriaSavePlayer p = BelviriaUserData.GetSelectedPlayerData();
                    BelviriaSavePlayer.InventorySaveData sword = p.inventorySaveData.Single(i => i.item.id == "sword_longSword_B");
                    Assert.Equal("bernard", sword.usedByUnitID);
                    Assert.Equal(2.8f, sword.bonusData[0].value);
                    // The expiry was saved as 3600.5 s. The range allows for time passing between
                    // the save and the load.
                    Assert.InRange(p.mailboxSaveData.Single().expireElapsed, 3590f, 3600.5f);
                }
            }
            finally { CultureInfo.CurrentCulture = before; }
        }

        [Fact]
        public void EachDifficultyHasTheChaptersLevelsAndGoalsOfItsXml()
        {
            using (var s = new Session())
            {
                foreach (HGC.LevelDifficulty d in new[] { HGC.LevelDifficulty.EASY, HGC.LevelDifficulty.MEDIUM, HGC.LevelDifficulty.HARD })
                {
                    // The file name comes from the enum: its first letter, then the rest
                    // lowercased, so EASY gives GameLevel_Easy.xml under Resources/Levels in the
                    // test output.
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", "GameLevel_" + d.ToString()[0] + d.ToString().Substring(1).ToLower() + ".xml");
                    XElement[] chapters = XDocument.Load(file).Root.Elements("Chapter").ToArray();
                    BelviriaWorldData world = BelviriaGameData.GetWorldData(d);
                    // Chapter ids must match the XML's chapters in the same order.
                    Assert.Equal(chapters.Select(c => (string)c.Attribute("id")), world.chapterData.Select(c => c.chapterID));
                    foreach (XElement chapter in chapters)
                    {
                        BelviriaChapterData data = world.GetChapterData((string)chapter.Attribute("id"));
                        Assert.Equal((string)chapter.Attribute("name"), data.chapterName);
                        // Each level is compared as "id type obstacle tileValue xcount", built
                        // from its Goal element on one side and from the parsed goal data on the
                        // other.
                        Assert.Equal(chapter.Elements("Level").Select(l => {
                                XElement g = l.Element("Goal");
                                return l.Attribute("id").Value + " " + g.Attribute("type").Value + " " + g.Attribute("obstacle").Value + " " + g.Attribute("tileValue").Value + " x" + g.Attribute("count").Value;
                            }),
                            data.levelData.Select(l => l.levelID + " " + l.goalData.goalType + " " + l.goalData.obstacleType + " " + l.goalData.tileValue + " x" + l.goalData.count));
                    }
                }
            }
        }

        [Fact]
        public void AKnownIdAndCategoryGiveTheLanguageFilesText()
        {
            using (var s = new Session())
            {
                // Each call's result is printed on its own line, after "=> ".
                Assert.Equal("=> Alice\n=> Level\n", s.Run("call HinolanguageMgr GetTranslateFromID alice UNIT\ncall HinolanguageMgr GetTranslateFromID level GLOBAL"));
                // The category counts: the same id in another category is not found and comes back as it is.
                Assert.Equal("alice", HinolanguageMgr.core.GetTranslateFromID("alice", "GLOBAL", false));
            }
        }

        [Fact]
        public void AnEncodedDateReadBackGivesTheElapsedTimeItWasWrittenWith()
        {
            using (var s = new Session())
            {
                DateTime t = DateTime.Now.AddSeconds(-120);
                // Writes a time two minutes ago as unpadded year:month:day:hour:minute:second
                // parts. Read back, it gives about 120 s; the ranges leave room for the clock to
                // tick.
                string twoMinutesAgo = t.Year + ":" + t.Month + ":" + t.Day + ":" + t.Hour + ":" + t.Minute + ":" + t.Second;
                Assert.InRange(BelviriaMath.GetTotalSecondsFromEncryptedDate(twoMinutesAgo), 119f, 122f);
                Assert.InRange(BelviriaMath.GetTotalSecondsFromEncryptedDate(BelviriaMath.GetEncodedCurrentTime()), 0f, 2f);

                // A timer of 300 s written two minutes ago has 180 s left; one written now by the save's encoder, all 300.
                BelviriaTimeSync timer = new GameObject("timer").AddComponent<BelviriaTimeSync>();
                // A 300 s timer started two minutes ago has about 180 s left. DeInitialized runs
                // before the timer is set up again with the current time, which leaves almost the
                // whole 300 s.
                timer.Initialize(300f, twoMinutesAgo, false);
                Assert.InRange(timer.CalculateElapsedBasedOnLastTimeDate(), 178f, 181f);
                timer.DeInitialized();
                timer.Initialize(300f, BelviriaMath.GetEncodedCurrentTime(), false);
                Assert.InRange(timer.CalculateElapsedBasedOnLastTimeDate(), 298f, 300f);
            }
        }
    }
}
