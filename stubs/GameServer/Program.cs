// Stand-in for the game's backend (not rebuilt; answers the calls the client makes): the command
// line, "GameServer [port] [photonPort] [dataFolder]": the HTTP backend on port (8080), the Photon
// room server with the match server on photonPort (5055), the Data folder beside the program.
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
            int photonPort = 5055;
            if (args.Length > 0 && (!int.TryParse(args[0], out port) || port < 0 || port > 65535)
                || args.Length > 1 && (!int.TryParse(args[1], out photonPort) || photonPort < 0 || photonPort > 65535))
            {
                Console.Error.WriteLine("usage: GameServer [port] [photonPort] [dataFolder]");
                return 2;
            }
            string data = args.Length > 2 ? args[2] : Path.Combine(AppContext.BaseDirectory, "Data");
            using (Server server = new Server(data))
            {
                server.Start(port);
                Console.WriteLine("GameServer listening on " + server.Url + ", Photon rooms on 127.0.0.1:" + server.StartRooms(photonPort));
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
