// The 2048 battle: playing a level, a hero's skill, giving up, what follows a battle, the back key; then the
// board's rules (merges, spent moves, walls and obstacles, special tiles).
using System;
using System.Linq;
using BelviriaHost;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using HGC;

namespace Belviria.Tests
{
    public class BattleTests
    {
        const string ToMap = "wait 5\ncall BelviriaTitleScreenController RegulerLogin\nwait 4\ncall BelviriaMainController OnAdventureButtonTriggered\nwait 5";

        /// <summary>From the title through the village and the map into a level ("1-1"), played once the start panel is gone.</summary>
        static Belviria2048Manager Play(Session s, string level)
        {
            s.Run(ToMap + "\ncall BelviriaMapLevelSelectionController SelectLevel Level" + level + "\ncall BelviriaMapLevelSelectMenu OnPlayTriggered\nwait 12");
            var m = s.Find<Belviria2048Manager>();
            Assert.True(m.IsGamePlaying);
            return m;
        }

        /// <summary>The selection a level chosen on the map leaves, then the battle loaded as the map loads it (rule tests).</summary>
        static Belviria2048Manager Enter(Session s, string chapter, string level)
        {
            BelviriaGameData.currentLevelDifficulty = LevelDifficulty.EASY;
            BelviriaGameData.currentSelectedChapterData = BelviriaGameData.GetWorldData(LevelDifficulty.EASY).GetChapterData(chapter);
            BelviriaGameData.currentSelectedLevelData = BelviriaGameData.currentSelectedChapterData.GetLevelData(level);
            BelviriaRootController.instance.LoadScene("BattleField2048", 0);
            s.Run("wait 7");
            var m = s.Find<Belviria2048Manager>();
            Assert.True(m.IsGamePlaying);
            return m;
        }

        /// <summary>Plays the moves in turn until the game ends or max moves were tried.</summary>
        static void PlayUntilOver(Session s, Belviria2048Manager m, string[] moves, int max = 80)
        {
            for (int i = 0; i < max && m.IsGamePlaying; i++)
                s.Run("call Belviria2048Manager Move " + moves[i % moves.Length] + "\nwait 0.5");
        }

        static Belviria2048Tile[] Tiles(Belviria2048Manager m) => m.tiles.SelectMany(r => r).Where(t => t != null).ToArray();

        static void Clear(Belviria2048Manager m)
        {
            foreach (Belviria2048Tile t in Tiles(m)) m.DestroyTile(t);
        }

        static Belviria2048Tile Put(Belviria2048Manager m, int row, int col, int value, LevelTileTypeCombo type = LevelTileTypeCombo.Normal)
        {
            Belviria2048Tile t = m.GetTile(value, (int)type);
            t.TileValue = value;
            t.row = row;
            t.col = col;
            t.transform.position = m.GridToWorld(row, col);
            m.tiles[row][col] = t;
            return t;
        }

        static int Value(Belviria2048Manager m, int row, int col) => m.tiles[row][col] == null ? 0 : m.tiles[row][col].TileValue;

        static BelviriaSavePlayer.LevelSaveData Saved(string chapter, string level) =>
            BelviriaUserData.GetSelectedPlayerData().GetLevelSaveData(LevelDifficulty.EASY, chapter, level);

        // The board from the level's data; a typed move and a swipe slide and merge, spend a move, add the score.
        [Fact]
        public void ALevelFromTheMapIsLaidOutFromItsDataAndMovesAndSwipesPlayIt()
        {
            using (var s = new Session())
            {
                var m = Play(s, "1-1");
                BelviriaLevelData data = BelviriaGameData.GetWorldData(LevelDifficulty.EASY).GetChapterData("1").GetLevelData("1");
                Assert.Equal(new[] { 4, 4 }, new[] { m.totalRow, m.totalColumn });
                Assert.Equal(data.totalMove, m.CurrentMoveRemaining);
                Assert.Equal(data.totalSpawnRandomTile, Tiles(m).Length);
                Assert.Contains("Collect 32-Tile 1 time(s)", s.Find<BelviriaMenuStartInfo>().missionDescription.text);
                Assert.Equal(4, (int)BelviriaUserData.GetSelectedPlayerData().energy);

                foreach (string move in new[] { "call Belviria2048Manager Move Left", "drag 540 960 540 1400", "call Belviria2048Manager Move Right", "drag 540 960 200 960" })
                {
                    int moves = m.CurrentMoveRemaining, sum = Tiles(m).Sum(t => t.TileValue), score = m.currentScore;
                    s.Run(move + "\nwait 1");
                    int added = Tiles(m).Sum(t => t.TileValue) - sum;
                    // merges keep the board's sum; the one tile spawned after the move adds 2 or 4
                    Assert.True(added == 2 || added == 4, move + ": " + added);
                    Assert.Equal(moves - 1, m.CurrentMoveRemaining);
                    Assert.Equal(m.CurrentMoveRemaining.ToString(), m.gameplayUI.moveLeftText.text);
                    Assert.True(m.currentScore >= score);
                }
                Assert.True(m.currentScore > 0);
            }
        }

        // The whole loop once: title, village, map, level 1-1 won, the map again, the village. Reaching the goal wins: the
        // stars, the level finished and the next unlocked, the loot, the stars and score on Google Play, the experience;
        // back on the map it is added, past the need it raises the level, which gives its reward, and the hero walks on;
        // the save keeps each step.
        [Fact]
        public void TheWholeLoop_AWonLevelGivesStarsProgressLootScoresAndExperienceThatLevelsUpWithItsRewardOnTheMap()
        {
            string path;
            int exp;
            using (var s = new Session())
            {
                path = s.DataPath;
                var player = BelviriaUserData.GetSelectedPlayerData();
                // signed in to Google Play through the options' leaderboard, which then records the level's stars and score
                s.Run("wait 5\ncall BelviriaTitleScreenController RegulerLogin\nwait 4\ncall BelviriaMainController OnGameOptionsBtnTriggered\nwait 1\n"
                    + "call BelviriaGameOptionsMenu OpenLeaderboard\ncall BelviriaGameOptionsMenu Deactivate\nwait 1\n"
                    + "call BelviriaMainController OnAdventureButtonTriggered\nwait 5\ncall BelviriaMapLevelSelectionController SelectLevel Level1-1");
                Assert.Equal("MapSelection", SceneManager.GetActiveScene().name);
                player.exp = 50;   // the win's 200 then goes past what level 2 needs
                s.Run("call BelviriaMapLevelSelectMenu OnPlayTriggered\nwait 12");
                Assert.Equal("BattleField2048", SceneManager.GetActiveScene().name);
                Assert.Equal(4, (int)player.energy);

                var m = s.Find<Belviria2048Manager>();
                PlayUntilOver(s, m, new[] { "Down", "Left", "Down", "Right" });
                var over = s.Find<BelviriaMenuGameOver>();
                // the win panel, the bonus tiles of the moves left, then the menu counts the score and shows the stars and buttons
                for (int i = 0; i < 60 && !over.nextBtn.gameObject.activeSelf; i++) s.Run("wait 1");
                Assert.True(over.gameObject.activeSelf);
                Assert.True(over.winPanel.gameObject.activeSelf);
                Assert.True(m.GoalObjectivePointRemaining <= 0);
                Assert.True(m.currentScore >= 300);
                Assert.Equal(3, over.stars.Count(t => t.gameObject.activeSelf));

                Assert.True(Saved("1", "1").finished);
                Assert.Equal(3, Saved("1", "1").star);
                Assert.False(Saved("1", "2").locked);
                Assert.True(Saved("1", "3").locked);
                Assert.Equal(50, (int)(float)player.golds);
                Assert.Equal(3, player.GetSavedItemQuantity("crestWarrior"));
                Assert.Equal(3, PlayGamesPlatform.Instance.AchievementSteps["ACHIEVEMENT_ID_EARN_STAR_01"]);
                Assert.Equal(3, PlayGamesPlatform.Instance.Scores["LEADERBOARD_ID_TOTAL_STAR"]);
                Assert.True(PlayGamesPlatform.Instance.Scores["LEADERBOARD_ID_TOTAL_SCORE"] > 0);
                // first clear: xpFirst 100, and as much again for three stars, taken to the map
                Assert.Equal(200f, BelviriaGameData.lastGameObtainedXP);
                Assert.Equal(new[] { 1, 50 }, new[] { (int)player.level, (int)player.exp });

                // back on the map, the tutorial shown there is closed before the hero has walked on
                s.Run("call BelviriaMenuGameOver OnNextTriggered\nwait 3\ncall BelviriaMenuEvents HideTutorialButtonTriggered\nwait 9");
                Assert.Equal("MapSelection", SceneManager.GetActiveScene().name);
                // level 2 needs 200: what is left past it is kept, whatever the bar's step that crossed it went over
                Assert.Equal(2, (int)player.level);
                Assert.Equal(50, (int)player.exp);
                exp = player.exp;
                Assert.True(BelviriaMenuResourcesRef.core.IsMenuActive(BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog));
                // level 2's reward: 100 gold, 1 diamond
                Assert.Equal(new[] { 150, 3 }, new[] { (int)(float)player.golds, (int)(float)player.diamonds });
                Assert.Equal("2", player.lastProgressLevel);
                Assert.True(GameObject.Find("Level1-2").GetComponent<BelviriaMapLevelList>().coreBtn.interactable);
                var map = s.Find<BelviriaMapLevelSelectionController>();   // 1-1 shows finished, 1-2 its difficulty
                Assert.Equal(new[] { map.platformYellow, map.easyMapLevelListSprite },
                    new[] { "Level1-1", "Level1-2" }.Select(l => GameObject.Find(l).GetComponent<BelviriaMapLevelList>().coreBtn.image.sprite));
                // the hero stands at the next level, whose menu opens once the level-up dialog is closed
                var levelMenu = s.Find<BelviriaMapLevelSelectionController>().mapSelectMenu;
                Assert.False(levelMenu.gameObject.activeSelf);
                s.Run("call BelviriaLevelUpMenu Deactivate\nwait 1");
                Assert.True(levelMenu.gameObject.activeSelf);
                Assert.Equal("2", BelviriaGameData.currentSelectedLevelData.levelID);

                s.Run("call BelviriaMapLevelSelectionController BackToVillage\ncall BelviriaDialog CallLeftCallback\nwait 5");
                Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
            }
            using (var s = new Session(path))
            {
                var saved = BelviriaUserData.GetSelectedPlayerData();
                Assert.Equal(new[] { 4, 150, 3, 2, exp },
                    new[] { (int)saved.energy, (int)(float)saved.golds, (int)(float)saved.diamonds, (int)saved.level, (int)saved.exp });
                Assert.True(Saved("1", "1").finished);
                Assert.False(Saved("1", "2").locked);
            }
        }

        // Out of moves with the goal unmet loses, and nothing is unlocked or given.
        [Fact]
        public void RunningOutOfMovesLosesWithNothingUnlocked()
        {
            using (var s = new Session())
            {
                BelviriaGameData.GetWorldData(LevelDifficulty.EASY).chapterData[0].levelData[0].totalMove = 2;
                var m = Play(s, "1-1");
                PlayUntilOver(s, m, new[] { "Left", "Right", "Up", "Down" }, 8);
                s.Run("wait 3");
                var over = s.Find<BelviriaMenuGameOver>();
                Assert.True(over.losePanel.gameObject.activeSelf);
                Assert.Equal("Out of Moves!", over.failedText.text);
                Assert.False(Saved("1", "1").finished);
                Assert.True(Saved("1", "2").locked);
                Assert.Equal(0, (int)(float)BelviriaUserData.GetSelectedPlayerData().golds);
                Assert.Equal(0, BelviriaUserData.GetSelectedPlayerData().GetSavedItemQuantity("crestWarrior"));
            }
        }

        // A hero's active skill charges with merges; pressed when full, its effect (alice's Shuffle) moves every tile.
        [Fact]
        public void AChargedHeroSkillShufflesTheBoard()
        {
            using (var s = new Session())
            {
                var m = Enter(s, "2", "1");
                var skill = s.Find<BelviriaSkill2048Manager>();
                // chapter 2 enables skills; alice's passive Extra Moves (level 1: +1) ran before the game
                Assert.Equal(36, m.CurrentMoveRemaining);
                Assert.StartsWith("refused", s.Run("call BelviriaSkill2048Manager ExecuteSkillFromButtonTrigger"));   // not charged
                string[] moves = { "Left", "Up", "Right", "Down" };
                for (int i = 0; i < 60 && !skill.skillBtn.enabled; i++)
                    s.Run("call Belviria2048Manager Move " + moves[i % 4] + "\nwait 0.5");
                Assert.True(skill.skillBtn.enabled);

                var before = Tiles(m).ToDictionary(t => t, t => t.row * 10 + t.col);
                int moveLeft = m.CurrentMoveRemaining;
                s.Run("call BelviriaSkill2048Manager ExecuteSkillFromButtonTrigger\nwait 4");
                var after = Tiles(m);
                Assert.Equal(before.Keys.OrderBy(t => t.GetHashCode()), after.OrderBy(t => t.GetHashCode()));
                Assert.Contains(after, t => before[t] != t.row * 10 + t.col);
                Assert.All(after, t => Assert.Equal(m.GridToWorld(t.row, t.col), m.tiles[t.row][t.col].transform.position));
                Assert.Equal(moveLeft, m.CurrentMoveRemaining);
                Assert.False(skill.skillBtn.enabled);
                Assert.True(m.IsEnableMove());
            }
        }

        // Give up asks first; cancel plays on, OK ends the game as lost.
        [Fact]
        public void GivingUpAfterTheConfirmDialogLoses()
        {
            using (var s = new Session())
            {
                var m = Play(s, "1-1");
                s.Run("call BelviriaBattleFieldMgr OnGiveUpTriggered");
                Assert.Equal("Give Up?", s.Find<BelviriaDialog>().messageText.text);
                s.Run("call BelviriaDialog CallRightCallback\nwait 1");
                Assert.True(m.IsGamePlaying);

                s.Run("call BelviriaBattleFieldMgr OnGiveUpTriggered\ncall BelviriaDialog CallLeftCallback\nwait 3");
                Assert.False(m.IsGamePlaying);
                var over = s.Find<BelviriaMenuGameOver>();
                Assert.True(over.losePanel.gameObject.activeSelf);
                Assert.Equal("Give Up!", over.failedText.text);
                Assert.False(Saved("1", "1").finished);
                Assert.Equal(5f, BelviriaGameData.lastGameObtainedXP);
            }
        }

        // After a lost battle: retry spends one energy and loads the battle again; with none the ad offer gives 2;
        // level selection loads the map.
        [Fact]
        public void AfterABattleRetrySpendsEnergyTheAdGivesTwoAndLevelSelectionLoadsTheMap()
        {
            using (var s = new Session())
            {
                var player = BelviriaUserData.GetSelectedPlayerData();
                var m = Play(s, "1-1");
                Assert.Equal(4, (int)player.energy);
                s.Run("call BelviriaBattleFieldMgr OnGiveUpTriggered\ncall BelviriaDialog CallLeftCallback\nwait 3");
                s.Run("call BelviriaMenuGameOver OnRetryTriggered");
                Assert.Equal("Retry Game?", s.Find<BelviriaDialog>().messageText.text);
                s.Run("call BelviriaDialog CallLeftCallback\nwait 1");
                Assert.Equal(3, (int)player.energy);
                s.Run("wait 12");
                Assert.Equal("BattleField2048", SceneManager.GetActiveScene().name);
                var again = s.Find<Belviria2048Manager>();
                Assert.NotSame(m, again);
                Assert.True(again.IsGamePlaying);

                player.energy = 0;
                s.Run("call BelviriaBattleFieldMgr OnGiveUpTriggered\ncall BelviriaDialog CallLeftCallback\nwait 3");
                s.Run("call BelviriaMenuGameOver OnRetryTriggered\ncall BelviriaDialog CallLeftCallback\nwait 1");
                var over = s.Find<BelviriaMenuGameOver>();
                Assert.True(over.energyMenu.gameObject.activeSelf);
                Assert.Equal("BattleField2048", SceneManager.GetActiveScene().name);
                s.Run("call BelviriaMenuGameOver GetEnergyAction\nwait 2");
                Assert.Equal(2, (int)player.energy);
                Assert.False(over.energyMenu.gameObject.activeSelf);

                s.Run("call BelviriaRewardsMenu OKBtnTriggered\ncall BelviriaMenuGameOver OnLevelSelectionTriggered\nwait 4");
                Assert.Equal("MapSelection", SceneManager.GetActiveScene().name);
            }
        }

        // The back key closes what is on top; the village's exit dialog, the map's way back, the battle's give-up.
        [Fact]
        public void TheBackKeyClosesTheTopOrGoesBack()
        {
            using (var s = new Session())
            {
                s.Run("wait 5\ncall BelviriaTitleScreenController RegulerLogin\nwait 4");
                s.Run("key Escape");
                Assert.True(BelviriaExitDialog.core == null);   // a tutorial that plays takes no key
                s.Run("call BelviriaMenuEvents HideTutorialButtonTriggered\nkey Escape");
                Assert.True(BelviriaExitDialog.core.gameObject.activeSelf);
                s.Run("key Escape");
                Assert.True(BelviriaExitDialog.core == null);
                s.Run("key Escape\ncall BelviriaExitDialog Deactivate");
                Assert.True(BelviriaExitDialog.core == null);

                s.Run("call BelviriaMainController OnAdventureButtonTriggered\nwait 5\ncall BelviriaMenuEvents HideTutorialButtonTriggered");
                s.Run("call BelviriaMapLevelSelectionController SelectLevel Level1-1\ncall BelviriaMenuEvents HideTutorialButtonTriggered");
                Assert.True(s.Find<BelviriaMapLevelSelectMenu>().gameObject.activeSelf);
                s.Run("key Escape");
                Assert.False(s.Find<BelviriaMapLevelSelectMenu>().gameObject.activeSelf);
                s.Run("key Escape");
                Assert.Equal("Back to Village?", s.Find<BelviriaDialog>().messageText.text);
                s.Run("key Escape\nwait 3");
                Assert.Equal("MapSelection", SceneManager.GetActiveScene().name);

                s.Run("call BelviriaMapLevelSelectionController SelectLevel Level1-1\ncall BelviriaMapLevelSelectMenu OnPlayTriggered\nwait 12");
                var m = s.Find<Belviria2048Manager>();
                s.Run("call BelviriaMenuEvents HideTutorialButtonTriggered\nkey Escape");
                Assert.Equal("Give Up?", s.Find<BelviriaDialog>().messageText.text);
                s.Run("key Escape\nwait 1");
                Assert.True(m.IsGamePlaying);
                s.Run("key Escape\ncall BelviriaDialog CallLeftCallback\nwait 4");
                Assert.False(m.IsGamePlaying);
                s.Run("key Escape");
                Assert.Equal("Retry Game?", s.Find<BelviriaDialog>().messageText.text);

                s.Run("key Escape\ncall BelviriaMenuGameOver OnLevelSelectionTriggered\nwait 4\ncall BelviriaMenuEvents HideTutorialButtonTriggered\nkey Escape\ncall BelviriaDialog CallLeftCallback\nwait 4");
                Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
                s.Run("call BelviriaMenuEvents HideTutorialButtonTriggered\nkey Escape\ncall BelviriaExitDialog OnExit");
                Assert.True(Game.QuitRequested);
            }
        }

        // Rule: equal tiles merge into one of double the value, and a tile made by a move merges no more in that move.
        [Fact]
        public void EqualTilesMergeOncePerMove()
        {
            using (var s = new Session())
            {
                var m = Enter(s, "1", "1");
                Clear(m);
                int[][] rows = { new[] { 2, 2, 4, 0 }, new[] { 2, 2, 2, 2 }, new[] { 4, 4, 8, 0 } };
                for (int r = 0; r < 3; r++)
                    for (int c = 0; c < 4; c++)
                        if (rows[r][c] > 0) Put(m, r, c, rows[r][c]);
                int moves = m.CurrentMoveRemaining, score = m.currentScore;
                s.Run("call Belviria2048Manager Move Left\nwait 1");
                Assert.Equal(new[] { 4, 4, 4, 4, 8, 8 }, new[] { Value(m, 0, 0), Value(m, 0, 1), Value(m, 1, 0), Value(m, 1, 1), Value(m, 2, 0), Value(m, 2, 1) });
                Assert.DoesNotContain(Tiles(m), t => t.TileValue >= 16);
                Assert.Equal(7, Tiles(m).Length);    // six left and the one spawned after the move
                Assert.Equal(moves - 1, m.CurrentMoveRemaining);
                Assert.Equal(score + (4 + 4 + 4 + 8) * 10, m.currentScore);
            }
        }

        // Rule: a level in sequence mode (1-3: 2 to 8) spawns its minimum first, then a rolled 2 or 4 doubled.
        [Fact]
        public void ASequenceLevelSpawnsItsMinimumFirstThenDoubledValues()
        {
            using (var s = new Session())
            {
                var m = Enter(s, "1", "3");
                foreach (string move in new[] { "Left", "Right", "Up", "Down" })
                {
                    Clear(m);
                    s.Run("call Belviria2048Manager Move " + move + "\nwait 1");
                    Assert.Contains(Tiles(m).Single().TileValue, new[] { 4, 8 });   // the one spawned after the move
                }
            }
        }

        // Rule: a swipe that moves nothing spends no move (the code still spawns the next tile while a cell is free); with
        // no free cell and no merge the game is stuck.
        [Fact]
        public void AMoveThatMovesNothingSpendsNoMove()
        {
            using (var s = new Session())
            {
                var m = Enter(s, "1", "1");
                Clear(m);
                Put(m, 0, 0, 2);
                Put(m, 0, 1, 4);
                int moves = m.CurrentMoveRemaining;
                s.Run("call Belviria2048Manager Move Left\nwait 1");
                Assert.Equal(moves, m.CurrentMoveRemaining);
                Assert.Equal(2, Value(m, 0, 0));
                Assert.Equal(4, Value(m, 0, 1));
                Assert.Equal(3, Tiles(m).Length);
                Assert.True(m.IsGamePlaying);

                // a full board where nothing moves or merges is stuck: the game ends, still without spending a move
                Clear(m);
                for (int r = 0; r < 4; r++)
                    for (int c = 0; c < 4; c++) Put(m, r, c, (r + c) % 2 == 0 ? 2 : 4);
                s.Run("call Belviria2048Manager Move Left\nwait 3");
                Assert.Equal(moves, m.CurrentMoveRemaining);
                Assert.Equal("Stuck!", s.Find<BelviriaMenuGameOver>().failedText.text);
            }
        }

        // Rule: a wall stops a tile at its side, a tile on a Cell stays, a merge on the Cell breaks it toward the goal.
        [Fact]
        public void WallsAndObstaclesBlockAsTheCodeSays()
        {
            using (var s = new Session())
            {
                var m = Enter(s, "1", "3");
                Assert.Equal(2, m.GoalObjectivePointRemaining);
                Assert.True(m.obstacles[1][2].HasObstacleType(LevelObstacle.Cell));
                Clear(m);
                m.GetObstacle((int)LevelObstacle.LeftWall, 0, 1);    // the left side of (0,1)
                m.GetObstacle((int)LevelObstacle.RightWall, 3, 1);   // the right side of (3,1)
                Put(m, 0, 3, 2);
                Put(m, 3, 3, 8);
                Put(m, 1, 2, 4);     // on the Cell
                Put(m, 1, 3, 4);
                Put(m, 2, 1, 16);    // on the other Cell
                s.Run("call Belviria2048Manager Move Left\nwait 1");
                Assert.Equal(2, Value(m, 0, 1));
                Assert.Equal(8, Value(m, 3, 2));
                Assert.Equal(16, Value(m, 2, 1));
                Assert.Equal(8, Value(m, 1, 2));
                Assert.False(m.obstacles[1][2].HasObstacleType(LevelObstacle.Cell));
                Assert.True(m.obstacles[2][1].HasObstacleType(LevelObstacle.Cell));
                Assert.Equal(1, m.GoalObjectivePointRemaining);

                // a merge next to a Tape (health 2 in level 2-2) takes one of its health, and each hit counts toward the goal
                m = Enter(s, "2", "2");
                Clear(m);
                Put(m, 0, 2, 2);
                Put(m, 0, 3, 2);
                s.Run("call Belviria2048Manager Move Left\nwait 1");
                Assert.Equal(4, Value(m, 0, 1));
                Assert.Equal(1, m.obstacles[1][1].obstacle[0].health);
                Assert.Equal(2, m.obstacles[2][3].obstacle[0].health);
                Assert.Equal(2, m.GoalObjectivePointRemaining);
            }
        }

        // Rule: a line tile doubles the other tiles of its line, a hammer its eight neighbours, a rainbow merges with any value,
        // a star the smallest tiles.
        [Fact]
        public void SpecialTilesActAsTheCodeSays()
        {
            using (var s = new Session())
            {
                var m = Enter(s, "1", "1");
                Clear(m);
                Put(m, 1, 0, 2, LevelTileTypeCombo.Vertical);
                Put(m, 1, 1, 2);
                Put(m, 0, 0, 4);
                Put(m, 3, 0, 8);
                Put(m, 2, 3, 4);
                s.Run("call Belviria2048Manager Move Left\nwait 3");
                Assert.Equal(new[] { 8, 4, 16, 8 }, new[] { Value(m, 0, 0), Value(m, 1, 0), Value(m, 3, 0), Value(m, 2, 0) });

                Clear(m);
                Put(m, 1, 0, 2, LevelTileTypeCombo.Hammer);
                Put(m, 1, 1, 2);
                Put(m, 0, 0, 2);
                Put(m, 2, 1, 8);
                Put(m, 3, 3, 32);
                s.Run("call Belviria2048Manager Move Left\nwait 3");
                Assert.Equal(new[] { 4, 4, 16 }, new[] { Value(m, 0, 0), Value(m, 1, 0), Value(m, 2, 0) });
                Assert.Equal(32, Tiles(m).Max(t => t.TileValue));

                Clear(m);
                Put(m, 0, 0, 2, LevelTileTypeCombo.Rainbow);
                Put(m, 0, 1, 8);
                s.Run("call Belviria2048Manager Move Left\nwait 2");
                Assert.Equal(16, Value(m, 0, 0));
                Assert.False(m.tiles[0][0].IsRainbowTile);

                Clear(m);
                Put(m, 1, 0, 4, LevelTileTypeCombo.Star);
                Put(m, 1, 1, 4);
                Put(m, 0, 0, 16);
                Put(m, 3, 0, 2);     // the smallest other tile: a star's trail doubles it
                s.Run("call Belviria2048Manager Move Left\nwait 3");
                Assert.Equal(new[] { 16, 8, 4 }, new[] { Value(m, 0, 0), Value(m, 1, 0), Value(m, 3, 0) });
            }
        }
    }
}
