/*
 * Lists one chapter's stages at a chosen difficulty in a recycling scroller, and each row shows
 * lock, clear and star state from the player's save plus the stage's loot. LoadData builds one row
 * record per stage and reloads the scroller. As a row becomes visible it receives the level
 * selection controller and is filled. As it leaves, its callback is cleared and its spawned loot
 * is returned to the Map pool. SetData spawns reward widgets on each binding, and the exit path
 * despawns them through RemoveAllLoots.
 */
using System.Collections.Generic;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using DG.Tweening;
using TMPro;

public class BelviriaLevelCellView : EnhancedScrollerCellView {
    public delegate void OnClickItemTriggeredDelegate(BelviriaLevelCellView value);

    public Transform graphic;
    public Image bg;
    public TextMeshProUGUI nameText;
    public Image[] stars;
    public Transform rewardTF;
    public Transform lockTF;
    public Transform starTF;
    public Transform clearTF;
    public Transform dropsParent;
    public Button enterButton;

    public BelviriaLevelCellViewData cellData;

    public OnClickItemTriggeredDelegate OnClickItemTriggered;

    public BelviriaMapLevelSelectionController mapSelectionController;

    SpawnPool mapPool;
    List<BelviriaRewardItem> rewardItems = new List<BelviriaRewardItem>();

    /// <summary>
    /// Looks up the stage's save record by difficulty, chapter id and level id, then drives the
    /// lock, clear, star and loot displays from it.
    /// </summary>
    public void SetData(BelviriaLevelCellViewData _data) {
        if (mapPool == null) {
            mapPool = PoolManager.Pools["Map"];
        }

        cellData = _data;

        BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();
        BelviriaSavePlayer.LevelSaveData levelSaveData = saveData.GetLevelSaveData(_data.levelDifficulty, _data.chapterData.chapterID, _data.levelData.levelID);

        nameText.text = "Stage " + _data.levelData.levelID;
        // A locked stage hides the stars and disables the enter button.
        SetLocked(levelSaveData.locked);
        SetFinished(levelSaveData.finished);

        int i;
        int l = stars.Length;
        for(i = 0; i < l; i++){
            // Stars fill from the left. With a saved star count of 2 and three star images, the
            // first two get the enabled sprite and the third gets the disabled one.
            if(i + 1 <= levelSaveData.star){
                stars[i].sprite = BelviriaMenuReferences.core.star_enable;
            }
            else {
                stars[i].sprite = BelviriaMenuReferences.core.star_disable;
            }
        }

        BelviriaLevelData levelData = cellData.levelData;

        // One reward widget is spawned from the Map pool for each loot entry, using the
        // controller's rewardItemRoot, so SetMenuSelection must run before SetData.
        if (levelData.loots != null) {
            int TCount = levelData.loots.Length;
            if (TCount > 0) {
                for (int i2 = 0; i2 < TCount; i2++) {
                    BelviriaRewardItem item = mapPool.Spawn(mapSelectionController.rewardItemRoot).GetComponent<BelviriaRewardItem>();
                    item.SetItemData(levelData.loots[i2].item, levelData.loots[i2].quantity, false);
                    // Parenting with worldPositionStays false, then zeroing z and scaling to 0.7,
                    // keeps pooled widgets flat and small inside the drops area.
                    item.transform.SetParent(dropsParent, false);
                    Vector3 p = item.transform.localPosition;
                    p.z = 0f;
                    item.transform.localPosition = p;
                    item.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                    // Tracked so that RemoveAllLoots can give it back to the pool.
                    rewardItems.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Restores each widget's scale to one before despawning, so later users of the pooled widget
    /// do not inherit the 0.7 scale. Widgets the pool no longer counts as spawned are only dropped
    /// from the list.
    /// </summary>
    public void RemoveAllLoots() {

        while (rewardItems.Count > 0) {
            rewardItems[0].transform.localScale = Vector3.one;
            if (mapPool.IsSpawned(rewardItems[0].transform))
                mapPool.Despawn(rewardItems[0].transform);
            rewardItems.RemoveAt(0);
        }
        rewardItems.Clear();

    }

    /// <summary>
    /// Passes the view itself rather than its data, so the handler can reach both the row record
    /// and its widgets.
    /// </summary>
    public void OnEnterButtonClicked() {
        if (OnClickItemTriggered != null) {
            OnClickItemTriggered(this);
        }
    }

    public void SetLocked(bool cond) {
        if (cond) {
            lockTF.gameObject.SetActive(true);
            starTF.gameObject.SetActive(false);
            enterButton.interactable = false;
        } else {
            lockTF.gameObject.SetActive(false);
            starTF.gameObject.SetActive(true);
            enterButton.interactable = true;
        }
    }

    public void SetFinished(bool cond) {
        if (cond) {
            clearTF.gameObject.SetActive(true);
        } else {
            clearTF.gameObject.SetActive(false);
        }
    }

    public void SetMenuSelection(BelviriaMapLevelSelectionController _mapSelectionController) {
        mapSelectionController = _mapSelectionController;
    }

}

public class BelviriaLevelCellViewData {
    public HGC.LevelDifficulty levelDifficulty;
    public BelviriaChapterData chapterData;
    public BelviriaLevelData levelData;

    public BelviriaLevelCellViewData() {

    }
}

public class BelviriaLevelScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate {
    public BelviriaMapLevelSelectionController levelSelectionController;
    public SmallList<BelviriaLevelCellViewData> _data;

    public void LoadData(HGC.LevelDifficulty levelDifficulty, BelviriaChapterData chapterData) {
        scroller.Delegate = this;
        scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

        BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();

        int itemLength = chapterData.levelData.Length;

        if (_data == null) {
            _data = new SmallList<BelviriaLevelCellViewData>();
        } else {
            _data.Clear();
        }

        // ReloadData runs only when the chapter has stages. With no stages the list is cleared but
        // the scroller is not reloaded.
        if (itemLength > 0) {
            for (int i = 0; i < itemLength; i++) {
                BelviriaLevelData unitData = chapterData.levelData[i];
                BelviriaLevelCellViewData cellData = new BelviriaLevelCellViewData();
                cellData.levelDifficulty = levelDifficulty;
                cellData.chapterData = chapterData;
                cellData.levelData = unitData;
                _data.Add(cellData);
            }
            scroller.ReloadData();
        }
    }

    public int GetNumberOfCells(EnhancedScroller scroller) {
        return _data.Count;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
        BelviriaLevelCellView cellView = scroller.GetCellView(cellViewPrefab) as BelviriaLevelCellView;

        return cellView;
    }

    void CellViewVisibilityChanged(EnhancedScrollerCellView cellView) {
        BelviriaLevelCellView cellViewItem = cellView as BelviriaLevelCellView;
        if (cellView.active) {
            cellViewItem.SetMenuSelection(levelSelectionController);
            cellViewItem.SetData(_data[cellView.dataIndex]);
        } else {
            // Leaving sight clears the click handler and despawns this row's loot, so a recycled
            // view begins its next binding with an empty drops area.
            cellViewItem.OnClickItemTriggered = null;
            cellViewItem.RemoveAllLoots();
        }
    }
}
