// A short caller of the cloud library: two players submit a score, read the board, save and load a blob.
// Start the cloud server first (the stand-in: stubs/CloudServer). Usage: CloudExample [host] [port]
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using Brarator.Cloud.Library;
using NUtility.Shared;
using NUtility.Shared.Logging;

namespace Brarator.Cloud.Example
{
    public static class Program
    {
        private const string GAME_NAME = "ThePit";

        public static int Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "127.0.0.1";
            int port = args.Length > 1 ? int.Parse(args[1]) : 22666;
            var logger = new SbConsoleLogger();

            using (var alice = new SbCloudClient(new NDeflateCompression(), GAME_NAME, logger))
            using (var bob = new SbCloudClient(new NDeflateCompression(), GAME_NAME, logger))
            {
                var aliceInit = Print(alice, "Init alice", alice.Init(host, port, "alice-device", "Alice", "alice-secret"));
                var bobInit = Print(bob, "Init bob", bob.Init(host, port, "bob-device", "Bob", "bob-secret"));
                if (aliceInit.Status != SbCloudRequestStatus.Success || bobInit.Status != SbCloudRequestStatus.Success)
                    return 1;
                Console.WriteLine("MyPlayer alice: " + alice.MyPlayer + ", bob: " + bob.MyPlayer);

                Print(alice, "SetScore alice", alice.SetScore("Kills", 42));
                Print(bob, "SetScore bob", bob.SetScore("Kills", 57));

                var board = Print(alice, "GetScoreboard", alice.GetScoreboard("Kills", 0, 10, CloudTimeFilter.All));
                if (board.Result != null)
                    foreach (var score in board.Result.Scores)
                        Console.WriteLine("  " + score);

                Print(alice, "SetBlob", alice.SetBlob(0, Encoding.UTF8.GetBytes("level=7;gold=1200")));
                var getBlob = Print(alice, "TryGetBlob", alice.TryGetBlob(0, 0));
                if (getBlob.Result != null && getBlob.Result.Blob != null)
                    Console.WriteLine("  blob #" + getBlob.Result.Blob.LastId + ": " + Encoding.UTF8.GetString(getBlob.Result.Blob.Data));
            }
            return 0;
        }

        private static T Print<T>(SbCloudClient client, string what, T request) where T : SbCloudRequest
        {
            var watch = Stopwatch.StartNew();
            while (request.Status == SbCloudRequestStatus.Pending && watch.ElapsedMilliseconds < 5000)
                Thread.Sleep(10);
            _ = client.IsConnected; // the client sets Status, then Result, under this lock

            var result = request.GetType().GetProperty("Result");
            Console.WriteLine(">> " + what + ": " + request.Status
                + (request.ErrorMessage == null ? "" : " '" + request.ErrorMessage + "'")
                + (result == null ? "" : " " + result.GetValue(request)));
            return request;
        }
    }
}
