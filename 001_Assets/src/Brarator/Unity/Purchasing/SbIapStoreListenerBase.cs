/*
 * Connects Unity Purchasing's IStoreListener callbacks to the manager. The initialization
 * callbacks store the controller and set IsInitialized, which SbIapManager.Initialize polls.
 * InitiatePurchase forwards a product id and a developer payload to the stored controller.
 * Subclasses supply the product configuration and the handling of purchase results.
 */
using System;
using UnityEngine.Purchasing;

namespace Brarator.Unity.Purchasing
{
    public abstract class SbIapStoreListenerBase : IStoreListener
    {
        #region Member Variables

        protected IStoreController m_StoreController;
        protected IExtensionProvider m_ExtensionProvider;

        #endregion

        #region Properties

        /// <summary>
        /// Product data given at construction; subclasses use it to map store ids to product names.
        /// </summary>
        public ISbIapData productData { get; private set; }

        public bool IsInitialized { get; private set; }

        #endregion

        #region Protected Constructor

        protected SbIapStoreListenerBase(ISbIapData prodData)
        {
            productData = prodData;
        }

        #endregion

        #region Public Methods

        // Expose this for the panel, where the cick will call this function when the player "buys" something
        public void InitiatePurchase(string productId, string devPayload)
        {
            // Throws rather than returning, so SbIapManager.Purchase can turn the failure into an
            // error popup.
            if (!IsInitialized)
            {
                throw new Exception("SbIapStoreListner is not initialized");
            }

            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapStoreListenerBase.InitiatePurchase",
                "productId: " + productId + " devPayload: " + devPayload));

            // Looks up the product by store id among the products the controller was initialized
            // with.
            Product product = m_StoreController.products.WithID(productId);

            if (product == null)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapStoreListenerBase.InitiatePurchase",
                    "productId: " + productId + " returned with a null product"));
            }

            // When called from SbIapManager.Purchase, devPayload is the account name.
            m_StoreController.InitiatePurchase(product, devPayload);
        }

        #endregion

        #region Overridable

        public abstract ConfigurationBuilder Configure();

        /// <summary>
        /// Called by Unity Purchasing after UnityPurchasing.Initialize succeeds. The controller and
        /// extensions are stored before IsInitialized becomes true, because InitiatePurchase uses
        /// the controller once the flag is set.
        /// </summary>
        public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapStoreListenerBase.OnInitialized",
                "IStoreListener Initialized"));

            m_StoreController = controller;
            m_ExtensionProvider = extensions;
            IsInitialized = true;
        }

        public virtual void OnInitializeFailed(InitializationFailureReason error)
        {
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapStoreListenerBase.OnInitializeFailed",
                "error: " + error));

            // The controller stays unset and the flag false, so InitiatePurchase keeps throwing.
            IsInitialized = false;
        }

        // This returns a processing result, which if it's a pending result, means it's not out of the queue.
        public abstract PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        public abstract void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        #endregion
    }
}
