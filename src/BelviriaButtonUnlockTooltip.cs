/*
 * Decides whether a menu button is usable and, if it is not, greys it out, shows a lock icon with
 * a reason, and lets a press-and-hold show a tooltip. InitializeData reads the selected player's
 * save on Start, or again whenever it is called, and stores the outcome in IsLocked. The pointer
 * handlers read IsLocked, so the tooltip follows the result of the last InitializeData call.
 */
using UnityEngine;
using HGC;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// THis class will unlocked certain game feature with some conditions
/// </summary>
public class BelviriaButtonUnlockTooltip : MonoBehaviour
{
    /// <summary>
    /// Only the first enabled mode is checked, in the order player level, stage progression, placed
    /// building; the other modes are ignored.
    /// </summary>
    [Header("Unlock Mode")]
    public bool unlockWithPlayerLevel = true;
    public int unlockAtLevel;

    [Space(20)]
    public bool unlockWithStageProgression;
    public int unlockAtStageChapter;
    public int unlockAtStageLevel;
    public LevelDifficulty stageLevelDifficulty;

    [Space(20)]
    public bool unlockWithPlacedBuilding;
    public string buildingID;

    [Space(20)]
    public Image lockImg;
    public TextMeshProUGUI lockText;
    public GameObject toolTip;

    public Button coreBtn;
    public Image coreImg;
    public Button addBGBtn;
    public Color disabledImg = Color.white;

    public bool IsLocked;

    /// <summary>
    /// Forces the locked state and the coming-soon text, overriding whichever mode ran.
    /// </summary>
    public bool IsComingSoon;

    void Start()
    {
        InitializeData();
    }

    public void InitializeData()
    {
        BelviriaSavePlayer save = BelviriaUserData.GetSelectedPlayerData();
        // The level is capped at the number of village upgrade entries. With 30 entries and a
        // saved level of 35, the value 30 is compared against unlockAtLevel.
        int curPlayerLevel = Mathf.Min(SOGameDatabase.core.villageData.upgradeData.Count, save.level); 
        // The stage save is looked up in every mode, not only stage progression.
        BelviriaSavePlayer.LevelSaveData levelSave = save.GetLevelSaveData(stageLevelDifficulty, unlockAtStageChapter.ToString(), unlockAtStageLevel.ToString());
        bool isLevelComplete = levelSave.finished;
        bool locked = false;

        if(unlockWithPlayerLevel)
        {
            if (curPlayerLevel < unlockAtLevel)
            {
                locked = true;
                lockText.text = HinolanguageMgr.core.GetTranslateFromID("unlockAtLevel", "INFO") + " " + unlockAtLevel;
            }
        }
        else if (unlockWithStageProgression)
        {
            if (!isLevelComplete)
            {
                locked = true;
                Color color = SOGameDatabase.core.GetDifficultyData(stageLevelDifficulty).color;
                string difficultyColor = BelviriaMath.ColorToRGBHex(color);
                lockText.text = "Unlocked at\nStage " + BelviriaGameData.GetOptimizedChapterIDDisplay(unlockAtStageChapter.ToString()) + "-" + unlockAtStageLevel + " <color=" + difficultyColor + ">(" + stageLevelDifficulty.ToString() + ")</color>";
            }
        }
        else if(unlockWithPlacedBuilding && !string.IsNullOrEmpty(buildingID))
        {
            int count = save.GetTotalOwnedBuilding(buildingID);
            if (count == 0)
            {
                locked = true;
                SOBuildingData building = SOGameDatabase.core.GetBuildingData(buildingID);
                lockText.text = "Unlocked by\nPlacing " + building.buildingName;
            }
        }

        if(IsComingSoon)
        {
            locked = true;
            lockText.text = "Coming Soon!";
        }

        // The button and image fields are optional, but lockImg has no null check and must be
        // assigned. When unlocked, lockText keeps its old text while the lock icon is hidden.
        if (coreBtn != null) coreBtn.interactable = !locked;
        if (coreImg != null) coreImg.color = !locked ? Color.white : disabledImg;
        if (addBGBtn != null) addBGBtn.interactable = !locked;
        lockImg.gameObject.SetActive(locked);
        IsLocked = locked;
    }

    void OnEnable()
    {
        toolTip.SetActive(false);
    }

    void OnDisable()
    {
        toolTip.SetActive(false);
    }

    public void OnPointerDown()
    {
        if(IsLocked) toolTip.SetActive(true);
    }

    public void OnPointerUp()
    {
        toolTip.SetActive(false);
    }
}
