/*
 * Drives one chapter entry in the map's chapter selection. Outside code sets the lock and clear
 * overlays and whether the button can be pressed. A selection is passed on to the chapter
 * selection controller that was handed in, so SetChapterController must run before Selected does
 * anything.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaChapterList : BelviriaMonoBehaviour, BelviriaMenuList
{
    public string id;
    public Button coreBtn;
    public Image bgImage;
    public Transform lockImage;
    public Transform clearImage;
    public Button chapterButton;
    public TextMeshProUGUI chapterLevelText;
    public TextMeshProUGUI chapterNameText;
    public TextMeshProUGUI starLevelText;
    public Image star;

    private BelviriaMapChapterSelectionController mapChapterController;

    public void SetLocked(bool cond)
    {
        // Locking disables the button and shows the lock overlay, and unlocking reverses both.
        if (cond)
        {
            coreBtn.interactable = false;
            lockImage.gameObject.SetActive(true);
            float min_a = 0.2f;
            float max_a = 0.7f;
        }
        else
        {
            coreBtn.interactable = true;
            lockImage.gameObject.SetActive(false);
        }
    }

    public void SetFinished(bool cond)
    {
        if (cond)
        {
            clearImage.gameObject.SetActive(true);
        }
        else
        {
            clearImage.gameObject.SetActive(false);
        }
    }

    public void SetChapterController(BelviriaMapChapterSelectionController _mapChapterController)
    {
        this.mapChapterController = _mapChapterController;
    }

    public void Selected()
    {
        // Needs both a controller and a non-empty id; otherwise the selection is silently ignored.
        if (mapChapterController != null && !string.IsNullOrEmpty(id))
        {
            mapChapterController.SelectChapter(this);
        }
    }

    public void Deselected()
    {
    }
}
