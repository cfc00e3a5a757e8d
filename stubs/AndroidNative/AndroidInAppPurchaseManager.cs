// Stands in for Stan's Assets AndroidInAppPurchaseManager, AndroidInventory, GoogleProductTemplate,
// GooglePurchaseTemplate and BillingResult (Google Play billing). Plain stand-in that answers UNPAID: the store
// connects and lists the products it is given, but takes no payment, so every purchase fails as not paid,
// nothing is owned and a consume finds nothing. Only a test's own call to SetPurchasedForTest(sku) makes a
// product owned (then Purchase and Consume of it succeed once). Results are raised at once, as events.
using System;
using System.Collections.Generic;
using System.Globalization;
using SA.Common.Pattern;
using UnityEngine;

public class AndroidInAppPurchaseManager : Singleton<AndroidInAppPurchaseManager>
{
    public const int RESPONSE_OK = 0;
    public const int RESPONSE_NOT_PAID = 1;
    public const int RESPONSE_NOT_OWNED = 8;

    public static AndroidInAppPurchaseManager Client { get { return Instance; } }

    public event Action<BillingResult> ActionBillingSetupFinished = delegate { };
    public event Action<BillingResult> ActionProductPurchased = delegate { };
    public event Action<BillingResult> ActionProductConsumed = delegate { };

    readonly AndroidInventory inventory = new AndroidInventory();
    public AndroidInventory Inventory { get { return inventory; } }

    /// <summary>Lists a product of the store; its display price is shown in US dollars.</summary>
    public void AddProduct(string sku, float price = 0f)
    {
        if (inventory.Products.Exists(p => p.SKU == sku)) return;
        inventory.Products.Add(new GoogleProductTemplate {
            SKU = sku, Price = price, LocalizedPrice = "$" + price.ToString("0.00", CultureInfo.InvariantCulture)
        });
    }

    public void Connect()
    {
        Debug.Log("[Billing] connected, " + inventory.Products.Count + " products");
        ActionBillingSetupFinished(new BillingResult(RESPONSE_OK, "Setup successful", null));
    }

    public void Purchase(string sku)
    {
        BillingResult result;
        if (inventory.IsProductPurchased(sku))
            result = new BillingResult(RESPONSE_OK, "Purchased", new GooglePurchaseTemplate { SKU = sku });
        else
            result = new BillingResult(RESPONSE_NOT_PAID, "Not paid: this store takes no payment", new GooglePurchaseTemplate { SKU = sku });
        Debug.Log("[Billing] purchase " + sku + ": " + result.message);
        ActionProductPurchased(result);
    }

    public void Consume(string sku)
    {
        BillingResult result;
        if (inventory.owned.Remove(sku))
            result = new BillingResult(RESPONSE_OK, "Consumed", new GooglePurchaseTemplate { SKU = sku });
        else
            result = new BillingResult(RESPONSE_NOT_OWNED, "Item not owned", new GooglePurchaseTemplate { SKU = sku });
        Debug.Log("[Billing] consume " + sku + ": " + result.message);
        ActionProductConsumed(result);
    }

    /// <summary>For tests only: marks the product as paid for and owned.</summary>
    public static void SetPurchasedForTest(string sku)
    {
        Instance.inventory.owned.Add(sku);
    }
}

public class AndroidInventory
{
    internal readonly HashSet<string> owned = new HashSet<string>();

    public List<GoogleProductTemplate> Products { get; private set; }

    public AndroidInventory() { Products = new List<GoogleProductTemplate>(); }

    public bool IsProductPurchased(string sku) { return owned.Contains(sku); }
}

public class GoogleProductTemplate
{
    public string SKU;
    public string LocalizedPrice;
    public float Price;
}

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class BillingResult
{
    public int response { get; private set; }
    public string message { get; private set; }
    public GooglePurchaseTemplate purchase { get; private set; }

    public bool IsSuccess { get { return response == AndroidInAppPurchaseManager.RESPONSE_OK; } }

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }
}
