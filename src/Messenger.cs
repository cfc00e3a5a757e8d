using System.Collections.Generic;
using System;

/// <summary>
/// Event bus by name: listeners added under an event name all run when it is broadcast.
/// </summary>
public static class Messenger
{
	static Dictionary<string, Action> listeners = new Dictionary<string, Action>();

	public static void AddListener(string eventName, Action listener)
	{
		Action current;
		listeners.TryGetValue(eventName, out current);
		listeners[eventName] = current + listener;
	}

	public static void RemoveListener(string eventName, Action listener)
	{
		Action current;
		if (listeners.TryGetValue(eventName, out current)) {
			listeners[eventName] = current - listener;
		}
	}

	public static void Broadcast(string eventName)
	{
		Action current;
		if (listeners.TryGetValue(eventName, out current) && current != null) {
			current();
		}
	}
}
