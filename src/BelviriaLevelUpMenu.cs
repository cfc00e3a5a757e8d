/*
 * Shows the level-up dialog for a new player level and grants that level's rewards. Activate looks
 * up the village upgrade entry for the level and spawns one reward item per reward from the "Game"
 * pool, adding the same items to the player's inventory. It then saves, refreshes whichever
 * player-info views exist, plays the level-up sound, advances the level achievement, and
 * broadcasts feature unlocks at levels 3 to 5. Deactivate returns the reward items to the pool,
 * starts the tutorial tied to levels 4 and 5, and may reopen the current level info on the map.
 */
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaLevelUpMenu : BelviriaCustomDialog {
    public Transform rewardItemRoot;
    public Transform dropsTF;
    public TMPro.TextMeshProUGUI levelText;
    SOVillageData currentVillageData;
    BelviriaVillageUpgradeData currentVillageUpgradeData;
    SpawnPool gamePool;

    public AudioClip levelUpSfx;
    /// <summary>
    /// Kept from Activate so Deactivate can pick the tutorial for the level that was shown.
    /// </summary>
    private int playerLevel;

    private List<BelviriaRewardItem> rewardItems = new List<BelviriaRewardItem>();

    public void Activate(int level) {
        base.Activate();
        playerLevel = level;
        gamePool = PoolManager.Pools["Game"];
        currentVillageData = SOGameDatabase.core.villageData;
        currentVillageUpgradeData = currentVillageData.GetVillageUpgradeData(level);
        levelText.text = level.ToString();
        // Rewards are granted and saved here, when the dialog opens, not when it closes.
        DisplayLoots();

        if(BelviriaResource.core != null ) {
            BelviriaResource.core.PlaySE(levelUpSfx);
        }

        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        // Passes the level itself as the progress value, so reaching level 6 reports 6.
        playerData.ProgressAchievement("acv_ply_level", playerLevel, 0);

        if ( level == 3) {
            BelviriaNotificationBroadcastMgr.core.RequestBroadcast("Daily Rewards Unlocked!");
            BelviriaNotificationBroadcastMgr.core.RequestBroadcast("Mailbox Unlocked!");
            BelviriaNotificationBroadcastMgr.core.RequestBroadcast("Spin Wheel Unlocked!");
        }
        else if ( level == 4 ) {
            BelviriaNotificationBroadcastMgr.core.RequestBroadcast("VIP Menu Unlocked!");
        }
        else if ( level == 5 ) {
            BelviriaNotificationBroadcastMgr.core.RequestBroadcast("Gacha Menu Unlocked!");
        }
    }

    public override void Deactivate() {
        RemoveAllLoots();
        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
        if ( playerLevel == 4 ) {
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial20");
        }
        else if ( playerLevel == 5 ) {
            BelviriaMenuEvents.core.ExecuteEvent("TutorialGacha01");
        }

        // This runs only when the map controller exists and is in the middle of triggering the
        // next-level menu, and 0.5f is passed through unchanged.
        if(BelviriaMapLevelSelectionController.core != null && BelviriaMapLevelSelectionController.core.IsTriggeringNextLevelMenu) {
            BelviriaMapLevelSelectionController.core.ShowCurrentLevelInfo( 0.5f );
        }
        // base.Deactivate runs last, after the cleanup and the follow-up events.
        base.Deactivate();
    }

    private void DisplayLoots() {
        // A null or empty reward list spawns nothing and skips the save and the refreshes.
        if(currentVillageUpgradeData.upgradeRewards != null ) {
            int count = currentVillageUpgradeData.upgradeRewards.Length;
            if ( count > 0) {
                BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

                rewardItems.Clear();
                for ( int i = 0; i < count; i++ ) {
                    BelviriaMaterialData matData = currentVillageUpgradeData.upgradeRewards[i];
                    int quantity = matData.quantity;
                    BelviriaRewardItem rewardItem = (gamePool.Spawn(rewardItemRoot)).GetComponent<BelviriaRewardItem>();
                    rewardItem.SetItemData(matData.item, quantity, false, 0);
                    rewardItem.transform.SetParent(dropsTF , false);

                    Vector3 pos = rewardItem.transform.localPosition;
                    pos.z = 0;
                    rewardItem.transform.localPosition = pos;
                    rewardItem.transform.localScale = Vector3.one;

                    rewardItems.Add(rewardItem);

                    //if playerData doesn't have the item, add it to the inventory/backpack
                    playerData.GetNewItemData(matData.item.id , quantity);
                }
                // Saves once after all rewards are added, rather than once per item.
                playerData.SaveAllItems();

                // Each refresh is skipped when that view is not currently set.
                if ( BelviriaMainController.core != null ) {
                    BelviriaMainController.core.RefreshPlayerInfo();
                }

                if ( BelviriaMapLevelSelectionController.core != null ) {
                    BelviriaMapLevelSelectionController.core.RefreshPlayerInfo();
                }

                if ( BelviriaMenuGameOver.core != null ) {
                    BelviriaMenuGameOver.core.RefreshPlayerInfo();
                }
            }
        }
    }

    public void RemoveAllLoots() {
        while(rewardItems.Count > 0 ) {
            // Items the pool no longer tracks are only dropped from the list, without being
            // despawned or detached.
            if ( gamePool.IsSpawned(rewardItems[0].transform) ) {
                gamePool.Despawn(rewardItems[0].transform);
                rewardItems[0].transform.SetParent(null, false);
            }
            rewardItems.RemoveAt(0);
        }
        rewardItems.Clear();
    }
}
