// The host's table: the Menus part. The menu prefabs that BelviriaMenuResourcesRef loads from Resources/Menus/,
// the cell-view prefab of every scroll view (a RectTransform whose height is the row height, with its slots as
// children), the dialog and reward item prefabs, and the flying icon of BelviriaObjectToUISpawner.
using System;
using System.Linq;
using System.Reflection;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace BelviriaHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// Every row prefab made by CellPrefab gets this height and a fixed width of 1000, so all
        /// scroll views here share one row height.
        /// </summary>
        const float CellHeight = 250f;

        /// <summary>
        /// Fills two tables. `prefabs` maps a Resources path to a factory that builds the prefab
        /// when it is asked for. `given` maps "Type.field" to a function that takes the component
        /// being filled and returns that field's value.
        /// </summary>
        static void AddMenus()
        {
            // Each pair becomes the prefab "Menus/<name>", built on a RectTransform, a Canvas and
            // the named component. AddOptions also assigns the options, help, news and friend
            // paths, and whichever assignment runs last is kept.
            foreach (var m in new[,]
            {
                { "Canvas_CouponDialog", "BelviriaCouponDialog" },
                { "Canvas_ExitDialog", "BelviriaExitDialog" },
                { "Canvas_FarmSeed", "BelviriaFarmSeedListWindow" },
                { "Canvas_Inventory", "BelviriaInventoryMenu" },
                { "Canvas_InventoryItemInfo", "BelviriaInventoryItemInfoMenu" },
                { "Canvas_LevelUpDialog", "BelviriaLevelUpMenu" },
                { "Canvas_MenuAchievement", "BelviriaAchievementMenu" },
                { "Canvas_MenuBlackMarket", "BelviriaBlackMarketMenu" },
                { "Canvas_MenuCrafting", "BelviriaCraftingMenu" },
                { "Canvas_MenuDailyReward", "BelviriaGameDailyRewards" },
                { "Canvas_MenuFriend", "BelviriaFriendMenu" },
                { "Canvas_MenuGacha", "BelviriaMenuGachaShop" },
                { "Canvas_MenuHelp", "BelviriaHelpMenu" },
                { "Canvas_MenuHeroInfo", "BelviriaHeroInfoMenu" },
                { "Canvas_MenuHeroes", "BelviriaHeroesMenu" },
                { "Canvas_MenuMailBox", "BelviriaMailBoxMenu" },
                { "Canvas_MenuNews", "BelviriaMenuNews" },
                { "Canvas_MenuOptions", "BelviriaGameOptionsMenu" },
                { "Canvas_MenuPlayerProfile", "BelviriaPlayerProfileMenu" },
                { "Canvas_MenuPremiumShop", "BelviriaPremiumShopMenu" },
                { "Canvas_MenuRebirth", "BelviriaRebirthMenu" },
                { "Canvas_MenuShop", "BelviriaShopMenu" },
                { "Canvas_MenuTradeStore", "BelviriaTradeStoreMenu" },
                { "Canvas_MenuUnitSpawningScene", "BelviriaSpawnUnitAnimation" },
                { "Canvas_MenuUpgradeBuilding", "BelviriaUpgradeBuildingMenu" },
                { "Canvas_MenuUpgradeEquipment", "BelviriaEquipmentUpgradeMenu" },
                { "Canvas_MenuVIPShop", "BelviriaVIPShopMenu" },
                { "Canvas_RateDialog", "BelviriaRateDialog" },
                { "Canvas_SpinWheel", "BelviriaRouletteMenu" },
            }.Pairs())
            {
                // The factory lambda captures these per-iteration locals, so each path builds its
                // own menu. Nothing is built until the path is requested.
                string name = m.Item1, comp = m.Item2;
                prefabs["Menus/" + name] = () => Done(MakePrefab(name, "RectTransform", "Canvas", comp));
            }

            // Each scroll view: its scroller and scroll rect on one child, and its row prefab.
            given["BelviriaEnhancedScrollView.scroller"] = Scroller;
            // Both fields resolve through Scroller to the same child object. The first call
            // creates it and the second finds it, so the scroller and scroll rect share one
            // GameObject.
            given["BelviriaEnhancedScrollView.scrollRect"] = Scroller;
            // Each view's cellViewPrefab comes from Made under the key "cell:<cell type>". For
            // example, BelviriaShopScrollView asks for "cell:BelviriaShopCellView".
            foreach (var v in new[,]
            {
                { "BelviriaAchievementScrollView", "BelviriaAchievementCellView" },
                { "BelviriaBlackMarketScrollView", "BelviriaBlackMarketCellView" },
                { "BelviriaCraftScrollView", "BelviriaCraftItemCellView" },
                { "BelviriaFarmSeedScrollView", "BelviriaFarmSeedCellView" },
                { "BelviriaFriendScrollView", "BelviriaFriendCellView" },
                { "BelviriaSearchItemScrollView", "BelviriaSearchItemCellView" },
                { "BelviriaShopScrollView", "BelviriaShopCellView" },
                { "BelviriaTradeStoreScrollView", "BelviriaTradeStoreCellView" },
                { "BelviriaNewsScrollView", "BelviriaNewsCellView" },
                { "BelviriaMailBoxScrollView", "BelviriaMailBoxCellView" },
                { "BelviriaPremiumShopScrollView", "BelviriaPremiumShopCellView" },
                { "BelviriaVIPShopScrollView", "BelviriaVIPShopCellView" },
                { "BelviriaRebirthScrollView", "BelviriaRebirthCellView" },
                { "BelviriaMenuProfileOwnedHeroScrollView", "BelviriaMenuProfileOwnedHeroCellView" },
                { "BelviriaHeroesScrollView", "BelviriaHeroesCellView" },
                { "BelviriaInventoryScrollView", "BelviriaInventoryCellView" },
                { "BelviriaLevelScrollView", "BelviriaLevelCellView" },
                { "BelviriaGachaScrollView", "BelviriaGachaCellView" },
                { "BelviriaHelpCategoryScrollView", "BelviriaHelpCategoryCellView" },
            }.Pairs())
            {
                string cell = v.Item2;
                given[v.Item1 + ".cellViewPrefab"] = c => Made("cell:" + cell, () => CellPrefab(cell));
            }
            // The VIP shop's second row field uses the key "cell:VIP" instead of the key for
            // cellViewPrefab, though both are built from the same cell class.
            given["BelviriaVIPShopScrollView.cellViewVIPPrefab"] = c => Made("cell:VIP", () => CellPrefab("BelviriaVIPShopCellView"));

            // The slots of a row and the stars of a slot, as children.
            given["BelviriaCraftItemCellView.items"] = Kids(3, "BelviriaCraftItem");
            given["BelviriaHeroesCellView.items"] = Kids(3, "BelviriaHeroItem");
            given["BelviriaRebirthCellView.items"] = Kids(3, "BelviriaRebirthItem");
            // An inventory row holds four slots, BelviriaItem0 to BelviriaItem3. Every other row
            // listed here holds three.
            given["BelviriaInventoryCellView.items"] = Kids(4, "BelviriaItem");
            given["BelviriaShopCellView.reqItems"] = Kids(3, "BelviriaBuildingPlansReqItem");
            given["BelviriaLevelCellView.stars"] = Kids(3, "Image");
            given["BelviriaMenuProfileOwnedHeroCellView.stars"] = Kids(5, "Image");
            // Kids fills each created child's own fields, so a hero slot made for
            // BelviriaHeroesCellView.items gets these five stars in the same pass.
            given["BelviriaHeroItem.stars"] = Kids(5, "Image");
            given["BelviriaRebirthItem.stars"] = Kids(5, "Image");

            // A list, a row or a slot refers to the menu, list or row that holds it.
            foreach (Type t in Assembly.Load("Belviria").GetTypes().Where(t => typeof(BelviriaEnhancedScrollView).IsAssignableFrom(t)
                || typeof(EnhancedScrollerCellView).IsAssignableFrom(t)
                || new[] { "BelviriaCraftItem", "BelviriaHeroItem", "BelviriaRebirthItem", "BelviriaItem" }.Contains(t.Name)))
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly == t.Assembly && !f.FieldType.IsArray
                        && !given.ContainsKey(t.Name + "." + f.Name))
                    {
                        // Copied so each lambda keeps the type of its own field rather than the
                        // loop's last one.
                        Type ft = f.FieldType;
                        // The field resolves to the nearest ancestor carrying the field's type.
                        // Only public or private fields declared on the type itself qualify:
                        // MonoBehaviour-typed, from the game's assembly, not arrays and without an
                        // entry yet. The explicit keys above therefore win, and any key registered
                        // after this loop replaces the generic one.
                        given[t.Name + "." + f.Name] = c => Above(c, ft);
                    }

            // The tutorial panel and the two broadcast panels are hidden at start, their texts inside them.
            given["BelviriaMenuEvents.tutorialInfoCG"] = SceneObj<CanvasGroup>("tutorialInfo", false);
            // Reads tutorialInfoCG from the component itself, so that field must be filled before
            // this one or the lookup has no parent object. The same holds for broadcastText and
            // nameText below.
            given["BelviriaMenuEvents.tutorialInfoText"] = c => Child(((BelviriaMenuEvents)c).tutorialInfoCG.gameObject, "tutorialInfoText", "TextMeshProUGUI");
            // SceneObj gives a resolver, which is called right away with the same component. Its
            // RectTransform is turned into the GameObject that broadcastPanel holds.
            given["BelviriaNotificationBroadcastMgr.broadcastPanel"] = c => ((RectTransform)SceneObj<RectTransform>("broadcastPanel", false)(c)).gameObject;
            given["BelviriaNotificationBroadcastMgr.broadcastText"] = c => Child(((BelviriaNotificationBroadcastMgr)c).broadcastPanel, "broadcastText", "TextMeshProUGUI");
            given["BelviriaAchievementBroadcastMgr.notification"] = SceneObj<BelviriaAchievementNotification>("notification", false);
            given["BelviriaAchievementBroadcastMgr.nameText"] = c => Child(((BelviriaAchievementBroadcastMgr)c).notification.gameObject, "nameText", "TextMeshProUGUI");

            // Each dialog is created from this prefab, which carries a RectTransform and
            // BelviriaDialog.
            given["BelviriaDialogController.dialogPrefab"] = One("Dialog", "RectTransform", "BelviriaDialog");
            // A dialog shows its left (OK) and right buttons by its kind.
            WireAll(new[,] { { "BelviriaDialog.leftButton", "CallLeftCallback" }, { "BelviriaDialog.rightButton", "CallRightCallback" } });
            // The rewards popup hides itself when closed, its rows with it.
            given["BelviriaRewardsMenu.rewardsTF"] = SceneObj<Transform>("rewardsTF", true);
            given["BelviriaRewardsMenu.rewardItemRoot"] = One("RewardItem", "RectTransform", "BelviriaRewardItem");
            given["BelviriaLevelUpMenu.rewardItemRoot"] = One("RewardItem", "RectTransform", "BelviriaRewardItem");
            // The flying icon's item for BelviriaObjectToUISpawner is resolved here.
            given["BelviriaGameResource.spawnerItemRoot"] = One("SpawnerItem", "BelviriaObjectToUISpawnerItem");
        }

        /// <summary>
        /// Turns an n-by-2 table into n tuples, taking columns 0 and 1 of each row in order. An
        /// empty table gives an empty array.
        /// </summary>
        static (string, string)[] Pairs(this string[,] table)
        {
            return Enumerable.Range(0, table.GetLength(0)).Select(i => (table[i, 0], table[i, 1])).ToArray();
        }

        /// <summary>The nearest object above the component's own that carries that type, or null.</summary>
        static Component Above(Component c, Type type)
        {
            // The walk starts at the parent, so the component's own object is skipped even if it
            // carries the type. It stops at the first ancestor that has the type and returns null
            // past the root.
            for (Transform t = c.transform.parent; t != null; t = t.parent)
                if (t.GetComponent(type) != null) return t.GetComponent(type);
            return null;
        }

        /// <summary>A row prefab: the cell class on a RectTransform whose height is the row height.</summary>
        static GameObject CellPrefab(string cell)
        {
            // The cell class is both the prefab's name and its component, e.g.
            // "BelviriaLevelCellView".
            GameObject go = MakePrefab(cell, "RectTransform", cell);
            ((RectTransform)go.transform).sizeDelta = new Vector2(1000f, CellHeight);
            return Done(go);
        }

        /// <summary>The scroll view's child that carries its EnhancedScroller and ScrollRect.</summary>
        static object Scroller(Component c)
        {
            // Inactive children are searched too, so a scroller that exists but is hidden is
            // reused instead of duplicated.
            EnhancedScroller s = c.GetComponentInChildren<EnhancedScroller>(true);
            if (s != null) return s.gameObject;
            // A new child sized 1000 by 1500, which fits six 250-high rows.
            GameObject go = Child(c.gameObject, "Scroller", "RectTransform", "EnhancedScroller", "ScrollRect");
            ((RectTransform)go.transform).sizeDelta = new Vector2(1000f, 1500f);
            return go;
        }

        /// <summary>n children of the component's object, each with that component and its own fields filled.</summary>
        static Func<Component, object> Kids(int n, string comp)
        {
            return c =>
            {
                // The type is looked up by name each time the resolver runs. Array.CreateInstance
                // makes an array of that exact element type, so it can be stored in a typed field
                // such as BelviriaHeroItem[].
                Type t = Game.FindType(comp);
                Array a = Array.CreateInstance(t, n);
                for (int i = 0; i < n; i++)
                {
                    // Children are named after the component plus an index. Kids(5, "Image") gives
                    // Image0 to Image4.
                    GameObject go = Child(c.gameObject, comp + i, comp);
                    // Filled before it is stored, so the slot's own fields are set by the time the
                    // row receives it.
                    EngineLoop.FillPlaceholders(go);
                    a.SetValue(go.GetComponent(t), i);
                }
                return a;
            };
        }
    }
}
