using System.Collections.Generic;

namespace Brarator.Unity.Purchasing
{
    /// <summary>
    /// The orders paid at the store but not yet posted to the payment service; saved as XML by PendingOrderFileHelper.
    /// </summary>
    public class PendingOrders
    {
        public List<PendingOrderDetail> orders = new List<PendingOrderDetail>();

        public PendingOrders()
        {
        }
    }

    public class PendingOrderDetail
    {
        public string orderId;
        public string productId;
        public string packageName;
        public string purchaseToken;
        public string characterName;

        public PendingOrderDetail()
        {
        }
    }
}
