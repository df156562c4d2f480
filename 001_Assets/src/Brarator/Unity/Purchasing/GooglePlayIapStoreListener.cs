using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine.Purchasing;

namespace Brarator.Unity.Purchasing
{
    /// <summary>
    /// Google Play store listener: checks the receipt's signature with the game's public key and
    /// hands the order to the payment service, which credits the account.
    /// </summary>
    public class GooglePlayIapStoreListener : SbPaymentServicePostedIapStoreListenerBase
    {
        #region Member Variables

        private readonly string _publicKey;

        #endregion

        #region Constructor

        public GooglePlayIapStoreListener(string publicKey, ISbAccountNameProvider accountNameProvider, SbIapData iapData, ISbIapUtil iapUtil)
            : base(accountNameProvider, iapData, iapUtil)
        {
            _publicKey = publicKey;
        }

        #endregion

        #region Overridable

        public override ConfigurationBuilder Configure()
        {
            return ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        }

        // Receipt: {"Store":"GooglePlay","TransactionID":..,"Payload":"{\"json\":..,\"signature\":..}"}
        public override bool TryParseReciept(string rawReceipt, out PendingOrderDetail orderDetail)
        {
            orderDetail = null;
            try
            {
                string payload;
                if (TryGetReceiptJsonHashtableValue(ParseJson(rawReceipt), "Payload", out payload) == false)
                {
                    return false;
                }

                var payloadHash = ParseJson(payload);
                string json;
                string signature;
                if (TryGetReceiptJsonHashtableValue(payloadHash, "json", out json) == false ||
                    TryGetReceiptJsonHashtableValue(payloadHash, "signature", out signature) == false)
                {
                    return false;
                }

                if (IsSignatureValid(json, signature) == false)
                {
                    UnityEngine.Debug.Log(SbUnityLogger.LogFormat("GooglePlayIapStoreListener.TryParseReciept", "Invalid receipt signature"));
                    return false;
                }

                var purchase = ParseJson(json);
                var detail = new PendingOrderDetail();
                if (TryGetReceiptJsonHashtableValue(purchase, "orderId", out detail.orderId) == false ||
                    TryGetReceiptJsonHashtableValue(purchase, "productId", out detail.productId) == false ||
                    TryGetReceiptJsonHashtableValue(purchase, "packageName", out detail.packageName) == false ||
                    TryGetReceiptJsonHashtableValue(purchase, "purchaseToken", out detail.purchaseToken) == false)
                {
                    return false;
                }

                // The account name went to the store as the developer payload; SbIapUtil fills it in when missing
                object accountName;
                if (purchase.TryGetValue("developerPayload", out accountName))
                {
                    detail.characterName = accountName as string;
                }

                orderDetail = detail;
                return true;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("GooglePlayIapStoreListener.TryParseReciept", ex.Message));
                return false;
            }
        }

        #endregion

        #region Public Functions

        public static bool TryGetSbPaymentServerPostString(PendingOrderDetail order, out string postString)
        {
            postString = null;
            if (string.IsNullOrEmpty(order.orderId) || string.IsNullOrEmpty(order.purchaseToken) || string.IsNullOrEmpty(order.characterName))
            {
                return false;
            }

            postString = "store=GooglePlay" +
                         "&orderId=" + Uri.EscapeDataString(order.orderId) +
                         "&productId=" + Uri.EscapeDataString(order.productId ?? string.Empty) +
                         "&packageName=" + Uri.EscapeDataString(order.packageName ?? string.Empty) +
                         "&purchaseToken=" + Uri.EscapeDataString(order.purchaseToken) +
                         "&characterName=" + Uri.EscapeDataString(order.characterName);
            return true;
        }

        #endregion

        #region Private Functions

        // Google signs the purchase json with SHA1withRSA; the public key is base64 X.509
        private bool IsSignatureValid(string json, string signature)
        {
            if (string.IsNullOrEmpty(_publicKey))
            {
                return false;
            }

            using (var rsa = RSA.Create())
            {
                int read;
                rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(_publicKey), out read);
                return rsa.VerifyData(Encoding.UTF8.GetBytes(json), Convert.FromBase64String(signature), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
            }
        }

        private static Dictionary<string, object> ParseJson(string json)
        {
            var hash = new Dictionary<string, object>();
            using (var doc = JsonDocument.Parse(json))
            {
                foreach (var property in doc.RootElement.EnumerateObject())
                {
                    hash[property.Name] = property.Value.ValueKind == JsonValueKind.String
                        ? property.Value.GetString()
                        : property.Value.GetRawText();
                }
            }

            return hash;
        }

        #endregion
    }
}
