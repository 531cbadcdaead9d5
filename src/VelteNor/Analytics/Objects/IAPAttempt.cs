using System.Collections.Generic;

namespace VelteNor.Analytics.Objects
{
	/// <summary>
	/// The last in-app purchase attempt as PurchaseHandler saved it, and the store's products by id.
	/// </summary>
	public static class IAPAttempt
	{
		/// <summary>
		/// Products by id as the store returned them; an id the store has not returned reads as null.
		/// </summary>
		public class ProductTable : Dictionary<string, IAPProduct>
		{
			public new IAPProduct this[string productId]
			{
				get
				{
					IAPProduct product;
					TryGetValue(productId, out product);
					return product;
				}
			}
		}

		public static readonly ProductTable IAPProductDictionary = new ProductTable();

		public static void Populate(AnalyticsRecord record)
		{
			record.Add("currency_type", SaveGame.GetLastIAPAttemptCurrencyType());
			record.Add("currency_name", SaveGame.GetLastIAPAttemptCurrencyName());
			record.Add("quantity", SaveGame.GetLastIAPAttemptQuantity());
			record.Add("usd_cost", SaveGame.GetLastIAPAttemptUSDCost());
			record.Add("pricing_tier", SaveGame.GetLastIAPAttemptPricingTier());
			record.Add("real_money_currency_cost", SaveGame.GetLastIAPAttemptRealMoneyCurrencyCost());
			record.Add("real_money_currency_code", SaveGame.GetLastIAPAttemptRealMoneyCurrencyCode());
			record.Add("sku", SaveGame.GetLastIAPAttemptSKU());
			record.Add("display_name", SaveGame.GetLastIAPAttemptDisplayName());
			record.Add("is_consumable_item", SaveGame.GetLastIAPAttemptIsConsumableItem());
			record.Add("store_confirmation_time", SaveGame.GetLastIAPAttemptStoreConfirmationTime());
			record.Add("attempt_did_succeed", SaveGame.GetLastIAPAttemptDidSucceed());
			record.Add("did_try_to_validate", SaveGame.GetLastIAPAttemptDidTryToValidate());
			record.Add("did_validate_successfully", SaveGame.GetLastIAPAttemptDidValidateSuccessfully());
			record.Add("iap_receipt", SaveGame.GetLastIAPAttemptReceipt());
			record.Add("iap_transaction_data", SaveGame.GetLastIAPAttemptTransactionData());
			// The store's purchase data is both the transaction's id and its data.
			record.Add("iap_transaction_id", SaveGame.GetLastIAPAttemptTransactionData());
			record.Add("iap_error_data", SaveGame.GetLastIAPAttemptErrorData());
			record.Add("purchase_location", SaveGame.GetLastIAPAttemptPurchaseLocation());
			record.Add("lifetime_iap_spend_in_usd_cents", SaveGame.GetLifetimeIAPSpendInUSDCents());
		}
	}
}
