using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Xunit.Abstractions;

// The classes run in the order of their names wherever the tests are checked out, as each goes on from the game that
// the one before left.
[assembly: TestCollectionOrderer("ByName", "Game.Jobs.Tests")]
public class ByName : ITestCollectionOrderer
{
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
    {
        return collections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
    }
}

// Runs the program as a user does: the stand-in game server (in this process, on a free port), the start's first
// scene, frames, and typed touches through the touch screen. One launch per test process, as on a device: later
// tests go on from where the game is (Ship closes open panels; Login logs out as a user does, from the ship's options).
public static class GameRun
{
    static GameServer.Server server_;

    public static string Repo { get { return Path.GetFullPath(Path.Combine(Source(), "..", "..", "..")); } }
    static string Source([CallerFilePath] string path = "") { return path; }

    // The login screen, ready for the enter button: from the ship (once it is back there), Option, Account and the
    // confirm dialog's button.
    public static void Login()
    {
        if (ReferenceEquals(server_, null)) Launch();
        else if (!AtLogin())
        {
            ClosePanels();
            Until(() => AtLogin() || Hud() != null && GameManager.GetInstance().IsModelFinishedImpl(), 60);
            if (!AtLogin())
            {
                Click("UI Root/anchor/BaseUIPanel/OnOption");
                Click("UI Root/anchor/VelneviaOptionPanel(Clone)/OnAccount");
                Click("UI Root/anchor/UIConfirmPanel(Clone)/OnConfirm");
            }
        }
        Until(() => AtLogin() && Answered(), 60); // the quick login's answer makes it idle before the server list's
    }

    static bool AtLogin() { return LoginManager.GetInstance() != null && LoginManager.GetInstance().IsIdleState(); }

    static void Launch()
    {
        server_ = new GameServer.Server(Path.Combine(Repo, "stubs", "GameServer", "data"), 0);
        server_.Start();
        Engine.SaveDirectory = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Engine.AssetsDirectory = Path.Combine(Repo, "Assets");
        PlatformMetaData.Instance.testSlbProp[0].port = server_.Port;
        Scenes.Boot(Engine.AssetsDirectory);
    }

    // The ship screen with no panel open: logs in and enters the game when it is not there yet.
    public static BaseUIPanelController Ship()
    {
        ClosePanels();
        BaseUIPanelController hud = Hud();
        if (hud != null && HTSceneManager.GetInstance().GetCurrentScene().GetName() == HTSceneManager.SCENE_SHIP_INSIDE && GameManager.GetInstance().IsModelFinishedImpl()) return hud;
        Login();
        Run(1);
        ClosePanels(); // the notice covers the login screen
        Click("UI Root/anchor/EnterGamePanel/OnEnterGame");
        Until(() => Hud() != null && GameManager.GetInstance().IsModelFinishedImpl(), 60);
        Run(2);
        ClosePanels();
        return Hud();
    }

    // Closes the panels over the base panel, the top one first, once the server has answered (a panel waits for its answer
    // with its touches off), as a user does: with their close buttons, the guide with its skip, and a panel that has no
    // close button with the back key. The dialogs of the server's messages are answered with their own button, as the
    // game's message queue goes on from there.
    static readonly string[] CloseButtons = { "OnClose", "closeObj", "btnScoietyClose", "btnClose", "closeBtnObj", "closeBtn" };
    public static void ClosePanels()
    {
        for (int i = 0; i < 20; i++)
        {
            Until(Answered, 60);
            if (!UIManager.HasInstance() || !UIManager.GetInstance() || UIManager.GetInstance().GetUICount() <= 1) break;
            UIComponent top = UIManager.GetInstance().PeakUIComponent();
            if (top == UIManager.GetInstance().GetBasePanel()) break;
            string panel = "UI Root/anchor/" + top.name + "/";
            string answer = top is UIConfirmController ? "OnCancel" : top is BuyMoneyTipController ? "OnEnter" : top is LevelUpTipController ? "OnClose"
                : top is UIPromotionConfirmController ? "OnConfirm" // the discount's close asks first
                : top is GuideTalkController || top is GuideTouchController ? "OnSkipGuide" : top is WidgetHelperController ? "OnBtnDown"
                : CloseButtons.FirstOrDefault(b => TouchScreen.Find(panel + b) != null && TouchScreen.Find(panel + b).transform.parent == top.transform);
            for (int tap = 0; UIManager.GetInstance().PeakUIComponent() == top; tap++) // one busy with its animation ignores a tap: tap again
            {
                Assert.True(tap < 6, top.name + " stays open");
                if (answer != null) Click(panel + answer);
                else Engine.PressKey(KeyCode.Escape);
                Within(() => UIManager.GetInstance().PeakUIComponent() != top, 5);
            }
            Run(1);
        }
    }

    // No request of the game's waits for the server's answer, or for its delivery at the next frame.
    public static bool Answered() { return !ExecutionManager.GetInstance().HasTask() && !AsyncExecutionManager.GetInstance().HasTask(); }

    static BaseUIPanelController Hud()
    {
        return UIManager.HasInstance() && UIManager.GetInstance() ? UIManager.GetInstance().GetBasePanel() as BaseUIPanelController : null;
    }

    // A tap, once the object takes touches (a user waits while a panel opens or a loading screen covers it).
    public static void Click(string path)
    {
        string refused = null;
        DateTime end = DateTime.UtcNow.AddSeconds(30);
        while ((refused = TouchScreen.Click(path)) != null && !refused.StartsWith("nothing to touch") && DateTime.UtcNow < end) { Engine.Step(); Thread.Sleep(2); }
        Assert.True(refused == null, refused);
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
        Assert.True(Within(done, seconds), "timed out waiting on the game");
    }

    static bool Within(Func<bool> done, float seconds)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done())
        {
            if (DateTime.UtcNow >= end) return false;
            Engine.Step();
            Thread.Sleep(2);
        }
        return true;
    }
}
