/*
 * Shows one owned hero in the profile's hero list: name, class, level, star count and card art.
 * SetData stores the row and resolves the hero's save record. If that record has a rebirth link,
 * it follows the link to the character the hero became, then fills the widgets. OnItemClicked
 * passes this cell to whatever handler the scroll view assigned.
 */
using UnityEngine;
using TMPro;
using PathologicalGames;
using UnityEngine.UI;

public class BelviriaMenuProfileOwnedHeroCellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	public Transform graphic;
	public Button bg;
	public Image characterGraphics;
	public TextMeshProUGUI levelText;
	public TextMeshProUGUI charNameText;
	public TextMeshProUGUI classNameText;
	public Image[] stars;
	public Image classImgColor;
	public Image classIcon;

	public BelviriaMenuProfileOwnedHeroCellView cellView;
	public BelviriaMenuProfileOwnedHeroCellViewData cellData;
	public SOUnitData itemData;

	public delegate void OnHeroClickTriggeredDelegate(BelviriaMenuProfileOwnedHeroCellView value);
	public OnHeroClickTriggeredDelegate OnHeroClickTriggered;
	Vector2 originalCGAnchorPos;

	public void SetData(BelviriaMenuProfileOwnedHeroCellViewData _data, 
		BelviriaMenuProfileOwnedHeroCellView _view, SOUnitData itemData)
	{
		// Captures the card graphic's starting anchored position once; a zero vector counts as not
		// yet captured.
		if (originalCGAnchorPos == Vector2.zero)
		{
			originalCGAnchorPos = characterGraphics.rectTransform.anchoredPosition;
		}
		cellData = _data;
		cellView = _view;
		this.itemData = itemData;

		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData ();
		BelviriaSaveCharacter charData = savePlayer.GetCharacterData (itemData.id);
		// A rebirth ID other than "none" switches both the save record and the local unit data to
		// the reborn character, so the texts below show that character while the stored itemData
		// field keeps the original.
		if (charData.rebirthCharID != "none")
		{
			charData = savePlayer.GetCharacterData(charData.rebirthCharID);
			itemData = charData.unitData;
		}
		charNameText.text = HinolanguageMgr.core.GetTranslateFromID (itemData.id, "UNIT");
		classNameText.text = HinolanguageMgr.core.GetTranslateFromID (itemData.job.id.ToString(), "CLASSES");
		levelText.text = HinolanguageMgr.core.GetTranslateFromID ("lvl", "GLOBAL") + " " + charData.level;
		classImgColor.color = itemData.job.color;
		classIcon.sprite = itemData.job.icon;
		for (int i = stars.Length, c = 0; c < i; c++) {
			// Stars up to the saved count get the enabled sprite and are shown, and the rest are
			// hidden; for example, star 3 with 5 slots shows slots 0 to 2.
			if (c + 1 <= charData.star) {
				stars [c].sprite = BelviriaMenuReferences.core.star_enable;
				stars [c].gameObject.SetActive (true);
			} else {
				stars [c].sprite = BelviriaMenuReferences.core.star_disable;
				stars [c].gameObject.SetActive (false);
			}
		}

		// Units without card art fall back to the card sprite of unit "alice".
		if (itemData.cardSprite != null) {
			characterGraphics.sprite = itemData.cardSprite;
		} else {
            characterGraphics.sprite = SOGameDatabase.core.GetUnitData("alice").cardSprite;
		}
		characterGraphics.SetNativeSize();
	}

	public void OnItemClicked(){
		if (OnHeroClickTriggered != null) {
			OnHeroClickTriggered (this);
		}
	}
}
