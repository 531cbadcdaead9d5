/*
 * Wraps a cross-platform in-app purchase plugin for a Unity game. On start it initialises the
 * store, fetches localized prices with a few retries, and fills fixed price-tier and USD-cost
 * tables. Each purchase method first writes a "last IAP attempt" snapshot through SaveGame and
 * then starts the store purchase. On success the callback grants currency or records an unlock in
 * PlayerPrefs, raises PurchaseSuccessEvent, adds the USD cost to the cumulative spend and sets the
 * static validation flags. Update watches those flags and starts a coroutine that polls the
 * plugin's last purchase data every two seconds and records the receipt outcome once per
 * transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Kept across scene loads. Awake publishes the instance and Start initialises the store, so
/// purchases go through one long-lived object that owns the callbacks and coroutines.
/// </summary>
public class PurchaseHandler : MonoBehaviour
{
  /// <summary>
  /// Set in Awake and null before that, which is why IsIAPValid checks it.
  /// </summary>
  public static PurchaseHandler Instance;

  /// <summary>
  /// Digits-only value of the last successful purchase's store price string. It is reset to 0 at
  /// the start of every attempt.
  /// </summary>
  public static uint lastPurchasePrice;

  /// <summary>
  /// The validation coroutine compares the returned receipt to this verbatim. A match is recorded
  /// as a failed attempt, and the item's USD cost is taken back out of the cumulative spend.
  /// </summary>
  private const string ZEPTOLAB_FAKE_RECEIPT = "ewoJInNpZ25hdHVyZSIgPSAiQXBkeEpkdE53UFUyckE1L2NuM2tJTzFPVGsyNWZlREthMGFhZ3l5UnZlV2xjRmxnbHY2UkY2em5raUJTM3VtOVVjN3BWb2IrUHFaUjJUOHd5VnJITnBsb2YzRFgzSXFET2xXcSs5MGE3WWwrcXJSN0E3ald3dml3NzA4UFMrNjdQeUhSbmhPL0c3YlZxZ1JwRXI2RXVGeWJpVTFGWEFpWEpjNmxzMVlBc3NReEFBQURWekNDQTFNd2dnSTdvQU1DQVFJQ0NHVVVrVTNaV0FTMU1BMEdDU3FHU0liM0RRRUJCUVVBTUg4eEN6QUpCZ05WQkFZVEFsVlRNUk13RVFZRFZRUUtEQXBCY0hCc1pTQkpibU11TVNZd0pBWURWUVFMREIxQmNIQnNaU0JEWlhKMGFXWnBZMkYwYVc5dUlFRjFkR2h2Y21sMGVURXpNREVHQTFVRUF3d3FRWEJ3YkdVZ2FWUjFibVZ6SUZOMGIzSmxJRU5sY25ScFptbGpZWFJwYjI0Z1FYVjBhRzl5YVhSNU1CNFhEVEE1TURZeE5USXlNRFUxTmxvWERURTBNRFl4TkRJeU1EVTFObG93WkRFak1DRUdBMVVFQXd3YVVIVnlZMmhoYzJWU1pXTmxhWEIwUTJWeWRHbG1hV05oZEdVeEd6QVpCZ05WQkFzTUVrRndjR3hsSUdsVWRXNWxjeUJUZEc5eVpURVRNQkVHQTFVRUNnd0tRWEJ3YkdVZ1NXNWpMakVMTUFrR0ExVUVCaE1DVlZNd2daOHdEUVlKS29aSWh2Y05BUUVCQlFBRGdZMEFNSUdKQW9HQkFNclJqRjJjdDRJclNkaVRDaGFJMGc4cHd2L2NtSHM4cC9Sd1YvcnQvOTFYS1ZoTmw0WElCaW1LalFRTmZnSHNEczZ5anUrK0RyS0pFN3VLc3BoTWRkS1lmRkU1ckdYc0FkQkVqQndSSXhleFRldngzSExFRkdBdDFtb0t4NTA5ZGh4dGlJZERnSnYyWWFWczQ5QjB1SnZOZHk2U01xTk5MSHNETHpEUzlvWkhBZ01CQUFHamNqQndNQXdHQTFVZEV3RUIvd1FDTUFBd0h3WURWUjBqQkJnd0ZvQVVOaDNvNHAyQzBnRVl0VEpyRHRkREM1RllRem93RGdZRFZSMFBBUUgvQkFRREFnZUFNQjBHQTFVZERnUVdCQlNwZzRQeUdVakZQaEpYQ0JUTXphTittVjhrOVRBUUJnb3Foa2lHOTJOa0JnVUJCQUlGQURBTkJna3Foa2lHOXcwQkFRVUZBQU9DQVFFQUVhU2JQanRtTjRDL0lCM1FFcEszMlJ4YWNDRFhkVlhBZVZSZVM1RmFaeGMrdDg4cFFQOTNCaUF4dmRXLzNlVFNNR1k1RmJlQVlMM2V0cVA1Z204d3JGb2pYMGlreVZSU3RRKy9BUTBLRWp0cUIwN2tMczlRVWU4Y3pSOFVHZmRNMUV1bVYvVWd2RGQ0TndOWXhMUU1nNFdUUWZna1FRVnk4R1had1ZIZ2JFL1VDNlk3MDUzcEdYQms1MU5QTTN3b3hoZDNnU1JMdlhqK2xvSHNTdGNURXFlOXBCRHBtRzUrc2s0dHcrR0szR01lRU41LytlMVFUOW5wL0tsMW5qK2FCdzdDMHhzeTBiRm5hQWQxY1NTNnhkb3J5L0NVdk02Z3RLc21uT09kcVRlc2JwMGJzOHNuNldxczBDOWRnY3hSSHVPTVoydG04bnBMVW03YXJnT1N6UT09IjsKCSJwdXJjaGFzZS1pbmZvIiA9ICJld29KSW05eWFXZHBibUZzTFhCMWNtTm9ZWE5sTFdSaGRHVXRjSE4wSWlBOUlDSXlNREV5TFRBM0xURXlJREExT2pVME9qTTFJRUZ0WlhKcFkyRXZURzl6WDBGdVoyVnNaWE1pT3dvSkluQjFjbU5vWVhObExXUmhkR1V0YlhNaUlEMGdJakV6TkRJd09UYzJOelU0T0RJaU93b0pJbTl5YVdkcGJtRnNMWFJ5WVc1ellXTjBhVzl1TFdsa0lpQTlJQ0l4TnpBd01EQXdNamswTkRrME1qQWlPd29KSW1KMmNuTWlJRDBnSWpFdU5DSTdDZ2tpWVhCd0xXbDBaVzB0YVdRaUlEMGdJalExTURVME1qSXpNeUk3Q2draWRISmhibk5oWTNScGIyNHRhV1FpSUQwZ0lqRTNNREF3TURBeU9UUTBPVFF5TUNJN0Nna2ljWFZoYm5ScGRIa2lJRDBnSWpFaU93b0pJbTl5YVdkcGJtRnNMWEIxY21Ob1lYTmxMV1JoZEdVdGJYTWlJRDBnSWpFek5ESXdPVGMyTnpVNE9ESWlPd29KSW1sMFpXMHRhV1FpSUQwZ0lqVXpOREU0TlRBME1pSTdDZ2tpZG1WeWMybHZiaTFsZUhSbGNtNWhiQzFwWkdWdWRHbG1hV1Z5SWlBOUlDSTVNRFV4TWpNMklqc0tDU0p3Y205a2RXTjBMV2xrSWlBOUlDSmpiMjB1ZW1Wd2RHOXNZV0l1WTNSeVltOXVkWE11YzNWd1pYSndiM2RsY2pFaU93b0pJbkIxY21Ob1lYTmxMV1JoZEdVaUlEMGdJakl3TVRJdE1EY3RNVElnTVRJNk5UUTZNelVnUlhSakwwZE5WQ0k3Q2draWIzSnBaMmx1WVd3dGNIVnlZMmhoYzJVdFpHRjBaU0lnUFNBaU1qQXhNaTB3TnkweE1pQXhNam8xTkRvek5TQkZkR012UjAxVUlqc0tDU0ppYVdRaUlEMGdJbU52YlM1NlpYQjBiMnhoWWk1amRISmxlSEJsY21sdFpXNTBjeUk3Q2draWNIVnlZMmhoYzJVdFpHRjBaUzF3YzNRaUlEMGdJakl3TVRJdE1EY3RNVElnTURVNk5UUTZNelVnUVcxbGNtbGpZUzlNYjNOZlFXNW5aV3hsY3lJN0NuMD0iOwoJInBvZCIgPSAiMTciOwoJInNpZ25pbmctc3RhdHVzIiA9ICIwIjsKfQ==";

  /// <summary>
  /// Receives the store's error text for a failed purchase.
  /// </summary>
  public delegate void PurchaseFailureCallback(string errorMessage);
  /// <summary>
  /// Receives the product id of the purchase that succeeded.
  /// </summary>
  public delegate void PurchaseSuccessCallback(string productId);

  /// <summary>
  /// Both purchase callbacks invoke this directly on success, so a subscriber must be attached
  /// before a purchase completes.
  /// </summary>
  public event PurchaseSuccessCallback PurchaseSuccessEvent;
  public event PurchaseFailureCallback PurchaseFailureEvent;

  /// <summary>
  /// Filled only by the product-data callback, keyed by product id, with the store's localized
  /// price string. IsIAPValid treats presence here as "available", and the non-consumable success
  /// path indexes it by id.
  /// </summary>
  public Dictionary<string, string> IAPPrices = new Dictionary<string, string>();

  /// <summary>
  /// Fixed tables filled in Init. The tier and USD values are sent as strings in the attempt
  /// snapshot, and USD cost converted to cents drives the cumulative spend.
  /// </summary>
  public Dictionary<string, int> IAPIOSPriceTiers = new Dictionary<string, int>();
  public Dictionary<string, float> IAPUSDCost = new Dictionary<string, float>();

  /// <summary>
  /// These ids must match the store SKUs exactly. COINS1_ID includes its trailing period, and that
  /// period is part of the id sent to the store.
  /// </summary>
  public const string DOUBLECOINS_ID = "doublecoins";
  public const string COINS1_ID = "coins1.";
  public const string COINS2_ID = "coins2";
  public const string COINS3_ID = "coins3";
  public const string DIAMONDS0_ID = "diamonds0";
  public const string DIAMONDS1_ID = "diamonds1";
  public const string DIAMONDS2_ID = "diamonds2";
  public const string DIAMONDS3_ID = "diamonds3";
  public const string LINDSEYCOSTUME1_ID = "lindseycostume1";
  public const string LINDSEYCOSTUME2_ID = "lindseycostume2";
  public const string LINDSEYCOSTUME3_ID = "lindseycostume3";
  public const string LINDSEYCOSTUME4_ID = "lindseycostume4";

  /// <summary>
  /// Amounts granted by FinishConsumable2; coin packs add coins and diamond packs add diamonds.
  /// </summary>
  public const int COINS1_COUNT = 5000;
  public const int COINS2_COUNT = 35000;
  public const int COINS3_COUNT = 150000;
  public const int DIAMONDS0_COUNT = 10;
  public const int DIAMONDS1_COUNT = 55;
  public const int DIAMONDS2_COUNT = 220;
  public const int DIAMONDS3_COUNT = 600;

  /// <summary>
  /// The same id list is passed for both platforms in RequestProductData.
  /// </summary>
  private readonly string[] androidSkus = {
    COINS1_ID, COINS2_ID, COINS3_ID,
    DIAMONDS0_ID, DIAMONDS1_ID, DIAMONDS2_ID, DIAMONDS3_ID,
    DOUBLECOINS_ID,
    LINDSEYCOSTUME1_ID,
    LINDSEYCOSTUME2_ID,
    LINDSEYCOSTUME3_ID,
    LINDSEYCOSTUME4_ID
  };

  private readonly string[] iosProductIds = new string[] {
    COINS1_ID, COINS2_ID, COINS3_ID,
    DIAMONDS0_ID, DIAMONDS1_ID, DIAMONDS2_ID, DIAMONDS3_ID,
    DOUBLECOINS_ID,
    LINDSEYCOSTUME1_ID,
    LINDSEYCOSTUME2_ID,
    LINDSEYCOSTUME3_ID,
    LINDSEYCOSTUME4_ID
  };

  /// <summary>
  /// Products that can be bought repeatedly. The product-list callback consumes any of these it
  /// finds among Google purchases, so they can be bought again.
  /// </summary>
  private readonly string[] consumableProducts = new string[] {
    COINS1_ID, COINS2_ID, COINS3_ID, DIAMONDS0_ID, DIAMONDS1_ID, DIAMONDS2_ID, DIAMONDS3_ID
  };

  /// <summary>
  /// Handshake: the success callback clears Completed and sets Queued. Update clears Queued and
  /// starts one coroutine, which loops until it sets Completed. SetIAPAttemptTelemetryValues clears
  /// both at the start of each attempt.
  /// </summary>
  public static bool receiptValidationQueued = false;
  public static bool receiptValidationCompleted = false;

  /// <summary>
  /// The transaction id last recorded by the coroutine. Data with the same id is ignored, so one
  /// transaction is never recorded twice.
  /// </summary>
  public static string lastValidatedPurchaseTransactionId = string.Empty;
  /// <summary>
  /// Set by the success callbacks only when the product record is found; cleared at each new
  /// attempt.
  /// </summary>
  public static string lastPurchaseProductId = string.Empty;
  public static string lastPurchaseCurrencyCode = string.Empty;

  public const string APP_NAME = "com.belrelin.popdash";

  private string androidKey;

  /// <summary>
  /// Counts product-list retries across calls and is never reset, so the retry limit applies to the
  /// object's whole lifetime.
  /// </summary>
  private int productListRequestAttempts = 0;

  /// <summary>
  /// True only after Awake has run and the store has returned a price for productID. Before the
  /// product list arrives it is false for every id.
  /// </summary>
  public static bool IsIAPValid(string productID)
  {
    return Instance != null && Instance.IAPPrices.ContainsKey(productID);
  }

  /// <summary>
  /// Awake runs before any Start, so other objects' Start methods can already read Instance.
  /// </summary>
  void Awake()
  {
    Instance = this;
  }

  /// <summary>
  /// DontDestroyOnLoad keeps this object, its coroutines and its pending plugin callbacks alive
  /// across scene changes. Init then requests products and fills the tables.
  /// </summary>
  void Start()
  {
    DontDestroyOnLoad(gameObject);
    Init();
  }

  /// <summary>
  /// Checked every frame so validation starts from the main loop. Clearing the flag before starting
  /// the coroutine ensures one coroutine per queued purchase.
  /// </summary>
  void Update()
  {
    if (receiptValidationQueued) {
      receiptValidationQueued = false;
      StartCoroutine(WaitForReceiptToBecomeAvailableAndThenValidateIt());
    }
  }

  /// <summary>
  /// Repeats a 2 second wait and check until some branch sets receiptValidationCompleted. It acts
  /// only when the plugin holds purchase data whose id differs from the last recorded one;
  /// otherwise it keeps polling. Each of the three outcomes writes SaveGame fields, sends a
  /// PurchaseAttemptEvent, remembers the transaction id and ends the loop.
  /// </summary>
  IEnumerator WaitForReceiptToBecomeAvailableAndThenValidateIt()
  {
    while (!receiptValidationCompleted) {
      yield return new WaitForSeconds(2.0f);

      string lastIAPTransactionData = null;
      string lastIAPTransactionId = null;
      string lastIAPPurchaseReceipt = null;
      // Id and data both come from the same ToString, so the transaction's data string also serves
      // as its identity in the duplicate check.
      if (IAP.lastPurchaseData != null) {
        lastIAPTransactionId = IAP.lastPurchaseData.ToString();
        lastIAPTransactionData = IAP.lastPurchaseData.ToString();
      }
      if (IAP.lastPurchaseSignature != null) {
        lastIAPPurchaseReceipt = IAP.lastPurchaseSignature;
      }

      // Skips the iteration when there is no data yet, or when the data matches the transaction
      // already handled.
      if (lastIAPTransactionData != null && (lastIAPTransactionId != lastValidatedPurchaseTransactionId)) {
        if (lastIAPTransactionData.GetType() == typeof(string)) {
          SaveGame.SetLastIAPAttemptTransactionData((lastIAPTransactionData).ToString());
        } else {
          SaveGame.SetLastIAPAttemptTransactionData((lastIAPTransactionData).ToString());
        }
        if (lastIAPPurchaseReceipt != null) {
          // Receipt equals the hard-coded constant: the attempt is marked not validated and not
          // succeeded, and the spend is reversed.
          if ((lastIAPPurchaseReceipt).Equals(ZEPTOLAB_FAKE_RECEIPT)) {
            SaveGame.SetLastIAPAttemptDidValidateSuccessfully(0);
            SaveGame.SetLastIAPAttemptErrorData("Matched fake Zeptolab receipt from 2012.");
            VelteNor.Analytics.Events.PurchaseAttemptEvent pae;
            pae = new VelteNor.Analytics.Events.PurchaseAttemptEvent();
            pae.Send();
            SaveGame.SetLastIAPAttemptDidSucceed(0);
            string sku = SaveGame.GetLastIAPAttemptSKU();
            // Uses the SKU saved at attempt start with the same cents lookup the success callback
            // added. For example, coins2 at 5.99 added about 599 cents and the same amount is
            // subtracted here.
            SaveGame.SetCumulativeUSDSpendInCents(SaveGame.GetCumulativeUSDSpendInCents() - LookupIAPUSDCostInCents(sku));
            lastValidatedPurchaseTransactionId = lastIAPTransactionId;
            receiptValidationCompleted = true;
          } else {
            // For any other receipt, only the receipt is stored, and the attempt is flagged as
            // neither tried nor validated.
            SaveGame.SetLastIAPAttemptReceipt((lastIAPPurchaseReceipt));
            SaveGame.SetLastIAPAttemptDidTryToValidate(0);
            SaveGame.SetLastIAPAttemptDidValidateSuccessfully(0);
            VelteNor.Analytics.Events.PurchaseAttemptEvent pae;
            pae = new VelteNor.Analytics.Events.PurchaseAttemptEvent();
            pae.Send();
            lastValidatedPurchaseTransactionId = lastIAPTransactionId;
            receiptValidationCompleted = true;
          }
        } else {
          // No signature came back; this is recorded as an error on the attempt.
          SaveGame.SetLastIAPAttemptDidValidateSuccessfully(0);
          SaveGame.SetLastIAPAttemptErrorData("No receipt was returned by prime31.");
          VelteNor.Analytics.Events.PurchaseAttemptEvent pae;
          pae = new VelteNor.Analytics.Events.PurchaseAttemptEvent();
          pae.Send();
          lastValidatedPurchaseTransactionId = lastIAPTransactionId;
          receiptValidationCompleted = true;
        }
      }
    }
  }

  /// <summary>
  /// Dictionary.Add throws on a duplicate key, so this must run only once per instance; Start
  /// guarantees that. The tables are filled after the product request has been started.
  /// </summary>
  void Init()
  {
    string key= "";
    key += "YOUR_GOOGLE_PLAY_LICENSE_KEY";

    IAP.init(key);
    RequestProductData();

    IAPIOSPriceTiers.Add(DOUBLECOINS_ID, 3);
    IAPIOSPriceTiers.Add(COINS1_ID, 1);
    IAPIOSPriceTiers.Add(COINS2_ID, 6);
    IAPIOSPriceTiers.Add(COINS3_ID, 20);
    IAPIOSPriceTiers.Add(DIAMONDS0_ID, 1);
    IAPIOSPriceTiers.Add(DIAMONDS1_ID, 5);
    IAPIOSPriceTiers.Add(DIAMONDS2_ID, 20);
    IAPIOSPriceTiers.Add(DIAMONDS3_ID, 50);
    IAPIOSPriceTiers.Add(LINDSEYCOSTUME1_ID, 1);
    IAPIOSPriceTiers.Add(LINDSEYCOSTUME2_ID, 3);
    IAPIOSPriceTiers.Add(LINDSEYCOSTUME3_ID, 5);
    IAPIOSPriceTiers.Add(LINDSEYCOSTUME4_ID, 10);

    IAPUSDCost.Add(DOUBLECOINS_ID, 2.99f);
    IAPUSDCost.Add(COINS1_ID, 0.99f);
    IAPUSDCost.Add(COINS2_ID, 5.99f);
    IAPUSDCost.Add(COINS3_ID, 19.99f);
    IAPUSDCost.Add(DIAMONDS0_ID, 0.99f);
    IAPUSDCost.Add(DIAMONDS1_ID, 4.99f);
    IAPUSDCost.Add(DIAMONDS2_ID, 19.99f);
    IAPUSDCost.Add(DIAMONDS3_ID, 49.99f);
    IAPUSDCost.Add(LINDSEYCOSTUME1_ID, 0.99f);
    IAPUSDCost.Add(LINDSEYCOSTUME2_ID, 2.99f);
    IAPUSDCost.Add(LINDSEYCOSTUME3_ID, 4.99f);
    IAPUSDCost.Add(LINDSEYCOSTUME4_ID, 9.99f);
  }

  /// <summary>
  /// The callback merges each returned product into the analytics product dictionary and into
  /// IAPPrices. It skips ids already present, so a retry never throws on Add. With no products it
  /// retries after 5 seconds; otherwise it logs the prices and processes existing Google purchases.
  /// </summary>
  private void RequestProductData()
  {
    // Local to each request and captured by the lambda, so every retry counts from zero.
    int totalProducts = 0;
    IAP.requestProductData(iosProductIds, androidSkus, (List<IAPProduct> productList) => {
      string prices = "'queryInventory' callback triggered. IAP Prices added:\n";
      if (productList != null) {
        foreach (IAPProduct product in productList) {
          totalProducts += 1;
          if (!VelteNor.Analytics.Objects.IAPAttempt.IAPProductDictionary.ContainsKey(product.productId)) {
            VelteNor.Analytics.Objects.IAPAttempt.IAPProductDictionary.Add(product.productId, product);
          }
          if (!IAPPrices.ContainsKey(product.productId)) {
            IAPPrices.Add(product.productId, product.price);
            prices += product.productId + " = " + product.price + "\n";
          }
        }
      }
      // Trace with an empty list each time: attempts 0 to 4 each log, increment and schedule a
      // retry. The sixth empty result, with attempts at 5, falls through to the final branch as if
      // products had arrived.
      if (totalProducts < 1 && productListRequestAttempts < 5) {
        Debug.Log("Requesting IAP product list (attempt #" + productListRequestAttempts + ")...");
        productListRequestAttempts += 1;
        StartCoroutine(WaitThenRequestProductData());
      } else if (productListRequestAttempts > 5) {
        Debug.Log("Exhausted price acquisition attempts");
      } else {
        Debug.Log(prices);

        // restore purchased nonconsumables
        foreach (GooglePurchase item in IAP.androidPurchasedItems) {
          // A Purchased item gets the itemPurchased_ flag that IsNonConsumablePurchased reads.
          // Consumables listed there are consumed regardless of their state.
          if (item.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {
            PlayerPrefs.SetInt("itemPurchased_" + item.productId, 1);
            Debug.Log("Marking '" + item.productId + "' as already purchased.");
          }
          for (int i = 0; i < consumableProducts.Length; ++i) {
            if (consumableProducts[i] == item.productId) {
              Debug.Log("Marking product '" + item.productId + "' as consumed, and available to buy again");
              GoogleIAB.consumeProduct(item.productId);
              break;
            }
          }
        }
      }
    });
  }

  /// <summary>
  /// Runs as a coroutine on this object, so the retry happens only while the object exists.
  /// </summary>
  IEnumerator WaitThenRequestProductData()
  {
    yield return new WaitForSeconds(5.0f);
    RequestProductData();
  }

  /// <summary>
  /// The restore callback is built once and cached in a static field. It sets the same
  /// itemPurchased_ flag as a direct purchase.
  /// </summary>
  public void RestorePurchases()
  {
    if (restoreBlock == null) {
      restoreBlock = (string productId) => {
        Debug.Log("restored purchased product: " + productId);
        PlayerPrefs.SetInt("itemPurchased_" + productId, 1);
      };
    }
    IAP.restoreCompletedTransactions(restoreBlock);
  }

  /// <summary>
  /// The indexer throws KeyNotFoundException for an id that was never returned by the store, so the
  /// else branch runs only when the stored entry is null. The snapshot, which also resets the
  /// validation flags, is written before the store purchase starts.
  /// </summary>
  public void PurchaseNonConsumable(string itemsProductId)
  {
    IAPProduct product = VelteNor.Analytics.Objects.IAPAttempt.IAPProductDictionary[itemsProductId];
    if (product != null) {
      // Quantity starts at 0 and is filled later by FinishNonConsumable2. Cost and tier go in as
      // strings, or "unknown" when the tables lack the id.
      SetIAPAttemptTelemetryValues(string.Empty, string.Empty, LookupIAPUSDCost(itemsProductId), LookupIAPIOSPriceTier(itemsProductId), product.price, product.currencyCode, 0, product.productId, false, string.Empty, product.title, false, false, false, string.Empty, string.Empty);
    } else {
      Debug.Log("!!!!!!!!!!!!!! COULDNT FIND IAP PRODUCT " + itemsProductId + " !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
      SetIAPAttemptTelemetryValues(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0, string.Empty, false, string.Empty, string.Empty, false, false, false, string.Empty, string.Empty);
      SaveGame.SetLastIAPAttemptPurchaseLocation("iap_shop");
    }
    IAP.purchaseNonconsumableProduct(itemsProductId, (bool didSucceed, string error) => {
      Debug.Log("purchasing nonconsumable product " + itemsProductId + " result: " + didSucceed);
      if (didSucceed) {
        // The flag is set before FinishNonConsumable2 and the success event, so subscribers that
        // call IsNonConsumablePurchased already see true.
        PlayerPrefs.SetInt("itemPurchased_" + itemsProductId, 1);
        FinishNonConsumable2(itemsProductId);
        PurchaseSuccessEvent(itemsProductId);

        string price = IAPPrices[itemsProductId];
        // Every non-digit is stripped: "$2.99" becomes "299", parsed as 299, and "¥120" becomes
        // 120. A price with no digits leaves an empty string, TryParse fails, and the value
        // becomes 0.
        string plainPrice = Regex.Replace(price, @"[^0-9]", "");
        uint pprice;
        if (!uint.TryParse(plainPrice, out pprice)) {
          Debug.LogWarning("Could not parse price '" + price + "' -> '" + plainPrice + "'");
          pprice = 0;
        }
        // A second parse from the stored product record; its value is used when the IAPPrices
        // parse gave 0.
        IAPProduct purchasedProduct = VelteNor.Analytics.Objects.IAPAttempt.IAPProductDictionary[itemsProductId];
        uint price2 = 0;
        if (purchasedProduct != null) {
          string plainPrice2 = Regex.Replace(purchasedProduct.price, @"[^0-9]", "");
          if (!uint.TryParse(plainPrice2, out price2)) {
            Debug.LogWarning("Could not parse price from IAPProduct.price either: '" + purchasedProduct.price + "'");
            price2 = 0;
          }
          lastPurchaseProductId = itemsProductId;
          lastPurchasePrice = price2;
          lastPurchaseCurrencyCode = purchasedProduct.currencyCode;
          lastPurchaseProductId = itemsProductId;
        }
        if (pprice == 0) {
          pprice = price2;
        }

        SaveGame.SetLastIAPAttemptDidSucceed(1);
        // A UTC time in an ISO 8601 layout, where 'Z' is written as a literal character.
        SaveGame.SetLastIAPAttemptStoreConfirmationTime(System.DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"));

        // Update the cumulative USD spend by transaction, and add it to the queue to validate too.
        SaveGame.SetCumulativeUSDSpendInCents(SaveGame.GetCumulativeUSDSpendInCents() + LookupIAPUSDCostInCents(itemsProductId));
        // Completed is cleared before Queued is set, so the coroutine that Update starts next
        // frame enters its loop.
        receiptValidationCompleted = false;
        receiptValidationQueued = true;
      } else {
        PurchaseFailureEvent(error);
      }
    });
  }

  /// <summary>
  /// A key that was never written reads as 0, so an unknown id counts as not purchased.
  /// </summary>
  public static bool IsNonConsumablePurchased(string productId)
  {
    return PlayerPrefs.GetInt("itemPurchased_" + productId, 0) == 1;
  }

  /// <summary>
  /// Follows the same flow as PurchaseNonConsumable, but marks the item consumable, grants currency
  /// through FinishConsumable2, and writes no itemPurchased_ flag.
  /// </summary>
  public void PurchaseConsumable(string itemsProductId)
  {    
    Debug.Log("PurchaseConsumable(" + itemsProductId + ") has been called.");
    IAPProduct product = VelteNor.Analytics.Objects.IAPAttempt.IAPProductDictionary[itemsProductId];
    if (product != null) {
      SetIAPAttemptTelemetryValues(string.Empty, string.Empty, LookupIAPUSDCost(itemsProductId), LookupIAPIOSPriceTier(itemsProductId), product.price, product.currencyCode, 0, product.productId, true, string.Empty, product.title, false, false, false, string.Empty, string.Empty);
    } else {
      Debug.Log("!!!!!!!!!!!!!! COULDNT FIND IAP PRODUCT " + itemsProductId + " !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
      SetIAPAttemptTelemetryValues(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0, string.Empty, true, string.Empty, string.Empty, false, false, false, string.Empty, string.Empty);
      SaveGame.SetLastIAPAttemptPurchaseLocation("iap_shop");
    }
    IAP.purchaseConsumableProduct(itemsProductId, (bool didSucceed, string error) => {
      Debug.Log("purchaseConsumableProduct callback triggered, itemsProductId = '" + itemsProductId + "', result = '" + didSucceed + "'.");
      if (didSucceed) {
        FinishConsumable2(itemsProductId);
        PurchaseSuccessEvent(itemsProductId);
        IAPProduct purchasedProduct = VelteNor.Analytics.Objects.IAPAttempt.IAPProductDictionary[itemsProductId];
        uint price = 0;
        if (purchasedProduct != null) {
          // Parses the same way as the non-consumable path, for example "$4.99" gives 499.
          // lastPurchasePrice stays 0 when the product record is missing.
          string plainPrice = Regex.Replace(purchasedProduct.price, @"[^0-9]", "");
          if (!uint.TryParse(plainPrice, out price)) {
            Debug.LogWarning("Could not parse price from IAPProduct.price either: '" + purchasedProduct.price + "'");
            price = 0;
          }
          lastPurchaseProductId = itemsProductId;
          lastPurchasePrice = price;
          lastPurchaseCurrencyCode = purchasedProduct.currencyCode;
          lastPurchaseProductId = itemsProductId;
        }

        SaveGame.SetLastIAPAttemptDidSucceed(1);
        SaveGame.SetLastIAPAttemptStoreConfirmationTime(System.DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"));

        // Update the cumulative USD spend by transaction, and add it to the queue to validate too.
        SaveGame.SetCumulativeUSDSpendInCents(SaveGame.GetCumulativeUSDSpendInCents() + LookupIAPUSDCostInCents(itemsProductId));
        receiptValidationCompleted = false;
        receiptValidationQueued = true;
      } else {
        PurchaseFailureEvent(error);
      }
    });
  }

  /// <summary>
  /// Only records the quantity in the attempt snapshot; the caller records the unlock itself in
  /// PlayerPrefs. An id outside the switch records quantity 0 and logs an error.
  /// </summary>
  private void FinishNonConsumable2(string productId)
  {
    int quantity = 1;
    switch (productId) {
      case DOUBLECOINS_ID: quantity = 1; break;
      case LINDSEYCOSTUME1_ID: quantity = 1; break;
      case LINDSEYCOSTUME2_ID: quantity = 1; break;
      case LINDSEYCOSTUME3_ID: quantity = 1; break;
      case LINDSEYCOSTUME4_ID: quantity = 1; break;
      default:
        quantity = 0;
        Debug.LogError("FinishNonConsumable2(): unknown product : " + productId);
        break;
    };
    SaveGame.SetLastIAPAttemptCurrencyType(string.Empty);
    SaveGame.SetLastIAPAttemptCurrencyName(string.Empty);
    SaveGame.SetLastIAPAttemptQuantity(quantity);
  }

  /// <summary>
  /// Maps the id to a currency and amount. For example, diamonds2 adds 220 diamonds and records
  /// "hard"/"gems", while coins2 adds 35000 coins and records "soft"/"coins".
  /// </summary>
  private void FinishConsumable2(string productId)
  {
    int amount = 0;
    bool isDiamond = false;
    bool badProduct = false;
    switch (productId) {
      case COINS1_ID: isDiamond = false; amount = COINS1_COUNT; break;
      case COINS2_ID: isDiamond = false; amount = COINS2_COUNT; break;
      case COINS3_ID: isDiamond = false; amount = COINS3_COUNT; break;
      case DIAMONDS0_ID: isDiamond = true; amount = DIAMONDS0_COUNT; break;
      case DIAMONDS1_ID: isDiamond = true; amount = DIAMONDS1_COUNT; break;
      case DIAMONDS2_ID: isDiamond = true; amount = DIAMONDS2_COUNT; break;
      case DIAMONDS3_ID: isDiamond = true; amount = DIAMONDS3_COUNT; break;
      default:
        isDiamond = false;
        badProduct = true;
        amount = 0;
        Debug.LogError("FinishConsumable2(): unknown product : " + productId);
        break;
    };
    // An unknown id grants nothing, but the ledger event below is still sent, with amount 0 and
    // isDiamond false.
    if (badProduct) {
      SaveGame.SetLastIAPAttemptCurrencyType(string.Empty);
      SaveGame.SetLastIAPAttemptCurrencyName(string.Empty);
      SaveGame.SetLastIAPAttemptQuantity(0);
    } else if (isDiamond) {
      MonoSingleton<StatsManager>.inst.AddTotalDiamonds(amount);
      SaveGame.SetLastIAPAttemptCurrencyType("hard");
      SaveGame.SetLastIAPAttemptCurrencyName("gems");
      SaveGame.SetLastIAPAttemptQuantity(amount);
    } else {
      MonoSingleton<StatsManager>.inst.AddTotalCoins(amount);
      SaveGame.SetLastIAPAttemptCurrencyType("soft");
      SaveGame.SetLastIAPAttemptCurrencyName("coins");
      SaveGame.SetLastIAPAttemptQuantity(amount);
    }
    VelteNor.Analytics.Events.CurrencyLedgerEvent cle;
    cle = new VelteNor.Analytics.Events.CurrencyLedgerEvent("iap_purchase", isDiamond, amount, productId, 1);
    cle.Send();
    // Persists currency after the grant, so the new balance survives a restart.
    SaveGame.SaveAllCurrency();
  }

  /// <summary>
  /// Called at the start of each purchase. It clears the static validation flags and last-purchase
  /// fields, then writes every snapshot field, replacing each null string with an empty one.
  /// Booleans are stored as 1 or 0.
  /// </summary>
  private void SetIAPAttemptTelemetryValues(string currencyType, string currencyName, string IAPProductPrice, string IAPPricingTier, string realMoneyCurrencyCost, string realMoneyCurrencyCode, int quantity, string IAPProductId, bool isConsumable, string storeConfirmationTime, string IAPProductTitle, bool didSucceed, bool didTryToValidate, bool didValidateSuccessfully, string IAPReceipt, string errorData)
  {
    receiptValidationQueued = false;
    receiptValidationCompleted = false;
    lastPurchaseProductId = string.Empty;
    lastPurchaseCurrencyCode = string.Empty;
    lastPurchasePrice = 0;
    SaveGame.SetLastIAPAttemptCurrencyType(currencyType != null ? currencyType : string.Empty);
    SaveGame.SetLastIAPAttemptCurrencyName(currencyName != null ? currencyName : string.Empty);
    SaveGame.SetLastIAPAttemptUSDCost(IAPProductPrice != null ? IAPProductPrice : string.Empty);
    SaveGame.SetLastIAPAttemptPricingTier(IAPPricingTier != null ? IAPPricingTier : string.Empty);
    SaveGame.SetLastIAPAttemptRealMoneyCurrencyCost(realMoneyCurrencyCost != null ? realMoneyCurrencyCost : string.Empty);
    SaveGame.SetLastIAPAttemptRealMoneyCurrencyCode(realMoneyCurrencyCode != null ? realMoneyCurrencyCode : string.Empty);
    SaveGame.SetLastIAPAttemptQuantity(quantity);
    SaveGame.SetLastIAPAttemptSKU(IAPProductId != null ? IAPProductId : string.Empty);
    SaveGame.SetLastIAPAttemptIsConsumableItem(isConsumable ? 1 : 0);
    SaveGame.SetLastIAPAttemptDisplayName(IAPProductTitle != null ? IAPProductTitle : string.Empty);
    SaveGame.SetLastIAPAttemptDidSucceed(didSucceed ? 1 : 0);
    SaveGame.SetLastIAPAttemptDidTryToValidate(didTryToValidate ? 1 : 0);
    SaveGame.SetLastIAPAttemptDidValidateSuccessfully(didValidateSuccessfully ? 1 : 0);
    SaveGame.SetLastIAPAttemptReceipt(IAPReceipt != null ? IAPReceipt : string.Empty);
    SaveGame.SetLastIAPAttemptErrorData(errorData != null ? errorData : string.Empty);
  }

  /// <summary>
  /// Returns the tier as text, for example coins2 gives "6". An id not in the table gives
  /// "unknown".
  /// </summary>
  private string LookupIAPIOSPriceTier(string productId)
  {
    string IAPPricingTier = null;
    if (IAPIOSPriceTiers.ContainsKey(productId)) {
      IAPPricingTier = string.Empty + IAPIOSPriceTiers[productId];
    } else {
      IAPPricingTier = "unknown";
    }
    return IAPPricingTier;
  }

  /// <summary>
  /// Float-to-string concatenation uses the current culture, so 5.99 may come out as "5.99" or
  /// "5,99". An id not in the table gives "unknown".
  /// </summary>
  private string LookupIAPUSDCost(string productId)
  {
    string IAPUSDPrice = null;
    if (IAPUSDCost.ContainsKey(productId)) {
      IAPUSDPrice = string.Empty + IAPUSDCost[productId];
    } else {
      IAPUSDPrice = "unknown";
    }
    return IAPUSDPrice;
  }

  /// <summary>
  /// Multiplies by 100 and casts, which truncates rather than rounds; 2.99 becomes roughly 299. An
  /// unknown id gives 0, so the spend does not change.
  /// </summary>
  private int LookupIAPUSDCostInCents(string productId)
  {
    int IAPUSDPriceInCents = 0;
    if (IAPUSDCost.ContainsKey(productId)) {
      IAPUSDPriceInCents = (int)(100.0f * IAPUSDCost[productId]);
    } else {
      IAPUSDPriceInCents = 0;
    }
    return IAPUSDPriceInCents;
  }

  /// <summary>
  /// Static, so the cached restore callback is shared by every instance and created only once.
  /// </summary>
  private static Action<string> restoreBlock;
}
