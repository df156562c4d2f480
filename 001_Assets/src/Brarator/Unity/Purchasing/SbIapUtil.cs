/*
 * Keeps a durable queue of paid orders and delivers them to a payment service. Start loads the
 * queue from a file under the persistent data path and waits until the manager has set the
 * post-string builder and service URL. It then launches a single endless coroutine that posts each
 * queued order and removes those the service accepted, pausing five seconds between passes.
 * AddPendingOrder, called from the store listener, appends an order and saves at once, and the
 * queue is saved again on quit. An order therefore survives restarts until a post succeeds.
 */
using System;
using System.Linq;
using System.Text;
using NUtility.Shared.Logging;
using NUtility.Shared;
using UnityEngine;

namespace Brarator.Unity.Purchasing
{
    public class SbIapUtil : MonoBehaviour, ISbIapUtil
    {
        #region Member Variables

        /// <summary>
        /// The in-memory queue; null until Start's first successful load, and each change to it is
        /// mirrored to the file through _fileHelper.
        /// </summary>
        private PendingOrders _pendingOrders;
        private PendingOrderFileHelper _fileHelper;
        /// <summary>
        /// Guards the processor coroutine, so a second start returns at once instead of posting
        /// orders twice.
        /// </summary>
        private bool _pendingOrderProcessorRunning;

        #endregion

        #region Properties

        /// <summary>
        /// True only after the processor coroutine has been started.
        /// </summary>
        public bool isInitialized { get; private set; }

        /// <summary>
        /// Reads SbIapManager.Instance and its iapData, so the component must be added after the
        /// manager exists, as CreateStoreListener does.
        /// </summary>
        private static string PurchaseHistoryDataPath
        {
            get { return System.IO.Path.Combine(Application.persistentDataPath, SbIapManager.Instance.iapData.purchaseHistoryFileName); }
        }

        /// <summary>
        /// Turns an order into the POST body string; Start waits for it before processing any
        /// order.
        /// </summary>
        public TryCreatePaymentServicePostString SbPaymentSvcPostStringBuilder { get; set; }

        public string PaymentServiceUrl { get; set; }

        #endregion

        #region MonoBehaviors

        private void Awake()
        {
            isInitialized = false;
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.Awake",
                "Using order history file at: " + PurchaseHistoryDataPath));
            _fileHelper = new PendingOrderFileHelper(PurchaseHistoryDataPath);
        }

        private System.Collections.IEnumerator Start()
        {
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.Start",
                "Using order history file at: " + PurchaseHistoryDataPath));
            _fileHelper = new PendingOrderFileHelper(PurchaseHistoryDataPath);

            // Retries once per frame until the load returns true, which includes the missing-file
            // and unreadable-file cases that yield an empty list.
            while (_fileHelper.TryLoadPendingOrders(out _pendingOrders) == false)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.Start",
                    "Error opening order history file, will retry"));

                yield return new WaitForEndOfFrame();
            }

            while (SbPaymentSvcPostStringBuilder == null)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.Start",
                    "Waiting for PaymentSvc post string builder"));

                yield return new WaitForEndOfFrame();
            }

            while (string.IsNullOrEmpty(PaymentServiceUrl))
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.Start",
                    "Waiting for PaymentServiceUrl to be set"));

                yield return new WaitForEndOfFrame();
            }

            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.Start", "Starting Order processor"));
            StartCoroutine(PendingOrderProcessor_Coroutine());

            yield return new WaitForEndOfFrame();

            isInitialized = true;
        }

        /// <summary>
        /// Skipped when Start never loaded the queue, so nothing is written in that case.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (_pendingOrders == null)
            {
                return;
            }

            if (_fileHelper.TrySavePendingOrders(_pendingOrders) == false)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.OnApplicationQuit",
                    "Could not save pending order file"));
            }
        }

        #endregion

        #region interface
        /// <summary>
        /// Throws when called before Start has loaded the queue. The order stays in memory even if
        /// the save fails; the return value only reports whether the file was written.
        /// </summary>
        public bool AddPendingOrder(PendingOrderDetail order)
        {
            if (_fileHelper == null || _pendingOrders == null)
            {
                throw new NullReferenceException();
            }

            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.AddPendingOrder",
                "OrderId: " + order.orderId));

            _pendingOrders.orders.Add(order);
            return _fileHelper.TrySavePendingOrders(_pendingOrders);
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Returns false to skip the order for this pass. An order without a character name takes
        /// the current account name, and the queue is saved so the name is kept for later retries.
        /// </summary>
        private bool TryBuildPostData(PendingOrderDetail order, out byte[] postData)
        {
            postData = null;

            if (string.IsNullOrEmpty(order.characterName))
            {
                if(SbIapManager.Instance.AccountNameProvider == null ||
                    string.IsNullOrEmpty(SbIapManager.Instance.AccountNameProvider.AccountName))
                {
                    //Keep trying forever if nothing has been set
                    return false;
                }

                order.characterName = SbIapManager.Instance.AccountNameProvider.AccountName;
                _fileHelper.TrySavePendingOrders(_pendingOrders);
            }

            string postString;
            if (SbPaymentSvcPostStringBuilder(order, out postString) == false)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("TryBuildPostData", "Error creating POST string for order: " + order.orderId));
                return false;
            }

            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("TryBuildPostData", "Will POST order: " + postString));

            // The POST body is the builder's string encoded as UTF-8 bytes.
            postData = Encoding.UTF8.GetBytes(postString);
            return true;
        }

        #region Coroutines
        private System.Collections.IEnumerator PendingOrderProcessor_Coroutine()
        {
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("PendingOrderProcessor",
                "Starting order processor: " + _pendingOrderProcessorRunning));

            if (_pendingOrderProcessorRunning)
            {
                yield break;
            }

            _pendingOrderProcessorRunning = true;

            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("PendingOrderProcessor",
                "Starting order processing loop"));

            while (true)
            {
                yield return new WaitForEndOfFrame();
                if (_pendingOrders.orders.Count > 0)
                {
                    UnityEngine.Debug.Log(SbUnityLogger.LogFormat("PendingOrderProcessor",
                    "Pending order count: " + _pendingOrders.orders.Count));

                }
                // Iterates over a copy, because accepted orders are removed from the queue inside
                // the loop and AddPendingOrder may add entries while the coroutine is suspended.
                foreach (var order in _pendingOrders.orders.ToList())
                {
                    byte[] postData;
                    if (TryBuildPostData(order, out postData) == false)
                    {
                        continue;
                    }

                    // Each order is posted and awaited frame by frame before the next one is sent,
                    // so orders go out one at a time.
                    using (var www = new WWW(PaymentServiceUrl, postData))
                    {
                        while (!www.isDone)
                        {
                            yield return new WaitForEndOfFrame();
                        }

                        // A failed post publishes an error notice and leaves the order queued; it
                        // is retried on every later pass, each about five seconds after the
                        // previous one ends.
                        if (!string.IsNullOrEmpty(www.error))
                        {
                            SbIapConstants.PublishErrorNotice(
                                string.Format("Error sending POST for order [{0}] to PaymentService: {1}\n\nWrite to support@shop.example for help!",
                                    order.orderId, www.error));

                            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("PendingOrderProcessor",
                                "Error posting order [" + order.orderId + "] to PaymentService:" + www.error));
                            continue;
                        }

                        // Only a post without an error removes the order, and the shortened queue
                        // is written to disk straight away.
                        _pendingOrders.orders.Remove(order);
                        _fileHelper.TrySavePendingOrders(_pendingOrders);
                    }
                }

                yield return new WaitForSeconds(5);
            }
        }
        #endregion
        #endregion
    }
}
