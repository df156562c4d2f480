using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using Brarator.Cloud.Library;
using Brarator.Cloud.Server;
using NUtility.Shared;
using NUtility.Shared.Logging;
using Xunit;

namespace ThePit.Tests.Cloud
{
    /// <summary>The cloud library's jobs through SbCloudClient against the stand-in server.</summary>
    public class CloudTests : IDisposable
    {
        private const int WAIT_MS = 5000;
        private static readonly IBraratorLogger Log = new SbConsoleLogger();
        private readonly CloudServer _server = new CloudServer(Log);
        private readonly List<SbCloudClient> _clients = new List<SbCloudClient>();

        public CloudTests()
        {
            _server.Listen(0);
        }

        public void Dispose()
        {
            foreach (var client in _clients)
                client.Dispose();
            _server.Dispose();
        }

        private SbCloudClient NewClient()
        {
            var client = new SbCloudClient(new NDeflateCompression(), "ThePit", Log);
            _clients.Add(client);
            return client;
        }

        private SbCloudClient Connect(string cloudKey, string playerName, string secret = "secret")
        {
            var client = NewClient();
            Assert.Equal(SbCloudRequestStatus.Success, Wait(client, client.Init("127.0.0.1", _server.Port, cloudKey, playerName, secret)).Status);
            return client;
        }

        private static T Wait<T>(SbCloudClient client, T request) where T : SbCloudRequest
        {
            var watch = Stopwatch.StartNew();
            while (request.Status == SbCloudRequestStatus.Pending && watch.ElapsedMilliseconds < WAIT_MS)
                Thread.Sleep(5);
            _ = client.IsConnected; // the client sets Status, then Result, under this lock
            return request;
        }

        private static string Show(IEnumerable<SbCloudPlayerScore> scores)
        {
            return string.Join(" ", scores.Select(s => s.Rank + ":" + s.Player.Name + "=" + s.Value));
        }

        [Fact]
        public void Init_CreatesThePlayerOfACloudKey_AndFindsItAgain()
        {
            var alice = Connect("key-a", "Alice!");
            Assert.True(alice.IsInitialized);
            Assert.Equal("Alice", alice.MyPlayer.Name);
            var id = alice.MyPlayer.Id;
            Assert.Equal("Client is already connected!", Assert.Throws<Exception>(() => alice.Init("127.0.0.1", _server.Port, "key-a", "Alice", "secret")).Message);
            alice.Disconnect();
            Assert.False(alice.IsConnected);

            Assert.Equal(id, Connect("key-a", "Alice").MyPlayer.Id);
            Assert.NotEqual(id, Connect("key-b", "Bob").MyPlayer.Id);
        }

        [Fact]
        public void Init_WithAWrongSecret_FailsAndDisconnects()
        {
            Connect("key-a", "Alice", "right");
            var client = NewClient();
            var init = Wait(client, client.Init("127.0.0.1", _server.Port, "key-a", "Alice", "wrong"));
            Assert.Equal(SbCloudRequestStatus.Failed, init.Status);
            Assert.Equal("Wrong secret for this cloud key", init.ErrorMessage);
            Assert.False(client.IsConnected);
            Assert.Null(client.MyPlayer);
        }

        [Fact]
        public void ACallBeforeInit_Throws()
        {
            Assert.Equal("Brarator Cloud is not initialized!", Assert.Throws<Exception>(() => NewClient().GetPlayer("key-a")).Message);
        }

        [Fact]
        public void GetPlayer_FindsEveryLinkedCloudKey()
        {
            var alice = Connect("key-a", "Alice");
            var bob = Connect("key-b", "Bob");
            Assert.Equal(SbCloudRequestStatus.Success, Wait(alice, alice.AddCloudKey("key-a2")).Status);

            Assert.Equal(alice.MyPlayer.Id, Wait(bob, bob.GetPlayer("key-a2")).Result.Player.Id);
            Assert.Equal("Alice", Wait(bob, bob.GetPlayer("key-a")).Result.Player.Name);
            Assert.Equal(SbCloudRequestStatus.Failed, Wait(bob, bob.GetPlayer("key-x")).Status);
            Assert.Equal(SbCloudRequestStatus.Failed, Wait(bob, bob.AddCloudKey("key-a2")).Status);
        }

        [Fact]
        public void SetScore_ReplacesMyScoreOfThatName()
        {
            var alice = Connect("key-a", "Alice");
            Assert.Equal(SbCloudRequestStatus.Success, Wait(alice, alice.SetScore("Kills", 5)).Status);
            Wait(alice, alice.SetScore("Kills", 3));
            Assert.Equal(3, Wait(alice, alice.GetScore("Kills")).Result.Score.Value);
        }

        [Fact]
        public void GetScore_AndGetAllScores_ByPlayerAndByCloudKey_CarryTheRank()
        {
            var alice = Connect("key-a", "Alice");
            var bob = Connect("key-b", "Bob");
            Wait(alice, alice.SetScore("Kills", 5));
            Wait(alice, alice.SetScore("Gold", 100));
            Wait(bob, bob.SetScore("Kills", 9));

            Assert.Equal("2:Alice=5", Show(new[] { Wait(alice, alice.GetScore("Kills")).Result.Score }));
            Assert.Equal("2:Alice=5", Show(new[] { Wait(bob, bob.GetScore("Kills", alice.MyPlayer)).Result.Score }));
            Assert.Equal("1:Bob=9", Show(new[] { Wait(alice, alice.GetScore("Kills", "key-b")).Result.Score }));
            Assert.Null(Wait(bob, bob.GetScore("Gold")).Result.Score);

            var byPlayer = Wait(bob, bob.GetAllScores(alice.MyPlayer)).Result;
            Assert.Equal(new[] { "Kills", "Gold" }, byPlayer.ScoreNames);
            Assert.Equal("2:Alice=5 1:Alice=100", Show(byPlayer.Scores));
            Assert.Equal("1:Bob=9", Show(Wait(alice, alice.GetAllScores("key-b")).Result.Scores));
        }

        [Fact]
        public void GetScoreboard_ByPage_ByCloudKeys_AndByPlayers_SortHighToLow()
        {
            var alice = Connect("key-a", "Alice");
            var bob = Connect("key-b", "Bob");
            var cid = Connect("key-c", "Cid");
            Wait(alice, alice.SetScore("Kills", 5));
            Wait(bob, bob.SetScore("Kills", 9));
            Wait(cid, cid.SetScore("Kills", 7));

            Assert.Equal("1:Bob=9 2:Cid=7", Show(Wait(alice, alice.GetScoreboard("Kills", 0, 2, CloudTimeFilter.All)).Result.Scores));
            Assert.Equal("3:Alice=5", Show(Wait(alice, alice.GetScoreboard("Kills", 2, 100, CloudTimeFilter.Day)).Result.Scores));
            Assert.Equal("1:Bob=9 3:Alice=5", Show(Wait(alice, alice.GetScoreboard("Kills", new[] { "key-a", "key-b" })).Result.Scores));
            Assert.Equal("2:Cid=7 3:Alice=5", Show(Wait(alice, alice.GetScoreboard("Kills", new[] { alice.MyPlayer, cid.MyPlayer })).Result.Scores));
        }

        [Fact]
        public void AValidateLimit_GivesStatusError_WithoutSending()
        {
            var alice = Connect("key-a", "Alice");
            var request = alice.GetScoreboard("Kills", 0, 101, CloudTimeFilter.All);
            Assert.Equal(SbCloudRequestStatus.Error, request.Status);
            Assert.Equal("Count max is 100", request.ErrorMessage);
        }

        [Fact]
        public void SetBlob_ThenTryGetBlob_GivesTheDataUntilTheCallerKnowsItsId()
        {
            var alice = Connect("key-a", "Alice");
            var data = Encoding.UTF8.GetBytes("level=7;gold=1200");
            var blobId = Wait(alice, alice.SetBlob(0, data)).Result.BlobId;

            var blob = Wait(alice, alice.TryGetBlob(0, 0)).Result.Blob;
            Assert.Equal(data, blob.Data);
            Assert.Equal(blobId, blob.LastId);
            Assert.Null(Wait(alice, alice.TryGetBlob(0, blobId)).Result.Blob);
            Assert.Null(Wait(alice, alice.TryGetBlob(1, 0)).Result.Blob);
        }

        [Fact]
        public void SetBlob_OfTheLastDataSent_IsIgnored_OnItsIndexOnly()
        {
            var alice = Connect("key-a", "Alice");
            var data = Encoding.UTF8.GetBytes("level=7");
            Assert.Equal(SbCloudRequestStatus.Success, Wait(alice, alice.SetBlob(0, data)).Status);
            Assert.Equal(SbCloudRequestStatus.Ignored, alice.SetBlob(0, data).Status);
            Assert.Equal(SbCloudRequestStatus.Success, Wait(alice, alice.SetBlob(1, data)).Status);
            Assert.Equal(data, Wait(alice, alice.TryGetBlob(1, 0)).Result.Blob.Data);
        }
    }
}
