using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Announces completed achievements on the achievement notification, one after another, each for
/// showTime seconds.
/// </summary>
public class BelviriaAchievementBroadcastMgr : MonoBehaviour
{
	public static BelviriaAchievementBroadcastMgr core;

	public BelviriaAchievementNotification notification;
	public TextMeshProUGUI nameText;
	public float showTime = 2f;

	private Queue<string> titles = new Queue<string>();

	void Awake()
	{
		core = this;
	}

	/// <summary>
	/// level is the index of the completed step in the achievement's incremental data.
	/// </summary>
	public void RequestBroadcast(SOAchievementData data, int level)
	{
		titles.Enqueue(BelviriaAchievementCellView.GetTitle(data, level));
		if (titles.Count == 1) {
			StartCoroutine(IEBroadcast());
		}
	}

	IEnumerator IEBroadcast()
	{
		while (titles.Count > 0) {
			nameText.text = "Achievement Completed!\n" + titles.Peek();
			notification.gameObject.SetActive(true);
			yield return new WaitForSeconds(showTime);
			titles.Dequeue();
		}
		notification.gameObject.SetActive(false);
	}
}
