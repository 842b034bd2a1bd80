using UnityEngine;

/// <summary>
/// In-app purchases for both platforms. The store's answer comes back through the instance
/// events, so listeners subscribe to this object.
/// </summary>
public class StoreFacade : MonoBehaviour
{
	public delegate void PurchaseSucceededDelegate(string productId, string receipt, int quantity);
	public delegate void PurchaseCanceledDelegate(string error);
	public delegate void PurchaseFailedDelegate(string error);

	public event PurchaseSucceededDelegate PurchaseSucceededEvent;
	public event PurchaseCanceledDelegate PurchaseCanceledEvent;
	public event PurchaseFailedDelegate PurchaseFailedEvent;

	public void PurchaseProduct(string productId)
	{
		switch(Application.platform) {
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.Android:
			// One unit per purchase. The answer raises exactly one of the three events.
			StoreService.Answer answer = StoreService.Purchase(productId, 1);
			switch(answer.Outcome) {
			case StoreService.Outcome.Paid:
				if( PurchaseSucceededEvent != null ) {
					PurchaseSucceededEvent(answer.ProductId, answer.Receipt, answer.Quantity);
				}
				break;
			case StoreService.Outcome.Cancelled:
				if( PurchaseCanceledEvent != null ) {
					PurchaseCanceledEvent(answer.Error);
				}
				break;
			default:
				if( PurchaseFailedEvent != null ) {
					PurchaseFailedEvent(answer.Error);
				}
				break;
			}
			break;
		default:
			// Other platforms have no store, so the purchase fails at once.
			if( PurchaseFailedEvent != null ) {
				PurchaseFailedEvent("No store on " + Application.platform);
			}
			break;
		}
	}
}
