using VelteNor.Analytics.Objects;

namespace VelteNor.Analytics.Events
{
	/// <summary>
	/// Records one change of the player's coins or gems and why it happened. No DeltaDNA event is
	/// sent for this one: purchases already reach DeltaDNA as "transaction" through
	/// PurchaseAttemptEvent.
	/// </summary>
	public class CurrencyLedgerEvent : GenericEvent
	{
		/// <summary>
		/// quantity is how many times the amount changes hands; negative for currency spent.
		/// </summary>
		public CurrencyLedgerEvent(string reason, bool diamondsNotCoins, int amount, string source, int quantity) : base("currency_ledger")
		{
			MetaData.Populate(analyticsRecord);
			PlayerState.Populate(analyticsRecord);

			analyticsRecord.Add("ledger_reason", reason);
			// Same names as the IAP attempt fields: gems are the hard currency, coins the soft one.
			analyticsRecord.Add("ledger_currency_type", (diamondsNotCoins) ? "hard" : "soft");
			analyticsRecord.Add("ledger_currency_name", (diamondsNotCoins) ? "gems" : "coins");
			analyticsRecord.Add("ledger_amount", amount * quantity);
			analyticsRecord.Add("ledger_source", source);
		}
	}
}
