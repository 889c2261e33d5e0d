using Xunit;

public class JobsE2Tests
{
    // Back from a feature's level, the ship reopens the feature's page: closed with its own button.
    static void BackOnShip(string close)
    {
        GameRun.Until(() => GameRun.Screen().Contains(close + "\n"), 60);
        GameRun.Click(close);
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
        if (!HTSceneManager.GetInstance().IsShipInside()) GameRun.Click("UI Root/anchor/BaseUIPanel/OnExtend");
        GameRun.Until(() => HTSceneManager.GetInstance().IsShipInside() && GameManager.GetInstance().IsModelFinishedImpl());
    }

    // Job 57: the fishing cabin lists the areas from 22200; a round starts (22201), loads level Fish, runs out of time,
    // commits the catch (22202) and shows its score; the result's button goes back to the ship.
    [Fact]
    public void Fishing()
    {
        GameRun.Ship();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnNavigation");
        GameRun.Click("UI Root/anchor/NavigationPanel(Clone)/OnFish");
        GameRun.Until(() => GameRun.Screen().Contains("bestNameTxt label=\"Grace O'Malley\""));
        GameRun.Click("UI Root/anchor/FishPanel(Clone)/container_/preFishSceneItem_(Clone)/OnButtonDown");
        GameRun.Until(() => FishManager.GetInstance() != null && GameRun.Screen().Contains("remainTimeTxt_"));
        // Taps fire the cannon; a net catches the fish that it meets (trigger messages), and the score rises.
        GameRun.Run(10);
        const string noScore = "FishPanel/coinTxt_/targetLabel label=\"0\"";
        for (int shot = 0; shot < 10 && GameRun.Screen().Contains(noScore); shot++) { GameRun.Click("UI Root/anchor/FishPanel"); GameRun.Run(1); }
        Assert.DoesNotContain(noScore, GameRun.Screen());
        GameRun.Until(() => GameRun.Screen().Contains("FishResultPanel(Clone)/feeTxt label=\"Fish get score: 120\""), 60);
        GameRun.Click("UI Root/anchor/FishResultPanel(Clone)/OnConfirm");
        BackOnShip("UI Root/anchor/FishPanel(Clone)/OnClose");
    }

    // Job 56: the maze cabin shows the crew and the free runs from 23904; a run starts (23900) and loads level MazePlay
    // with the map; ending the run shows the result of this run (the time it took), whose button goes back to the ship.
    [Fact]
    public void Maze()
    {
        GameRun.Ship();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnNavigation");
        GameRun.Click("UI Root/anchor/NavigationPanel(Clone)/OnMaze");
        GameRun.Until(() => GameRun.Screen().Contains("UIMazePanel(Clone)/grid/0/labName label=\"Anne Bonny\""));
        GameRun.Run(1);
        GameRun.Click("UI Root/anchor/UIMazePanel(Clone)/grid/0/OnClickEventHandler");
        GameRun.Click("UI Root/anchor/UIMazePanel(Clone)/btnStart");
        GameRun.Until(() => MazeSceneBuilder.Instance != null && MazeSceneBuilder.Instance.playerNode != null && GameRun.Screen().Contains("MazeControlPanel/sailorNameTrans label=\"Anne Bonny\""));
        GameRun.Click("UI Root/anchor/MazeControlPanel/btnReturn");
        GameRun.Click("UI Root/anchor/ConfirmDlg(Clone)/confirmBtn");
        GameRun.Until(() => GameRun.Screen().Contains("tipPanel/labSailorName label=\"Anne Bonny\""));
        Assert.Matches("tipPanel/labResultTime label=\"00 : [0-5][0-9]\"", GameRun.Screen());
        GameRun.Click("UI Root/anchor/tipPanel/btnReturn");
        BackOnShip("UI Root/anchor/UIMazePanel(Clone)/btnClose");
    }

    // Job 59: the society page lists the guilds from 23301; asking to join one reaches the server (23304) and the
    // reply's tip shows; the page's own close button closes it.
    [Fact]
    public void Society()
    {
        GameRun.Ship();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnSociety");
        GameRun.Until(() => GameRun.Screen().Contains("societyRankPanel/scroller/item_0/labSocietyName label=\"Black Flag\""));
        GameRun.Click("UI Root/anchor/UISociety(Clone)/societyRankPanel/scroller/item_0/btnSocietyRequest");
        GameRun.Until(() => GameRun.Screen().Contains("WeakTipPanel(Clone)/labelTrans label=\"Society request\""));
        GameRun.Click("UI Root/anchor/UISociety(Clone)/btnScoietyClose");
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    // Job 58: the budo cabin shows the tournament from 24002 (last champion, sign-ups); applying reaches the server
    // (24000) and the reply's sign-up count shows; the tab panel's close button closes it.
    [Fact]
    public void Budo()
    {
        GameRun.Ship();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnNavigation");
        GameRun.Click("UI Root/anchor/NavigationPanel(Clone)/OnBudo");
        GameRun.Until(() => GameRun.Screen().Contains("BudoIntroPanel(Clone)/nameLabel label=\"Grace O'Malley\""));
        GameRun.Click("UI Root/anchor/BudoTabPanel(Clone)/BudoIntroPanel(Clone)/OnApply");
        GameRun.Click("UI Root/anchor/ConfirmDlg(Clone)/confirmBtn");
        GameRun.Until(() => GameRun.Screen().Contains("BudoIntroPanel(Clone)/applyNum label=\"25\""));
        GameRun.Click("UI Root/anchor/BudoTabPanel(Clone)/closeObj");
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    // Job 63: the Halloween event panel opens from the HUD with the pumpkin count; buying a pumpkin reaches the server
    // (29201) and the reply's pumpkin shows in the count; the panel's close button closes it.
    [Fact]
    public void Halloween()
    {
        GameRun.Ship();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnHalloween");
        GameRun.Until(() => GameRun.Screen().Contains("HalloweenPumpkinPanel(Clone)/knapsackNumTrans label=\"Pumpkins: 0\""));
        GameRun.Click("UI Root/anchor/HalloweenPumpkinPanel(Clone)/OnBuyPumpkin");
        GameRun.Run(1);
        GameRun.Click("UI Root/anchor/UIConfirmPanel(Clone)/OnConfirm");
        GameRun.Until(() => GameRun.Screen().Contains("HalloweenPumpkinPanel(Clone)/knapsackNumTrans label=\"Pumpkins: 1\""));
        GameRun.Run(2);
        GameRun.Click("UI Root/anchor/HalloweenPumpkinPanel(Clone)/OnClose");
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }
}
