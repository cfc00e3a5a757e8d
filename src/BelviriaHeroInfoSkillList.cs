/*
 * Fills one skill row for a unit: icon, lock state, name with current level, description, and an
 * enhance button that depends on the skill's max level, the character's level and the owned
 * upgrade material. Clicks and enhance presses go out through two delegates. The tooltip appears
 * only while pressed when the next level is not yet reachable, and it is hidden on enable and
 * disable.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PathologicalGames;

public class BelviriaHeroInfoSkillList : MonoBehaviour {

	public Button bg;
	public Image icon;
	public Image addIcon;
	public Image lockImg;
	public Transform starsTF;
	public Color lockedIconColor = Color.white;

	public TextMeshProUGUI starQuantText;
	public TextMeshProUGUI skillName;
	public TextMeshProUGUI skillDesc;
	public GameObject toolTip;

	public TextMeshProUGUI unlockedLevelText;
	public Button enhanceBtn;
	public TextMeshProUGUI enhanceBtnText;
	public Image enhanceReqImg;
	public TextMeshProUGUI enhanceReqQuantText;

	public delegate void ItemClickedDelegate(BelviriaHeroInfoSkillList value);
	public ItemClickedDelegate OnItemClickedDelegate;

	public delegate void SkillEnhanceDelegate(BelviriaHeroInfoSkillList value);
	public SkillEnhanceDelegate OnSkillEnhanceDelegate;

	[HideInInspector]
	public SOUnitData unitData;
	[HideInInspector]
	public SOSkill2048Data skillData;
	bool IsShowingTooltip = false;

	void OnEnable () {
		toolTip.SetActive(false);
	}

	void OnDisable()
	{
		toolTip.SetActive(false);
	}

	/// <summary>
	/// Stores the unit and skill so delegate handlers can read them from the row passed in.
	/// </summary>
	public void SetData(SOUnitData unitData, SOSkill2048Data skillData)
	{
		gameObject.SetActive(true);
		this.unitData = unitData;
		this.skillData = skillData;

		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		BelviriaSaveCharacter chara = savePlayer.GetCharacterData(unitData.id);
		BelviriaSaveCharacter.Skills2048 charaSkill = chara.GetCharacterSkill2048Data(skillData.id);

		icon.sprite = skillData.icon;

		if(skillData.additionalIcon != null)
		{
			addIcon.gameObject.SetActive(true);
			addIcon.sprite = skillData.additionalIcon;
			addIcon.SetNativeSize();
		}else{
			addIcon.gameObject.SetActive(false);
		}

		// The first levelToUnlock entry is compared with the character's star count to decide the
		// locked look.
		int x = skillData.levelToUnlock[0];
		string skillName = string.Empty;

		if(chara.star < x)
		{
			icon.color = lockedIconColor;
			addIcon.color = lockedIconColor;
			lockImg.gameObject.SetActive(true);
			starsTF.gameObject.SetActive(true);
			starQuantText.text = x.ToString();

		}else
		{
			icon.color = Color.white;
			addIcon.color = Color.white;
			lockImg.gameObject.SetActive(false);
			starsTF.gameObject.SetActive(false);
			skillName = "("+HinolanguageMgr.core.GetTranslateFromID("lvl", "GLOBAL")+" "+charaSkill.level+")";
		}

		enhanceReqQuantText.text = x.ToString();

		// The enhance button is shown only below maxLevel.
		if(charaSkill.level < skillData.maxLevel)
		{
			enhanceBtn.gameObject.SetActive(true);

		}else
		{
			enhanceBtn.gameObject.SetActive(false);
		}

		// Indexed by the current skill level, capped at maxLevel-1, so levelToUnlock needs at least
		// maxLevel entries.
		// Example: level 2 reads levelToUnlock[2], the level required for the next step.
		int unlockIndex = Mathf.Min(charaSkill.level, skillData.maxLevel - 1);
		unlockedLevelText.text = "Unlocked at\nLevel "+skillData.levelToUnlock[unlockIndex];

		// When the character's level is below the requirement, enhance is disabled and pressing
		// the row shows the tooltip.
		if(chara.level < skillData.levelToUnlock[unlockIndex])
		{
			enhanceBtn.interactable = false;

			IsShowingTooltip = true;

		}else{

			enhanceBtn.interactable = true;
			IsShowingTooltip = false;
		}

		enhanceReqImg.sprite = skillData.upgradeMaterial.item.icon;
		enhanceReqImg.SetNativeSize();

		int quantity = savePlayer.GetSavedItemQuantity(skillData.upgradeMaterial.item.id);
		int quantityNeeded = skillData.upgradeMaterial.quantity;

		// Rich-text count against need; for example, 3 owned of 5 needed shows a red 3 followed by
		// "/5".
		if(quantity < quantityNeeded)
		{
			enhanceReqQuantText.text = "<color=#FF0000FF>"+quantity+"</color>/"+quantityNeeded;
		}else
		{
			enhanceReqQuantText.text = "<color=#00FF00FF>"+quantity+"</color>/"+quantityNeeded;
		}


		this.skillName.text = skillData.skillName + " " + skillName;
		// Passes the skill level minus one, so level 1 asks for description entry 0.
		this.skillDesc.text = skillData.GetOptimizedAutomatedDescription(charaSkill.level-1);
	}

	public void OnItemClicked()
	{
		if(OnItemClickedDelegate != null)
		{
			OnItemClickedDelegate(this);
		}
	}

	public void OnEhanceSkill()
	{
		if(OnSkillEnhanceDelegate != null)
		{
			OnSkillEnhanceDelegate(this);
		}
	}

	public void OnPointerDown()
	{
		if(IsShowingTooltip)
		{
			toolTip.SetActive(true);
		}
	}

	public void OnPointerUp()
	{
		toolTip.SetActive(false);
	}
}
