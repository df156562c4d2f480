namespace Brarator.Unity.Purchasing
{
    /// <summary>
    /// Builds the POST body that tells the payment service about an order.
    /// </summary>
    public delegate bool TryCreatePaymentServicePostString(PendingOrderDetail order, out string postString);

    public interface ISbAccountNameProvider
    {
        string AccountName { get; }
    }

    public interface ISbIapData
    {
        bool TryGetProductName(string productId, out string productName);
    }

    public interface ISbIapUtil
    {
        TryCreatePaymentServicePostString SbPaymentSvcPostStringBuilder { get; set; }

        string PaymentServiceUrl { get; set; }

        bool AddPendingOrder(PendingOrderDetail order);
    }
}
