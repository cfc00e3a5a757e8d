// The host's table: the shop and reward menus (black market, trade store, VIP and premium shops, gacha and its chest
// scene, roulette and double spin, daily rewards, mailbox, achievements): their tabs, the parts of each menu prefab
// that the code reaches, and the spin wheel's slots (the database's Data/SpinWheel/spin_1..8).
using System;
using HGC;
using UnityEngine;

namespace BelviriaHost
{
    public static partial class Scenes
    {
        static void AddShops()
        {
            // The row a menu last acted on is set at run time: the prefab leaves it empty (a blank row there would be
            // found as one of the list's rows).
            given["BelviriaMailBoxMenu.selectedCellView"] = None;
            given["BelviriaAchievementMenu.selectedCellView"] = None;

            // The tabs of each menu, as children, in the order the code indexes them.
            given["BelviriaBlackMarketMenu.allTabs"] = Tabs<BelviriaTabListBlackMarket>(1);
            given["BelviriaTradeStoreMenu.allTabs"] = Tabs<BelviriaTabListTradeStore>(1);
            given["BelviriaMenuGachaShop.allTabs"] = Tabs<BelviriaTabListGacha>(1);
            // VIP shop: one-time packs, VIP, SVIP.
            given["BelviriaVIPShopMenu.allTabs"] = Tabs<BelviriaTabListVIPShop>(3, (t, i) => t.vipType = (VIPType)i);
            // Premium shop: tabs 0/1/2 are the "more diamonds/gold/goods" buttons' tabs.
            var premiumTabs = new[] { ItemSubCategory.Diamonds, ItemSubCategory.Golds, ItemSubCategory.Energy };
            given["BelviriaPremiumShopMenu.allTabs"] = Tabs<BelviriaTabListPremiumShop>(3, (t, i) => t.itemSubCategory = premiumTabs[i]);
            given["BelviriaAchievementMenu.allTabs"] = Tabs<BelviriaTabListAchievement>(2, (t, i) => t.achievementSeason = (AchievementSeason)i);

            // Timers of their own (a blank one could be another menu's or the energy's, where the scene holds one).
            given["BelviriaBlackMarketMenu.timeSync"] = c => Part(c, "timeSync", "BelviriaTimeSync");
            given["BelviriaMailBoxCellView.timeSync"] = c => Part(c, "timeSync", "BelviriaTimeSync");
            given["BelviriaSpinWheelTimeSync.timeSync"] = c => c.GetComponent<BelviriaTimeSync>() ?? c.gameObject.AddComponent<BelviriaTimeSync>();

            // A row's "purchased" text sits on its purchased panel, shown with it.
            given["BelviriaVIPShopCellView.purchasedText"] = c => On(((BelviriaVIPShopCellView)c).purchasedPanelGO, "purchasedText", "TextMeshProUGUI");
            given["BelviriaPremiumShopCellView.purchasedText"] = c => On(((BelviriaPremiumShopCellView)c).purchasedPanelGO, "purchasedText", "TextMeshProUGUI");

            given["BelviriaVIPShopMenu.itemRewardListRoot"] = One("ItemRewardList", "RectTransform", "BelviriaItemRewardList");
            given["BelviriaAchievementMenu.itemRewardListRoot"] = One("ItemRewardList", "RectTransform", "BelviriaItemRewardList");

            // Gacha: the chest scene is a hidden panel of the menu; its chest's animation event calls ChestRewardAnimation.
            given["BelviriaMenuGachaShop.gachaScene"] = c => Hidden(Part(c, "gachaScene", "RectTransform", "BelviriaGachaSceneAnimation"));
            // The chest's open clip (half a second) calls its animation event ExecuteItem at its end.
            given["BelviriaGachaSceneAnimation.gachaAnimator"] = c =>
            {
                GameObject chest = Part(c, "chest", "RectTransform", "Animator", "ChestRewardAnimation");
                chest.GetComponent<Animator>().AddClipEvent("OpenChest", 0.5f, "ExecuteItem");
                return chest;
            };
            given["ChestRewardAnimation.gachaScene"] = c => c.GetComponentInParent<BelviriaGachaSceneAnimation>();
            given["BelviriaGachaSceneAnimation.rewardItemRoot"] = One("RewardItem", "RectTransform", "BelviriaRewardItem");

            // Roulette: the wheel with its 8 slots, and the double spin offer (hidden).
            given["BelviriaRouletteMenu.spiningWheel"] = c =>
            {
                var menu = (BelviriaRouletteMenu)c;
                menu.IsDoubleSpinEnable = true;
                Part(c, "title", "RectTransform", "BelviriaRouletteText");
                var wheel = Part(c, "wheel", "RectTransform", "BelviriaRouletteSpiningWheel").GetComponent<BelviriaRouletteSpiningWheel>();
                // 8 slots of 45 degrees; a spin starts at 600 degrees a second and slows to a stop in 4 seconds (1200 degrees)
                wheel.pieAngle = 45f;
                wheel.radius = 300f;
                wheel.force = 600f;
                wheel.decrementForce = 150f;
                return wheel;
            };
            given["BelviriaRouletteSpiningWheel.items"] = c =>
            {
                var items = new BelviriaRouletteItem[8];
                for (int i = 0; i < items.Length; i++)
                {
                    GameObject go = Child(c.gameObject, "spin_" + (i + 1), "RectTransform", "BelviriaRouletteItem");
                    (items[i] = go.GetComponent<BelviriaRouletteItem>()).spinWheelData = Resources.Load<SOSpinWheelData>("Data/SpinWheel/spin_" + (i + 1));
                    EngineLoop.FillPlaceholders(go);
                }
                return items;
            };
            given["BelviriaRouletteMenu.doubleSpinDialog"] = c => Hidden(Part(c, "doubleSpin", "RectTransform", "BelviriaGameDoubleSpin"));
            given["BelviriaGameDoubleSpin.rouletteSpin"] = c => c.GetComponentInParent<BelviriaRouletteMenu>();

            // The buttons that the menus and rows turn off or hide; a day card's claim button hands its card to the menu.
            WireAll(new[,]
            {
                { "BelviriaAchievementCellView.claimButton", "OnClaimButtonClicked" }, { "BelviriaMailBoxCellView.claimButton", "OnClaimButtonClicked" },
                { "BelviriaBlackMarketCellView.buyButton", "OnBuyButtonClicked" },
                { "BelviriaGachaCellView.buyButton", "OnBuyButtonClicked" }, { "BelviriaGachaCellView.optionalBuyBtn", "OnBuyButtonClicked" },
                { "BelviriaGachaSceneAnimation.chestButton", "OnChestClicked" }, { "BelviriaGachaSceneAnimation.backButton", "Deactivate" },
                { "BelviriaRouletteMenu.spinBtn", "Spin" }, { "BelviriaRouletteMenu.closeBtn", "OnCloseBtnTriggered" },
            });
            given["BelviriaDailyRewardsItem.claimBtn"] = Wired("claimBtn", "GetReward", target: Holder<BelviriaGameDailyRewards>(), argument: c => c);

            // Daily rewards: the 7 day cards ("day1".."day7") and the claim dialog (hidden).
            given["BelviriaGameDailyRewards.rewardsItem"] = c =>
            {
                var items = new BelviriaDailyRewardsItem[BelviriaGameDailyRewards.MAX_DAYS];
                for (int i = 0; i < items.Length; i++)
                    items[i] = Part(c, "day" + (i + 1), "RectTransform", "BelviriaDailyRewardsItem").GetComponent<BelviriaDailyRewardsItem>();
                return items;
            };
            given["BelviriaGameDailyRewards.dailyRewardConfirmDialog"] = c => Hidden(Part(c, "dailyRewardConfirm", "RectTransform", "BelviriaDoubleRewardNotif"));
            // Its rows: the claim in each, and the double (after an ad) in the two-button row, shown while an ad is ready.
            given["BelviriaDoubleRewardNotif.singleButton"] = Row("singleButton", Holder<BelviriaGameDailyRewards>(), ("ExecuteGetReward", 0));
            given["BelviriaDoubleRewardNotif.twoButton"] = Row("twoButton", Holder<BelviriaGameDailyRewards>(), ("ExecuteGetReward", 0), ("DoubleRewardAccepted", null));
        }

        /// <summary>n tab children of the menu, each set up by setup(tab, index).</summary>
        static Func<Component, object> Tabs<T>(int n, Action<T, int> setup = null) where T : Component
        {
            return c =>
            {
                var tabs = new T[n];
                for (int i = 0; i < n; i++)
                {
                    GameObject go = Child(c.gameObject, "tab" + i, "RectTransform", typeof(T).Name);
                    tabs[i] = go.GetComponent<T>();
                    if (setup != null) setup(tabs[i], i);
                    EngineLoop.FillPlaceholders(go);
                }
                return tabs;
            };
        }

        /// <summary>A child of the component's object with those components, its own fields filled.</summary>
        static GameObject Part(Component c, string name, params string[] components)
        {
            return On(c.gameObject, name, components);
        }

        static GameObject On(GameObject parent, string name, params string[] components)
        {
            GameObject go = Child(parent, name, components);
            EngineLoop.FillPlaceholders(go);
            return go;
        }

        static GameObject Hidden(GameObject go)
        {
            go.SetActive(false);
            return go;
        }
    }
}
