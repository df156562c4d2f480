/*
 * Drives the purchase flow for the singleton manager. On start, a coroutine waits for an
 * account-name provider. It then either marks itself ready for web-based ordering, or builds a
 * store listener, registers the products and initializes Unity Purchasing, polling until the
 * listener reports success. Purchase and OpenIapWindow read the same configuration flag and the
 * listener built there. When login, configuration or initialization is missing, they fall back to
 * a web page through WebBrowserPanel or show popups. The other partial declares the shared fields.
 */
using System;
using System.Collections;
using UnityEngine.Purchasing;

namespace Brarator.Unity.Purchasing
{
    public partial class SbIapManager
    {
        #region Properties

        /// <summary>
        /// Must be assigned by other code before initialization can continue; Initialize polls it
        /// every frame, and Purchase treats null as not logged in.
        /// </summary>
        public ISbAccountNameProvider AccountNameProvider { get; set; }

        /// <summary>
        /// Set only at the end of Initialize, either on the web-site path or after the store
        /// listener reports success; it stays false if building the listener fails.
        /// </summary>
        public bool IsInitialized { get; private set; }

        #endregion

        #region MonoBehavior

        protected override void OnManagerAwake()
        {
            // Any ShowIapWindowEventArgs message opens the window through the login and
            // configuration checks in OpenIapWindow.
            MessageManager.Subscribe<ShowIapWindowEventArgs>(this, (e) => { OpenIapWindow(); });
        }

        protected override void OnManagerStart()
        {
            StartCoroutine(Initialize());
        }

        protected override void OnManagerDestroy() {}

        protected override void OnManagerUpdate() {}

        #endregion

        #region Public Methods

        /// <summary>
        /// Checks run in order: web-site configuration, then login, then whether a store listener
        /// exists. Only when all pass does the call reach the listener, and any exception it
        /// throws, including the not-initialized one, becomes an error popup here.
        /// </summary>
        public void Purchase(string productId)
        {
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapManager.Purchase",
                "Starting purchase for: " + productId));

            if (!SbConfigManager.UseInAppPurchases)
            {
                OpenIapWebPage();
                return;
            }
            if (AccountNameProvider == null)
            {
                SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Info,
                    "Must Login before making an order!\n\nWrite to support@shop.example for help!");
                return;
            }
            if (_storeListener == null)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapManager.Purchase",
                    "No IStoreListener registered, using Web site if possible"));

                // iOS and Google Play distributions get no web fallback, so a missing listener is
                // reported there as an initialization error.
                if (SbConfigManager.IS_iOS || SbConfigManager.IsGooglePlayDistribution)
                {
                    SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Error,
                        "Error Initializing IAP\n\nWrite to support@shop.example for help!");
                    return;
                }

                OpenIapWebPage();
                return;
            }

            try
            {
                _storeListener.InitiatePurchase(productId, AccountNameProvider.AccountName);
            }
            catch (Exception ex)
            {
                SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Error,
                    "Unable to complete purchase. Your account was not charged.\n\nWrite to support@shop.example for help!");

                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapManager.Purchase", ex.Message));
            }
        }

        public void OpenIapWindow()
        {
            // Unlike Purchase, this also rejects a provider whose account name is null or empty.
            if (AccountNameProvider == null || string.IsNullOrEmpty(AccountNameProvider.AccountName))
            {
                SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Info,
                    "Must Login before making an order!\n\nWrite to support@shop.example for help!");
                return;
            }

            if (SbConfigManager.UseInAppPurchases)
                PanelManager.ShowPanel<SbIapPurchasePanel>();
            else
                OpenIapWebPage();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// iapWebUrl is used as a format string: a {0} placeholder in it receives the account name,
        /// or an empty string when no name is known. For example, a template ending in ?user={0}
        /// with account name Sam becomes ...?user=Sam.
        /// </summary>
        private void OpenIapWebPage()
        {
            string accountName = AccountNameProvider != null ? AccountNameProvider.AccountName : null;
            string url = string.Format(iapWebUrl, string.IsNullOrEmpty(accountName) ? string.Empty : accountName);
            SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Info, "Launching www.shop.example\n\nWrite to support@shop.example for help!");
            WebBrowserPanel.Show(url, true);
        }

        /// <summary>
        /// Returns at once when already initialized, so a second start builds no second listener.
        /// </summary>
        private IEnumerator Initialize()
        {
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapManager.Initialize", "Start Initialization"));

            if (IsInitialized)
                yield break;

            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapManager.Initialize",
                "Waiting for AccountNameProvider to be initialized"));

            // Polls once per frame until a provider is assigned; there is no timeout.
            while (AccountNameProvider == null)
                yield return new UnityEngine.WaitForEndOfFrame();

            // Cleared before the configuration check, so the web-site path leaves no listener
            // behind.
            _storeListener = null;

            if (!SbConfigManager.UseInAppPurchases)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapManager.Initialize",
                    "Will use Web site for IAP"));

                IsInitialized = true;
                yield break;
            }

            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapManager.Initialize", "Building IStoreListener"));
            _storeListener = CreateStoreListener();

            if (_storeListener == null)
            {
                SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Error,
                    "Error Initializing IAP\n\nWrite to support@shop.example for help!");
                // IsInitialized stays false here, so OnClick_DoPurchase keeps showing its error
                // popup.
                yield break;
            }

            ConfigurationBuilder builder = _storeListener.Configure();

            // Product definitions must be added to the builder before it is passed to
            // UnityPurchasing.Initialize.
            iapData.ConfigureProductData(builder);

            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapManager.Initialize", "Initializing Purchasing System"));
            UnityPurchasing.Initialize(_storeListener, builder);

            // The listener's IsInitialized is set by its OnInitialized callback. If
            // OnInitializeFailed is called instead, this loop keeps polling every half second and
            // the manager stays uninitialized.
            while (!_storeListener.IsInitialized)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapManager.Initialize",
                    "Waiting for IStoreListener to initialize"));

                yield return new UnityEngine.WaitForSeconds(0.5f);
            }

            IsInitialized = true;
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapManager.Initialize", "Initialization Complete"));
        }

        #region Overridable

        /// <summary>
        /// Adds the SbIapUtil component on first use and reuses it afterwards. Setting the
        /// post-string builder and the payment URL releases the waits in SbIapUtil.Start, so its
        /// order processor can begin.
        /// </summary>
        private SbIapStoreListenerBase CreateStoreListener()
        {
            if (_iapUtil == null)
            {
                _iapUtil = gameObject.AddComponent<SbIapUtil>();
            }

            _iapUtil.SbPaymentSvcPostStringBuilder = GooglePlayIapStoreListener.TryGetSbPaymentServerPostString;
            _iapUtil.PaymentServiceUrl = iapData.googlePlayPaymentServiceUrl;
            return new GooglePlayIapStoreListener(iapData.googlePlayPublicKey, AccountNameProvider, iapData, _iapUtil);
        }

        #endregion

        #endregion
    }
}
