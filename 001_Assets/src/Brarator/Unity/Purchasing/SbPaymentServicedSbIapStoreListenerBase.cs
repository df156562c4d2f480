/*
 * Handles completed store purchases. It turns the receipt into a PendingOrderDetail and queues it
 * with the order utility, which later posts it to the payment service. The purchase is reported to
 * Unity Purchasing as complete only once the order is queued and the file saved; otherwise it is
 * left pending. Subclasses supply the receipt parsing, and a shared helper reads string values
 * from a decoded receipt dictionary.
 */
using System.Collections.Generic;
using NUtility.Shared;
using UnityEngine.Purchasing;

namespace Brarator.Unity.Purchasing
{
    public abstract class SbPaymentServicePostedIapStoreListenerBase : SbIapStoreListenerBase
    {
        #region Member Variables

        protected ISbIapUtil IapUtil;

        protected ISbAccountNameProvider DevPayloadProvider;

        #endregion

        #region Constructor

        protected SbPaymentServicePostedIapStoreListenerBase(ISbAccountNameProvider accountNameProvider, ISbIapData prodData, ISbIapUtil iapUtil)
            : base(prodData)
        {
            IapUtil = iapUtil;
            DevPayloadProvider = accountNameProvider;
        }
        #endregion

        #region Overridable

        /// <summary>
        /// Each failure path returns Pending, which leaves the transaction unfinished with the
        /// store so it can be passed to ProcessPurchase again. Complete is returned only after the
        /// order is queued and written to the file.
        /// </summary>
        public override PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbPaymentServicePostedIapStoreListenerBase.ProcessPurchase",
                "Processing purchase: " + e.purchasedProduct.definition.id));

            if (e.purchasedProduct.hasReceipt == false)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbPaymentServicePostedIapStoreListenerBase.ProcessPurchase", 
                    "No Receipt"));

                SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Error,
                    "No Reciept.\n\nWrite to support@shop.example for help!");

                return PurchaseProcessingResult.Pending;
            }

            string receipt = e.purchasedProduct.receipt;

            PendingOrderDetail orderDetail;
            if (TryParseReciept(receipt, out orderDetail) == false)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbPaymentServicePostedIapStoreListenerBase.ProcessPurchase",
                     "Error parsing reciept for order " + e.purchasedProduct.definition.id));

                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbPaymentServicePostedIapStoreListenerBase.ProcessPurchase",
                     "Setting status to pending, transactionId: " + e.purchasedProduct.transactionID));

                SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Error,
                    "Could not parse reciept\n\nWrite to support@shop.example for help!");

                return PurchaseProcessingResult.Pending;
            }

            // When the save fails, the order is still in the in-memory queue, so the processor can
            // post it, while Pending keeps the store transaction open.
            if (IapUtil.AddPendingOrder(orderDetail) == false)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbPaymentServicePostedIapStoreListenerBase.ProcessPurchase",
                     "Adding order to file " + e.purchasedProduct.definition.id));

                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbPaymentServicePostedIapStoreListenerBase.ProcessPurchase",
                     "Setting status to pending, transactionId: " + e.purchasedProduct.transactionID));

                return PurchaseProcessingResult.Pending;
            }

            string prodName;
            // A missing product name only affects the log message; prodName is then null and the
            // purchase still completes.
            if (productData.TryGetProductName(e.purchasedProduct.definition.id, out prodName) == false)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbPaymentServicePostedIapStoreListenerBase.ProcessPurchase",
                    "Could not get sb product name for " + e.purchasedProduct.definition.id));
            }

            // Shown before the payment service has received the order, since posting happens later
            // in SbIapUtil's processor.
            SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Success, 
                "Please allow a few minutes for your order to show up in game\n\nWrite to support@shop.example for help!");
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbPaymentServicePostedIapStoreListenerBase.ProcessPurchase",
                "order complete: " + prodName));

            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Implementations return false when the store receipt cannot be turned into an order,
        /// which keeps the purchase pending.
        /// </summary>
        public abstract bool TryParseReciept(string rawReceipt, out PendingOrderDetail orderDetail);

        public override void OnPurchaseFailed(UnityEngine.Purchasing.Product i,
            UnityEngine.Purchasing.PurchaseFailureReason p)
        {
            // A user cancellation gets its own popup type; every other reason is shown with its
            // enum name as the fail code.
            switch (p)
            {
                case UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled:
                    SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Cancelled, "Your order has been cancelled");
                    break;
                default:
                    SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Failed, "Unable to complete purchase. Your account was not charged.\n\nWrite to support@shop.example for help!\nFail Code: " + p);
                    break;
            }
        }
        #endregion

        #region Protected Functions
        /// <summary>
        /// Succeeds only for a key whose value is a non-empty string. A missing key, a non-string
        /// value or an empty string logs an error and returns false, with value then null or empty.
        /// </summary>
        protected static bool TryGetReceiptJsonHashtableValue(Dictionary<string, object> jsonHash, string key, out string value)
        {
            value = null;

            object rawVal;
            if (jsonHash.TryGetValue(key, out rawVal))
            {
                if (!string.IsNullOrEmpty(value = rawVal as string))
                {
                    return true;
                }
            }

            UnityEngine.Debug.LogError("[SbIapManager.TryParseReceipt] Invalid key in receipt: [" + key + "]");
            return false;
        }

        #endregion
    }
}
