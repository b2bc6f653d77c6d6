using System;

/// <summary>
/// In-app purchases. The events carry the product id of the purchase they answer.
/// </summary>
public interface IIAPManager
{
    event EventHandler<EventArgs<string>> PurchaseSucceeded;

    event EventHandler<EventArgs<string>> PurchaseFailed;

    void InitializeStore();

    void Purchase(string productId);
}
