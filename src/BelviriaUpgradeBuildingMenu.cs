/*
 * Shows a building's upgrade panel: a preview copy of the building at its current level, name and
 * level text, the materials and gold the next level costs, the current level's drops and gold
 * income, and either a restock countdown or an upgrade countdown. Activate caches the UI pool and
 * calls InitUI, which reads the building's data and save record, rebuilds the panel through
 * UpdateBuildingInfo, and then re-arms the shared timeSync from either the building's upgrade
 * timer or its restock timer, picking the tick callback that matches. Confirmation dialogs lead to
 * ProcessUpgrade, which spends materials and gold and hands the building to the main controller,
 * or to ProcessSpeedUp, which spends diamonds and force-finishes both timers. UpgradeFinish then
 * plays effects and rebuilds the panel. Spawned rows and the preview live in two lists and one
 * field, and Deactivate destroys them.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using HGC;
using CodeStage.AntiCheat.ObscuredTypes;
using PathologicalGames;

public class BelviriaUpgradeBuildingMenu : BelviriaMenu {
    [Header("Building Info")]
    public TextMeshProUGUI buildingName;
    public TextMeshProUGUI buildingLevel;
    public TextMeshProUGUI buildingRestockingInfo;
    public TextMeshProUGUI buildingCurrentRestockTimeInfo;
    public TextMeshProUGUI upgradeTimeText;

    [Header("Requirement Stuff")]
    public GameObject upgradeContainer;
    public GameObject upgradeLoadingTimeContainer;
    public GameObject upgradeLoadingReqContainer;
    public BelviriaBuildingUpgradeReqItem reqItemGO;
    public Transform requirementItemParent;
    public Image upgradeLoadingBar;
    public TextMeshProUGUI upgradeLoadingTimeText;
    public Button upgradeBtn;
    public Image upgradeBtnIcon;
    public TextMeshProUGUI upgradeBtnText;
    public Button upgradeSpeedUpBtn;
    public Image upgradeSpeedUpBtnIcon;
    public TextMeshProUGUI upgradeSpeedUpBtnText;
    public TextMeshProUGUI upgradeSpeedUpPriceText;

    [Header("Drop Stuff")]
    public BelviriaBuildingUpgradeDropItem dropItemGO;
    public Transform dropItemParent;

    [Header("Building Display")]
    public Transform displayParent;

    /// <summary>
    /// One row per upgrade material of the next level that has a non-null item, in material order.
    /// ProcessUpgrade pairs entry i with material i.
    /// </summary>
    public List<BelviriaBuildingUpgradeReqItem> buildingReqItems = new List<BelviriaBuildingUpgradeReqItem>();
    public List<BelviriaBuildingUpgradeDropItem> buildingDropItems = new List<BelviriaBuildingUpgradeDropItem>();

    /// <summary>
    /// The live building in the world that the panel describes. UpgradeBuildingFinish replaces it
    /// with the main controller's building for the same save id.
    /// </summary>
    private BelviriaBuilding curRootBuilding;
    /// <summary>
    /// Only its id is read here, to look the building up again after an upgrade finishes.
    /// </summary>
    private BelviriaSavePlayer.BuildingSaveData currentBuildingSaveData;
    private SOBuildingData currentBuildingData;
    /// <summary>
    /// A preview instance parented under displayParent on the UI layer. Every rebuild destroys it
    /// and makes a new one.
    /// </summary>
    private BelviriaBuilding currentDisplayedBuilding;
    public Transform upgradeParticle;
    public Transform upgradeParticleParent;
    public TextMeshProUGUI upgradeHeaderLabel;
    public TextMeshProUGUI upgradeLabel;
    /// <summary>
    /// The displayed level plus one. It is set only when an upgrade block is shown. ProcessUpgrade
    /// uses it as a 1-based index into upgradeData, and it also sets the preview level and feeds
    /// the achievement checks.
    /// </summary>
    private int nextUpgradeLevel;

    private SpawnPool uiPool;
    /// <summary>
    /// Set when the crafting menu is opened for a material, so OnEnable refreshes the panel once
    /// when the player comes back.
    /// </summary>
    private bool IsFromCraftingMenu;
    /// <summary>
    /// A single countdown shared by both modes. InitUI decides whether it tracks the restock or the
    /// upgrade and which callbacks it fires.
    /// </summary>
    public BelviriaTimeSync timeSync;


    public override void Init() {
        base.Init();
    }

    public void Activate(BelviriaBuilding building, GameObject lastActiveGO) {
        base.Activate(lastActiveGO, true);
        // The pool is looked up once and cached. UpgradeBuildingFinish spawns from it, so Activate
        // must have run before an upgrade can finish on this panel.
        if (uiPool == null) {
            uiPool = PoolManager.Pools["Game"];
        }
        InitUI(building);
    }

    private void InitUI(BelviriaBuilding building) {
        curRootBuilding = building;
        currentBuildingData = curRootBuilding.buildingData;
        currentBuildingSaveData = BelviriaUserData.GetSelectedPlayerData().GetSavedBuildingData(curRootBuilding);
        IsFromCraftingMenu = false;
        UpdateBuildingInfo();
        // The timer is detached first so callbacks armed for a previously shown building stop
        // before new ones are set.
        timeSync.DeInitialized();
        // A positive upgrade timeElapsed marks an upgrade in progress. The value counts down as
        // remaining time, since the bar fills with 1 minus it over the total.
        if (building.upgradeTimeSync.timeElapsed > 0f) {
            // Upgrade mode copies the building's upgrade timer plus one, ticks
            // UpdateCurrentUpgradeTimeInfo and finishes with UpgradeFinish.
            timeSync.Initialize(building.upgradeTimeSync.timeElapsed + 1, building.upgradeTimeSync.GetEncodedCurrentTime(),false, null,null, UpdateCurrentUpgradeTimeInfo, UpgradeFinish);
            // Catching the timer up to now gives a current remaining time, so the speed-up price
            // is right before the first tick arrives.
            float timeElapsed = timeSync.CalculateElapsedBasedOnLastTimeDate();
            upgradeSpeedUpPriceText.text = BelviriaGameData.GetDiamondPriceBasedOnTime(timeElapsed).ToString();
            UIUpgradeMode(true);
        }
        else {
            // Restock mode mirrors the building's restock timer and ticks the "Restocking in"
            // line. It has no finish callback.
            timeSync.Initialize(building.timeSync.timeElapsed, building.timeSync.GetEncodedCurrentTime(),false,null,null, UpdateCurrentRestockTimeInfo, null);
            timeSync.CalculateElapsedBasedOnLastTimeDate();
            UIUpgradeMode(false);
        }
    }

    /// <summary>
    /// true shows the progress bar and speed-up button and hides the upgrade button, restock line,
    /// requirement list and upgrade time. false reverses each of these except upgradeTimeText,
    /// whose visibility UpdateBuildingInfo decides.
    /// </summary>
    private void UIUpgradeMode(bool cond) {
        if (cond) {
            upgradeSpeedUpBtn.gameObject.SetActive(true);
            upgradeBtn.gameObject.SetActive(false);
            buildingCurrentRestockTimeInfo.gameObject.SetActive(false);
            upgradeLoadingReqContainer.SetActive(false);
            upgradeLoadingTimeContainer.SetActive(true);
            upgradeTimeText.gameObject.SetActive(false);
        }
        else {
            upgradeSpeedUpBtn.gameObject.SetActive(false);
            upgradeBtn.gameObject.SetActive(true);
            buildingCurrentRestockTimeInfo.gameObject.SetActive(true);
            upgradeLoadingReqContainer.SetActive(true);
            upgradeLoadingTimeContainer.SetActive(false);
            upgradeBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// OnEnable runs whenever the panel object becomes active. The flag limits the rebuild to a
    /// return from crafting, so newly crafted quantities appear.
    /// </summary>
    private void OnEnable() {
        if (IsFromCraftingMenu) {
            IsFromCraftingMenu = false;
            UpdateBuildingInfo();
        }
    }

    /// <summary>
    /// Finish callback of the panel's timer. UpgradeBuildingFinish swaps curRootBuilding for the
    /// upgraded building before InitUI reads it, and InitUI makes a new preview, which the last
    /// call animates.
    /// </summary>
    private void UpgradeFinish() {
        Debug.Log("Should be called !!");
        UIUpgradeMode(false);
        UpgradeBuildingFinish();
        InitUI(curRootBuilding);
        AnimateCurrentDisplayedBuilding();
    }

    private void UpdateBuildingInfo() {
        
        // Runs on every rebuild, including the one after each single-item diamond purchase.
        Resources.UnloadUnusedAssets();

        if (currentBuildingData != null) {
            RemoveCurrentDisplayedBuilding();
            SOBuildingData selBuildingData = currentBuildingData;

            // Building levels are 1-based and upgradeData is 0-based, so level 3 reads index 2. A
            // new building always reads index 0.
            int selBuildingUpgradeLevel = curRootBuilding.level - 1;
            if (curRootBuilding.IsNewbuilding) {
                selBuildingUpgradeLevel = 0;
                upgradeLabel.text = "Constructing";
                upgradeHeaderLabel.text = "Construct Building";
            }
            else {
                upgradeLabel.text = "Upgrading";
                upgradeHeaderLabel.text = "Upgrade Building";
            }
            // The preview shows the current level's model, not the next level's.
            currentDisplayedBuilding = Instantiate(selBuildingData.upgradeData[selBuildingUpgradeLevel].buildingObject).GetComponent<BelviriaBuilding>();
            if (currentDisplayedBuilding != null && selBuildingData != null) {
                currentDisplayedBuilding.DeactivateCollider();
                currentDisplayedBuilding.transform.SetParent(displayParent, false);
                currentDisplayedBuilding.transform.localPosition = selBuildingData.buildingDisplayOffset;
                // 80 is the preview's resting scale. The finish animation grows it to 100 and
                // bounces it back to 80.
                currentDisplayedBuilding.transform.localScale = new Vector3(80, 80, 80);
                currentDisplayedBuilding.level = curRootBuilding.level;
                // The preview is put on the UI layer so it is drawn with the menu rather than the
                // world.
                currentDisplayedBuilding.SetLayer(LayerMask.NameToLayer("UI"));
                string newText = string.Empty;
                string newStrNextLevel = string.Empty;
                // A new building gets a yellow "(NEW)" after its name. A building that is
                // upgrading gets the next level in green, so level 2 reads "2 > 3".
                if (curRootBuilding.IsUpgrading || curRootBuilding.IsNewbuilding) {
                    if (curRootBuilding.IsNewbuilding) {
                        newText = "<color=#FFFF00FF> (NEW)</color>";
                    }
                    else {
                        newStrNextLevel = "<color=#00FF00FF> > " + (currentDisplayedBuilding.level + 1).ToString() + "</color>";
                    }

                }
                buildingName.text = HinolanguageMgr.core.GetTranslateFromID(currentBuildingData.id, "BUILDING") + newText;
                // Level 0, as on a new building, is shown as 1.
                buildingLevel.text = HinolanguageMgr.core.GetTranslateFromID("level", "GLOBAL") + " " +
                    (currentDisplayedBuilding.level != 0 ? currentDisplayedBuilding.level : 1).ToString() + newStrNextLevel;
                RemoveCurrentDisplayedDropItem();
                BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();
                // This is the current level's data. It drives the drop rows and the restock text,
                // while the requirement block reads the next level.
                BelviriaBuildingUpgradeData selectedBuildingLevelData = currentBuildingData.upgradeData[selBuildingUpgradeLevel];

                #region REQUIREMENT ITEM STUFF
                RemoveCurrentDisplayedRequirementItem();
                // The block is shown only while another level exists. With 5 entries and level 5
                // it is hidden.
                if (currentDisplayedBuilding.level < currentBuildingData.upgradeData.Length) {
                    upgradeContainer.SetActive(true);
                    nextUpgradeLevel = currentDisplayedBuilding.level + 1;
                    // The next level's data sits at index nextUpgradeLevel - 1, which equals the
                    // displayed level. Level 2 gives nextUpgradeLevel 3 and index 2.
                    BelviriaBuildingUpgradeData tempSelectedBuildingNextLevelUpgradeData = currentBuildingData.upgradeData[nextUpgradeLevel - 1];
                    upgradeBtnText.text = tempSelectedBuildingNextLevelUpgradeData.goldPrice.ToString();
                    upgradeBtnText.ConvertToMoneyFormat();
                    // With no materials array the upgrade button stays disabled and the time text
                    // is hidden, whatever the gold.
                    if (tempSelectedBuildingNextLevelUpgradeData.upgradeMaterials != null) {
                        int maxReqItem = tempSelectedBuildingNextLevelUpgradeData.upgradeMaterials.Length;
                        // Starts enabled. Any material the player is short on, or too little gold,
                        // turns it off.
                        bool shouldButtonInteract = true;
                        float playerCurrentGoldAmount = saveData.golds;
                        for (int i = 0; i < maxReqItem; i++) {
                            // Info
                            SOItemData selReqItemData = tempSelectedBuildingNextLevelUpgradeData.upgradeMaterials[i].item;
                            if (selReqItemData != null) {
                                BelviriaBuildingUpgradeReqItem newRI = Instantiate(reqItemGO);
                                newRI.transform.SetParent(requirementItemParent, false);
                                int selReqItemPlayerCurrentAmount = saveData.GetSavedItemQuantity(selReqItemData.id);
                                int selReqItemQuantityNeeded = tempSelectedBuildingNextLevelUpgradeData.upgradeMaterials[i].quantity;
                                newRI.item.sprite = selReqItemData.icon;
                                newRI.item.SetNativeSize();
                                newRI.itemName.text = selReqItemData.itemName;
                                newRI.diamondPrice = selReqItemData.diamondPrice;
                                // Clamped so a surplus shows a full bar. Having 3 of 2 gives 1.5,
                                // which becomes 1.
                                float ratio = (float)selReqItemPlayerCurrentAmount / (float)selReqItemQuantityNeeded;
                                if (ratio > 1) {
                                    ratio = 1;
                                }
                                newRI.quantBar.fillAmount = ratio;
                                // The owned count is red when short and green when enough,
                                // followed by "/needed".
                                if (selReqItemPlayerCurrentAmount < selReqItemQuantityNeeded) {
                                    newRI.itemReqStatus.text = "<color=#FF0000FF>" + selReqItemPlayerCurrentAmount + "</color>" +
                                    "/" + selReqItemQuantityNeeded;
                                }
                                else {
                                    newRI.itemReqStatus.text = "<color=#00FF00FF>" + selReqItemPlayerCurrentAmount + "</color>" +
                                    "/" + selReqItemQuantityNeeded;
                                }
                                newRI.buyBtnText.text = newRI.diamondPrice.ToString();
                                newRI.itemData = selReqItemData;
                                // Rows report clicks through these delegates.
                                // RemoveCurrentDisplayedRequirementItem clears them before
                                // destroying the row.
                                newRI.OnDiamondClickTriggered = OnDiamondReqItemTriggered;
                                newRI.OnCraftClickTriggered = OnCraftReqItemTriggered;
                                buildingReqItems.Add(newRI);
                                // A short material offers crafting only if its item has a
                                // non-empty crafting requirement. Otherwise it offers a diamond
                                // purchase. A sufficient material shows a checkmark instead of
                                // either button.
                                if (selReqItemPlayerCurrentAmount < selReqItemQuantityNeeded) {
                                    shouldButtonInteract = false;
                                    //recalculate to insufficent button
                                    if (newRI.itemData.craftingRequirement == null) {
                                        newRI.craftBtn.gameObject.SetActive(false);
                                        newRI.buyBtn.gameObject.SetActive(true);
                                    }
                                    else if (newRI.itemData.craftingRequirement.Length > 0) {
                                        newRI.craftBtn.gameObject.SetActive(true);
                                        newRI.buyBtn.gameObject.SetActive(false);
                                    }
                                    else {
                                        newRI.craftBtn.gameObject.SetActive(false);
                                        newRI.buyBtn.gameObject.SetActive(true);
                                    }
                                    newRI.checkImg.gameObject.SetActive(false);
                                }
                                else {
                                    //recalculate to sufficent button
                                    newRI.buyBtn.gameObject.SetActive(false);
                                    newRI.craftBtn.gameObject.SetActive(false);
                                    newRI.checkImg.gameObject.SetActive(true);
                                }
                            }
                        }
                        // Gold is checked once after the loop, against the next level's gold
                        // price.
                        if (playerCurrentGoldAmount < tempSelectedBuildingNextLevelUpgradeData.goldPrice) {
                            shouldButtonInteract = false;
                        }
                        upgradeBtn.interactable = shouldButtonInteract;
                        upgradeTimeText.gameObject.SetActive(true);
                    }
                    else {
                        upgradeBtn.interactable = false;
                        upgradeTimeText.gameObject.SetActive(false);
                    }
                    // The time text is filled even when it was hidden above.
                    upgradeTimeText.text = "Upgrade Time : " + BelviriaMath.GetSmartElapsedWithTimeFormat(tempSelectedBuildingNextLevelUpgradeData.upgradeTime, true);
                }
                else {
                    upgradeContainer.SetActive(false);
                }
                #endregion

                #region DROP ITEM & COMPLETE REWARD
                // A gold drop does not get a row. Its quantity times 50 becomes the income shown
                // in the restock line, so quantity 4 reads "Earns 200 Gold". If there are several
                // gold entries, the last one wins.
                int goldsFromCompleteBuilding = 0;
                if (selectedBuildingLevelData.drops != null) {
                    int maxDropItem = selectedBuildingLevelData.drops.Length;
                    BelviriaSavePlayer sp = BelviriaUserData.GetSelectedPlayerData();
                    for (int i = 0; i < maxDropItem; i++) {
                        // Info
                        SOItemData selDropItemData = selectedBuildingLevelData.drops[i].item;
                        if (selDropItemData != null) {
                            if (selDropItemData.subCategory == ItemSubCategory.Golds) {
                                goldsFromCompleteBuilding = selectedBuildingLevelData.drops[i].quantity * 50;
                            }
                            else {
                                BelviriaBuildingUpgradeDropItem newRI = Instantiate(dropItemGO);
                                newRI.transform.SetParent(dropItemParent, false);
                                newRI.item.sprite = selDropItemData.icon;
                                newRI.item.SetNativeSize();
                                newRI.itemName.text = selDropItemData.itemName;
                                newRI.itemData = selDropItemData;
                                // A drop quantity of 0 is shown as 1.
                                newRI.SetQuantity(selectedBuildingLevelData.drops[i].quantity != 0 ? selectedBuildingLevelData.drops[i].quantity : 1);
                                newRI.SetLocked(false);
                                buildingDropItems.Add(newRI);
                            }
                        }
                    }
                }

                buildingRestockingInfo.text = "Earns " + ((double)goldsFromCompleteBuilding).ShortNotation(false) + " Gold every " +
                    BelviriaMath.GetSmartElapsedWithTimeFormat(selectedBuildingLevelData.restockTime, true);
                #endregion
                // Fills the restock line from the timer's current value right away, without
                // waiting for a tick.
                UpdateCurrentRestockTimeInfo();
            }
        }
    }

    /// <summary>
    /// Tick callback in restock mode.
    /// </summary>
    private void UpdateCurrentRestockTimeInfo() {
        buildingCurrentRestockTimeInfo.text = "Restocking in " +
           BelviriaMath.GetSmartElapsedWithTimeFormat(timeSync.timeElapsed, true);
    }

    /// <summary>
    /// Tick callback in upgrade mode. With a total of 600 and 150 remaining, the bar shows 0.75.
    /// The speed-up price follows the remaining time.
    /// </summary>
    private void UpdateCurrentUpgradeTimeInfo() {
        upgradeLoadingTimeText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(timeSync.timeElapsed, true);
        upgradeLoadingBar.fillAmount = 1f - (timeSync.timeElapsed / curRootBuilding.upgradeTimeSync.totalTime);
        upgradeSpeedUpPriceText.text = BelviriaGameData.GetDiamondPriceBasedOnTime(timeSync.timeElapsed).ToString();
        // Puts UpgradeFinish back as the finish callback if the timer has none, so the panel still
        // rebuilds when the upgrade ends.
        if (timeSync.finishCallback == null) {
            timeSync.SetFinishCallback(UpgradeFinish);
        }
    }

    /// <summary>
    /// Affordability is only checked here to choose a dialog. ProcessSpeedUp prices it again on
    /// confirm, because the timer keeps running while the dialog is open.
    /// </summary>
    public void OnSpeedUpUpgradeBuilding() {
        BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();
        if ((float)saveData.diamonds >= BelviriaGameData.GetDiamondPriceBasedOnTime(timeSync.timeElapsed)) {
            BelviriaDialogController.core.AddDialog(2, string.Empty,
                  "Speed Up Now?", 2, ProcessSpeedUp, null, "Ok", "Cancel");
        }
        else {
            BelviriaDialogController.core.AddDialog(2, string.Empty,
                "Insufficient Diamonds!\nGo to Premium Shop?", 2, BelviriaMainController.core.OnMoreDiamondBtnTriggered, null, "Ok", "Cancel");
        }
        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    private void ProcessSpeedUp() {
        BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();
        int priceNeeded = BelviriaGameData.GetDiamondPriceBasedOnTime(timeSync.timeElapsed);
        if ((float)saveData.diamonds >= priceNeeded) {
            // Diamonds are held as ObscuredFloat, so the value is cast to float, reduced and cast
            // back before saving.
            saveData.diamonds = (ObscuredFloat)((float)saveData.diamonds - priceNeeded);
            saveData.SaveDiamond();
            BelviriaMainController.core.RefreshPlayerInfo();
            // Both the building's own timer and the panel's copy are finished. The panel's copy
            // holds UpgradeFinish as its finish callback.
            curRootBuilding.upgradeTimeSync.ForceFinish();
            timeSync.ForceFinish();
        }
        else {
            BelviriaDialogController.core.AddDialog(2, string.Empty,
               "Insufficient Diamonds!\nGo to Premium Shop?", 2, BelviriaMainController.core.OnMoreDiamondBtnTriggered, null, "Ok", "Cancel");
        }
    }

    /// <summary>
    /// Only asks for confirmation. The spending happens in ProcessUpgrade.
    /// </summary>
    public void OnUpgradeBuilding() {
        BelviriaDialogController.core.AddDialog(2, string.Empty,
                    "Upgrade this building?", 2, ProcessUpgrade, null, "Ok", "Cancel");
        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }


    /// <summary>
    /// Confirm handler for the upgrade dialog. It reads the next level through the nextUpgradeLevel
    /// left by the last UpdateBuildingInfo, so the panel must have been built for this building
    /// first.
    /// </summary>
    private void ProcessUpgrade() {
        // Nothing is spent unless requirement rows were built for the current level, or the
        // displayed level needs no rows and its upgrade button is enabled.
        if (currentBuildingData != null && (buildingReqItems.Count > 0 || (currentDisplayedBuilding != null && upgradeBtn.interactable))) {
            BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();
            BelviriaBuildingUpgradeData tempSelectedBuildingNextLevelUpgradeData = currentBuildingData.upgradeData[nextUpgradeLevel - 1];
            int maxUpgradeMatReq = tempSelectedBuildingNextLevelUpgradeData.upgradeMaterials.Length;
            for (int i = 0; i < maxUpgradeMatReq; i++) {
                BelviriaMaterialData reqMat = tempSelectedBuildingNextLevelUpgradeData.upgradeMaterials[i];
                // A material is consumed only when its id matches the row at the same index.
                if (reqMat.item.id == buildingReqItems[i].itemData.id) {
                    saveData.UseItemData(reqMat.item.id, reqMat.quantity);
                }
            }
            // The next level's gold price is taken from saved gold, then gold and all items are
            // saved before the player info is refreshed.
            saveData.golds = (ObscuredFloat)((float)saveData.golds - tempSelectedBuildingNextLevelUpgradeData.goldPrice);
            saveData.SaveGold();
            saveData.SaveAllItems();
            BelviriaMainController.core.RefreshPlayerInfo();
            // Handing the building to the main controller is what starts its upgrade.
            BelviriaMainController.core.UpgradeBuilding(curRootBuilding);
            if (BelviriaServiceAnalytics.core != null) {
                BelviriaServiceAnalytics.core.Log("UpgradeBuilding_" + curRootBuilding.buildingData.id, "Debug");
            }
            // Deactivate clears the rows and the timer. nextUpgradeLevel is a field, so the
            // achievement checks below can still read it.
            Deactivate();
            saveData.ProgressAchievement("acv_bld_upgrade", 1, nextUpgradeLevel);
            // Only one platform achievement is reported per upgrade. Levels 5 and up report the 5
            // achievement, and levels 2 to 4 report the 2 achievement, so 3 reports the 2 one.
            if (nextUpgradeLevel >= 5) {
                if (BelviriaServiceCenter.core != null) {
                    BelviriaServiceCenter.core.ReportAchievement("ACHIEVEMENT_ID_BUILDING_UPGRADE_5");
                }
            }
            else if (nextUpgradeLevel >= 2) {
                if (BelviriaServiceCenter.core != null) {
                    BelviriaServiceCenter.core.ReportAchievement("ACHIEVEMENT_ID_BUILDING_UPGRADE_2");
                }
            }
        }
    }

    /// <summary>
    /// Any running tween on the preview is killed first so the 0.25 s grow to 100 starts cleanly.
    /// Its completion bounces the preview back to 80.
    /// </summary>
    private void AnimateCurrentDisplayedBuilding() {
        currentDisplayedBuilding.transform.DOKill();
        currentDisplayedBuilding.transform.DOScale(100f, 0.25f).OnComplete(UpgradeBuildingDisplayBackToNormal);
    }

    public void UpgradeBuildingFinish() {
        // The particle is placed at the anchor and then unparented while keeping its world
        // position, so it plays where the anchor was without being moved by the panel.
        Transform upgradeMissionParticle = uiPool.Spawn(upgradeParticle);
        upgradeMissionParticle.SetParent(upgradeParticleParent, false);
        upgradeMissionParticle.SetParent(null, true);

        // The preview switches to the level just reached.
        currentDisplayedBuilding.SetLevel(nextUpgradeLevel);
        // Fetches the building from the main controller by saved id, so later reads see the
        // upgraded building.
        curRootBuilding = BelviriaMainController.core.GetBuilding(currentBuildingSaveData.id);
        AnimateCurrentDisplayedBuilding();
        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySE(BelviriaResource.core.upgradeBuildingSfx);
        }
    }

    private void UpgradeBuildingDisplayBackToNormal() {
        currentDisplayedBuilding.transform.DOScale(80f, 0.5f).SetEase(Ease.OutBounce);
    }

    /// <summary>
    /// Each click buys one unit of the material at its diamond price. The item is added and saved
    /// and the panel rebuilt before the diamonds are taken and all data saved. A player with too
    /// few diamonds gets only the click sound.
    /// </summary>
    public void OnDiamondReqItemTriggered(BelviriaBuildingUpgradeReqItem reqItem) {
        if (reqItem.itemData != null) {
            BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();
            if ((float)saveData.diamonds >= reqItem.diamondPrice) {
                saveData.GetNewItemData(reqItem.itemData.id, 1);
                saveData.SaveAllItems();
                UpdateBuildingInfo();
                saveData.diamonds = (ObscuredFloat)((float)saveData.diamonds - reqItem.diamondPrice);
                saveData.SaveDiamond();
                BelviriaMainController.core.RefreshPlayerInfo();
                saveData.Save();
            }
            if (BelviriaResource.core != null) {
                BelviriaResource.core.PlaySelectSFX();
            }
        }
    }

    public void OnCraftReqItemTriggered(BelviriaBuildingUpgradeReqItem reqItem) {
        if (reqItem.itemData != null) {
            // The flag makes OnEnable rebuild the panel when the crafting menu returns here.
            IsFromCraftingMenu = true;
            GameObject craftMenuGO = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuCrafting,null);
            if (craftMenuGO != null) {
                BelviriaCraftingMenu craftMenu = craftMenuGO.GetComponent<BelviriaCraftingMenu>();
                craftMenu.IsLoadFromResource = true;
                craftMenu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuCrafting;
                // The crafting menu gets this panel's object as its return target and opens on the
                // clicked material.
                craftMenu.Activate(gameObject, reqItem.itemData.id);
            }
            if (BelviriaResource.core != null) {
                BelviriaResource.core.PlaySelectSFX();
            }
        }
    }

    /// <summary>
    /// Besides the base close, it destroys the preview and every row and detaches the timer, so
    /// nothing keeps ticking while the panel is closed.
    /// </summary>
    public override void Deactivate() {
        base.Deactivate();
        RemoveCurrentDisplayedBuilding();
        RemoveCurrentDisplayedRequirementItem();
        RemoveCurrentDisplayedDropItem();
        timeSync.DeInitialized();
    }

    /// <summary>
    /// Removes from the front until the list is empty, destroying each row's object.
    /// </summary>
    private void RemoveCurrentDisplayedDropItem() {
        while (buildingDropItems.Count > 0) {
            GameObject g = buildingDropItems[0].gameObject;
            buildingDropItems.RemoveAt(0);
            Destroy(g);
        }
    }

    private void RemoveCurrentDisplayedBuilding() {
        if (currentDisplayedBuilding != null) {
            currentDisplayedBuilding.transform.DOKill();
            Destroy(currentDisplayedBuilding.gameObject);
        }
        // Cleared even when nothing was there, so the next rebuild starts from an empty preview
        // slot.
        currentDisplayedBuilding = null;
    }

    /// <summary>
    /// Delegates are cleared before the destroy so a row that is still alive until Unity finishes
    /// destroying it cannot call back into the panel.
    /// </summary>
    private void RemoveCurrentDisplayedRequirementItem() {
        while (buildingReqItems.Count > 0) {
            buildingReqItems[0].OnDiamondClickTriggered = null;
            buildingReqItems[0].OnCraftClickTriggered = null;
            GameObject g = buildingReqItems[0].gameObject;
            buildingReqItems.RemoveAt(0);
            Destroy(g);
        }
    }

    protected override void DeactivateComplete() {
        base.DeactivateComplete();
    }

    protected override void DeactivateLastGO() {
        base.DeactivateLastGO();
    }
}
