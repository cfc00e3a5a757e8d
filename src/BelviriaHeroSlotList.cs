/*
 * Shows one hero slot in a formation and reports clicks on it. SetData either fills the slot from
 * a saved character or resets it to an empty look with a common-grade background. When it fills
 * the slot, it also writes that character into the selected player's formation save at this slot's
 * index. A click is passed to OnItemSlotClickedDelegate with the slot itself, so one handler can
 * serve many slots and still tell which one was pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaHeroSlotList : MonoBehaviour
{
    public delegate void ItemSlotClickedDelegate(BelviriaHeroSlotList value);

    public Button bg;
    public Image icon;
    public TextMeshProUGUI levelText;
    public Image plusIcon;
    public Image classIcon;

    /// <summary>
    /// Position of this slot inside a formation. SetData uses it to index heroSlot.unit, so it must
    /// be set before SetData runs.
    /// </summary>
    public int slotIndex = 0;

    public ItemSlotClickedDelegate OnItemSlotClickedDelegate = null;
    public BelviriaSaveCharacter savData;

    public GameObject starsContainer;
    public Image[] stars;

    /// <summary>
    /// Layout position of the icon, saved before any unit offset is applied.
    /// </summary>
    private Vector2 originalIconAnchorPosition;

    void Awake()
    {
        // Captured in Awake so each unit's iconDisplayOffset is added to the layout position, not
        // to the previous unit's shifted one.
        originalIconAnchorPosition = icon.rectTransform.anchoredPosition;
    }

    public void Selected()
    {
    }

    public void Deselected()
    {
    }

    public void SetData(BelviriaSaveCharacter savChar, int formationIndex)
    {
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        savData = savChar;
        if (savData != null)
        {
            // Only a non-null character is written into the formation save; an empty slot leaves
            // the saved entry as it was.
            BelviriaSavePlayer.HeroSlotSaveData heroSlot = playerData.heroSlotSaveData[formationIndex];
            heroSlot.unit[slotIndex] = savData;

            icon.sprite = savData.unitData.cardSprite;
            icon.SetNativeSize();
            icon.rectTransform.anchoredPosition = originalIconAnchorPosition + savData.unitData.iconDisplayOffset;
            icon.gameObject.SetActive(true);
            levelText.text = HinolanguageMgr.core.GetTranslateFromID("lvl", "GLOBAL") + " " + savData.level;
            classIcon.sprite = savData.unitData.job.icon;
            classIcon.SetNativeSize();
            classIcon.gameObject.SetActive(true);
            plusIcon.gameObject.SetActive(false);
            starsContainer.SetActive(true);
            // Grade art is indexed by star minus one, so a 1-star unit uses allGradeData[0] and
            // star must be at least 1.
            bg.image.sprite = SOGameDatabase.core.allGradeData[savData.star - 1].icon;

            int len = stars.Length;
            for (int iX = 0; iX < len; iX++)
            {
                // Example: with star 3 and five star images, indices 0 to 2 get star_enable and 3
                // to 4 get star_disable.
                if (iX + 1 <= savData.star)
                {
                    stars[iX].sprite = BelviriaMenuReferences.core.star_enable;
                }
                else
                {
                    stars[iX].sprite = BelviriaMenuReferences.core.star_disable;
                }
            }
        }
        else
        {
            // Empty slot: unit art, class icon and stars are hidden, and the background falls back
            // to the common grade.
            levelText.text = string.Empty;
            icon.sprite = null;
            icon.gameObject.SetActive(false);
            classIcon.sprite = null;
            classIcon.gameObject.SetActive(false);
            bg.image.sprite = SOGameDatabase.core.GetGradeData(HGC.GradeTier.Common).icon;
            starsContainer.SetActive(false);
        }
    }

    public void OnItemSlotClicked()
    {
        // The null check lets the slot be clicked before any owner has subscribed.
        if (OnItemSlotClickedDelegate != null) OnItemSlotClickedDelegate(this);
    }
}
