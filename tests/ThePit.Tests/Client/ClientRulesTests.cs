using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Brarator.Unity.Purchasing;
using NUtility.Shared;
using Xunit;

namespace ThePit.Tests.Client
{
    public class ClientRulesTests
    {
        // The rules ClientManager's texts state: account 2 to 12 letters or numbers; password 7+ characters with a number
        [Theory]
        [InlineData("account", "Bob2", true)]
        [InlineData("account", "b", false)]
        [InlineData("account", "abcdefghijklm", false)]
        [InlineData("account", "bob smith", false)]
        [InlineData("password", "secret1", true)]
        [InlineData("password", "secrets", false)]
        [InlineData("password", "sec12", false)]
        [InlineData("email", "bob@mail.example", true)]
        [InlineData("email", "bob@mail", false)]
        [InlineData("email", "Bob2", false)]
        public void AccountRules(string rule, string value, bool valid)
        {
            var result = rule == "account" ? value.IsValidBraratorAccount()
                : rule == "password" ? value.IsValidBraratorPassword()
                : value.IsEmail();
            Assert.Equal(valid, result);
        }

        // A Google Play receipt passes only with the signature of the game's key over the purchase json
        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void GooglePlayReceipt_NeedsAValidSignature(bool tampered, bool accepted)
        {
            using (var rsa = RSA.Create(2048))
            {
                var json = "{\"orderId\":\"GPA.1\",\"packageName\":\"com.pit\",\"productId\":\"silvers\",\"purchaseToken\":\"tok\",\"developerPayload\":\"bob\"}";
                var signature = Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(json), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
                var signedJson = tampered ? json.Replace("silvers", "gold") : json;
                var payload = JsonSerializer.Serialize(new { json = signedJson, signature });
                var receipt = JsonSerializer.Serialize(new { Store = "GooglePlay", TransactionID = "tok", Payload = payload });
                var listener = new GooglePlayIapStoreListener(Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo()), null, null, null);

                Assert.Equal(accepted, listener.TryParseReciept(receipt, out var order));
                Assert.Equal(accepted ? "GPA.1 bob" : null, order == null ? null : order.orderId + " " + order.characterName);
            }
        }
    }
}
