using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Brarator.Unity.Purchasing;
using UnityEngine.Purchasing;
using Xunit;

namespace ThePit.Tests.Jobs
{
    /// <summary>
    /// Buying silvers and processing a store receipt, against the billing stand-in, which answers unpaid
    /// unless the test itself sets a paid purchase.
    /// </summary>
    public class PurchaseJobsTests
    {
        private const string PRODUCT = "silvers_1000";

        private static string PendingOrders(ClientBoot client)
        {
            return File.ReadAllText(Path.Combine(client.DataPath, "purchases.xml"));
        }

        private static void Purchase(ClientBoot client)
        {
            client.LogIn("Tester", "tester123");
            Assert.True(client.Player.WaitUntil(() => SbIapManager.Instance.IsInitialized, 5f), "store not initialized");
            client.Run("click DungeonHudPanel.DirePanelBase_BuySilvers false");
            Assert.NotNull(client.Panel<SbIapPurchasePanel>());
            client.Run("click SbIapPurchasePanel.OnClick_DoPurchase " + PRODUCT);
        }

        // A Google Play receipt whose purchase json is signed with the key.
        internal static string SignedReceipt(RSA key, string orderId)
        {
            var json = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                ["orderId"] = orderId, ["packageName"] = "com.example.thepit", ["productId"] = PRODUCT,
                ["purchaseToken"] = "token-1", ["developerPayload"] = "Tester"
            });
            var signature = Convert.ToBase64String(key.SignData(Encoding.UTF8.GetBytes(json), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
            var payload = JsonSerializer.Serialize(new Dictionary<string, string> { ["json"] = json, ["signature"] = signature });
            return JsonSerializer.Serialize(new Dictionary<string, string> { ["Store"] = "GooglePlay", ["TransactionID"] = orderId, ["Payload"] = payload });
        }

        // Reads one HTTP POST's body at the payment service's address and closes without an answer: the order is not accepted.
        private static async Task<string> ReadOnePost(TcpListener listener)
        {
            using (var socket = await listener.AcceptTcpClientAsync())
            using (var reader = new StreamReader(socket.GetStream(), Encoding.ASCII))
            {
                int length = 0;
                string line;
                while (!string.IsNullOrEmpty(line = await reader.ReadLineAsync()))
                {
                    if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    {
                        length = int.Parse(line.Substring(15).Trim());
                    }
                }
                var body = new char[length];
                for (int read = 0; read < length;)
                {
                    read += await reader.ReadAsync(body, read, length - read);
                }
                return new string(body);
            }
        }

        [Fact]
        public void Purchase_from_the_start_is_unpaid_and_brings_no_silvers()
        {
            using (var client = new ClientBoot(true))
            {
                Purchase(client);

                Assert.StartsWith("Purchase Failed | Unable to complete purchase. Your account was not charged.", client.WaitForPopup("Purchase"));
                Assert.EndsWith("Fail Code: PaymentDeclined", client.Player.Popups[^1]);
                Assert.Equal(25000, ClientManager.MyPlayer.Money.Value);
                Assert.DoesNotContain("<orderId>", PendingOrders(client));
            }
        }

        [Fact]
        public void Purchase_before_login_asks_to_log_in()
        {
            using (var client = new ClientBoot(true))
            {
                client.Run("click MotdPanel.DirePanelBase_BuySilvers false");

                Assert.StartsWith("Purchase Info | Must Login before making an order!", client.WaitForPopup("Purchase"));
                Assert.Null(client.Panel<SbIapPurchasePanel>());
            }
        }

        [Fact]
        public void Paid_receipt_is_saved_as_a_pending_order_and_posted_to_the_payment_service()
        {
            using (var key = RSA.Create(2048))
            {
                var paymentService = new TcpListener(IPAddress.Loopback, 0);
                paymentService.Start();
                try
                {
                    int port = ((IPEndPoint)paymentService.LocalEndpoint).Port;
                    using (var client = new ClientBoot(true, "SbIapData.googlePlayPublicKey = " + Convert.ToBase64String(key.ExportSubjectPublicKeyInfo()),
                               "SbIapData.googlePlayPaymentServiceUrl = http://127.0.0.1:" + port + "/payment"))
                    {
                        var post = ReadOnePost(paymentService);
                        StandInStore.SetNextPurchasePaid(PRODUCT, SignedReceipt(key, "GPA.1234-5678"));
                        Purchase(client);

                        Assert.StartsWith("Purchase Success | Please allow a few minutes for your order to show up in game", client.WaitForPopup("Purchase"));
                        Assert.Contains("<orderId>GPA.1234-5678</orderId>", PendingOrders(client));
                        Assert.True(client.Player.WaitUntil(() => post.IsCompleted, 10f), "no POST to the payment service");
                        Assert.Equal("store=GooglePlay&orderId=GPA.1234-5678&productId=silvers_1000&packageName=com.example.thepit&purchaseToken=token-1&characterName=Tester", post.Result);
                        client.Player.Wait(0.5f);
                        Assert.Contains("<orderId>GPA.1234-5678</orderId>", PendingOrders(client));
                        Assert.Equal(25000, ClientManager.MyPlayer.Money.Value);
                    }
                }
                finally
                {
                    paymentService.Stop();
                }
            }
        }

        [Fact]
        public void Paid_receipt_fails_the_check_without_the_games_public_key()
        {
            using (var key = RSA.Create(2048))
            using (var client = new ClientBoot(true))
            {
                StandInStore.SetNextPurchasePaid(PRODUCT, SignedReceipt(key, "GPA.1234-5678"));
                Purchase(client);

                Assert.StartsWith("Purchase Error | Could not parse reciept", client.WaitForPopup("Purchase"));
                Assert.DoesNotContain("<orderId>", PendingOrders(client));
            }
        }
    }
}
