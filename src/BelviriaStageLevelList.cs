/*
 * Configures one level button on the level selection map. coreBtn is swapped between the normal
 * and finished buttons, so SetLocked and SetFinished affect each other. Locking forces the normal
 * button and disables it, while finishing switches to the finished button and enables it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaStageLevelList : BelviriaMonoBehaviour, BelviriaMenuList {
    public Button coreBtn;

    public Button normalBtn;
    public Button finishedBtn;
    
    public TextMeshProUGUI levelText;

    public Image lockImage;
    
    private BelviriaLevelData levelData;
    private BelviriaMapLevelSelectionController mapSelectionController;

    public void SetLocked(bool cond)
    {
        if (cond)
        {
            lockImage.gameObject.SetActive(true);
            coreBtn = normalBtn;
            coreBtn.interactable = false;
        }
        else
        {
            lockImage.gameObject.SetActive(false);
            // Unlocking enables whichever button coreBtn currently holds, so the result depends on
            // whether SetFinished ran first.
            coreBtn.interactable = true;

        }
    }

    public void SetFinished(bool cond)
    {
        if (cond)
        {
            coreBtn = finishedBtn;
            coreBtn.interactable = true;
        }
        else
        {
            // Not finished selects the normal button again without changing whether it can be
            // pressed.
            coreBtn = normalBtn;
        }
    }

    public void SetMenuSelection(BelviriaMapLevelSelectionController _mapSelectionController)
    {
        this.mapSelectionController = _mapSelectionController;
    }

    public void SetLevelData(BelviriaLevelData levelData)
    {
        this.levelData = levelData;
        levelText.text = "Level " + levelData.levelID;
    }

    public void Selected()
    {
        if (mapSelectionController != null && !string.IsNullOrEmpty(levelData.levelID))
        {
        }
    }

    public void Deselected()
    {
        
    }
}
