// Stand-in for prime31's combo IAP (billing service, not rebuilt): answers product requests from its own catalogue and declines every purchase unless a test's own call pays for the next one.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IAPProduct
{
	public string productId;
	public string title;
	public string price;
	public string currencyCode;
}

public static class IAP
{
	// product id, title, price in US dollars
	private static readonly string[,] m_catalogue = {
		{ "coins1.", "Coins 1", "0.99" },
		{ "coins2", "Coins 2", "5.99" },
		{ "coins3", "Coins 3", "19.99" },
		{ "diamonds0", "Diamonds 0", "0.99" },
		{ "diamonds1", "Diamonds 1", "4.99" },
		{ "diamonds2", "Diamonds 2", "19.99" },
		{ "diamonds3", "Diamonds 3", "49.99" },
		{ "doublecoins", "Double Coins", "2.99" },
		{ "lindseycostume1", "Costume 1", "0.99" },
		{ "lindseycostume2", "Costume 2", "2.99" },
		{ "lindseycostume3", "Costume 3", "4.99" },
		{ "lindseycostume4", "Costume 4", "9.99" },
	};

	private static string m_key;
	private static string m_payNextSignature;
	private static int m_orderCount;
	// Owned, not yet consumed purchases.
	private static List<GooglePurchase> m_owned = new List<GooglePurchase>();

	public static string lastPurchaseData;
	public static string lastPurchaseSignature;

	// A copy, so callers may consume while going through it.
	public static List<GooglePurchase> androidPurchasedItems
	{
		get { return new List<GooglePurchase>(m_owned); }
	}

	// Test hook: the next purchase attempt, whatever its outcome, is paid and signed with signature (a made-up one when null). Nothing else makes the store pay.
	public static void PayNextPurchaseForTest(string signature = null)
	{
		m_payNextSignature = signature ?? "";
	}

	// The key is only kept; it is never checked.
	public static void init(string androidPublicKey)
	{
		m_key = androidPublicKey;
		Debug.Log("IAP: store opened");
	}

	public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
	{
		List<IAPProduct> products = new List<IAPProduct>();
		foreach (string sku in androidSkus)
		{
			IAPProduct product = Find(sku);
			if (product != null)
			{
				products.Add(product);
			}
		}
		completionHandler(products);
	}

	public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
	{
		Purchase(productId, true, completionHandler);
	}

	public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
	{
		Purchase(productId, false, completionHandler);
	}

	public static void restoreCompletedTransactions(Action<string> completionHandler)
	{
		List<GooglePurchase> owned = androidPurchasedItems;
		Debug.Log("IAP: restoring " + owned.Count + " owned purchase(s)");
		foreach (GooglePurchase purchase in owned)
		{
			completionHandler(purchase.productId);
		}
	}

	internal static void Consume(string productId)
	{
		m_owned.RemoveAll(p => p.productId == productId);
	}

	private static void Purchase(string productId, bool consumable, Action<bool, string> completionHandler)
	{
		string paid = m_payNextSignature;
		m_payNextSignature = null;
		string error = null;
		if (m_key == null)
		{
			error = "the store is not initialised";
		}
		else if (Find(productId) == null)
		{
			error = "unknown product " + productId;
		}
		else if (paid == null)
		{
			error = "the store declined: payment not completed";
		}
		if (error != null)
		{
			Debug.Log("IAP: purchase of " + productId + " failed: " + error);
			completionHandler(false, error);
			return;
		}
		string orderId = "local." + (++m_orderCount);
		lastPurchaseData = "{\"orderId\":\"" + orderId + "\",\"productId\":\"" + productId + "\",\"purchaseTime\":" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ",\"purchaseState\":0}";
		lastPurchaseSignature = paid != "" ? paid : "local-signature-" + orderId;
		if (!consumable)
		{
			GooglePurchase purchase = new GooglePurchase();
			purchase.productId = productId;
			purchase.purchaseState = GooglePurchase.GooglePurchaseState.Purchased;
			m_owned.Add(purchase);
		}
		Debug.Log("IAP: purchase of " + productId + " paid, order " + orderId);
		completionHandler(true, null);
	}

	private static IAPProduct Find(string productId)
	{
		for (int i = 0; i < m_catalogue.GetLength(0); ++i)
		{
			if (m_catalogue[i, 0] == productId)
			{
				IAPProduct product = new IAPProduct();
				product.productId = productId;
				product.title = m_catalogue[i, 1];
				product.price = "$" + m_catalogue[i, 2];
				product.currencyCode = "USD";
				return product;
			}
		}
		return null;
	}
}
