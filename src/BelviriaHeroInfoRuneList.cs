/*
 * Shows one rune slot of a unit, chosen by this component's gradeTier: the equipped rune icon or a
 * plus placeholder, the tier number, and a lock while the character's star count is below that
 * number. Clicks are passed to OnItemClickedDelegate.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using HGC;

public class BelviriaHeroInfoRuneList : MonoBehaviour {

	public GradeTier gradeTier;

	public Image bg;
	public Image icon;
	public Image lockImg;
	public Color lockedIconColor = Color.white;

	public TextMeshProUGUI starQuantText;
	public Image plusIcon;

	public delegate void ItemClickedDelegate(BelviriaHeroInfoRuneList value);
	public ItemClickedDelegate OnItemClickedDelegate;

	public void SetData(SOUnitData unitData)
	{
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();

		BelviriaSaveCharacter chara = savePlayer.GetCharacterData(unitData.id);

		int x = (int) gradeTier;
		// The slot index is the tier's integer value minus two; for example, value 3 reads
		// runes[1].
		BelviriaSaveCharacter.Runes unitRune = chara.runes[x-2];

		if(unitRune.data != null)
		{
			icon.sprite = unitRune.data.icon;
			icon.SetNativeSize();
			icon.gameObject.SetActive(true);
			plusIcon.gameObject.SetActive(false);
		}else
		{
			icon.sprite = null;
			icon.gameObject.SetActive(false);
			plusIcon.gameObject.SetActive(true);
		}

		starQuantText.text = x.ToString();

		// The lock branch hides the plus icon even when the slot is empty.
		if(chara.star < x)
		{
			bg.color = lockedIconColor;
			lockImg.gameObject.SetActive(true);
			plusIcon.gameObject.SetActive(false);
		}else
		{
			bg.color = Color.white;
			lockImg.gameObject.SetActive(false);
		}
	}

	public void OnItemClicked()
	{
		if(OnItemClickedDelegate != null)
		{
			OnItemClickedDelegate(this);
		}
	}
}
