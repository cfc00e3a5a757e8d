/*
 * A news row cell that only keeps the row it was given. SetData stores the row and looks up the
 * game pool; OnItemClicked hands the stored row to the handler the scroll view assigned and does
 * nothing if none is set.
 */
using System.Text;
using UnityEngine;
using TMPro;
using PathologicalGames;
using UnityEngine.UI;

public class BelviriaNewsCellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	public Transform graphic;
	public Image bg;
	public Image img;

	public BelviriaNewsCellViewData cellData;

	public delegate void OnClickItemTriggeredDelegate(BelviriaNewsCellViewData value);
	public OnClickItemTriggeredDelegate OnClickItemTriggered;

	StringBuilder shopDesc;

	//--logic
	SpawnPool gamePool;

	public void SetData(BelviriaNewsCellViewData _data) {
		if (gamePool == null) {
			gamePool = PoolManager.Pools["Game"];
		}
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		cellData = _data;
	}

	public void OnItemClicked(){
		if (OnClickItemTriggered != null) {
			OnClickItemTriggered (cellData);
		}
	}
}
