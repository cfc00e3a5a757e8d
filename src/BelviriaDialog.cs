using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One message box made by BelviriaDialogController. The left button is OK (the only button of a
/// one-button dialog) and the right one is Cancel; either closes the dialog, then runs its callback.
/// </summary>
public class BelviriaDialog : MonoBehaviour
{
	public enum DialogType { NO_BUTTON, ONE_BUTTON, TWO_BUTTONS }

	// Layouts, the first argument of AddDialog.
	public const int FULLSCREEN = 0;
	public const int TYPE_TOPBAR = 1;

	// Buttons, the fourth argument of AddDialog.
	public const int NONE = 0;
	public const int OK = 1;
	public const int OK_CANCEL = 2;

	public TextMeshProUGUI titleText;
	public TextMeshProUGUI messageText;
	public Button leftButton;
	public TextMeshProUGUI leftButtonText;
	public Button rightButton;
	public TextMeshProUGUI rightButtonText;

	public int layout;
	public DialogType dialogType;

	private Action leftCallback;
	private Action rightCallback;

	public void SetData(int layout, string title, string message, int buttons, Action okCallback, Action cancelCallback, string okText, string cancelText)
	{
		this.layout = layout;
		dialogType = (DialogType)buttons;
		leftCallback = okCallback;
		rightCallback = cancelCallback;

		titleText.text = title;
		messageText.text = message;
		leftButtonText.text = okText;
		rightButtonText.text = cancelText;
		leftButton.gameObject.SetActive(dialogType != DialogType.NO_BUTTON);
		rightButton.gameObject.SetActive(dialogType == DialogType.TWO_BUTTONS);
	}

	public void CallLeftCallback()
	{
		Action callback = leftCallback;
		Close();
		if (callback != null) {
			callback();
		}
	}

	public void CallRightCallback()
	{
		Action callback = rightCallback;
		Close();
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// Both callbacks are dropped, so a second press runs nothing.
	/// </summary>
	void Close()
	{
		leftCallback = null;
		rightCallback = null;
		BelviriaDialogController.core.RemoveDialog(this);
	}
}
