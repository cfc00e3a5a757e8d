/*
 * Shows one friend's name and picture and offers two actions, clicking the row and pressing send.
 * Each handler forwards the row's data to its callback when the list has attached one, and does
 * nothing otherwise.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// One friend row: the friend's name and picture, with a send button.
/// </summary>
public class BelviriaFriendCellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	public RawImage profilePict;
	public TextMeshProUGUI nameText;

	public BelviriaFriendCellViewData cellData;

	public delegate void OnFriendTriggeredDelegate(BelviriaFriendCellViewData value);
	public OnFriendTriggeredDelegate OnClickItemTriggered;
	/// <summary>
	/// The two callbacks are separate; the list attaches and clears them together.
	/// </summary>
	public OnFriendTriggeredDelegate OnSendItemTriggered;

	public void SetData(BelviriaFriendCellViewData _data) {
		cellData = _data;
		nameText.text = _data.data.Name;
		profilePict.texture = _data.data.ProfilePicture;
	}

	public void OnItemClicked() {
		if (OnClickItemTriggered != null) {
			OnClickItemTriggered (cellData);
		}
	}

	public void OnSendButtonClicked() {
		if (OnSendItemTriggered != null) {
			OnSendItemTriggered (cellData);
		}
	}
}
