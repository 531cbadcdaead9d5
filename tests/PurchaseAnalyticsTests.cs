/*
 * Checks in-app purchases end to end, and the analytics they send. A purchase that is never paid
 * grants nothing and records no spend. A paid purchase grants its bundle, sends a currency ledger
 * event, and later records a validated transaction. The tests also check how a product's cost and
 * name reach the transaction event, which events each telemetry level lets through to DeltaDNA,
 * and that a level-up event is fixed once it has been sent. Recorded and Part read the nested
 * dictionaries that DeltaDNA recorded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DeltaDNA;
using UnityEngine;
using VelteNor.Analytics.Events;
using VelteNor.Analytics.Objects;
using Xunit;

public class PurchaseAnalyticsTests
{
	static Dictionary<string, object> Recorded(string eventName)
	{
		// Single throws unless exactly one event with this name was recorded, so every use also
		// checks that the event was sent once.
		return DDNA.RecordedEvents.Single(e => e.Key == eventName).Value;
	}

	static Dictionary<string, object> Part(Dictionary<string, object> parent, string key)
	{
		return (Dictionary<string, object>)parent[key];
	}

	[Fact]
	public void AnUnpaidPurchaseFailsAndGrantsNothing()
	{
		TestHost.Fresh();
		TestHost.Run(Scenes.FrontendScene, 0.5f);
		UILabel result = PanelController.Instance.costumeShopController.purchaseResultLabel;

		Program.Apply("PurchaseHandler.PurchaseConsumable=coins2");
		// Without PayNextPurchaseForTest the store declines, yet the SKU is still saved as the
		// last attempt.
		Assert.Equal("Purchase failed: the store declined: payment not completed", result.text);
		Assert.Equal("coins2", SaveGame.GetLastIAPAttemptSKU());
		Program.Apply("PurchaseHandler.PurchaseNonConsumable=doublecoins");
		// Three seconds give the non-consumable purchase and anything that follows it time to
		// finish, before the checks that nothing was granted.
		EngineHost.Run(3f);

		Assert.Equal("doublecoins", SaveGame.GetLastIAPAttemptSKU());
		Assert.Equal(0, SaveGame.GetLastIAPAttemptDidSucceed());
		Assert.False(PurchaseHandler.IsNonConsumablePurchased("doublecoins"));
		Assert.Equal(0, SaveGame.GetRegularCurrencyNumber());
		Assert.Equal(0, SaveGame.GetCumulativeUSDSpendInCents());
		Assert.DoesNotContain(GenericEvent.sentEvents, e => e.eventName == "currency_ledger");
		Assert.DoesNotContain(DDNA.RecordedEvents, e => e.Key == "transaction");
	}

	[Theory]
	[InlineData(false, 599)]
	[InlineData(true, 0)]
	public void APurchaseTheTestPaysForGrantsTheBundleAndIsValidated(bool fakeReceipt, int centsAfterValidation)
	{
		TestHost.Fresh();
		TestHost.Run(Scenes.FrontendScene, 0.5f);
		// The handler's private fake-receipt constant is read by reflection, so the test can pay
		// with it.
		string fake = (string)typeof(PurchaseHandler).GetField("ZEPTOLAB_FAKE_RECEIPT", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

		IAP.PayNextPurchaseForTest(fakeReceipt ? fake : null);
		Program.Apply("PurchaseHandler.PurchaseConsumable=coins2");

		Assert.Equal("Purchased coins2", PanelController.Instance.costumeShopController.purchaseResultLabel.text);
		Assert.Equal(PurchaseHandler.COINS2_COUNT, SaveGame.GetRegularCurrencyNumber());
		GenericEvent ledger = GenericEvent.sentEvents.Single(e => e.eventName == "currency_ledger");
		Assert.Equal(PurchaseHandler.COINS2_COUNT, ledger.analyticsRecord.GetData()["ledger_amount"]);
		// The spend of 599 cents is added as soon as the purchase succeeds.
		Assert.Equal(599, SaveGame.GetCumulativeUSDSpendInCents());

		// The receipt is validated a couple of seconds later.
		EngineHost.Run(3f);
		Assert.Equal("coins2", Recorded("transaction")["productID"]);
		// After validation, the spend stays at 599 with a null receipt and drops back to 0 with
		// the fake receipt.
		Assert.Equal(centsAfterValidation, SaveGame.GetCumulativeUSDSpendInCents());
	}

	// PurchaseHandler saves a missing (null) price as an empty string.
	[Theory]
	[InlineData("$4.99", 499)]
	[InlineData("", 0)]
	public void ThePurchaseEventSendsTheCostAsItsDigits(string cost, int amount)
	{
		TestHost.Fresh();
		SaveGame.SetLastIAPAttemptSKU("diamonds1");
		SaveGame.SetLastIAPAttemptDidSucceed(1);
		SaveGame.SetLastIAPAttemptRealMoneyCurrencyCost(cost);
		new PurchaseAttemptEvent();

		// Only the digits of the cost are kept: "$4.99" becomes 499, and an empty cost becomes 0.
		Assert.Equal(amount, Part(Part(Recorded("transaction"), "productsSpent"), "realCurrency")["realCurrencyAmount"]);
	}

	[Theory]
	[InlineData("coins1.", "Coin Bundle 1", 5000)]
	[InlineData("lindseycostume1", "Jalmeria Costume - Roundtable Rivals", 0)]
	[InlineData("doublecoins", "Double Coins", 0)]
	[InlineData("unknown", "unknown", 0)]
	public void EachSkuIsReportedUnderItsProductName(string sku, string name, int currency)
	{
		TestHost.Fresh();
		SaveGame.SetLastIAPAttemptSKU(sku);
		SaveGame.SetLastIAPAttemptDidSucceed(1);
		new PurchaseAttemptEvent();

		Dictionary<string, object> transaction = Recorded("transaction");
		// The SKU "coins1." still maps to Coin Bundle 1, including its trailing dot. An unknown
		// SKU is reported under its own text.
		Assert.Equal("IAP - " + name, transaction["transactionName"]);
		Dictionary<string, object> received = Part(transaction, "productsReceived");
		string kind = currency > 0 ? "virtualCurrencies" : "items";
		// Currency bundles are listed under virtualCurrencies and everything else under items; the
		// first entry is checked.
		Dictionary<string, object> product = (Dictionary<string, object>)((List<object>)received[kind])[0];
		if (currency > 0)
		{
			Assert.Equal(currency, Part(product, "virtualCurrency")["virtualCurrencyAmount"]);
		}
		else
		{
			Assert.Equal(name, Part(product, "item")["itemName"]);
		}
	}

	// At the default STANDARD level both go through, as the tests above show.
	[Theory]
	[InlineData(0, false, false)]
	[InlineData(KillSwitch.MINIMAL_TELEMETRY, false, true)]
	public void EventsReachDeltaDnaOnlyAtOrAboveTheirTelemetryLevel(int level, bool levelUp, bool purchase)
	{
		TestHost.Fresh();
		try
		{
			KillSwitch.deltadnaTelemetryLevel = level;
			new LevelUpEvent();
			// The purchase attempt was never marked as succeeded, so it is reported as
			// transactionFailed.
			new PurchaseAttemptEvent();
		}
		finally
		{
			// The level is static, so it is put back even when the calls above throw.
			KillSwitch.deltadnaTelemetryLevel = KillSwitch.STANDARD_TELEMETRY;
		}
		Assert.Equal(levelUp, DDNA.RecordedEvents.Any(e => e.Key == "levelUp"));
		// At level 0 neither event goes through. At MINIMAL_TELEMETRY only the purchase does.
		Assert.Equal(purchase, DDNA.RecordedEvents.Any(e => e.Key == "transactionFailed"));
	}

	[Fact]
	public void ChangingTheRecordedLevelLeavesTheSentLevelUpAlone()
	{
		TestHost.Fresh();
		SaveGame.SetLevel(3);
		LevelUpEvent levelUp = new LevelUpEvent();
		// The record is changed after the event was built, and that must not change what was
		// already recorded, level 3.
		levelUp.changeAnalyticsRecordLevel(4);

		Assert.Equal("leveled up to level 3", Recorded("levelUp")["levelUpName"]);
		Assert.Equal(3, Recorded("levelUp")["level"]);
	}
}
