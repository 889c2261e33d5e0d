// Stand-in for the game server: the console start. Usage: GameServer [port] [--data <dir>] [--save <dir>];
// the port also comes from GAME_SERVER_PORT (default 17000), the data folder from GAME_SERVER_DATA
// (default: the data/ folder copied beside the program), the save folder (the players created) from
// GAME_SERVER_SAVE (default: save/server<port> in the working directory). Stops on Ctrl-C.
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
        string save = Environment.GetEnvironmentVariable("GAME_SERVER_SAVE");
        string envPort = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        if (!string.IsNullOrEmpty(envPort)) port = int.Parse(envPort);
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--save" && i + 1 < args.Length) save = args[++i];
            else port = int.Parse(args[i]);
        }
        if (string.IsNullOrEmpty(data)) data = Path.Combine(AppContext.BaseDirectory, "data");
        if (string.IsNullOrEmpty(save)) save = Path.Combine("save", "server" + port);
        Server server = new Server(data, port, save);
        server.Start();
        Console.WriteLine($"[GameServer] listening on {Server.Host}:{server.Port}, data {Path.GetFullPath(data)}");
        Thread.Sleep(Timeout.Infinite);
    }
}
