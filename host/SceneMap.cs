// The host's table, scene "MapSelection": the world map with its chapters and levels, the
// level menu, the insufficient-energy menu, the chapter list, the energy display and the experience targets.
// Level buttons are named "Level<chapter>-<level>" as the map shows them (e.g. "Level1-2"), the chapters' maps
// "Chapter<n>" and the chapter list's entries "ChapterList<n>", so a typed `call` can pass them by name.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace BelviriaHost
{
    public static partial class Scenes
    {
        const int MapChapters = 2, MapLevels = 3;

        static void AddMap()
        {
            scenes["MapSelection"] = new[]
            {
                new Obj("MapLevelSelection", false, "BelviriaMapLevelSelectionController"),
                new Obj("ChapterSelection", false, "BelviriaMapChapterSelectionController"),
                new Obj("EnergyTimeSync", false, "BelviriaEnergyTimeSync", "BelviriaTimeSync"),
                new Obj("GameResource", false, "BelviriaGameResource"),
                new Obj("Map", false, "SpawnPool"),
            };

            given["BelviriaMapLevelSelectionController.mapSelectMenu"] = SceneObj<BelviriaMapLevelSelectMenu>("LevelSelectMenu", false, m =>
            {
                m.coverOverlay = Child(m.gameObject, "coverOverlay");
                m.stars = Stars(m);
                EngineLoop.FillPlaceholders(m.gameObject);
            });
            given["BelviriaMapLevelSelectionController.energyMenu"] = SceneObj<BelviriaInsufficientEnergyMenu>("EnergyMenu", false, m => EngineLoop.FillPlaceholders(m.gameObject));
            // The energy menu's rows (the map's and the game-over's): the ad's button only in the two-button row, shown while
            // an ad is ready.
            Func<Component, object> energyHolder = c => Above(c, typeof(BelviriaMapLevelSelectionController)) ?? Above(c, typeof(BelviriaMenuGameOver));
            given["BelviriaInsufficientEnergyMenu.singleButton"] = Row("singleButton", energyHolder);
            given["BelviriaInsufficientEnergyMenu.twoButton"] = Row("twoButton", energyHolder, ("GetEnergyAction", null));
            given["BelviriaMapLevelSelectionController.mapList"] = c =>
            {
                // The scene's "custom level from the server" box, ticked by the setting BELVIRIA_CUSTOM_LEVEL=1.
                ((BelviriaMapLevelSelectionController)c).loadGameLevelExternalXML = Environment.GetEnvironmentVariable("BELVIRIA_CUSTOM_LEVEL") == "1";
                return Enumerable.Range(1, MapChapters).Select(i => MapList(c, i)).ToArray();
            };
            given["BelviriaMapLevelSelectionController.characterMainCharacter"] = c =>
                Enumerable.Range(0, SOGameDatabase.core.allUnitData.Max(u => u.dataIndex) + 1).Select(i =>
                {
                    GameObject go = Child(c.gameObject, "MainCharacter" + i, "BelviriaUnit", "BelviriaObjectFollowTargetSimple");
                    var unit = go.GetComponent<BelviriaUnit>();
                    unit.animator = Child(go, "Skeleton", "BelviriaUnitAnimator").GetComponent<BelviriaUnitAnimator>();
                    EngineLoop.FillPlaceholders(go);
                    return unit;
                }).ToArray();
            given["BelviriaMapLevelSelectionController.coverBlockOverlay"] = c => Child(c.gameObject, "coverBlockOverlay").transform;
            given["BelviriaMapLevelSelectionController.energyAnimTransform"] = SceneObj<Transform>("energyAnim", false);
            given["BelviriaMapLevelSelectionController.energyAnimFinishEffect"] = SceneObj<Transform>("energyAnimFinishEffect", false);
            given["BelviriaMapLevelSelectionController.energyminoneTextTransform"] = SceneObj<RectTransform>("energyMinusOne", false);
            given["BelviriaMapLevelSelectionController.rewardItemRoot"] = One("RewardItem", "BelviriaRewardItem");

            given["BelviriaMapChapterSelectionController.allChapterList"] = c => Enumerable.Range(1, MapChapters).Select(i =>
            {
                var list = Child(c.gameObject, "ChapterList" + i, "BelviriaChapterList").GetComponent<BelviriaChapterList>();
                EngineLoop.FillPlaceholders(list.gameObject);
                return list;
            }).ToArray();
            given["BelviriaMapChapterSelectionController.scrollSnap"] = SceneObj<BelviriaChapterHorizontalScrollSnap>("scrollSnap", true,
                s => { s.menuChapter = s.transform.parent.GetComponent<BelviriaMapChapterSelectionController>(); EngineLoop.FillPlaceholders(s.gameObject); });

            // A chapter's or a stage's buttons select it; the level list's row enters its level; the map's button scrolls back
            // to the hero.
            WireAll(new[,]
            {
                { "BelviriaChapterList.coreBtn", "Selected" }, { "BelviriaChapterList.chapterButton", "Selected" },
                { "BelviriaStageLevelList.normalBtn", "Selected" }, { "BelviriaStageLevelList.finishedBtn", "Selected" },
                { "BelviriaLevelCellView.enterButton", "OnEnterButtonClicked" },
                { "BelviriaMapLevelSelectionController.scrollToCharacterPositionBtn", "ScrollToCurrentCharacterPosition" },
            });

            // The chapters' background images, loaded by name while they are near the view.
            prefabPatterns["GameMaps/ChapterMaps/"] = rest => MakePrefab(rest, "Image");
        }

        /// <summary>One chapter's stretch of the map: its level buttons (each pointing back at it) and its backgrounds.</summary>
        static BelviriaMapList MapList(Component c, int chapter)
        {
            GameObject go = Child(c.gameObject, "Chapter" + chapter, "BelviriaMapList");
            var map = go.GetComponent<BelviriaMapList>();
            map.levelList = Enumerable.Range(1, MapLevels).Select(l =>
            {
                GameObject lgo = Child(go, "Level" + chapter + "-" + l, "BelviriaMapLevelList");
                var level = lgo.GetComponent<BelviriaMapLevelList>();
                level.mapList = map;
                // its click chooses this level (turned off while the level is locked)
                level.coreBtn = Child(lgo, "coreBtn", "Button", "Image").GetComponent<Button>();
                level.coreBtn.onClick.AddPersistentListener(c, "SelectLevel", level);
                level.lockTF = Child(lgo, "lock").transform;
                level.starTF = Child(lgo, "stars").transform;
                level.playerPosition = Child(lgo, "playerPosition").transform;
                level.stars = Stars(level);
                EngineLoop.FillPlaceholders(lgo);
                return level;
            }).ToArray();
            map.backgroundBottom = Child(go, "chapter" + chapter + "_bottom").transform;
            map.backgroundUpper = Child(go, "chapter" + chapter + "_upper").transform;
            EngineLoop.FillPlaceholders(go);
            return map;
        }

        static Image[] Stars(Component c)
        {
            return Enumerable.Range(0, 3).Select(i => Child(c.gameObject, "star" + i, "Image").GetComponent<Image>()).ToArray();
        }
    }
}
