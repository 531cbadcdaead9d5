// Stand-in for prime31's Google In-App Billing purchase record and consume call (billing service, not rebuilt).
public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased
	}

	public string productId;
	public GooglePurchaseState purchaseState;
}

public static class GoogleIAB
{
	public static void consumeProduct(string sku)
	{
		IAP.Consume(sku);
	}
}
