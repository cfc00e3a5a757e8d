// The host's table: the Gameplay part (the village): its scene, the building prefabs
// (Resources "Buildings/<id>_<level>") and the villagers on the Title root (BelviriaResource.villagers).
using System.Linq;
using UnityEngine;

namespace BelviriaHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers the village scene "Gameplay" in `scenes`, then puts into `given` one maker per
        /// "Type.field" key, each taking the component being filled and returning the value for
        /// that field. It also registers a `prefabPatterns` entry that builds a building prefab
        /// from the text after "Buildings/". The cameras, the unlock tooltips and the wired buttons
        /// are made on the fly as children or scene objects when their field is first filled. The
        /// villager maker reads SOGameDatabase.core when it runs, so the game database has to be
        /// loaded before it is asked for.
        /// </summary>
        static void AddGameplay()
        {
            scenes["Gameplay"] = new[]
            {
                new Obj("MainController", false, "BelviriaMainController"),
                new Obj("Game", false, "SpawnPool"),
                new Obj("IsometricMgr", false, "BelviriaIsometricMgr"),
                new Obj("IsometricSelector", false, "BelviriaIsometricSelector"),
                new Obj("PathFinder", false, "BelviriaMapGrid", "BelviriaPathfinding", "BelviriaPathRequestMgr"),
                new Obj("UnitPatrolRequestMgr", false, "BelviriaUnitPatrolRequestMgr"),
                new Obj("GameResource", false, "BelviriaGameResource"),
                new Obj("EnergyTimeSync", false, "BelviriaEnergyTimeSync", "BelviriaTimeSync"),
                new Obj("NotifDailyReward", false, "BelviriaNotifSignDailyReward"),
                new Obj("NotifMailbox", false, "BelviriaNotifSignMailbox"),
                new Obj("NotifAchievement", false, "BelviriaNotifSignAchievement"),
                new Obj("GameCamera", false, "Camera"),
                new Obj("FixedCamera", false, "Camera"),
                new Obj("UI", false, "BelviriaSubOptions"),
            };

            // The cameras look at the map's middle (20x20 tiles of 0.5: iso centre (0, 5)).
            given["BelviriaMainController.gameCamera"] = c =>
            {
                // the camera's panning bounds (x, y = min; width, height = max of its position)
                var main = (BelviriaMainController)c;
                // Read as min (x, y) and max (width, height): min and max share one Rect, so the
                // camera may pan over x from -5 to 5 and y from 0 to 10, and its start point (0,
                // 5) is the middle of that range.
                main.minCameraBoundary = main.maxCameraBoundary = new Rect(-5, 0, 5, 10);
                return SetUpCamera("GameCamera", true);
            };
            // The fixed camera is not tagged, so the main camera that screen points map through
            // stays the game camera.
            given["BelviriaMainController.fixedCamera"] = c => SetUpCamera("FixedCamera", false);
            // The village's feature buttons, locked by their tooltips until a building is placed or a player level reached.
            given["BelviriaMainController.blackMarketToolTip"] = c => Tooltip(c, "blackMarketBtn", "OnBlackMarketTriggered", "blackmarket");
            // A non-null building ID makes the tooltip unlock when that building is placed.
            given["BelviriaMainController.craftToolTip"] = c => Tooltip(c, "craftBtn", "OnCraftBtnTriggered", "equipment");
            given["BelviriaMainController.tradeToolTip"] = c => Tooltip(c, "tradeBtn", "OnTradeStoreTriggered", "general_store");
            // With no building ID, this button unlocks at player level 3. The field takes the
            // tooltip's transform, not the tooltip itself.
            given["BelviriaMainController.dailyRewardsBtn"] = c => Tooltip(c, "dailyRewardsBtn", "OnDailyRewardsBtnTriggered", null, 3).transform;
            // The shop buttons of the top bar sit in the group that edit mode makes non-interactable.
            given["BelviriaMainController.openIAPButtonsCG"] = c =>
            {
                // The shop buttons are made children of this group, so whatever sets the group's
                // interactable flag covers them as well.
                var cg = (CanvasGroup)SceneObj<CanvasGroup>("openIAPButtons", true)(c);
                // Each button is named after the controller method it calls.
                foreach (string m in new[] { "OnMoreGoldBtnTriggered", "OnMoreDiamondBtnTriggered", "OnMoreGoodsBtnTriggered", "OnVIPBtnTriggered" })
                    WiredButton(cg.gameObject, m, c, m);
                return cg;
            };
            // The building placement buttons call the village's own methods; OK is off while the building does not fit.
            foreach (var b in new[,] { { "okBtn", "OnPlaceDraggedBuilding" }, { "cancelBtn", "OnCancelDraggedBuilding" },
                { "sellBtn", "OnRemoveDraggedBuilding" }, { "rotateBtn", "OnRotateDraggedBuilding" } }.Pairs())
                given["BelviriaEditorInfoSelection." + b.Item1] = Wired(b.Item1, b.Item2, target: Holder<BelviriaMainController>());
            // Each pair maps a "Type.field" button to the method it calls on its owner.
            WireAll(new[,]
            {
                { "BelviriaUpgradeBuildingMenu.upgradeBtn", "OnUpgradeBuilding" }, { "BelviriaUpgradeBuildingMenu.upgradeSpeedUpBtn", "OnSpeedUpUpgradeBuilding" },
                { "BelviriaBuildingUpgradeReqItem.buyBtn", "OnDiamondClicked" }, { "BelviriaBuildingUpgradeReqItem.craftBtn", "OnCraftClicked" },
                { "BelviriaBuildingPlansReqItem.buyBtn", "OnDiamondClicked" }, { "BelviriaBuildingPlansReqItem.craftBtn", "OnCraftClicked" },
                { "BelviriaFarmSeedCellView.plantButton", "OnItemClicked" },
            });
            given["BelviriaMainController.animationUIs"] = Many(2, typeof(BelviriaObjectUIShowAndHide), i => new GameObject("animationUI" + i, typeof(RectTransform), typeof(BelviriaObjectUIShowAndHide)));
            given["BelviriaMainController.mainTopPanelUI"] = c => new GameObject("mainTopPanelUI", typeof(RectTransform), typeof(BelviriaObjectUIShowAndHide));
            given["BelviriaMainController.editorBuildingInfoSelection"] = SceneObj<BelviriaEditorInfoSelection>("editorInfoSelection", false, t => EngineLoop.FillPlaceholders(t.gameObject));
            // The field takes a GameObject, so the scene object's transform is turned into its
            // object.
            given["BelviriaIsometricMgr.mapGrids"] = c => ((Transform)SceneObj<Transform>("mapGrids", false)(c)).gameObject;
            // The scene's EnergyTimeSync object carries both components, so the time sync is taken
            // from the same object.
            given["BelviriaEnergyTimeSync.timeSync"] = c => c.GetComponent<BelviriaTimeSync>();
            given["BelviriaGameResource.xpItem"] = Data<SOItemData>("Data/Item/potion_exp");
            given["BelviriaGameResource.buildingEditorInfo"] = One("BuildingEditorInfo", "BelviriaBuildingEditorInfo");
            given["BelviriaGameResource.buildingUpgradeInfo"] = One("BuildingUpgradeInfo", "BelviriaBuildingUpgradeInfo");
            given["BelviriaGameResource.buildingPayoutInfo"] = One("BuildingPayoutInfo", "BelviriaBuildingPayoutInfo");
            given["BelviriaGameResource.bubbleDialog"] = One("BubbleDialog", "BelviriaBubbleDialog");
            given["BelviriaResource.placeBuildingEffect"] = One("PlaceBuildingEffect", "ParticleSystem");

            // The shop's tabs, indexed by ShopSubCategory.
            given["BelviriaShopMenu.allTabs"] = c =>
            {
                // Three tabs are made as children of the shop menu.
                var tabs = (BelviriaTabListShop[])Kids(3, "BelviriaTabListShop")(c);
                // Tab i gets ShopSubCategory value i, so allTabs can be indexed by the category's
                // number.
                for (int i = 0; i < tabs.Length; i++) tabs[i].shopSubCategory = (HGC.ShopSubCategory)i;
                return tabs;
            };

            // The upgrade menu's rows are instantiated from prefabs of their own.
            given["BelviriaUpgradeBuildingMenu.reqItemGO"] = One("UpgradeReqItem", "RectTransform", "BelviriaBuildingUpgradeReqItem");
            given["BelviriaUpgradeBuildingMenu.dropItemGO"] = One("UpgradeDropItem", "RectTransform", "BelviriaBuildingUpgradeDropItem");

            // One villager prefab per unit, by SOUnitData.dataIndex: root BelviriaUnit, its skeleton on child "Skeleton".
            given["BelviriaResource.villagers"] = c =>
            {
                // The count is the highest dataIndex plus one, so every index has a slot even
                // where there are gaps. For example, dataIndex values 0, 2 and 5 give 6 prefabs.
                int n = SOGameDatabase.core.allUnitData.Max(u => u.dataIndex) + 1;
                // Each prefab is registered under its own "villager:<index>" key.
                return Enumerable.Range(0, n).Select(i => Made("villager:" + i, () =>
                {
                    GameObject unit = MakePrefab("Villager" + i, "BelviriaUnit");
                    unit.GetComponent<BelviriaUnit>().animator = Child(unit, "Skeleton", "BelviriaUnitAnimator").GetComponent<BelviriaUnitAnimator>();
                    return Done(unit);
                })).ToArray();
            };

            // Buildings/<id>_<level>: the building (a farm's is BelviriaBuildingFarm) with its tapped child "Renderer".
            prefabPatterns["Buildings/"] = rest =>
            {
                // The level is whatever follows the last underscore, so an ID may contain
                // underscores: "farm_a_2" gives the ID "farm_a". A name with no '_' makes
                // Substring throw.
                string id = rest.Substring(0, rest.LastIndexOf('_'));
                // Only IDs starting with "farm" get the farm component; every building also gets a
                // root time sync and a UI spawner.
                GameObject go = MakePrefab(rest, id.StartsWith("farm") ? "BelviriaBuildingFarm" : "BelviriaBuilding", "BelviriaTimeSync", "BelviriaObjectToUISpawner");
                GameObject r = Child(go, "Renderer", "SpriteRenderer", "BoxCollider2D", "BelviriaTimeSync");
                // The "Object" tag goes on the renderer child, the part that taps hit, not on the
                // root.
                r.tag = "Object";
                var b = go.GetComponent<BelviriaBuilding>();
                b.renderer = r.transform;
                b.collider = r.GetComponent<BoxCollider2D>();
                b.timeSync = go.GetComponent<BelviriaTimeSync>();
                // Two time syncs are kept: the root's drives the building, and the renderer's
                // drives its upgrade.
                b.upgradeTimeSync = r.GetComponent<BelviriaTimeSync>();
                // An empty array is set rather than null, so code looping over extra renderers
                // finds none.
                b.additionalRenderers = new Transform[0];
                return Done(go);
            };
        }

        static Camera SetUpCamera(string name, bool main)
        {
            // GameObject.Find sees only active objects, so the named camera must be in the loaded
            // scene and active.
            var cam = GameObject.Find(name).GetComponent<Camera>();
            if (main) cam.gameObject.tag = "MainCamera";
            // An orthographic size of 3 shows 6 world units from top to bottom.
            cam.orthographicSize = 3f;
            // The camera is placed over the isometric centre (0, 5), and z -500 keeps it in front
            // of the map.
            cam.transform.position = new Vector3(0, 5, -500);
            return cam;
        }

        /// <summary>A feature button behind its unlock tooltip: unlocked by placing that building, or else at that player level.</summary>
        static BelviriaButtonUnlockTooltip Tooltip(Component c, string name, string method, string buildingID, int unlockAtLevel = 0)
        {
            var go = new GameObject(name);
            go.transform.SetParent(c.transform, false);
            var t = go.AddComponent<BelviriaButtonUnlockTooltip>();
            // Exactly one unlock mode is set: player level when no building is named, placed
            // building otherwise.
            t.unlockWithPlayerLevel = buildingID == null;
            t.unlockAtLevel = unlockAtLevel;
            t.unlockWithPlacedBuilding = buildingID != null;
            t.buildingID = buildingID;
            // The core button is a child named "coreBtn" on the tooltip's object, and it calls the
            // owner's method.
            t.coreBtn = WiredButton(go, "coreBtn", c, method);
            // Placeholders are filled after the fields above are set, so only the fields left
            // unset get blank objects.
            EngineLoop.FillPlaceholders(go);
            return t;
        }
    }
}
