/*
 * Grows a planted seed on a farm building and swaps the visible crop model as its timer runs.
 * Plant resets the shown stage, makes sure the "Game" pool is set and starts the timer, wiring
 * TickCallback and PayoutReady into timeSync. Each tick picks one of three crop stages from the
 * timer value and updates a floating progress label. When the payout is ready the label is
 * destroyed. CollectPayout despawns the crop, clears seedID and saves the building.
 */
using PathologicalGames;
using UnityEngine;

public class BelviriaBuildingFarm : BelviriaBuilding {
   public string seedID;

   /// <summary>
   /// -1 means no stage is shown, so the next tick always spawns a crop model.
   /// </summary>
   int currentSeedLevelIndex = -1;
   public Transform currentFarmSeed;

   float seedHarvestTime;
   float halfSeedHarvestTime;

   /// <summary>
   /// gamePool must be set here because TickCallback uses it without a null check.
   /// </summary>
   public void Plant (BelviriaSavePlayer.BuildingSaveData savData, string seedID) {
      this.currentSeedLevelIndex = -1;
      if (this.gamePool == null) {
         this.gamePool = PoolManager.Pools["Game"];
      }

      this.seedID = seedID;
      StartPayoutTimer(savData);
   }

   /// <summary>
   /// If the seed is not found, the previous harvest times stay in use. DeInitialized runs before
   /// Initialize so the timer restarts from the saved elapsed value and encrypted date.
   /// </summary>
   public override void StartPayoutTimer (BelviriaSavePlayer.BuildingSaveData savData) {
      SOFarmSeedData farmSeedData = SOGameDatabase.core.GetFarmSeedData(this.seedID);
      if (farmSeedData != null) {
         this.seedHarvestTime = (float)farmSeedData.harvestTime;
         this.halfSeedHarvestTime = this.seedHarvestTime * 0.5f;
      }

      timeSync.DeInitialized();
      timeSync.Initialize(savData.payoutElapsed, savData.encryptedDate, false, EnableCallback, DisableCallback, TickCallback, PayoutReady);
      float elapsed = timeSync.CalculateElapsedBasedOnLastTimeDate();

      timeSync.totalTime = this.seedHarvestTime;

      // The label is created once and reused across restarts.
      if (this.upgradeInfo == null) {
         upgradeInfo = Instantiate(BelviriaGameResource.core.buildingUpgradeInfo);
         upgradeInfo.timeLabel.text = BelviriaMath.GetSmartElapsedWithTimeFormat(elapsed, showSeconds: true);
         upgradeInfo.headLabel.text = "Harvest in :";
         upgradeInfo.timeBar.fillAmount = 0.0f;
      }

      if (this.upgradeInfo != null) {
         upgradeInfo.followTarget.SetTarget(renderer.gameObject);
      }

      // Zero elapsed counts as finished, so the payout is raised at once. Otherwise the elapsed
      // value is written into the save.
      if (elapsed == 0.0f) {
         this.PayoutReady();
      }
      else {
         IsPayoutReady = false;
         
         BelviriaSavePlayer ud = BelviriaUserData.GetSelectedPlayerData();
         if (ud != null) {
            ud.UpdateBuilding(this, elapsed, 0.0f);
            ud.SaveAllBuildings();
         }
      }
   }

   /// <summary>
   /// One last tick brings the crop model and bar in line with the final time before the label is
   /// destroyed.
   /// </summary>
   public override void PayoutReady () {
      this.TickCallback();
      base.PayoutReady();
      
      if (upgradeInfo != null) {
         Destroy(upgradeInfo.gameObject);
         upgradeInfo = null;
      }
   }

   public void TickCallback () {
      if (!string.IsNullOrEmpty(this.seedID)) {
         int levelIndex = -1;
         // For a 60 s harvest (half = 30), a timeElapsed of 45 gives stage 0, 20 gives stage 1 and
         // 0 gives stage 2, so the stage rises as timeElapsed falls.
         if (timeSync.timeElapsed == 0) {
            levelIndex = 2;
         }
         else if (timeSync.timeElapsed <= halfSeedHarvestTime) {
            levelIndex = 1;
         }
         else {
            levelIndex = 0;
         }

         // The crop is respawned only on a stage change, and the old model is despawned first if
         // the pool still owns it.
         if (this.currentSeedLevelIndex != levelIndex) {
            this.currentSeedLevelIndex = levelIndex;

            if (this.currentFarmSeed != null) {
               if (this.gamePool.IsSpawned(this.currentFarmSeed)) {
                  this.gamePool.Despawn(this.currentFarmSeed);
               }
               this.currentFarmSeed = null;
            }

            this.currentFarmSeed = gamePool.Spawn(BelviriaResource.core.GetSOFarmSeedData(this.seedID).farmSeedObjects[this.currentSeedLevelIndex].transform);
            this.currentFarmSeed.SetParent(this.renderer, false);

            Vector3 rendererLocalPos = this.lastRendererPosition * -1f;
            this.currentFarmSeed.localPosition = rendererLocalPos;
            this.currentFarmSeed.localScale = Vector3.one;
         }

         if (this.upgradeInfo != null) {
            upgradeInfo.timeLabel.text = BelviriaMath.GetSmartElapsedWithTimeFormat(timeSync.timeElapsed, showSeconds: true);
            // With 20 left of 60, the bar fills to 1 - 20/60 = 0.67.
            upgradeInfo.timeBar.fillAmount = 1 - (timeSync.timeElapsed / timeSync.totalTime);
         }

      }
   }

   public override void CollectPayout () {
      base.CollectPayout();

      // An empty seedID makes later ticks do nothing until Plant runs again.
      this.currentSeedLevelIndex = -1;
      if (this.currentFarmSeed != null) {
         if (this.gamePool.IsSpawned(this.currentFarmSeed)) {
            this.gamePool.Despawn(this.currentFarmSeed);
         }
         this.currentFarmSeed = null;
      }

      this.seedID = string.Empty;
      BelviriaSavePlayer ud = BelviriaUserData.GetSelectedPlayerData();
      if (ud != null) {
         ud.UpdateBuilding(this, 0f, 0.0f);
         ud.SaveAllBuildings();
      }
   }
}
