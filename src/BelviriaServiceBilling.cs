/*
 * Each public call stores its callback in a field, hooks the matching store event and sends the
 * request. The store's answer runs the handler, which logs when showLogs is on and passes the
 * result on. IsInited turns true only once Activate's connection reports success.
 */
using UnityEngine;
using System;

/// <summary>
/// In-app purchases through the store. Each request keeps its callback until the store answers.
/// </summary>
public class BelviriaServiceBilling : MonoBehaviour
{
	#region Static Data
	public static BelviriaServiceBilling	core;
	#endregion

	#region Private Data
	private Action<BillingResult>	_onConnected;
	private Action<BillingResult>	_onPurchase;
	private Action<BillingResult>	_onConsume;
	#endregion

	#region Properties
	public bool IsInited { get; private set; }
	#endregion

	#region Mono Methods
	void Awake () {
		core = this;
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Lists the premium shop's products with the store and connects to it.
	/// </summary>
	public void Activate(Action<BillingResult> onConnected) {
		_onConnected = onConnected;

		AndroidInAppPurchaseManager client = AndroidInAppPurchaseManager.Client;
		// Removing before adding keeps a single subscription, so repeated calls still run the
		// handler once per result.
		client.ActionBillingSetupFinished -= OnBillingConnected;
		client.ActionBillingSetupFinished += OnBillingConnected;

		foreach (SOPremiumShopData product in SOGameDatabase.core.allPremiumShopData) {
			// Products without a positive price are not registered with the store.
			if (product.usdPrice > 0)
				client.AddProduct(product.id, product.usdPrice);
		}
		client.Connect();
	}

	public void Purchase(string sku, Action<BillingResult> onPurchase, Action<BillingResult> onConsume) {
		// A new Purchase made before the store answers replaces the earlier callbacks.
		_onPurchase = onPurchase;
		// Purchase and Consume write the same consume field, so the callback of whichever ran last
		// is the one invoked.
		_onConsume = onConsume;

		AndroidInAppPurchaseManager client = AndroidInAppPurchaseManager.Client;
		client.ActionProductPurchased -= OnProductPurchased;
		client.ActionProductPurchased += OnProductPurchased;
		client.Purchase(sku);
	}

	public void Consume(string sku, Action<BillingResult> onConsume) {
		_onConsume = onConsume;

		AndroidInAppPurchaseManager client = AndroidInAppPurchaseManager.Client;
		client.ActionProductConsumed -= OnProductConsumed;
		client.ActionProductConsumed += OnProductConsumed;
		client.Consume(sku);
	}
	#endregion

	#region Store Events
	void OnBillingConnected(BillingResult result) {
		// A failed connection sets IsInited back to false.
		IsInited = result.IsSuccess;
		if (BelviriaGameData.showLogs)
			Debug.Log("Billing connected : " + result.IsSuccess + " " + result.message);

		if (_onConnected != null)
			_onConnected(result);
	}

	void OnProductPurchased(BillingResult result) {
		if (BelviriaGameData.showLogs)
			Debug.Log("Billing purchase : " + result.IsSuccess + " " + result.message);

		if (_onPurchase != null)
			_onPurchase(result);
	}

	void OnProductConsumed(BillingResult result) {
		if (BelviriaGameData.showLogs)
			Debug.Log("Billing consume : " + result.IsSuccess + " " + result.message);

		if (_onConsume != null)
			_onConsume(result);
	}
	#endregion
}
