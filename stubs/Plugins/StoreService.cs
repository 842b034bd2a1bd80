// Stand-in for the platform's in-app purchase service behind StoreFacade: it answers unpaid, so a purchase fails unless a test pays for it.
using UnityEngine;

public static class StoreService
{
	public enum Outcome { Paid, Failed, Cancelled }

	// The service's answer to one purchase.
	public class Answer
	{
		public Outcome Outcome;
		public string ProductId;
		public string Receipt;
		public int Quantity;
		public string Error;
	}

	// Set only by a test's own call: the next purchase is paid, then it turns off again.
	public static bool PayNextPurchase;

	private static int s_receipts;

	public static Answer Purchase(string productId, int quantity)
	{
		Answer a = new Answer { ProductId = productId, Quantity = quantity };
		if (string.IsNullOrEmpty(productId) || quantity < 1) {
			a.Outcome = Outcome.Failed;
			a.Error = "invalid purchase request";
		} else if (PayNextPurchase) {
			PayNextPurchase = false;
			a.Outcome = Outcome.Paid;
			a.Receipt = "receipt-" + (++s_receipts) + "-" + productId;
		} else {
			a.Outcome = Outcome.Failed;
			a.Error = "payment for " + productId + " was not made";
		}
		Debug.Log("Store: purchase " + productId + " x" + quantity + " -> " + a.Outcome + (a.Error != null ? " (" + a.Error + ")" : " " + a.Receipt));
		return a;
	}
}
