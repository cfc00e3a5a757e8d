using UnityEngine;

/// <summary>
/// Lists the heroes that a hero can be reborn into. Choosing one rebirths the hero it advances
/// from, once that hero is owned; the reborn form is then owned too, and used in the hero's place.
/// </summary>
public class BelviriaRebirthMenu : BelviriaMenu {
	public BelviriaRebirthScrollView rebirthScrollView = null;

	public SOUnitData currentUnitData = null;

	public void Activate(GameObject lastActiveGO, string selectedUnitID = "") {
		base.Activate(lastActiveGO);

		rebirthScrollView.LoadData(selectedUnitID);
		rebirthScrollView.NormalizePosition();
	}

	public override void Deactivate() {
		base.Deactivate();
		rebirthScrollView.RemoveAllData();
	}

	public void OnClickHeroItem(BelviriaRebirthItem item) {
		currentUnitData = item.itemData;

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();

		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		BelviriaSaveCharacter fromChar = savePlayer.GetCharacterData(currentUnitData.advancementFrom.id);
		string fromName = HinolanguageMgr.core.GetTranslateFromID(currentUnitData.advancementFrom.id, "UNIT", false);
		string toName = HinolanguageMgr.core.GetTranslateFromID(currentUnitData.id, "UNIT", false);

		if (!fromChar.owned) {
			BelviriaDialogController.core.AddDialog(BelviriaDialogType.ConfirmationWithoutCallback, string.Empty, "You need to own " + fromName + " first.", 1);
		} else if (fromChar.rebirthCharID == currentUnitData.id) {
			BelviriaDialogController.core.AddDialog(BelviriaDialogType.ConfirmationWithoutCallback, string.Empty, fromName + " has already been reborn as " + toName + ".", 1);
		} else {
			BelviriaDialogController.core.AddDialog(BelviriaDialogType.SelectionAndCallback, string.Empty, "Rebirth " + fromName + " as " + toName + "?", 2, ConfirmRebirth);
		}
	}

	/// <summary>
	/// Uses the hero chosen last, so it must follow OnClickHeroItem.
	/// </summary>
	void ConfirmRebirth() {
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		savePlayer.RebirthCharacter(currentUnitData.advancementFrom.id, currentUnitData.id);
		savePlayer.SaveCharacters();
		savePlayer.Save();

		rebirthScrollView.LoadData(currentUnitData.id);

		if (BelviriaMainController.core != null)
			BelviriaMainController.core.RefreshPlayerInfo();

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}
}
