using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine.StandIn;
using Xunit;

// Runs the program as a user does: the stand-in game server (in this process, on a free port), the start's first
// scene, frames, and typed touches through the touch screen. One game runs at a time; tests that reset the engine
// make the next Login or Ship start a new one.
public static class GameRun
{
    static GameServer.Server server_;
    static LoginManager login_;

    public static string Repo { get { return Path.GetFullPath(Path.Combine(Source(), "..", "..", "..")); } }
    static string Source([CallerFilePath] string path = "") { return path; }

    // Starts the game and waits for the login screen, ready for the enter button.
    public static void Login()
    {
        if (login_ != null && LoginManager.GetInstance() == login_ && login_.IsIdleState()) return;
        if (server_ == null)
        {
            server_ = new GameServer.Server(Path.Combine(Repo, "stubs", "GameServer", "data"), 0);
            server_.Start();
        }
        Engine.Reset();
        Engine.SaveDirectory = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Engine.AssetsDirectory = Path.Combine(Repo, "002_HTMLEngine");
        PlatformMetaData.Instance.testSlbProp[0].port = server_.Port;
        Scenes.Boot(Engine.AssetsDirectory);
        Until(() => LoginManager.GetInstance() != null && LoginManager.GetInstance().IsIdleState());
        login_ = LoginManager.GetInstance();
    }

    // Logs in and enters the ship screen, as a user does from the start.
    public static BaseUIPanelController Ship()
    {
        BaseUIPanelController hud = Hud();
        if (hud != null && HTSceneManager.GetInstance() != null && HTSceneManager.GetInstance().IsShipInside() && UIManager.GetInstance().GetUICount() == 1) return hud;
        Login();
        Click("UI Root/anchor/EnterGamePanel/OnEnterGame");
        Until(() => Hud() != null && GameManager.GetInstance().IsModelFinishedImpl(), 60);
        Run(2);
        return Hud();
    }

    static BaseUIPanelController Hud()
    {
        return UIManager.HasInstance() && UIManager.GetInstance() ? UIManager.GetInstance().GetBasePanel() as BaseUIPanelController : null;
    }

    public static void Click(string path)
    {
        Assert.Null(TouchScreen.Click(path));
        Engine.Step();
    }

    public static string Screen()
    {
        StringWriter w = new StringWriter();
        TouchScreen.Dump(w);
        return w.ToString();
    }

    // Frames for that much game time, with the server's answers arriving in real time between them.
    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += Engine.FrameTime) { Engine.Step(); Thread.Sleep(2); }
    }

    public static void Until(Func<bool> done, float seconds = 30)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done())
        {
            Assert.True(DateTime.UtcNow < end, "timed out waiting on the game");
            Engine.Step();
            Thread.Sleep(2);
        }
    }
}
