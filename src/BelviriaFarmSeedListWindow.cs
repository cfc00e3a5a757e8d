/*
 * Lists seeds for a farm building and plants the one the player picks. Activate stores the
 * building and loads the list; OnItemTriggered plants the seed, takes its gold price, saves the
 * player and closes the window through Deactivate.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaFarmSeedListWindow : BelviriaCustomDialog {

	public BelviriaFarmSeedScrollView scrollView;

	BelviriaBuilding currentSelectedFarmBuilding;

	public void Activate (BelviriaBuilding farmBuilding)
	{
		base.Activate ();

		currentSelectedFarmBuilding = farmBuilding;
		scrollView.LoadData ();
	}

	public override void Deactivate ()
	{
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}
		if (BelviriaMainController.core != null) {
			BelviriaMainController.core.InitAnimation ();
		}
		base.Deactivate ();
	}

	public void OnItemTriggered (BelviriaFarmSeedCellViewData data)
	{
		// Nothing happens unless the cell has seed data and the stored building is a farm.
		if (data.data != null) {
			if (currentSelectedFarmBuilding != null) {
				BelviriaBuildingFarm bsf = currentSelectedFarmBuilding as BelviriaBuildingFarm;
				if (bsf != null) {

					BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData ();


					// Both building timers are stopped before the save record is rewritten with
					// the seed's harvest time.
					currentSelectedFarmBuilding.timeSync.DeInitialized ();
					currentSelectedFarmBuilding.upgradeTimeSync.DeInitialized ();

					BelviriaSavePlayer.BuildingSaveData bSav = player.UpdateBuilding (currentSelectedFarmBuilding, (float)data.data.harvestTime, 0.0f);
					player.SaveAllBuildings ();

					bsf.Plant (bSav, data.data.id);

					// The seed's gold price is subtracted here with no balance check in this
					// method.
					player.golds -= data.data.goldPrice;
					player.SaveGold ();

					player.Save ();

					BelviriaMainController.core.RefreshPlayerInfo ();

					if (BelviriaResource.core != null) {
						BelviriaResource.core.PlayGetGoldSFX ();
					}


					// Closing the window also plays the select sound and restarts the main
					// controller's animation.
					Deactivate ();
					if (BelviriaServiceAnalytics.core != null) {
						BelviriaServiceAnalytics.core.Log ("PlantSeed_" + data.data.id, "Debug");
					}
				}
			}
		}

	}


}
