/*
 * Shows one level button on the chapter map by pulling the selected player's save entry and
 * turning it into a label, lock or finish visuals and star sprites. SetData is the entry point and
 * must run first, since it stores the difficulty that SetLocked and SetFinished read. mapList must
 * be assigned beforehand, because both the save lookup and the "chapter-level" label read its
 * chapter and difficulty.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using HGC;

public class BelviriaMapLevelList : MonoBehaviour
{
    public Transform graphic, playerPosition;
    public TextMeshProUGUI levelText;
    public Image[] stars;
    public Transform lockTF, starTF;
    public Button coreBtn;
    public BelviriaMapList mapList;
    public BelviriaLevelData levelData;
    /// <summary>
    /// Set only by SetData; it picks the easy, medium or hard sprite in SetLocked and SetFinished.
    /// </summary>
    LevelDifficulty levelDifficulty;
    public void SetData(BelviriaLevelData _data, LevelDifficulty levelDifficulty)
    {
        levelData = _data;
        this.levelDifficulty = levelDifficulty;


        BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();

        // The save lookup uses mapList's difficulty rather than the levelDifficulty argument,
        // which only picks sprites.
        BelviriaSavePlayer.LevelSaveData levelSaveData = selectedPlayerData.GetLevelSaveData(mapList.levelDifficulty, mapList.chapterData.chapterID, levelData.levelID);

        levelText.text = BelviriaGameData.GetOptimizedChapterIDDisplay(mapList.chapterData.chapterID) + "-" + levelData.levelID;
        // Order matters: SetLocked runs first and SetFinished only for unlocked levels, so a locked
        // level shows grey even if finished, and an unlocked one shows the finished yellow or its
        // difficulty sprite.
        SetLocked(levelSaveData.locked);
        if (!levelSaveData.locked) SetFinished(levelSaveData.finished);

        // Star i is lit when i+1 is at most the saved star count. For example, with 2 stars saved
        // and three images, indices 0 and 1 get star_enable and index 2 gets star_disable.
        for (int i = 0, len = stars.Length; i < len; i++)
        {
            if(i+1 <= levelSaveData.star)
			{
                stars[i].sprite = BelviriaMenuReferences.core.star_enable;
			}
            else
			{
                stars[i].sprite = BelviriaMenuReferences.core.star_disable;
            }
        }
    }

    public void SetDifficulty(LevelDifficulty levelDifficulty)
	{

	}

    public void SetLocked(bool cond)
    {

        // A locked level hides the star group, shows the lock and blocks clicks.
        if (cond)
        {
            lockTF.gameObject.SetActive(true);
            starTF.gameObject.SetActive(false);
            coreBtn.interactable = false;

            coreBtn.image.sprite = BelviriaMapLevelSelectionController.core.platformGrey;


        }
        else
        {
           lockTF.gameObject.SetActive(false);
            starTF.gameObject.SetActive(true);
            coreBtn.interactable = true;
            

            // Any difficulty other than EASY or MEDIUM falls through to the hard sprite.
            if (levelDifficulty == LevelDifficulty.EASY)
            {
                coreBtn.image.sprite = BelviriaMapLevelSelectionController.core.easyMapLevelListSprite;
            }
            else if (levelDifficulty == LevelDifficulty.MEDIUM)
            {
                coreBtn.image.sprite = BelviriaMapLevelSelectionController.core.mediumMapLevelListSprite;
            }
            else
            {
                coreBtn.image.sprite = BelviriaMapLevelSelectionController.core.hardMapLevelListSprite;
            }
        }

    }
    /// <summary>
    /// A finished level overrides the difficulty sprite with yellow. Otherwise it uses the same
    /// difficulty choice as SetLocked, so it relies on levelDifficulty already being set.
    /// </summary>
    public void SetFinished(bool cond)
    {
        if (cond)
        {
            
            coreBtn.image.sprite = BelviriaMapLevelSelectionController.core.platformYellow;
            
        }
        else
        {
            if (levelDifficulty == LevelDifficulty.EASY)
            {
                coreBtn.image.sprite = BelviriaMapLevelSelectionController.core.easyMapLevelListSprite;
            }
            else if (levelDifficulty == LevelDifficulty.MEDIUM)
            {
                coreBtn.image.sprite = BelviriaMapLevelSelectionController.core.mediumMapLevelListSprite;
            }
            else
            {
                coreBtn.image.sprite = BelviriaMapLevelSelectionController.core.hardMapLevelListSprite;
            }
           
        }
        
    }
}
