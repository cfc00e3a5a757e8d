/*
 * Shows one hero in the rebirth list. SetData, called by the scroll view, looks up the selected
 * player's saved character for the unit id. It fills in the translated name, class and level text,
 * the class color and icon, the Spine skin and the star row. Clicks are reported through
 * OnHeroClickTriggered.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaRebirthItem : MonoBehaviour {
    public Transform graphic;
    public Button bg;
    
    public BelviriaUnitUI characterDisplay;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI charNameText;
    public TextMeshProUGUI classNameText;
    public Image[] stars;
    public Image classImgColor;
    public Image classIcon;
    
    public BelviriaRebirthCellView cellView;
    public BelviriaRebirthCellViewData cellData;
    public SOUnitData itemData;

    public delegate void OnHeroClickTriggeredDelegate(BelviriaRebirthItem value);
    public OnHeroClickTriggeredDelegate OnHeroClickTriggered;

    //called by scrollview when loading data
    public void SetData(BelviriaRebirthCellViewData _data, BelviriaRebirthCellView _view, SOUnitData itemData)
    {
        cellData = _data;
        cellView = _view;
        this.itemData = itemData;

        BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
        // The save must hold a record for this unit, since the level and stars are read from it.
        BelviriaSaveCharacter saveUnit = savePlayer.GetCharacterData(itemData.id);

        charNameText.text = HinolanguageMgr.core.GetTranslateFromID(itemData.id, "UNIT", false);
        classNameText.text = HinolanguageMgr.core.GetTranslateFromID(itemData.job.id.ToString(), "CLASSES", false);
        levelText.text = HinolanguageMgr.core.GetTranslateFromID("lvl", "GLOBAL", false) + " " + saveUnit.level;
        classImgColor.color = itemData.job.color;
        classIcon.sprite = itemData.job.icon;

        characterDisplay.SetSkin(itemData.id);

        // An advanced unit is tinted near black until the unit it advances from is discovered.
        // Units with no predecessor leave the color as it was.
        if (itemData.advancementFrom != null) {
            BelviriaSaveCharacter prevChar = savePlayer.GetCharacterData(itemData.advancementFrom.id);
            characterDisplay.animator.color = (!prevChar.discovered) ? new Color(0.1f, 0.1f, 0.1f, 1f) : Color.white;
        }

        for (int i = 0, k = stars.Length; i < k; i++)
        {
            // Star images fill from the left up to the saved star count; with 2 stars and 5
            // images, the first two are enabled and the other three disabled.
            if (i + 1 <= saveUnit.star)
                stars[i].sprite = BelviriaMenuReferences.core.star_enable;
            else
                stars[i].sprite = BelviriaMenuReferences.core.star_disable;
        }
    }

    public void OnItemClicked()
    {
        if (OnHeroClickTriggered != null)
            OnHeroClickTriggered.Invoke(this);
    }
}
