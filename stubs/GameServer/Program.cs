// Stand-in for the game's backend (not rebuilt; answers the calls the client makes): the command
// line, "GameServer [port] [dataFolder]", port 8080 and the Data folder beside the program by default.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port = 8080;
            if (args.Length > 0 && (!int.TryParse(args[0], out port) || port < 0 || port > 65535))
            {
                Console.Error.WriteLine("usage: GameServer [port] [dataFolder]");
                return 2;
            }
            string data = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "Data");
            using (Server server = new Server(data))
            {
                server.Start(port);
                Console.WriteLine("GameServer listening on " + server.Url);
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
                stop.WaitOne();
            }
            return 0;
        }
    }
}
