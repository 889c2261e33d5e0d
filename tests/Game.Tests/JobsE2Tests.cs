using UnityEngine;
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
        Assert.Contains("preFishSceneItem_(Clone)/leftSide/sceneNameTxt label=\"Shallow bay (easy)\"", GameRun.Screen());
        GameRun.Click("UI Root/anchor/FishPanel(Clone)/container_/preFishSceneItem_(Clone)/OnButtonDown");
        GameRun.Until(() => FishManager.GetInstance() != null && GameRun.Screen().Contains("remainTimeTxt_"));
        // Taps fire the cannon; a net catches the fish that it meets (trigger messages), and the score rises.
        GameRun.Run(10);
        const string noScore = "FishPanel/coinTxt_/targetLabel label=\"0\"";
        for (int shot = 0; shot < 10 && GameRun.Screen().Contains(noScore); shot++) { GameRun.Click("UI Root/anchor/FishPanel"); GameRun.Run(1); }
        Assert.DoesNotContain(noScore, GameRun.Screen());
        // The result shows the score that the round caught and committed.
        GameRun.Until(() => GameRun.Screen().Contains("FishResultPanel(Clone)/feeTxt"), 60);
        Assert.Contains("FishResultPanel(Clone)/feeTxt label=\"Fish get score: " + FishManager.GetInstance().GetFishInfo().GetScore() + "\"", GameRun.Screen());
        GameRun.Click("UI Root/anchor/FishResultPanel(Clone)/OnConfirm");
        BackOnShip("UI Root/anchor/FishPanel(Clone)/OnClose");
    }

    // Job 56: the maze cabin shows the crew and the free runs from 23904; a run starts (23900) and loads level MazePlay
    // with the map; ending the run shows the result of this run (the time it took), whose button goes back to the maze
    // cabin, where a second run starts and plays.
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
        // A second run in the same game: its clock runs, and the sailor walks east, south, west and south over the
        // box at (3,0), which opens (23901 answers 20 coins).
        GameRun.Until(() => GameRun.Screen().Contains("UIMazePanel(Clone)/grid/0/labName label=\"Anne Bonny\""), 60);
        GameRun.Run(1);
        GameRun.Click("UI Root/anchor/UIMazePanel(Clone)/grid/0/OnClickEventHandler");
        GameRun.Click("UI Root/anchor/UIMazePanel(Clone)/btnStart");
        GameRun.Until(() => MazeSceneBuilder.Instance != null && MazeSceneBuilder.Instance.playerNode != null && GameRun.Screen().Contains("MazeControlPanel/sailorNameTrans label=\"Anne Bonny\""));
        MazePlayer player = MazeSceneBuilder.Instance.playerNode;
        string[] turns = { null, "btnRight", "btnRight", "btnLeft" };
        Vector2[] cells = { new Vector2(0, 1), new Vector2(2, 1), new Vector2(2, 0), new Vector2(4, 0) };
        for (int i = 0; i < cells.Length; i++)
        {
            if (turns[i] != null) GameRun.Click("UI Root/anchor/MazeControlPanel/" + turns[i]);
            GameRun.Click("UI Root/anchor/MazeControlPanel/btnForward");
            GameRun.Until(() => player.curPosIndex == cells[i]);
        }
        GameRun.Until(() => GameRun.Screen().Contains("MazeControlPanel/labCoin/targetLabel label=\"20\""));
        Assert.DoesNotContain("MazeControlPanel/labTime label=\"05 : 00\"", GameRun.Screen());
        GameRun.Click("UI Root/anchor/MazeControlPanel/btnReturn");
        GameRun.Click("UI Root/anchor/ConfirmDlg(Clone)/confirmBtn");
        GameRun.Until(() => GameRun.Screen().Contains("tipPanel/labSailorName label=\"Anne Bonny\""));
        GameRun.Click("UI Root/anchor/tipPanel/btnReturn");
        BackOnShip("UI Root/anchor/UIMazePanel(Clone)/btnClose");
    }

    const string Guild = "UI Root/anchor/UISociety(Clone)/", Manager = Guild + "societyManagerPanel/";

    // A tap on a button once the game has the answers it asked for and the button is there and touchable (panels
    // open and fade in over some frames).
    static void Tap(string path)
    {
        GameRun.Until(() => Answered() && TouchScreen.Click(path) == null);
    }

    static bool Answered()
    {
        return !ExecutionManager.GetInstance().HasTask() && !AsyncExecutionManager.GetInstance().HasTask();
    }

    // The guild window of a player without a guild, once it has its answers: a guild that an earlier test made (23303
    // answers it) is quit first, and the window opened again.
    static void OpenGuilds()
    {
        GameRun.Ship();
        Tap("UI Root/anchor/BaseUIPanel/OnSociety");
        GameRun.Until(() => Answered() && GameRun.Screen().Contains(SocietyManager.GetInstance().IsJoinSociety() ? Manager + "btnQuit" : "societyRankPanel/scroller/item_0/labSocietyName label=\"Black Flag\""));
        if (!SocietyManager.GetInstance().IsJoinSociety()) return;
        Quit();
        Tap(Guild + "btnScoietyClose");
        OpenGuilds();
    }

    // Quitting (23309) brings back the pages of a player without a guild.
    static void Quit()
    {
        Tap(Manager + "btnQuit");
        Tap("UI Root/anchor/UIConfirmPanel(Clone)/OnConfirm");
        GameRun.Until(() => !SocietyManager.GetInstance().IsJoinSociety() && GameRun.Screen().Contains(Guild + "tagSocietySearch/label label=\"Create guild\""));
    }

    // The guild window's create page: a typed name and the first emblem make the player its president (23300).
    static void CreateGuild()
    {
        OpenGuilds();
        Tap(Guild + "btnSocietySearch");
        Assert.Null(TouchScreen.Type(Guild + "societyCreatePanel/inputName", "Iron Tide"));
        Tap(Guild + "societyCreatePanel/1");
        Tap(Guild + "societyCreatePanel/btnCreate");
        GameRun.Until(() => GameRun.Screen().Contains(Manager + "societyName label=\"Iron Tide\""));
    }

    // The live tab (the second) of a tournament: a bet on the attacker of the first match (open for bets) is placed.
    static void BetOnLiveMatch(string tabs, string live)
    {
        string side = tabs + live + "/scroller/item_0/leftView/";
        Tap(tabs + "tab_1");
        GameRun.Until(() => GameRun.Screen().Contains(side + "betBtnObj"));
        Tap(side + "betBtnObj");
        GameRun.Until(() => GameRun.Screen().Contains(side + "hasBetBtnObj"));
    }

    // A battle plays to its prize panel, whose close goes back to where the fight began.
    static void PlayBattle()
    {
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/BattleMidInfo/battlePanel"), 30);
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/PublicWarPrizePanel(Clone)/OnClose"), 150);
        Tap("UI Root/anchor/PublicWarPrizePanel(Clone)/OnClose");
        GameRun.Until(() => Application.loadedLevelName == HTSceneManager.SCENE_SHIP_INSIDE && GameManager.GetInstance().IsModelFinishedImpl(), 30);
        GameRun.Run(3);
    }

    // Job 59: a typed search finds a guild (23302) whose page shows (23303); a guild created with a typed name and an
    // emblem makes the player its president, whose page lists the members, and is there when the window opens again
    // (23303); a typed notice is posted (23308); quitting (23309) brings back the pages of a player without a guild.
    [Fact]
    public void Society()
    {
        OpenGuilds();
        Tap(Guild + "btnSocietyRank");
        Assert.Null(TouchScreen.Type(Guild + "societySearchPanel/labInput", "Wolves"));
        Tap(Guild + "societySearchPanel/btnSocietySearch");
        GameRun.Until(() => GameRun.Screen().Contains("societySearchPanel/scroll/grid/2/labSocietyName label=\"Sea Wolves\""));
        Assert.Contains(Guild + "societySearchPanel/tagSocietySearch/label label=\"Society search\"", GameRun.Screen());
        Tap(Guild + "societySearchPanel/scroll/grid/2/btnSocietyView");
        GameRun.Until(() => GameRun.Screen().Contains("UISocietyInfoPanel(Clone)/societyName label=\"Sea Wolves\""));
        Tap("UI Root/anchor/UISocietyInfoPanel(Clone)/btnClose");
        Tap(Guild + "btnScoietyClose");
        CreateGuild();
        Assert.Contains(Manager + "memberPage/scroll/grid/1/labName label=\"[FFFFFF]Level18 Anne Bonny[-]\"", GameRun.Screen());
        Tap(Guild + "btnScoietyClose");
        GameRun.Until(() => UIManager.GetInstance().GetUICount() == 1);
        Tap("UI Root/anchor/BaseUIPanel/OnSociety");
        GameRun.Until(() => GameRun.Screen().Contains(Manager + "societyName label=\"Iron Tide\""));
        Tap(Manager + "btnNoticePage");
        GameRun.Until(() => GameRun.Screen().Contains(Manager + "noticeContent label=\"Gather at the bay at dawn.\""));
        Tap(Manager + "btnNoticeEdit");
        Tap("UI Root/anchor/SocietyEditNoticePanel(Clone)/OnTouchInput");
        Assert.Null(TouchScreen.Type("UI Root/anchor/SocietyEditNoticePanel(Clone)/contentUIInput", "Raid at noon"));
        Tap("UI Root/anchor/SocietyEditNoticePanel(Clone)/OnTouchInput"); // a second touch keeps the typed notice
        Tap("UI Root/anchor/SocietyEditNoticePanel(Clone)/OnSend");
        GameRun.Until(() => GameRun.Screen().Contains(Manager + "noticeContent label=\"Raid at noon\""));
        Quit();
        Tap(Guild + "btnScoietyClose");
        GameRun.Until(() => UIManager.GetInstance().GetUICount() == 1);
    }

    // Job 60: the member page's territory page (23318) lists the guild's chapter, whose reward is fetched (23319); the
    // next time it is in the occupation phase, whose cooldown is sped up for diamonds (23320).
    [Fact]
    public void Territory()
    {
        CreateGuild();
        const string page = "UI Root/anchor/preTerritoryPage(Clone)/";
        int coin = PlayerInfo.GetInstance().GetCoin(), money = PlayerInfo.GetInstance().GetMoney();
        Tap(Manager + "btnTerritoryPage");
        GameRun.Until(() => GameRun.Screen().Contains(page + "container/preTerritoryItem/storyNameLabel label=\"Green Islands\""));
        Tap(page + "container/preTerritoryItem/rewardBtnObj");
        GameRun.Until(() => GameRun.Screen().Contains(page + "container/preTerritoryItem/fetchedBtnObj"));
        Assert.Equal(coin + 2000, PlayerInfo.GetInstance().GetCoin());
        Tap(page + "closeBtnObj");
        Tap(Manager + "btnTerritorySee");
        GameRun.Until(() => GameRun.Screen().Contains(page + "left/speedupBtnObj") && !GameRun.Screen().Contains(page + "left/occupyCDTimeValue label=\"\""));
        Tap(page + "left/speedupBtnObj");
        Tap("UI Root/anchor/ConfirmDlg(Clone)/confirmBtn");
        GameRun.Until(() => !GameRun.Screen().Contains(page + "left/speedupBtnObj"));
        Assert.Equal(money - 20, PlayerInfo.GetInstance().GetMoney());
        Tap(page + "closeBtnObj");
        Tap(Guild + "btnScoietyClose");
    }

    // Job 62: in the GVG panel (the member page's entry) the info tab shows the last champion (25010) and the president
    // signs the guild up (25000); a bet on a live match (25005, 25002) and the guild's own matches (25003) show. Then the
    // president hands the guild to a member made vice president (23311, 23324), who gets no sign-up button.
    [Fact]
    public void GuildWar()
    {
        CreateGuild();
        const string gvg = "UI Root/anchor/SocietyGVGTabPanel(Clone)/";
        Tap(Manager + "btnGVGEnter");
        GameRun.Until(() => GameRun.Screen().Contains(gvg + "GVGInfoPanel(Clone)/nameLabel label=\"Black Flag\""));
        Tap(gvg + "GVGInfoPanel(Clone)/applyBtnObj");
        Tap("UI Root/anchor/ConfirmDlg(Clone)/confirmBtn");
        GameRun.Until(() => GameRun.Screen().Contains(gvg + "GVGInfoPanel(Clone)/applyNum label=\"7\""));
        BetOnLiveMatch(gvg, "GVGLivePanel(Clone)");
        Tap(gvg + "tab_2");
        GameRun.Until(() => GameRun.Screen().Contains(gvg + "GVGMySocietyPanel(Clone)/scroller/item_0/left/societyNameLabel label=\"Union chat Iron Tide\""));
        Tap(gvg + "closeObj");
        Tap(Manager + "memberPage/scroll/grid/1");
        Tap(Manager + "memberPage/PopupDialog/btnUpOrDown");
        GameRun.Until(() => SocietyManager.GetInstance().GetSocietyInfo().GetSocietyViceOwners().Count == 1);
        Tap(Manager + "memberPage/scroll/grid/1");
        Tap(Manager + "memberPage/PopupDialog/btnTransfer");
        Tap("UI Root/anchor/UIConfirmPanel(Clone)/OnConfirm");
        GameRun.Until(() => SocietyManager.GetInstance().GetMySocietyDuty() == 1);
        Tap(Manager + "btnGVGEnter");
        GameRun.Until(() => Answered() && GameRun.Screen().Contains(gvg + "GVGInfoPanel(Clone)/nameLabel label=\"Black Flag\""));
        Assert.Contains(gvg + "GVGInfoPanel(Clone)/noApplyObj", GameRun.Screen());
        Assert.DoesNotContain(gvg + "GVGInfoPanel(Clone)/applyBtnObj", GameRun.Screen());
        Tap(gvg + "closeObj");
        Tap(Guild + "btnScoietyClose");
    }

    // Job 61: a guild made and quit (23309) leaves the player with none: the room opened twice answers so each time (the
    // code's tip once, no fight button, no more asks: no stack of tips), and a log of its battle log tab replays. With a
    // guild made again, the player opens the first chapter's occupation node (21503, its lord) and its room (21509) as a
    // member, and fights for it (21505) to the end.
    [Fact]
    public void Occupation()
    {
        CreateGuild();
        Quit();
        Tap(Guild + "btnScoietyClose");
        const string room = "UI Root/anchor/OccupyTabPanel(Clone)/SocietyOccupyPanel(Clone)/";
        OpenChapter();
        for (int visit = 0; visit < 2; visit++)
        {
            Tap("UI Root/anchor/MapStoryController(Clone)/occupyNode/nodeObj");
            GameRun.Until(() => GameRun.Screen().Contains("WeakTipPanel(Clone)/labelTrans label=\"Society occupy please join society first\""));
            GameRun.Run(2);
            Assert.DoesNotContain("join society first", GameRun.Screen());
            Assert.DoesNotContain(room + "right/btnObj", GameRun.Screen());
            Tap("UI Root/anchor/OccupyTabPanel(Clone)/closeObj");
            GameRun.Until(() => TouchScreen.Find("UI Root/anchor/OccupyTabPanel(Clone)") == null); // it fades out: the next opens alone
        }
        // Outside the room, its battle log tab (21507) replays the asked log's battle (21508) to its end.
        Tap("UI Root/anchor/MapStoryController(Clone)/occupyNode/nodeObj");
        GameRun.Until(() => GameRun.Screen().Contains("WeakTipPanel(Clone)/labelTrans label=\"Society occupy please join society first\"")); // the room's answer: its tab is up
        Tap("UI Root/anchor/OccupyTabPanel(Clone)/tab_1");
        Tap("UI Root/anchor/OccupyTabPanel(Clone)/OccupyLogPanel(Clone)/container/preLogItem/btnObj");
        GameRun.Until(() => GameRun.Screen().Contains("BattleMidInfo/battlePanel/enemyShipBase/nameLb label=\"Grace O'Malley\""), 30);
        PlayBattle();
        GameRun.ClosePanels();
        CreateGuild();
        Tap(Guild + "btnScoietyClose");
        OpenChapter();
        Tap("UI Root/anchor/MapStoryController(Clone)/occupyNode/nodeObj");
        GameRun.Until(() => GameRun.Screen().Contains(room + "occupyName label=\"Iron Tide\"") && GameRun.Screen().Contains(room + "right/btnObj"));
        Assert.Contains(room + "right/fullyOccupyProgressLabel/label label=\"Society occupy progress\"", GameRun.Screen());
        Tap(room + "right/btnObj");
        PlayBattle();
        GameRun.ClosePanels();
    }

    // Job 61: the map's occupation list has as many rows after a new login as before it (one per chapter, 21518).
    [Fact]
    public void OccupationListAfterNewLogin()
    {
        int rows = OccupationRows();
        GameRun.Login();
        Assert.Equal(rows, OccupationRows());
    }

    static int OccupationRows()
    {
        GameRun.Ship();
        Tap("UI Root/anchor/BaseUIPanel/OnStory");
        Tap("UI Root/anchor/MapController(Clone)/OnOccupyInfo");
        GameRun.Until(() => GameRun.Screen().Contains("uiOccupyGrid/occupyStoryItem(Clone)/societyNameLabel label=\"Black Flag\""));
        int rows = System.Text.RegularExpressions.Regex.Matches(GameRun.Screen(), "uiOccupyGrid/occupyStoryItem\\(Clone\\)\n").Count;
        GameRun.ClosePanels();
        return rows;
    }

    // The story map's first chapter, whose panel names its occupation node's lord (21503).
    static void OpenChapter()
    {
        Tap("UI Root/anchor/BaseUIPanel/OnStory");
        Tap("UI Root/anchor/MapController(Clone)/nodeHolder/ChapterNode(Clone)/OnButtonDown");
        GameRun.Until(() => GameRun.Screen().Contains("MapStoryController(Clone)/occupyNode/introLabel label=\"Black Flag\""));
    }

    // Job 58: a bet on a live match (24012, 24013); the exchange refuses an item dearer than the points and grants the
    // one bought (24015); my games (24008) and a game's replay (24009), which plays to its end.
    [Fact]
    public void Budo()
    {
        GameRun.Ship();
        const string budo = "UI Root/anchor/BudoTabPanel(Clone)/";
        Tap("UI Root/anchor/BaseUIPanel/OnNavigation");
        Tap("UI Root/anchor/NavigationPanel(Clone)/OnBudo");
        GameRun.Until(() => GameRun.Screen().Contains("BudoIntroPanel(Clone)/nameLabel label=\"Grace O'Malley\""));
        BetOnLiveMatch(budo, "BudoLivePanel(Clone)");
        Tap(budo + "tab_3");
        GameRun.Until(() => GameRun.Screen().Contains(budo + "BudoExchangePanel(Clone)/scoreLabel label=\"300\""));
        Assert.Contains(budo + "BudoExchangePanel(Clone)/uiExchangeGrid/preBudoExchangeItem(Clone)/exchangeLabel/label label=\"Budo exchange btn\"", GameRun.Screen());
        int coin = PlayerInfo.GetInstance().GetCoin();
        Tap(budo + "BudoExchangePanel(Clone)/uiExchangeGrid/preBudoExchangeItem(Clone)#1/OnExchange");
        Assert.Contains("WeakTipPanel(Clone)/labelTrans label=\"Budo exchange no enough pirate coin\"", GameRun.Screen());
        Tap(budo + "BudoExchangePanel(Clone)/uiExchangeGrid/preBudoExchangeItem(Clone)#0/OnExchange");
        GameRun.Until(() => GameRun.Screen().Contains(budo + "BudoExchangePanel(Clone)/scoreLabel label=\"250\""));
        Assert.Equal(coin + 1000, PlayerInfo.GetInstance().GetCoin());
        Tap(budo + "tab_2");
        GameRun.Until(() => GameRun.Screen().Contains(budo + "BudoMyGamePanel(Clone)/scroller/item_0/lbCup label=\"Cup 2\""));
        Tap(budo + "BudoMyGamePanel(Clone)/scroller/item_0/OnRequeset");
        PlayBattle();
        GameRun.ClosePanels();
    }

    // Job 63: the three collected tokens buy the knife (29202), which carves a bought pumpkin (29201, 29203); the
    // lantern makes the tree (29205), whose reward is claimed (29204); an event fight (29100) plays to its end.
    [Fact]
    public void Halloween()
    {
        GameRun.Ship();
        const string pumpkins = "UI Root/anchor/HalloweenPumpkinPanel(Clone)/";
        Tap("UI Root/anchor/BaseUIPanel/btnObjs_7");
        GameRun.Until(() => GameRun.Screen().Contains(pumpkins + "knapsackNumTrans label=\"Pumpkins: 0\""));
        Assert.Contains(pumpkins + "titleTrans label=\"Pumpkin carving\"", GameRun.Screen());
        Assert.Contains(pumpkins + "buyBtnObj/buyBtn/label label=\"Buy\"", GameRun.Screen());
        Tap(pumpkins + "buyBtnObj");
        Tap("UI Root/anchor/UIConfirmPanel(Clone)/OnConfirm");
        GameRun.Until(() => GameRun.Screen().Contains(pumpkins + "knapsackNumTrans label=\"Pumpkins: 1\""));
        Tap(pumpkins + "getKedaoBtnObj");
        GameRun.Until(() => GameRun.Screen().Contains("HalloweenCollectPanel(Clone)/grid/preItem(Clone)/numTrans label=\"1/1\""));
        Assert.Contains("HalloweenCollectPanel(Clone)/grid/preItem(Clone)/nameTrans label=\"Family token\"", GameRun.Screen());
        Tap("UI Root/anchor/HalloweenCollectPanel(Clone)/OnChange");
        GameRun.Until(() => KnapsackManager.GetInstance().HasItem(KnapsackType.HalloweenKnife));
        Tap("UI Root/anchor/HalloweenCollectPanel(Clone)/OnSure");
        GameRun.Until(() => GameRun.Screen().Contains(pumpkins + "makeBtnObj"));
        Assert.DoesNotContain(pumpkins + "treeBtnObj", GameRun.Screen()); // too few pumpkins: no tree button
        Tap(pumpkins + "makeBtnObj");
        GameRun.Until(() => KnapsackManager.GetInstance().HasItem(KnapsackType.HalloweenPumpkinLantern1) && GameRun.Screen().Contains(pumpkins + "treeBtnObj"));
        int money = PlayerInfo.GetInstance().GetMoney();
        Tap(pumpkins + "treeBtnObj");
        GameRun.Until(() => KnapsackManager.GetInstance().HasItem(KnapsackType.ChristmasTree));
        Tap(pumpkins + "getRewardBtnObj");
        GameRun.Until(() => PlayerInfo.GetInstance().GetMoney() == money + 50);
        int fights = PlayerInfo.GetInstance().GetHalloweenAvailableCount();
        Tap(pumpkins + "getBtnObj");
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/HalloweenStoryController(Clone)/OnFight"));
        Tap("UI Root/anchor/HalloweenStoryController(Clone)/OnFight");
        PlayBattle();
        Assert.Equal(fights - 1, PlayerInfo.GetInstance().GetHalloweenAvailableCount());
        Tap("UI Root/anchor/HalloweenStoryController(Clone)/OnClose");
        GameRun.ClosePanels();
    }
}
