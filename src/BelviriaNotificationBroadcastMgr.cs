/*
 * Shows queued notice texts one at a time from a single coroutine, hiding the panel once the queue
 * runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Shows notices such as "Mailbox Unlocked!" one after another, each for showTime seconds.
/// </summary>
public class BelviriaNotificationBroadcastMgr : MonoBehaviour
{
	public static BelviriaNotificationBroadcastMgr core;

	public GameObject broadcastPanel;
	public TextMeshProUGUI broadcastText;
	public float showTime = 2f;

	private Queue<string> messages = new Queue<string>();

	void Awake()
	{
		core = this;
	}

	public void RequestBroadcast(string message)
	{
		messages.Enqueue(message);
		// Only a message entering an empty queue starts the coroutine; since it dequeues each
		// message after its wait, later requests just join the queue.
		if (messages.Count == 1) {
			StartCoroutine(IEBroadcast());
		}
	}

	IEnumerator IEBroadcast()
	{
		while (messages.Count > 0) {
			broadcastText.text = messages.Peek();
			broadcastPanel.SetActive(true);
			yield return new WaitForSeconds(showTime);
			messages.Dequeue();
		}
		broadcastPanel.SetActive(false);
	}
}
