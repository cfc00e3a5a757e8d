using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queue of message boxes. Each AddDialog makes a dialog from dialogPrefab; only the oldest one
/// shows, and the next one shows when it closes.
/// </summary>
public class BelviriaDialogController : MonoBehaviour
{
	public enum DialogType { Timer = 0, Ok = 1, Confirmation = 2 }

	public static BelviriaDialogController core;

	public BelviriaDialog dialogPrefab;

	private List<BelviriaDialog> dialogs = new List<BelviriaDialog>();

	void Awake()
	{
		core = this;
	}

	/// <summary>
	/// buttons is BelviriaDialog.NONE (a wait message that only RemoveAllDialog closes), OK or
	/// OK_CANCEL. okCallback runs on OK, cancelCallback on Cancel.
	/// </summary>
	public void AddDialog(BelviriaDialogType layout, string title, string message, int buttons = BelviriaDialog.NONE, Action okCallback = null, Action cancelCallback = null, string okText = "Ok", string cancelText = "Cancel")
	{
		BelviriaDialog dialog = Instantiate(dialogPrefab, transform);
		dialog.SetData(layout.value, title, message, buttons, okCallback, cancelCallback, okText, cancelText);
		dialog.gameObject.SetActive(dialogs.Count == 0);
		dialogs.Add(dialog);
	}

	/// <summary>
	/// Called by a dialog that one of its buttons closed.
	/// </summary>
	public void RemoveDialog(BelviriaDialog dialog)
	{
		if (dialogs.Remove(dialog)) {
			Destroy(dialog.gameObject);
			if (dialogs.Count > 0) {
				dialogs[0].gameObject.SetActive(true);
			}
		}
	}

	public void RemoveAllDialog()
	{
		for (int i = 0; i < dialogs.Count; i++) {
			Destroy(dialogs[i].gameObject);
		}
		dialogs.Clear();
	}

	public int GetDialogLength()
	{
		return dialogs.Count;
	}

	public BelviriaDialog GetCurrentActiveDialog()
	{
		return dialogs.Count > 0 ? dialogs[0] : null;
	}
}
