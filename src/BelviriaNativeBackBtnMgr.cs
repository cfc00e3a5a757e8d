using UnityEngine;

/// <summary>
/// Handles the Escape key, which Unity also reports for the Android back button. Once per frame it
/// decides which open screen consumes the press by checking static core references in a fixed
/// priority order, and it acts on at most one screen per press.
/// </summary>
public class BelviriaNativeBackBtnMgr : MonoBehaviour
{
    void Update()
    {
        // GetKeyUp is true only in the frame the key is released, so holding the key closes one
        // layer, not one layer per frame.
        if (Input.GetKeyUp(KeyCode.Escape))
        {

            if (BelviriaMenuEvents.core != null)
            {
                // While IsPlaying reports true, the press is dropped before any other check runs.
                if (BelviriaMenuEvents.core.IsPlaying())
                    return;

                // An open tutorial panel outranks every menu and dialog below it: the panel is
                // hidden and the press is consumed.
                if (BelviriaMenuEvents.core.tutorialInfoCG != null && BelviriaMenuEvents.core.tutorialInfoCG.gameObject.activeSelf)
                {
                    BelviriaMenuEvents.core.HideTutorialButtonTriggered();
                    return;
                }
            }

            // The freeze flag blocks every later branch, including dialogs and the exit prompt.
            if (BelviriaMenu.freezeEscapeBtn)
                return;

            // Whenever a gacha or unit-spawn animation core exists, the press is ignored so that
            // animation cannot be interrupted.
            if (BelviriaGachaSceneAnimation.core != null)
                return;

            if (BelviriaSpawnUnitAnimation.core != null)
                return;

            // With no dialogs pending, the press goes through the screen chain below; otherwise
            // the else branch hands it to the current dialog.
            if (BelviriaDialogController.core.GetDialogLength() == 0)
            {
                bool playSFX = false;
                bool endKeycode = false;

                if (!BelviriaMenu.freezeEscapeBtn)
                {
                    // The else-if order is the priority. The first screen found handles the press
                    // and the rest are skipped. For example, if the rewards menu is active while
                    // the help menu also exists, only the rewards OK action runs.
                    if (BelviriaRewardsMenu.core.gameObject.activeSelf)
                    {
                        BelviriaRewardsMenu.core.OKBtnTriggered();
                    }
                    else if (BelviriaRateDialog.core != null)
                    {
                        BelviriaRateDialog.core.Deactivate();
                    }
                    else if (BelviriaHelpMenu.core != null)
                    {
                        // Sub-panels close before their owner. The first press returns from
                        // category content to the category list, and a second press closes the
                        // help menu.
                        if (BelviriaHelpMenu.core.categoryContentTF.gameObject.activeSelf)
                        {
                            BelviriaHelpMenu.core.OnBackToCategoryTriggered();
                        }
                        else
                        {
                            BelviriaHelpMenu.core.Deactivate();
                        }
                    }
                    else if (BelviriaCouponDialog.core != null)
                    {
                        BelviriaCouponDialog.core.Deactivate();
                    }
                    else if (BelviriaGameOptionsMenu.core != null)
                    {
                        if (BelviriaGameOptionsMenu.core.savedGamesDialog.gameObject.activeSelf)
                        {
                            BelviriaGameOptionsMenu.core.savedGamesDialog.Deactivate();
                        }
                        else
                        {
                            BelviriaGameOptionsMenu.core.Deactivate();
                        }
                    }
                    else if(BelviriaEquipmentUpgradeMenu.core != null)
                    {
                        BelviriaEquipmentUpgradeMenu.core.Deactivate();
                    }
                    else if (BelviriaInventoryItemInfoMenu.core != null)
                    {
                        // The smelt dialog is checked before the search dialog, and the item info
                        // menu itself closes only when neither is visible.
                        if (BelviriaInventoryItemInfoMenu.core.smeltDialog.gameObject.activeSelf)
                        {
                            BelviriaInventoryItemInfoMenu.core.smeltDialog.Deactivate();
                        }
                        else if(BelviriaInventoryItemInfoMenu.core.searchDialog.gameObject.activeSelf)
                        {
                            BelviriaInventoryItemInfoMenu.core.searchDialog.Deactivate();
                        }
                        else
                        {
                            BelviriaInventoryItemInfoMenu.core.Deactivate();
                        }
                    }
                    else if (BelviriaInventoryMenu.core != null)
                    {
                        BelviriaInventoryMenu.core.Deactivate(true);
                    }
                    else if (BelviriaGameDailyRewards.core != null)
                    {
                        if(BelviriaGameDailyRewards.core.dailyRewardConfirmDialog.gameObject.activeSelf)
                        {
                            BelviriaGameDailyRewards.core.dailyRewardConfirmDialog.Deactivate();
                        }
                        else
                        {
                            BelviriaGameDailyRewards.core.Deactivate();
                        }
                    }
                    else if (BelviriaRouletteMenu.core != null)
                    {
                        if (BelviriaRouletteMenu.core.doubleSpinDialog.gameObject.activeSelf)
                        {
                            BelviriaRouletteMenu.core.doubleSpinDialog.Deactivate();
                        }
                        else
                        {
                            BelviriaRouletteMenu.core.Deactivate();
                        }
                    }
                    else if (BelviriaMenu.activeMenus.Count > 0)
                    {
                        // The last entry of activeMenus is treated as the topmost menu. The Count
                        // check keeps the index from becoming -1; with three menus open, index 2
                        // is closed.
                        BelviriaMenu lastMenu = BelviriaMenu.activeMenus[BelviriaMenu.activeMenus.Count - 1];
                        lastMenu.Deactivate();
                    }
                    else if (BelviriaMapLevelSelectionController.core != null)
                    {
                        // On the map screen, the energy menu closes first and then map select.
                        // With both hidden, the press falls through to the exit handling below.
                        if(BelviriaMapLevelSelectionController.core.energyMenu.gameObject.activeSelf)
                        {
                            BelviriaMapLevelSelectionController.core.energyMenu.Deactivate();
                        }
                        else if(BelviriaMapLevelSelectionController.core.mapSelectMenu.gameObject.activeSelf)
                        {
                            BelviriaMapLevelSelectionController.core.mapSelectMenu.Deactivate();
                        }
                        else
                        {
                            endKeycode = true;
                        }
                    }
                    else if (BelviriaBattleFieldMgr.core != null)
                    {
                        if (BelviriaBattleFieldMgr.core.gameOverMenu.gameObject.activeSelf)
                        {
                            // While the game-over block cover is visible, the press is ignored.
                            // Otherwise the energy menu, the next action and the retry action are
                            // tried in that order, and nothing happens if none of them is showing.
                            if (BelviriaBattleFieldMgr.core.gameOverMenu.blockCoverTF.gameObject.activeSelf)
                                return;

                            if(BelviriaBattleFieldMgr.core.gameOverMenu.energyMenu.gameObject.activeSelf)
                            {
                                BelviriaBattleFieldMgr.core.gameOverMenu.energyMenu.Deactivate();
                            }
                            else if (BelviriaBattleFieldMgr.core.gameOverMenu.nextBtn.gameObject.activeSelf)
                            {
                                BelviriaBattleFieldMgr.core.gameOverMenu.OnNextTriggered();
                            }
                            else if (BelviriaBattleFieldMgr.core.gameOverMenu.loseRetryBtn.gameObject.activeSelf)
                            {
                                BelviriaBattleFieldMgr.core.gameOverMenu.OnRetryTriggered();
                            }
                        }
                        else if (BelviriaBattleFieldMgr.core.gameplayUI.giveUpBtn.interactable)
                        {
                            BelviriaBattleFieldMgr.core.OnGiveUpTriggered();
                        }
                    }
                    else
                    {
                        // No known screen claimed the press, so it becomes an exit request.
                        endKeycode = true;
                    }

                    if(endKeycode)
                    {
                        // The main controller opens its exit dialog; on the map screen the player
                        // is sent back to the village instead.
                        if (BelviriaMainController.core != null)
                        {
                            BelviriaMainController.core.OnExitDialogTriggered();
                        }
                        else if (BelviriaMapLevelSelectionController.core != null)
                        {
                            BelviriaMapLevelSelectionController.core.BackToVillage();
                        }
                        else if (BelviriaBattleFieldMgr.core != null)
                        {
                        }
                    }
                }

                if (playSFX)
                {
                    if (BelviriaResource.core != null)
                        BelviriaResource.core.PlaySelectSFX(); //play sound if there is some dialog/menu pop up
                }
            }
            else
            {
                BelviriaDialog currentDialog = BelviriaDialogController.core.GetCurrentActiveDialog();
                if (currentDialog != null)
                {
                    // A two-button dialog receives its right callback and a one-button dialog its
                    // left callback; any other dialog type leaves the press unhandled.
                    if (currentDialog.dialogType == BelviriaDialog.DialogType.TWO_BUTTONS)
                    {
                        currentDialog.CallRightCallback();
                    }
                    else if (currentDialog.dialogType == BelviriaDialog.DialogType.ONE_BUTTON)
                    {
                        currentDialog.CallLeftCallback();
                    }
                }
            }
        }
    }
}
