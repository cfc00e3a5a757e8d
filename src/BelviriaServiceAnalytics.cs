using UnityEngine;

/// <summary>
/// Game analytics. There is no analytics service here, so every event, screen view and purchase
/// is written to the log.
/// </summary>
public class BelviriaServiceAnalytics : MonoBehaviour
{
	public static BelviriaServiceAnalytics core;

	void Awake()
	{
		core = this;
	}

	public void Log(string eventName, string category = "-")
	{
		Debug.Log("[Analytics] event " + category + ": " + eventName);
	}

	public void SendView(string screenName)
	{
		Debug.Log("[Analytics] view: " + screenName);
	}

	public void CreateTransaction(string transactionID, float revenue, string affiliation, float tax, float shipping, string currencyCode)
	{
		Debug.Log("[Analytics] transaction " + transactionID + ": " + revenue + " " + currencyCode + " (affiliation '" + affiliation + "', tax " + tax + ", shipping " + shipping + ")");
	}
}
