// The host's table: the Battle part, scene "BattleField2048": the 2048 board, its tile and
// obstacle prefabs, the hero, the HUD, the start, win and game-over panels. Everything is spawned from the scene's pool "Battle".
using System;
using System.Linq;
using UnityEngine;

namespace BelviriaHost
{
    public static partial class Scenes
    {
        static void AddBattle()
        {
            scenes["BattleField2048"] = new[]
            {
                new Obj("BattleField", false, "BelviriaBattleFieldMgr"),
                new Obj("2048", false, "Belviria2048Manager"),
                new Obj("TileResource", false, "BelviriaTileResource"),
                new Obj("Grid", false, "BelviriaSmartGridWithEdge"),
                new Obj("Skill", false, "BelviriaSkill2048Manager"),
                new Obj("GamePlayUI", false, "BelviriaGamePlayUI"),
                new Obj("EnergyTimeSync", false, "BelviriaEnergyTimeSync", "BelviriaTimeSync"),
                new Obj("FieldCamera", false, "Camera"),
                // The scene's pool: what it spawned goes with the scene.
                new Obj("Battle", false, "SpawnPool"),
            };

            // The panels that open later are hidden in the scene (their Awake waits for them to show).
            given["BelviriaBattleFieldMgr.gameStartInfo"] = SceneObj<BelviriaMenuStartInfo>("StartInfo", false, t => Adopt(t));
            given["BelviriaBattleFieldMgr.winPanelEffect"] = SceneObj<BelviriaWinPanelEffect>("WinPanel", false, t =>
            {
                t.fireworks = Enumerable.Range(0, 3).Select(i => Hidden(t, "firework" + i)).ToArray();
                t.fireWorksSfx = Clips(1);
                Adopt(t);
            });
            given["BelviriaBattleFieldMgr.gameOverMenu"] = SceneObj<BelviriaMenuGameOver>("GameOver", false, t =>
            {
                t.stars = Enumerable.Range(0, 3).Select(i => Hidden(t, "star" + i).transform).ToArray();
                // The buttons shown after a win and after a loss; the named buttons are among them.
                t.buttons = new[] { "nextBtn", "retryBtn", "levelSelectionBtn" }.Select(n => Hidden(t, n, typeof(UnityEngine.UI.Button)).transform).ToArray();
                t.loseButtons = new[] { "loseRetryBtn", "loseLevelSelectionBtn" }.Select(n => Hidden(t, n, typeof(UnityEngine.UI.Button)).transform).ToArray();
                foreach (var (b, click) in t.buttons.Concat(t.loseButtons).Zip(new[] { "OnNextTriggered", "OnRetryTriggered", "OnLevelSelectionTriggered", "OnRetryTriggered", "OnLevelSelectionTriggered" }))
                    b.GetComponent<UnityEngine.UI.Button>().onClick.AddPersistentListener(t, click);
                t.nextBtn = t.buttons[0].GetComponent<UnityEngine.UI.Button>();
                t.retryBtn = t.buttons[1].GetComponent<UnityEngine.UI.Button>();
                t.levelSelectionBtn = t.buttons[2].GetComponent<UnityEngine.UI.Button>();
                t.loseRetryBtn = t.loseButtons[0].GetComponent<UnityEngine.UI.Button>();
                t.starSfx = Clips(3);
                t.medalSprites = Enumerable.Range(0, 3).Select(i => new Sprite { name = "medal" + i }).ToArray();
                // One hero display a unit, by SOUnitData.dataIndex.
                t.characterDisplay = Enumerable.Range(0, SOGameDatabase.core.allUnitData.Max(u => u.dataIndex) + 1).Select(i =>
                {
                    GameObject unit = Child(t.gameObject, "characterDisplay" + i, "BelviriaUnit");
                    unit.GetComponent<BelviriaUnit>().animator = Child(unit, "Skeleton", "BelviriaUnitAnimator").GetComponent<BelviriaUnitAnimator>();
                    return unit.GetComponent<BelviriaUnit>();
                }).ToArray();
                t.blockCoverTF = Hidden(t, "blockCover").transform;
                t.energyAnimTransform = Hidden(t, "energyAnim").transform;
                t.energyAnimFinishEffect = Hidden(t, "energyAnimFinishEffect").transform;
                var top = new GameObject("topPanelUI", typeof(RectTransform));
                top.transform.SetParent(t.transform, false);
                t.topPanelUI = top.AddComponent<BelviriaObjectUIShowAndHide>();
                t.energyMenu = (BelviriaInsufficientEnergyMenu)SceneObj<BelviriaInsufficientEnergyMenu>("energyMenu", false, m => Adopt(m))(t);
                Adopt(t);
                // The top bar's buttons, shown once the results have played.
                foreach (string m in new[] { "OnMoreGoldBtnTriggered", "OnMoreDiamondBtnTriggered", "OnMoreGoodsBtnTriggered", "OnPlayerProfileBtnTriggered" })
                    WiredButton(t.topPlayerMenuTF.gameObject, m, t, m);
            });
            // The skill button (on the skill's panel, off until the skill is charged) and the give-up button (off once the game has ended).
            given["BelviriaSkill2048Manager.skillBtn"] = Wired("skillBtn", "ExecuteSkillFromButtonTrigger", "skillPanel");
            given["BelviriaGamePlayUI.giveUpBtn"] = Wired("giveUpBtn", "OnGiveUpTriggered", target: c => UnityEngine.Object.FindObjectOfType<BelviriaBattleFieldMgr>());
            given["BelviriaMenuGameOver.rewardItemRoot"] = One("RewardItem", "BelviriaRewardItem");
            // The field camera is the main one: swipes and skill taps map screen points through it (board centre at 0,0).
            given["BelviriaBattleFieldMgr.fieldCamera"] = c =>
            {
                var cam = GameObject.Find("FieldCamera");
                cam.tag = "MainCamera";
                cam.transform.position = new Vector3(0, 0, -10);
                return cam;
            };
            given["BelviriaBattleFieldMgr.gameplayBGM"] = c => Clips(2);
            given["BelviriaBattleFieldMgr.teamLeftSpawnPositions"] = Many(1, typeof(Transform), i => new GameObject("teamLeftSpawn" + i));
            // One field colour a chapter (index = chapter number shown - 1).
            given["BelviriaBattleFieldMgr.fieldColor"] = c => new[] { new Color(0.55f, 0.8f, 0.45f, 1f), new Color(0.3f, 0.5f, 0.3f, 1f) };

            given["Belviria2048Manager.matchSfx"] = c => Clips(4);
            given["Belviria2048Manager.hammerEffect"] = One("HammerEffect", "BelviriaEffectAnimation");
            given["Belviria2048Manager.trailEffect"] = One("TrailEffect", "BelviriaSoulStrikeEffect");
            given["Belviria2048Manager.trailEffectSmall"] = One("TrailEffectSmall", "BelviriaSoulStrikeEffect");
            foreach (string fx in new[] { "hammerSmashEffect", "tileCombineEffect", "starTileEffect", "verticalHorizontalVfx", "guardFloatingTextEffect" })
                given["Belviria2048Manager." + fx] = One(fx, "Transform");
            given["BelviriaMenuStartInfo.tileCombineEffect"] = One("tileCombineEffect", "Transform");

            given["BelviriaGamePlayUI.stars"] = Many(3, typeof(UnityEngine.UI.Image), i => new GameObject("star" + i, typeof(UnityEngine.UI.Image)));
            given["BelviriaGamePlayUI.starEffects"] = Many(3, typeof(Transform), i => new GameObject("starEffect" + i));
            given["BelviriaGamePlayUI.starSfx"] = c => Clips(3);
            given["BelviriaGamePlayUI.targetFillAmount"] = c => new[] { 0.33f, 0.66f, 1f };

            // The tile: its sprite, text and graphics are its own children, so each clone has its own.
            given["BelviriaTileResource.tileGO"] = c => Made("given:Tile", () =>
            {
                GameObject tile = MakePrefab("Tile", "Belviria2048Tile");
                var t = tile.GetComponent<Belviria2048Tile>();
                t.graphics = Child(tile, "graphics").transform;
                t.sprite = Child(t.graphics.gameObject, "sprite", "SpriteRenderer").GetComponent<SpriteRenderer>();
                t.textCanvas = Child(t.graphics.gameObject, "textCanvas", "Canvas").GetComponent<Canvas>();
                t.text = Child(t.textCanvas.gameObject, "text", "TextMeshProUGUI").GetComponent<TMPro.TextMeshProUGUI>();
                return Done(tile);
            });
            // By HGC.LevelObstacle: None, Cell, Tape, TopWall, BottomWall, LeftWall, RightWall; the flags are the obstacle's rules.
            given["BelviriaTileResource.obstacleGO"] = Many(7, typeof(GameObject), i => Made("given:Obstacle" + i, () =>
            {
                var type = (HGC.LevelObstacle)i;
                GameObject go = MakePrefab(type.ToString(), "Belviria2048Obstacle");
                var o = go.GetComponent<Belviria2048Obstacle>();
                o.spriteRenderer = Child(go, "sprite", "SpriteRenderer").GetComponent<SpriteRenderer>();
                bool wall = i >= (int)HGC.LevelObstacle.TopWall;
                o.sprites = Enumerable.Range(0, type == HGC.LevelObstacle.Tape ? 2 : 1).Select(h => new Sprite { name = type + "_" + h }).ToArray();
                o.IsWall = o.IsImmortal = o.IsMovable = wall;
                o.IsTrap = o.IsBreakableInPlace = !wall;
                o.IsBreakable = type == HGC.LevelObstacle.Tape;
                o.IsPlacableByTile = true;
                return Done(go);
            }));
            foreach (string overlay in new[] { "starTile", "rainbowNormal", "rainbowHorizontal", "rainbowVertical", "rainbowCross",
                "rainbowHammer", "rainbowHammerHorizontal", "rainbowHammerVertical", "rainbowHammerCross" })
                given["BelviriaTileResource." + overlay] = One(overlay, "Transform");
            // 11 tile types x 11 values (2 ... 2048), type-major.
            given["BelviriaTileResource.tileSprites"] = c => Enumerable.Range(0, 11 * BelviriaTileResource.TILE_VALUE_COUNT)
                .Select(i => new Sprite { name = "tile_" + i / BelviriaTileResource.TILE_VALUE_COUNT + "_" + (2 << (i % BelviriaTileResource.TILE_VALUE_COUNT)) }).ToArray();
            given["BelviriaSmartGridWithEdge.cellObject"] = One("GridCell", "SpriteRenderer");
            given["BelviriaSmartGridWithEdge.edgeObject"] = One("GridEdge", "SpriteRenderer");

            // The field's background, a sprite renderer per chapter.
            prefabPatterns["GameMaps/FieldMaps/"] = rest => Done(MakePrefab(rest, "SpriteRenderer"));
        }

        static AudioClip[] Clips(int n)
        {
            return Enumerable.Range(0, n).Select(i => new AudioClip { name = "clip" + i }).ToArray();
        }

        /// <summary>Fills a panel's unset fields; the blank objects made for them are its children, shown and hidden with it.</summary>
        static void Adopt(Component panel)
        {
            EngineLoop.FillPlaceholders(panel.gameObject);
            foreach (var f in panel.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
            {
                GameObject go = f.GetValue(panel) is Component c && c != null ? c.gameObject : f.GetValue(panel) as GameObject;
                if (go != null && go.name == f.Name && go.transform.parent == null && !made.ContainsValue(go)) go.transform.SetParent(panel.transform, false);
            }
        }

        static GameObject Hidden(Component parent, string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            go.SetActive(false);
            return go;
        }
    }
}
