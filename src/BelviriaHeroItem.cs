/*
 * Fills one hero card in a heroes list cell with name, class, level, colour, card art and star
 * row, and passes click, assign and unassign presses out through three delegates. When the saved
 * character points to a rebirth character, that character's save and unit data are shown instead.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PathologicalGames;
using DG.Tweening;

public class BelviriaHeroItem : MonoBehaviour {

	public Transform graphic;

	public Button bg;
	public Image characterGraphics;
	public TextMeshProUGUI levelText;
	public TextMeshProUGUI charNameText;
	public TextMeshProUGUI classNameText;
	public Image[] stars;
	public Image classImgColor;
	public Image classIcon;

	public BelviriaHeroesCellView cellView;
	[HideInInspector]
	public BelviriaHeroesCellViewData cellData;

	[HideInInspector]
	public SOUnitData itemData;

	public delegate void OnHeroClickTriggeredDelegate(BelviriaHeroItem value);
	public OnHeroClickTriggeredDelegate OnHeroClickTriggered;

	public delegate void OnHeroAssignTriggeredDelegate(BelviriaHeroItem value);
	public OnHeroAssignTriggeredDelegate OnHeroAssignTriggered;

	public delegate void OnHeroUnAssignTriggeredDelegate(BelviriaHeroItem value);
	public OnHeroUnAssignTriggeredDelegate OnHeroUnassignTriggered;

	Vector2 originalCGAnchorPos;

	public void SetData(BelviriaHeroesCellViewData _data, BelviriaHeroesCellView _view, SOUnitData itemData)
	{
		// Captured only while still zero, so the first call's anchored position is kept.
		if(originalCGAnchorPos == Vector2.zero)
		{
			originalCGAnchorPos = characterGraphics.rectTransform.anchoredPosition;
		}
		
		this.cellData = _data;
		this.cellView = _view;
		this.itemData = itemData;

		graphic.name = "heroItem_" + itemData.id;

		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();

		BelviriaSaveCharacter chara = savePlayer.GetCharacterData(itemData.id);
		// Only the local itemData switches to the rebirth unit; the itemData field keeps the unit
		// passed in.
		if(chara.rebirthCharID != "none")
		{
			chara = savePlayer.GetCharacterData(chara.rebirthCharID);
			itemData = chara.unitData;
		}

		charNameText.text = HinolanguageMgr.core.GetTranslateFromID(itemData.id, "UNIT");
		classNameText.text = HinolanguageMgr.core.GetTranslateFromID(itemData.job.id.ToString(), "CLASSES");
		levelText.text = HinolanguageMgr.core.GetTranslateFromID("lvl", "GLOBAL")+" "+chara.level;
		classImgColor.color = itemData.job.color;
		classIcon.sprite = itemData.job.icon;

		if(itemData.cardSprite != null)
		{
			characterGraphics.sprite = itemData.cardSprite;
		}else{
			// Units without card art fall back to the card sprite of the unit with id "alice".
			characterGraphics.sprite = SOGameDatabase.core.GetUnitData("alice").cardSprite;
		}
		characterGraphics.SetNativeSize();

		// Characters not yet owned are dimmed to 0.2 grey.
		characterGraphics.color = (!chara.owned) ?
			new Color(0.2f,0.2f,0.2f,1f) : new Color(1f,1f,1f,1f);

		int starsLength = stars.Length;

		for(int i=0; i<starsLength; i++)
		{
			// With star 3 and five images, the first three are shown with the enabled sprite and
			// the last two are hidden.
			if(i+1 <= chara.star)
			{
				stars[i].sprite = BelviriaMenuReferences.core.star_enable;
				stars[i].gameObject.SetActive(true);
			}else
			{
				stars[i].sprite = BelviriaMenuReferences.core.star_disable;
				stars[i].gameObject.SetActive(false);
			}
		}
	}

	public void OnItemClicked()
	{
		if(OnHeroClickTriggered != null)
		{
			OnHeroClickTriggered(this);
		}
	}

	public void OnHeroAssign()
	{
		if(OnHeroAssignTriggered != null)
		{
			OnHeroAssignTriggered(this);
		}
	}

	public void OnHeroUnassign()
	{
		if(OnHeroUnassignTriggered != null)
		{
			OnHeroUnassignTriggered(this);
		}
	}
}
