/*
 * A search result cell that shows its row's text over the row's background color. SetData stores
 * the row and applies both; OnClicked passes the row to the assigned handler and does nothing when
 * none is set.
 */
using UnityEngine;
using TMPro;
using PathologicalGames;
using UnityEngine.UI;

public class BelviriaSearchItemCellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	public Transform graphic;
	public Button bg;
	public Image icon;
	public TextMeshProUGUI searchText;

	public BelviriaSearchItemCellViewData cellData;

	public delegate void OnClickTriggeredDelegate(BelviriaSearchItemCellViewData value);
	public OnClickTriggeredDelegate OnClickTriggered;

	//--logic
	SpawnPool gamePool;

	public void SetData(BelviriaSearchItemCellViewData _data) {
		if (gamePool == null) {
			gamePool = PoolManager.Pools["Game"];
		}
		cellData = _data;
		this.searchText.text = cellData.data;
		this.bg.image.color = cellData.bgColor;
	}

	public void OnClicked(){
		if (OnClickTriggered != null) {
			OnClickTriggered (cellData);
		}
	}
}
