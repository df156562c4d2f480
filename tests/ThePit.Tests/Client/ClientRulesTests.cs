using System;
using System.Security.Cryptography;
using Brarator.Unity.Purchasing;
using NUtility.Shared;
using ThePit.Tests.Jobs;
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
        public void AccountRules(string rule, string value, bool valid)
        {
            var result = rule == "account" ? value.IsValidBraratorAccount()
                : rule == "password" ? value.IsValidBraratorPassword()
                : value.IsEmail();
            Assert.Equal(valid, result);
        }

        // A Google Play receipt passes only with the signature of the game's key over the purchase json
        [Fact]
        public void GooglePlayReceipt_WithATamperedJson_IsRefused()
        {
            using (var rsa = RSA.Create(2048))
            {
                var receipt = PurchaseJobsTests.SignedReceipt(rsa, "GPA.1").Replace("silvers_1000", "gold_1000");
                var listener = new GooglePlayIapStoreListener(Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo()), null, null, null);

                Assert.False(listener.TryParseReciept(receipt, out var order));
                Assert.Null(order);
            }
        }
    }
}
