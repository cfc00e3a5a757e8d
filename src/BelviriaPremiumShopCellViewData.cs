/*
 * Pairs a premium shop offer with a currency code and price; both setters store their arguments
 * the same way.
 */
using UnityEngine;

public class BelviriaPremiumShopCellViewData
{
	public SOPremiumShopData data;

	public string currencyCode;
	public float priceCurrency;

	public void SetPrice(string currencyCode, float value){
		this.currencyCode = currencyCode;
		this.priceCurrency = value;
	}

	public void SetPriceWithDiscount(string currencyCode, float value){
		this.currencyCode = currencyCode;
		this.priceCurrency = value;
	}
}
