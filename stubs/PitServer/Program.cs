// Stand-in for the game's server (stubs/PitServer), started as
//   dotnet run --project stubs/PitServer -- [port]
// It listens on 127.0.0.1 (default port 22665, SbConfigManager's LiveServerPort) until Ctrl+C.
using System;
using System.IO;
using System.Threading;
using NUtility.Shared.Logging;

namespace ThePit.Stubs.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            PitServerSettings settings = PitServerSettings.Load(Path.Combine(AppContext.BaseDirectory, "PitServer.settings"));
            int port = args.Length > 0 ? int.Parse(args[0]) : settings.Port;

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };

            using (var server = new PitServer(new SbConsoleLogger(), Console.Out, settings))
            {
                server.Start(port);
                Console.WriteLine("PitServer (stand-in) listening on 127.0.0.1:" + server.Port + ", Ctrl+C to stop");
                stop.Wait();
            }
        }
    }
}
