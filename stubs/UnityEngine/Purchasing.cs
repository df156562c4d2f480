// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing stand-in: UnityPurchasing.Initialize
// answers, on the next frame, with a controller holding the ConfigurationBuilder's products, and every
// purchase fails as unpaid (PaymentDeclined). Only a test's own call, StandInStore.SetNextPurchasePaid,
// makes the next purchase of a product pass with a Google Play style receipt.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }

        public ProductType type { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; }

        public string receipt { get; internal set; }

        public bool hasReceipt => !string.IsNullOrEmpty(receipt);

        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> _products;

        internal ProductCollection(IEnumerable<Product> products)
        {
            _products = products.ToList();
        }

        public Product[] all => _products.ToArray();

        public Product WithID(string id) => _products.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product, string payload);
    }

    public interface IExtensionProvider
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => _instance;
    }

    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> _products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public IEnumerable<ProductDefinition> products => _products;

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (_products.All(p => p.id != id))
            {
                _products.Add(new ProductDefinition(id, type));
            }
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StandInStore.Controller(listener, builder.products);
            EngineLoop.Post(() =>
            {
                if (controller.products.all.Length == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                }
                else
                {
                    listener.OnInitialized(controller, controller);
                }
            });
        }
    }

    /// <summary>The stand-in store behind UnityPurchasing: no payment is ever taken here.</summary>
    public static class StandInStore
    {
        private static readonly Dictionary<string, string> _paidNext = new Dictionary<string, string>();
        private static int _orderNumber;

        /// <summary>Test hook: the next purchase of this product passes (once); the receipt defaults to a Google Play style one.</summary>
        public static void SetNextPurchasePaid(string productId, string receipt = null)
        {
            lock (_paidNext)
            {
                _paidNext[productId] = receipt;
            }
        }

        private static bool TakePaid(string productId, out string receipt)
        {
            lock (_paidNext)
            {
                if (_paidNext.TryGetValue(productId, out receipt))
                {
                    _paidNext.Remove(productId);
                    return true;
                }
                return false;
            }
        }

        internal sealed class Controller : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener _listener;

            public Controller(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
            {
                _listener = listener;
                products = new ProductCollection(definitions.Select(d => new Product(d)));
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product, string payload)
            {
                EngineLoop.Post(() => Answer(product, payload));
            }

            private void Answer(Product product, string payload)
            {
                if (product == null || products.WithID(product.definition.id) == null)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!TakePaid(product.definition.id, out var receipt))
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = "GPA.0000-0000-0000-" + (++_orderNumber).ToString("00000");
                product.receipt = receipt ?? GooglePlayReceipt(product, payload);
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            private static readonly JsonSerializerOptions _json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

            private static string GooglePlayReceipt(Product product, string payload)
            {
                var purchase = JsonSerializer.Serialize(new Dictionary<string, object>
                {
                    ["orderId"] = product.transactionID,
                    ["packageName"] = "com.example.thepit",
                    ["productId"] = product.definition.id,
                    ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    ["purchaseState"] = 0,
                    ["developerPayload"] = payload ?? string.Empty,
                    ["purchaseToken"] = Guid.NewGuid().ToString("N")
                }, _json);
                var googlePayload = JsonSerializer.Serialize(new Dictionary<string, string> { ["json"] = purchase, ["signature"] = string.Empty }, _json);
                return JsonSerializer.Serialize(new Dictionary<string, string>
                {
                    ["Store"] = "GooglePlay",
                    ["TransactionID"] = product.transactionID,
                    ["Payload"] = googlePayload
                }, _json);
            }
        }
    }
}
