// The start: does what Unity does when the game is launched and no more. It builds the first scene's
// objects (Scenes.cs), runs the frame loop, and reads typed touches from standard input between frames:
//   click <path> | key <name> | type <path> <text> | pause | resume | wait <seconds> | dump | quit
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        Engine.AssetsDirectory = FindAssets();
        // The stand-in server's port, when it is not the one that the settings asset names.
        string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        if (!string.IsNullOrEmpty(port))
        {
            PlatformMetaData.Instance.testSlbProp[0].port = PlatformMetaData.Instance.slbProps[0].port = int.Parse(port);
            Engine.SaveDirectory = Path.Combine(Directory.GetCurrentDirectory(), "save", port);
        }
        Scenes.Boot(Engine.AssetsDirectory);
        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) lines.Add(line);
        }) { IsBackground = true };
        reader.Start();
        Stopwatch clock = Stopwatch.StartNew();
        while (true)
        {
            string command;
            if (lines.TryTake(out command))
            {
                if (!Run(command.Trim())) return 0;
                continue;
            }
            Frame(clock);
        }
    }

    // One frame, paced to real time so that the server's answers arrive as they would on a device.
    static void Frame(Stopwatch clock)
    {
        Engine.Step();
        int rest = (int)(Engine.FrameTime * 1000 - clock.ElapsedMilliseconds);
        if (rest > 0) Thread.Sleep(rest);
        clock.Restart();
    }

    static bool Run(string command)
    {
        if (command.Length == 0 || command.StartsWith("#")) return true;
        string[] parts = command.Split(new[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        string error = null;
        switch (parts[0])
        {
            case "quit":
                return false;
            case "dump":
                TouchScreen.Dump(Console.Out);
                Console.Out.Flush();
                break;
            case "click":
                error = TouchScreen.Click(arg);
                break;
            case "type":
                // The path is the longest prefix that names an active object (paths hold spaces: "UI Root/...").
                int space = arg.Length;
                while (space > 0 && TouchScreen.Find(arg.Substring(0, space)) == null) space = arg.LastIndexOf(' ', space - 1);
                error = space <= 0 ? "no active object at " + arg : TouchScreen.Type(arg.Substring(0, space), space < arg.Length ? arg.Substring(space + 1) : "");
                break;
            case "pause":
            case "resume":
                Engine.Pause(parts[0] == "pause"); // the host sends the app to the background and back
                break;
            case "key":
                KeyCode key;
                if (Enum.TryParse(arg, true, out key)) Engine.PressKey(key); else error = "no such key: " + arg;
                break;
            case "wait":
                float seconds;
                float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds);
                Stopwatch clock = Stopwatch.StartNew();
                for (int i = 0; i < Math.Max(1, (int)(seconds / Engine.FrameTime)); i++) Frame(clock);
                break;
            default:
                error = "unknown command: " + command;
                break;
        }
        if (error != null) Console.WriteLine("! " + error);
        Engine.Step();
        return true;
    }

    // The shipped assets (Resources, StreamingAssets) live in Assets.
    static string FindAssets()
    {
        if (Directory.Exists(Path.Combine("Assets", "Resources"))) return Path.GetFullPath("Assets");
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) return Path.Combine(d.FullName, "Assets");
        throw new DirectoryNotFoundException("Assets/Resources: run the start from the project's root");
    }
}
