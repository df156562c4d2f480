using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Brarator.Unity.Purchasing
{
    [Serializable]
    public class SbIapProduct
    {
        public string productId;
        public string productName;
    }

    /// <summary>
    /// The store settings and the products on sale, set in the inspector.
    /// </summary>
    public class SbIapData : ScriptableObject, ISbIapData
    {
        public string googlePlayPublicKey;
        public string googlePlayPaymentServiceUrl;
        public string purchaseHistoryFileName = "purchases.xml";
        public SbIapProduct[] products = new SbIapProduct[0];

        public void ConfigureProductData(ConfigurationBuilder builder)
        {
            foreach (var product in products)
            {
                builder.AddProduct(product.productId, ProductType.Consumable);
            }
        }

        public bool TryGetProductName(string productId, out string productName)
        {
            productName = null;
            foreach (var product in products)
            {
                if (product.productId == productId)
                {
                    productName = product.productName;
                    return true;
                }
            }

            return false;
        }
    }
}
