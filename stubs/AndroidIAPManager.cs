// Stand-in for the Android in-app billing plug-in. Every purchase answers unpaid; only a test's own
// call, setting AnswersPaid, makes it answer paid. No start, setting or file sets it.
using UnityEngine;

public class AndroidIAPManager : IIAPManager
{
	public bool AnswersPaid { get; set; }

	public event System.EventHandler<EventArgs<string>> PurchaseSucceeded;
	public event System.EventHandler<EventArgs<string>> PurchaseFailed;

	public void InitializeStore() { Debug.Log("Billing: store initialised"); }

	public void Purchase(string productId)
	{
		Debug.Log("Billing: purchase of " + productId + (AnswersPaid ? " paid" : " not paid"));
		if (AnswersPaid) PurchaseSucceeded.Raise(this, new EventArgs<string>(productId));
		else PurchaseFailed.Raise(this, new EventArgs<string>(productId));
	}
}
