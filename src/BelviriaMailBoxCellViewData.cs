/*
 * Holds one mailbox save record for a mailbox cell to display.
 */
using UnityEngine;

public class BelviriaMailBoxCellViewData
{
	public BelviriaSavePlayer.MailBoxSaveData saveData;
}
