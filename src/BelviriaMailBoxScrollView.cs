/*
 * Feeds the selected player's mailbox save records to an EnhancedScroller, one row per record.
 * LoadData makes this object the scroller's delegate, rebuilds the row list and reloads. The
 * scroller then calls GetNumberOfCells and GetCellView. CellViewVisibilityChanged binds each
 * recycled cell to its row and to the menu's claim and delete handlers when the cell becomes
 * visible, and unhooks the handlers when it hides.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

public class BelviriaMailBoxScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaMailBoxMenu mailboxMenu;

	public SmallList<BelviriaMailBoxCellViewData> _data;

	public Transform emptyMailboxPanel;

	public void LoadData() {
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		int dataCount = savePlayer.mailboxSaveData.Count;
		// The list is reused across reloads, so old rows are cleared rather than kept.
		if (_data == null) {
			_data = new SmallList<BelviriaMailBoxCellViewData> ();
		} else {
			_data.Clear ();
		}
		if (dataCount > 0) {
			for (int i = 0; i < dataCount; i++) {
				// This local shadows the row-list field, which is reached through this._data
				// below.
				BelviriaSavePlayer.MailBoxSaveData _data = savePlayer.mailboxSaveData[i];
				BelviriaMailBoxCellViewData _cellData = new BelviriaMailBoxCellViewData ();
				_cellData.saveData = _data;
				this._data.Add (_cellData);
			}
			// Passing 1 minus the scroll rect's vertical position gives the scroller a position
			// factor, so a view scrolled fully to the top (1) reloads at 0.
			scroller.ReloadData (1f - scrollRect.verticalNormalizedPosition);
			emptyMailboxPanel.gameObject.SetActive(false);
		} else {
			// With no mail, the scroller reloads empty and the empty-mailbox panel is shown
			// instead.
			scroller.ReloadData ();
			emptyMailboxPanel.gameObject.SetActive(true);
		}
	}

	public int GetNumberOfCells (EnhancedScroller scroller) {
		return _data.Count;
	}
	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex) {
		BelviriaMailBoxCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaMailBoxCellView;
		return cellView;
	}

	void CellViewVisibilityChanged (EnhancedScrollerCellView cellView) {
		BelviriaMailBoxCellView hiCellView = cellView as BelviriaMailBoxCellView;
		// Cells are recycled, so handlers are set on show and cleared on hide; otherwise a hidden
		// cell could still raise events for a row it no longer holds.
		if (cellView.active) {
			hiCellView.OnClaimItemTriggered = mailboxMenu.OnClaimMailItem;
			hiCellView.OnDeleteItemTriggered = mailboxMenu.OnDeleteMailItem;
			hiCellView.SetData (_data [cellView.dataIndex]);
		} else {
			hiCellView.OnClaimItemTriggered = null;
			hiCellView.OnDeleteItemTriggered = null;
		}
	}
}
