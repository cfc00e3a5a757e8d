/*
 * Runs the mailbox menu over the scroll view's loaded mail list. Claiming one mail, or all
 * unclaimed mails, hands the reward items to the rewards menu and marks the mails claimed in the
 * player data. It then reloads the list, rechecks the mailbox notification sign and advances the
 * mailbox achievement by the number claimed. Deleting asks for confirmation, with a stronger
 * warning when the reward is still unclaimed, and removes the mail by id on confirm. Closing the
 * menu clears the list and saves the player data.
 */
using PathologicalGames;
using UnityEngine;

public class BelviriaMailBoxMenu : BelviriaMenu {
    public static BelviriaMailBoxMenu core;

    public BelviriaMailBoxScrollView mailBoxScrollView;

    /// <summary>
    /// Activate sets this to true, so claim and delete clicks play the select sound. A false value
    /// only silences a click made before the first Activate.
    /// </summary>
    bool playTabClickSound;
    public BelviriaMailBoxCellView selectedCellView;
    public BelviriaMailBoxCellViewData selectedCellViewData;
    
    private SpawnPool uiPool;

    public override void Init() {
        base.Init();
    }

    public void Activate( GameObject lastActiveGO ) {
        base.Activate( lastActiveGO , true );
        // The pool is looked up once and reused across openings.
        if ( uiPool == null ) {
            uiPool = PoolManager.Pools["UI"];
        }
        playTabClickSound = true;
        mailBoxScrollView.LoadData();
        mailBoxScrollView.NormalizePosition();
    }

    public override void Deactivate() {
        base.Deactivate();
        selectedCellView = null;
        mailBoxScrollView.RemoveAllData();
        // Player data is saved on every close.
        BelviriaUserData.GetSelectedPlayerData().Save();
    }

    public void OnClaimMailItem(BelviriaMailBoxCellView cellView) {
        selectedCellView = cellView;
        selectedCellViewData = selectedCellView.cellData;

        if ( playTabClickSound ) {
            if ( BelviriaResource.core != null ) {
                BelviriaResource.core.PlaySelectSFX();
            }
        }
        else {
            playTabClickSound = true;
        }

        //Show Error if item already claimed.

        if ( selectedCellViewData.saveData.expireElapsed <= 0) {
            // Reached for any mail whose expireElapsed is zero or less, and nothing is granted.
            BelviriaDialogController.core.AddDialog(BelviriaDialogType.ConfirmationWithoutCallback, string.Empty, "You've already claimed the Rewards.", 1, null, null, "Ok", "Cancel");
            return;
        }

        BelviriaRewardsMenu.core.Activate();
        BelviriaRewardsMenu.core.AddItem(selectedCellViewData.saveData.itemRewardData, selectedCellViewData.saveData.itemRewardCount);
        BelviriaRewardsMenu.core.SaveAllItem();
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        // The mail is marked claimed by id after the rewards menu saves, and the list then reloads
        // to show the new state.
        playerData.ClaimMailBoxReward(selectedCellViewData.saveData.id);
        mailBoxScrollView.LoadData();

        if ( BelviriaNotifSignMailbox.core != null ) {
            BelviriaNotifSignMailbox.core.CheckNotification();
        }

        // A single claim adds a progress of 1.
        playerData.ProgressAchievement("acv_basic_mailbox", 1, 0);
    }

    public void OnClaimAllMailItem() {
        if ( playTabClickSound ) {
            if ( BelviriaResource.core != null ) {
                BelviriaResource.core.PlaySelectSFX();
            }
        }
        else {
            playTabClickSound = true;
        }

        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        if ( playerData.IsAnyMailThatHasUnclaimedReward() ) {

            BelviriaRewardsMenu.core.Activate();

            //Add rewards by data order where some might not have been claimed
            int maxData = mailBoxScrollView._data.Count;
            int claimedCount = 0;
            // Loops over the scroll view's loaded list, so only mails currently loaded are
            // considered.
            for ( int i = 0; i < maxData; i++ ) {
                BelviriaSavePlayer.MailBoxSaveData saveData = mailBoxScrollView._data[i].saveData;

                //Add if it is not claimed, the reward item exists and it has not expired.
                if(saveData.rewardClaimed == false && saveData.itemRewardData != null && saveData.expireElapsed > 0) {
                    BelviriaRewardsMenu.core.AddItem(saveData.itemRewardData, saveData.itemRewardCount);
                    playerData.ClaimMailBoxReward(saveData.id);

                    // Example: 5 loaded mails with 2 already claimed and 1 expired give a
                    // claimedCount of 2, which becomes the achievement progress.
                    claimedCount ++;
                }
            }
            // One rewards save and one player save cover every mail claimed in the loop.
            BelviriaRewardsMenu.core.SaveAllItem();
            mailBoxScrollView.LoadData();
            playerData.Save();

            playerData.ProgressAchievement("acv_basic_mailbox", claimedCount, 0);
        }
        else {
            BelviriaDialogController.core.AddDialog(BelviriaDialogType.ConfirmationWithoutCallback, string.Empty, "You've already claimed all Mail's Rewards.", 1, null, null, "Ok", "Cancel");
        }

        // The notification sign is rechecked whether or not anything was claimed.
        if ( BelviriaNotifSignMailbox.core != null ) {
            BelviriaNotifSignMailbox.core.CheckNotification();
        }
    }

    public void OnDeleteMailItem(BelviriaMailBoxCellView cellView) {
        selectedCellView = cellView;
        selectedCellViewData = selectedCellView.cellData;

        if ( playTabClickSound ) {
            if ( BelviriaResource.core != null ) {
                BelviriaResource.core.PlaySelectSFX();
            }
        }
        else {
            playTabClickSound = true;
        }

        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        // Both prompts route to ExecuteDeleteMailbox, and the unclaimed check only chooses the
        // warning text.
        if ( playerData.IsMailboxHasUnclaimedReward(selectedCellViewData.saveData.id)) {
            BelviriaDialogController.core.AddDialog(BelviriaDialogType.SelectionAndCallback, string.Empty, "You haven't claim the reward,\nAre you sure you want to delete this mail?", 2, ExecuteDeleteMailbox, null, "Ok", "Cancel");
        }
        else {
            BelviriaDialogController.core.AddDialog(BelviriaDialogType.SelectionAndCallback, string.Empty, "Delete this mail?", 2, ExecuteDeleteMailbox, null, "Ok", "Cancel");
        }
        
    }

    /// <summary>
    /// Deletes the mail held in selectedCellViewData when the dialog confirms, so it acts on the
    /// mail most recently selected by a claim or delete click.
    /// </summary>
    public void ExecuteDeleteMailbox() {
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        playerData.RemoveMailBox(selectedCellViewData.saveData.id);
        mailBoxScrollView.LoadData();

        if ( BelviriaNotifSignMailbox.core != null ) {
            BelviriaNotifSignMailbox.core.CheckNotification();
        }
    }

    public void UpdateItemView( string id ) {
        int count = mailBoxScrollView._data.Count;
        for(int i =0; i < count; i ++) {
            BelviriaMailBoxCellViewData cellData = mailBoxScrollView._data[i];           
        }
    }

    protected override void DeactivateComplete() {
        base.DeactivateComplete();
    }

    protected override void DeactivateLastGO() {
        base.DeactivateLastGO();
    }
}
