// Stand-in for the Brarator Cloud server (see CloudServer.cs): listens on 127.0.0.1 until stopped (Ctrl+C).
// Usage: CloudServer [port]   (default 22666)
using System;
using System.Threading;
using NUtility.Shared.Logging;

namespace Brarator.Cloud.Server
{
    public static class Program
    {
        private const int DEFAULT_PORT = 22666;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : DEFAULT_PORT;
            var server = new CloudServer(new SbConsoleLogger());
            server.Listen(port);
            Console.WriteLine("Brarator Cloud stand-in (in memory) listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
