/*
 * Turns an IAP attempt into a purchase_attempt record and a DeltaDNA event. Metadata, player state
 * and the attempt details fill the record, and the SKU, price, receipt and outcome are read back.
 * The SKU is mapped to a product name and type, and the outcome picks between a "transaction" and
 * a "transactionFailed" event. Unlike the other events, both are gated on MINIMAL_TELEMETRY, and
 * no userScore is sent.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using DeltaDNA;
using VelteNor.Analytics.Objects;
using UnityEngine;

namespace VelteNor.Analytics.Events
{
	public class PurchaseAttemptEvent : GenericEvent
	{
		public PurchaseAttemptEvent() : base("purchase_attempt")
		{
			MetaData.Populate(analyticsRecord);
			PlayerState.Populate(analyticsRecord);
			IAPAttempt.Populate(analyticsRecord);

			try
			{
				Dictionary<string, object> data = analyticsRecord.GetData();

				// Each field read below falls back to null (or 0 for the outcome) when its key is
				// absent. A present value of another type makes the cast throw, and the outer
				// catch then logs and drops the event.
				string iapSKU = null;
				if (data.ContainsKey("sku"))
				{
					iapSKU = (string) data["sku"];
					Debug.Log("FOUND sku = {" + iapSKU + "}");
				}
				else
				{ Debug.Log("COULDNT FIND sku"); }

				string currencyCode = null;
				if (data.ContainsKey("real_money_currency_code"))
				{
					currencyCode = (string) data["real_money_currency_code"];
					Debug.Log("FOUND real_money_currency_code = {" + currencyCode + "}");
				}
				else
				{ Debug.Log("COULDNT FIND real_money_currency_code"); }

				string currencyCost = null;
				if (data.ContainsKey("real_money_currency_cost"))
				{
					currencyCost = (string) data["real_money_currency_cost"];
					Debug.Log("FOUND real_money_currency_cost = {" + currencyCost + "}");
				}
				else
				{ Debug.Log("COULDNT FIND real_money_currency_cost"); }

				string receiptDeviceID = null;
				if (data.ContainsKey("device_id")) { receiptDeviceID = (string) data["device_id"]; }

				string receiptTransactionID = null;
				if (data.ContainsKey("iap_transaction_id")) { receiptTransactionID = (string) data["iap_transaction_id"]; }

				string iapReceipt = null;
				if (data.ContainsKey("iap_receipt")) { iapReceipt = (string) data["iap_receipt"]; }

				int attemptDidSucceed = 0;
				if (data.ContainsKey("attempt_did_succeed")) { attemptDidSucceed = (int) data["attempt_did_succeed"]; }

				// grab the JSON in iap_transaction_data and interpret it...
				string iOSReceiptJSONString = null;
				if (data.ContainsKey("iap_transaction_data")) { iOSReceiptJSONString = (string) data["iap_transaction_data"]; }

				// The receipt stays null unless the text looks like a JSON object, starting with {
				// and ending with }. A parse that throws leaves an empty JSONObject, so
				// transactionReceipt can be null, empty or the parsed receipt.
				JSONObject jsonVersionOfReceiptData = null;
				if (iOSReceiptJSONString != null && iOSReceiptJSONString.StartsWith("{") && iOSReceiptJSONString.EndsWith("}"))
				{
					try { jsonVersionOfReceiptData = JSONObject.Create(iOSReceiptJSONString); }
					catch (Exception)
					{ jsonVersionOfReceiptData = new JSONObject(); }
				}

				Debug.Log("REAL MONEY CURRENCY : " + currencyCost + " " + currencyCode);
				// An empty digit string, as from a cost of "Free", or more digits than a uint
				// holds fails TryParse and gives 0. A cost of "1,299.00" gives 129900.
				uint parsedCost = 0;
				string costDigits;
				try
				{
					// Every non-digit is stripped, so "$4.99" becomes 499. A null cost throws
					// inside this try, and parsedCost stays 0.
					costDigits = System.Text.RegularExpressions.Regex.Replace(currencyCost, "[^0-9]", string.Empty);
					if (!uint.TryParse(costDigits, out parsedCost)) { parsedCost = 0; }
				}
				catch (Exception)
				{ }
				int parsedRealMoneyCurrencyCost = (int) parsedCost;

				Debug.Log("PARSED INTEGER CURRENCY : " + parsedCost + " => " + parsedRealMoneyCurrencyCost);

				int virtualCurrencyPurchased = 0;
				string virtualCurrencyPurchasedName = null;
				string virtualCurrencyPurchasedType = null;
				string productNamePurchased = null;
				string productTypePurchased = null;
				// Sets the product label for each listed SKU. Only coin and diamond bundles set a
				// currency name, and that name later decides whether the purchase is reported as
				// virtual currency or as an item. A null or unlisted SKU reaches default, which
				// uses the raw SKU as the product name and leaves the type null.
				switch (iapSKU)
				{
				case "doublecoins":
					productNamePurchased = "Double Coins";
					productTypePurchased = "Nonconsumable Powerup";
					break;

				case "coins1.":
					productNamePurchased = "Coin Bundle 1";
					productTypePurchased = "Virtual Currency Bundle";
					virtualCurrencyPurchasedName = "Coins";
					virtualCurrencyPurchasedType = "GRIND";
					virtualCurrencyPurchased = 5000;
					break;

				case "coins2":
					productNamePurchased = "Coin Bundle 2";
					productTypePurchased = "Virtual Currency Bundle";
					virtualCurrencyPurchasedName = "Coins";
					virtualCurrencyPurchasedType = "GRIND";
					virtualCurrencyPurchased = 35000;
					break;

				case "coins3":
					productNamePurchased = "Coin Bundle 3";
					productTypePurchased = "Virtual Currency Bundle";
					virtualCurrencyPurchasedName = "Coins";
					virtualCurrencyPurchasedType = "GRIND";
					virtualCurrencyPurchased = 150000;
					break;

				case "diamonds0":
					productNamePurchased = "Diamonds 0";
					productTypePurchased = "Virtual Currency Bundle";
					virtualCurrencyPurchasedName = "Diamonds";
					virtualCurrencyPurchasedType = "PREMIUM";
					virtualCurrencyPurchased = 10;
					break;

				case "diamonds1":
					productNamePurchased = "Diamonds 1";
					productTypePurchased = "Virtual Currency Bundle";
					virtualCurrencyPurchasedName = "Diamonds";
					virtualCurrencyPurchasedType = "PREMIUM";
					virtualCurrencyPurchased = 55;
					break;

				case "diamonds2":
					productNamePurchased = "Diamonds 2";
					productTypePurchased = "Virtual Currency Bundle";
					virtualCurrencyPurchasedName = "Diamonds";
					virtualCurrencyPurchasedType = "PREMIUM";
					virtualCurrencyPurchased = 220;
					break;

				case "diamonds3":
					productNamePurchased = "Diamonds 3";
					productTypePurchased = "Virtual Currency Bundle";
					virtualCurrencyPurchasedName = "Diamonds";
					virtualCurrencyPurchasedType = "PREMIUM";
					virtualCurrencyPurchased = 600;
					break;

				// Costume SKUs set no currency, so they take the AddItem path with a quantity of
				// 1.
				case "lindseycostume1":
					productTypePurchased = "Jalmeria Costume";
					productNamePurchased = "Jalmeria Costume - Roundtable Rivals";
					break;

				case "lindseycostume2":
					productTypePurchased = "Jalmeria Costume";
					productNamePurchased = "Jalmeria Costume - Master of Tides";
					break;

				case "lindseycostume3":
					productTypePurchased = "Jalmeria Costume";
					productNamePurchased = "Jalmeria Costume - Shatter Me";
					break;

				case "lindseycostume4":
					productTypePurchased = "Jalmeria Costume";
					productNamePurchased = "Jalmeria Costume - Crystallize";
					break;

				default:
					// default case
					productNamePurchased = iapSKU;
					virtualCurrencyPurchased = 0;
					virtualCurrencyPurchasedName = null;
					break;
				}

				// Only an exact 1 counts as success; the default 0 and any other value go to the
				// transactionFailed branch.
				if (attemptDidSucceed == 1)
				{
					ProductBuilder productsReceived = new ProductBuilder ();
					// For example, coins2 is sent as 35000 Coins of type GRIND in virtual
					// currency, while doublecoins or an unlisted SKU is sent as one item.
					if (virtualCurrencyPurchasedName != null)
					{
						Debug.Log("VIRTUAL CURRENCY PURCHASED : " + virtualCurrencyPurchased + " " + virtualCurrencyPurchasedName + " OF CURRENCY TYPE " + virtualCurrencyPurchasedType);
						productsReceived.AddVirtualCurrency(virtualCurrencyPurchasedName, virtualCurrencyPurchasedType, virtualCurrencyPurchased);
					}
					else
					{
						Debug.Log("PRODUCT PURCHASED : " + productNamePurchased + " OF PRODUCT TYPE " + productTypePurchased);
						productsReceived.AddItem(productNamePurchased, productTypePurchased, 1);
					}

					// The spent side is the parsed integer cost in the record's currency code, for
					// example 499 for "$4.99".
					ProductBuilder productsSpent = new ProductBuilder().AddRealCurrency(currencyCode, parsedRealMoneyCurrencyCost);

					EventBuilder dataBuilder = new EventBuilder()
													.AddParam("transactionName", "IAP - " + productNamePurchased)
													.AddParam("transactionID", receiptTransactionID)
													.AddParam("transactorID", receiptDeviceID)
													.AddParam("productID", iapSKU)
													.AddParam("transactionType", "PURCHASE")
													.AddParam("productsReceived", productsReceived)
													.AddParam("productsSpent", productsSpent);
					// These three params are added after PopulateDeltaDNAEventBuilder has run on
					// the builder. The server is fixed to GOOGLE, and the raw receipt string is
					// sent as the signature.
					PopulateDeltaDNAEventBuilder(dataBuilder);
					dataBuilder.AddParam("transactionServer", "GOOGLE")
								.AddParam("transactionReceipt", jsonVersionOfReceiptData)
								.AddParam("transactionReceiptSignature", iapReceipt);

					if (KillSwitch.deltadnaTelemetryLevel >= KillSwitch.MINIMAL_TELEMETRY)
					{ Singleton<DDNA>.Instance.RecordEvent("transaction", dataBuilder); }
				}
				else
				{
					// A failed attempt sends only the name, the IDs and the SKU, with no products,
					// price or receipt.
					EventBuilder dataBuilder = new EventBuilder()
													.AddParam("transactionName", "IAP - " + productNamePurchased)
													.AddParam("transactionID", receiptTransactionID)
													.AddParam("transactorID", receiptDeviceID)
													.AddParam("productID", iapSKU);
					PopulateDeltaDNAEventBuilder(dataBuilder);

					if (KillSwitch.deltadnaTelemetryLevel >= KillSwitch.MINIMAL_TELEMETRY)
					{ Singleton<DDNA>.Instance.RecordEvent("transactionFailed", dataBuilder); }
				}
			}
			catch (Exception)
			{ Debug.Log("BAD STUFF HAPPENED WHEN TRYING TO SEND DDNA SOME TELEMETRY"); }
		}
	}
}
