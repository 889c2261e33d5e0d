// Stand-in for the game server: the console start. Usage: GameServer [port] [--data <dir>];
// the port also comes from GAME_SERVER_PORT (default 17000), the data folder from GAME_SERVER_DATA
// (default: the data/ folder copied beside the program). Stops on Ctrl-C.
using System;
using System.IO;
using System.Threading;

namespace GameServer;

public static class Program
{
    public const int DefaultPort = 17000;

    public static void Main(string[] args)
    {
        int port = DefaultPort;
        string data = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
        string envPort = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        if (!string.IsNullOrEmpty(envPort)) port = int.Parse(envPort);
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else port = int.Parse(args[i]);
        }
        if (string.IsNullOrEmpty(data)) data = Path.Combine(AppContext.BaseDirectory, "data");
        Server server = new Server(data, port);
        server.Start();
        Console.WriteLine($"[GameServer] listening on {Server.Host}:{server.Port}, data {Path.GetFullPath(data)}");
        Thread.Sleep(Timeout.Infinite);
    }
}
