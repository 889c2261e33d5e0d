/*
 * Drives the running game by tapping scene-object paths to check the crew, bar, sailor, skill and
 * knapsack screens. Each test reads labels off the screen dump, and reads counts from the game's
 * singletons before and after a tap. The helpers build on each other: Ship brings the ship screen
 * to its inside view, Step taps and then waits for the game to settle, SeaChart opens one of the
 * navigation panel's buttons from there, and Closed checks that a panel has left the screen. Most
 * tests close what they opened, so the next test starts again from the ship screen.
 */
using Xunit;

// Jobs 23-31 (crew, sailors, skills, items), each run from the ship HUD or the sea chart as a user does.
public class JobsCTests
{
    /// <summary>
    /// These are path prefixes for TouchScreen and GameRun lookups. Each ends in a slash so a
    /// child's name can be appended directly, as in Hud + "OnSailor".
    /// </summary>
    const string Hud = "UI Root/anchor/BaseUIPanel/";
    const string Crew = "UI Root/anchor/SailorTabPanel(Clone)/";
    const string Bar = "UI Root/anchor/BarTabPanel(Clone)/";

    // The ship screen, inside view (where the HUD's menu is).
    static void Ship()
    {
        GameRun.Ship();
        // Returns at once when the inside view is already current; otherwise the OnExtend tap
        // switches to it.
        if (HTSceneManager.GetInstance().IsShipInside()) return;
        GameRun.Click(Hud + "OnExtend");
        // Both conditions must hold: no sub-scene may still be loading and the inside view must be
        // current. One more second of frames then runs before callers tap the HUD's menu.
        GameRun.Until(() => !HTSceneManager.GetInstance().IsLoadingSubScene() && HTSceneManager.GetInstance().IsShipInside());
        GameRun.Run(1);
    }

    /// <summary>
    /// Reads the UILabel text of the object at path. A path that finds nothing throws a
    /// NullReferenceException here, so the test fails at the lookup rather than at a later
    /// comparison.
    /// </summary>
    static string Label(string path) { return TouchScreen.Find(path).GetComponent<UILabel>().text; }

    /// <summary>
    /// Taps path, then waits for GameRun.Answered on both sides of a run of frames. A request the
    /// tap sends, and a request sent later by its animation, both get answered before the caller
    /// reads the screen. The default of one second suits most panels; callers pass 2 or 3 for
    /// slower ones.
    /// </summary>
    static void Step(string path, float seconds = 1)
    {
        GameRun.Click(path);
        GameRun.Until(GameRun.Answered); // the answer a tap asks for, then frames for what it shows
        GameRun.Run(seconds);
        GameRun.Until(GameRun.Answered); // or asks for after its animation (the bar's draw)
    }

    static void SeaChart(string button)
    {
        // Always starts from the inside ship view, then opens the navigation panel. The chosen
        // button gets two seconds of frames for the panel it opens.
        Ship();
        Step(Hud + "OnNavigation");
        Step("UI Root/anchor/NavigationPanel(Clone)/" + button, 2);
    }

    static void Closed(string panel)
    {
        // A second of frames first lets a panel's closing finish; the check then fails if the
        // screen dump still contains the panel's name anywhere.
        GameRun.Run(1);
        Assert.DoesNotContain(panel, GameRun.Screen());
    }

    [Fact]
    public void Job23_BarRecruitsWithDiamonds()
    {
        SeaChart("OnBar");
        // The Free label is the precondition that the first draw costs nothing.
        Assert.Contains(Bar + "BarPanels(Clone)/rightSide/freeTrans label=\"Free\"", GameRun.Screen());
        // Token count for id 1003 and the diamond balance are taken before the free draw. After it
        // the tokens are 10 higher and the diamonds unchanged.
        int tokens = SailorTokenManager.GetInstance().GetTokenNumById(1003);
        int gems = PlayerInfo.GetInstance().GetMoney();
        GameRun.Click(Bar + "BarPanels(Clone)/OnSecondBuyButton"); // a double tap draws once, for free
        Step(Bar + "BarPanels(Clone)/OnSecondBuyButton", 3);
        Assert.Equal("Bar buy one senior", Label("UI Root/anchor/BarBuyPanel(Clone)/titleTrans"));
        Assert.Equal(tokens + 10, SailorTokenManager.GetInstance().GetTokenNumById(1003));
        Assert.Equal(gems, PlayerInfo.GetInstance().GetMoney());
        // The next draw is paid with the single draw's diamonds; the free draw comes back after a day's countdown.
        int money = PlayerInfo.GetInstance().GetMoney();
        GameRun.Until(() => BarManager.GetInstance().GetIsCurAniStop()); // the draw's reveal has played
        GameRun.Click("UI Root/anchor/BarBuyPanel(Clone)/OnBuyAgain");
        // Waiting for the balance to fall by exactly BarMoneyCostValue also confirms that the paid
        // draw went through.
        GameRun.Until(() => PlayerInfo.GetInstance().GetMoney() == money - GlobalConfigManager.BarMoneyCostValue);
        GameRun.Until(() => BarManager.GetInstance().GetIsCurAniStop());
        // The 20 over the start is 10 from the free draw plus 10 from the paid one.
        Assert.Equal(tokens + 20, SailorTokenManager.GetInstance().GetTokenNumById(1003));
        Step("UI Root/anchor/BarBuyPanel(Clone)/OnConfirm");
        // The pattern 2[34] accepts a countdown reading 23 or 24 hours, since a countdown read
        // just after the draw may still show the full hour or have ticked below it.
        Assert.Matches("rightSide/timeTxtTrans label=\"Free in 2[34]:", GameRun.Screen());
        Step(Bar + "closeObj");
        Closed("BarTabPanel(Clone)");
        // The Bar cabin's panel (the first row's, big business) opens the same bar: a tap (the first may collect its coins).
        Ship();
        Step("_ShipInside(Clone)/preCabinGroup(Clone)/Bar_3(Clone)");
        if (TouchScreen.Find("UI Root/anchor/BigBusinessCabinPanel(Clone)") == null) Step("_ShipInside(Clone)/preCabinGroup(Clone)/Bar_3(Clone)");
        Step("UI Root/anchor/BigBusinessCabinPanel(Clone)/OnExtra", 2);
        // The same countdown shows this is the same bar, with its free draw still spent.
        Assert.Matches("rightSide/timeTxtTrans label=\"Free in 2[34]:", GameRun.Screen());
        Step(Bar + "closeObj");
        Closed("BarTabPanel(Clone)");
    }

    [Fact]
    public void Job24_SailorListShowsDetails()
    {
        Ship();
        Step(Hud + "OnSailor", 2);
        // One screen dump serves all three checks, as nothing is tapped between them.
        string screen = GameRun.Screen();
        Assert.Contains(Crew + "sailorNameTrans label=\"Mary Read\"", screen);
        Assert.Contains(Crew + "sailorHadTrans label=\"3/7\"", screen);
        Assert.Contains("sailorDetailController/howToGetDesc label=\"Green Islands\"", screen);
        Step(Crew + "OnClose");
        Closed("SailorTabPanel(Clone)");
    }

    [Fact]
    public void Job25_SailorLevelsUpWithAnExpBook()
    {
        Ship();
        Step(Hud + "OnSailor", 2);
        Step(Crew + "OnUpgradeTab");
        // The first sailor starts at 100/200 exp. One small book is expected to bring it to
        // 200/300 and level 2.
        Assert.Contains("SailorUpgradePanel(Clone)/expTrans label=\"100/200\"", GameRun.Screen());
        string books = Label(Crew + "SailorUpgradePanel(Clone)/smallBookNumTrans");
        Step(Crew + "SailorUpgradePanel(Clone)/OnUpgradeA", 2);
        string screen = GameRun.Screen();
        Assert.Contains("SailorUpgradePanel(Clone)/expTrans label=\"200/300\"", screen);
        // The book label reads like "x5": Substring(1) drops the x, and the count must be one
        // lower, e.g. x5 becomes x4.
        Assert.Equal("x" + (int.Parse(books.Substring(1)) - 1), Label(Crew + "SailorUpgradePanel(Clone)/smallBookNumTrans"));
        Assert.Contains(Crew + "sailorLevelTrans label=\"2\"", screen);
        // The large book, picked by its own tap while small books remain, gives its exp (2000 a book).
        int large = PlayerInfo.GetInstance().GetLargeExpBook();
        Step(Crew + "SailorUpgradePanel(Clone)/book3Select");
        // The y3 sprite marks the large book as the selected one.
        Assert.Contains("SailorUpgradePanel(Clone)/book3Select sprite=y3", GameRun.Screen());
        Step(Crew + "SailorUpgradePanel(Clone)/OnUpgradeA", 2);
        Assert.Equal(large - 1, PlayerInfo.GetInstance().GetLargeExpBook());
        // 2200 is the 200 exp from before plus 2000 from one large book. Only the prefix is
        // matched, so the maximum after the slash goes unchecked.
        Assert.Contains("SailorUpgradePanel(Clone)/expTrans label=\"2200/", GameRun.Screen());
        // Another sailor, once the small books are spent: the confirmed level-up is paid with its 10 diamonds (21203 useMoney 1).
        Step(Crew + "uiGrid/MysailorItem(Clone)#1/OnButtonDown");
        Step(Crew + "SailorUpgradePanel(Clone)/book1Select");
        Step(Crew + "SailorUpgradePanel(Clone)/OnUpgradeC", 2);
        Step(Crew + "SailorUpgradePanel(Clone)/OnUpgradeA");
        Assert.Equal("No exp book left. Use 10 diamonds?", Label("UI Root/anchor/UIMoneyConfirmPanel(Clone)/contentTrans"));
        int money = PlayerInfo.GetInstance().GetMoney();
        Step("UI Root/anchor/UIMoneyConfirmPanel(Clone)/OnConfirm", 2);
        // The confirm takes exactly the 10 diamonds the dialog names.
        Assert.Equal(money - 10, PlayerInfo.GetInstance().GetMoney());
        Step(Crew + "OnClose");
        Closed("SailorTabPanel(Clone)");
    }

    [Fact]
    public void Job26_SailorTrainsWithTokens()
    {
        Ship();
        Step(Hud + "OnSailor", 2);
        Step(Crew + "OnTrainTab");
        // The training count runs from 0 to 5. Each OnTrain spends one token of id 1003, whose
        // count haveLabelTrans shows inside the label's colour tags.
        Assert.Equal("0/5", Label(Crew + "SailorTrainPanel(Clone)/trainCountTrans"));
        int tokens = SailorTokenManager.GetInstance().GetTokenNumById(1003);
        Step(Crew + "SailorTrainPanel(Clone)/OnTrain", 2);
        Assert.Equal("1/5", Label(Crew + "SailorTrainPanel(Clone)/trainCountTrans"));
        Assert.Equal("Mary Read token [9fd537]X" + (tokens - 1) + "[-]", Label(Crew + "SailorTrainPanel(Clone)/haveLabelTrans"));
        Step(Crew + "SailorTrainPanel(Clone)/OnTrain", 2);
        Assert.Equal("2/5", Label(Crew + "SailorTrainPanel(Clone)/trainCountTrans"));
        // Three more trainings bring the count to 5/5, which switches the label to "Can add star".
        for (int i = 3; i <= 5; i++) Step(Crew + "SailorTrainPanel(Clone)/OnTrain", 2);
        Assert.Equal("Can add star", Label(Crew + "SailorTrainPanel(Clone)/needTrainLeftTimesLabel"));
        // At the full count the next training is the star-up: a star more, the count from 0, the new star's stats.
        Step(Crew + "SailorTrainPanel(Clone)/OnTrain", 2);
        Assert.Equal("Mary Read reached 4 stars", Label("UI Root/anchor/SailorStarUp(Clone)/titleTrans"));
        Assert.Equal("20", Label("UI Root/anchor/SailorStarUp(Clone)/attr_0/targetLabel"));
        Step("UI Root/anchor/SailorStarUp(Clone)/OnClose");
        // The count is back at 0/5 and the tokens are five fewer, one per training. The star-up
        // itself spends none.
        Assert.Equal("0/5", Label(Crew + "SailorTrainPanel(Clone)/trainCountTrans"));
        Assert.Equal("Mary Read token [9fd537]X" + (tokens - 5) + "[-]", Label(Crew + "SailorTrainPanel(Clone)/haveLabelTrans"));
        Step(Crew + "OnClose");
        Closed("SailorTabPanel(Clone)");
    }

    [Fact]
    public void Job27_SailorDreamWorkIsRedrawnAndSaved()
    {
        Ship();
        Step(Hud + "OnSailor", 2);
        Step(Crew + "OnWorkTab");
        // OnWorkReset draws a work into resetWorkNameTrans; OnSave then makes it the current work,
        // so both labels read Cabin Bar.
        Step(Crew + "SailorWorkResetPanel(Clone)/OnWorkReset", 2);
        Assert.Contains("SailorWorkResetPanel(Clone)/resetWorkNameTrans label=\"Cabin Bar\"", GameRun.Screen());
        Step(Crew + "SailorWorkResetPanel(Clone)/OnSave", 2);
        Assert.Contains("SailorWorkResetPanel(Clone)/currentWorkNameTrans label=\"Cabin Bar\"", GameRun.Screen());
        Step(Crew + "OnClose");
        Closed("SailorTabPanel(Clone)");
    }

    [Fact]
    public void Job28_SailorTokensRedeemAndSwitchOnTheBarsSecondTab()
    {
        SeaChart("OnBar");
        // tab_1 is the bar's second tab, holding the sailor token panel.
        Step(Bar + "tab_1", 2);
        // A sailor not yet on the ship: his tokens invite him (21210).
        string item = Bar + "SailorTokenPanel(Clone)/uiGrid/SailorTokenItem(Clone)/";
        Assert.Equal("Edward Low", Label(item + "titleTrans"));
        Assert.Equal("Invite", Label(item + "exchangeTrans"));
        Step(item + "exechangeBtn", 2);
        Assert.Equal("Congratulations, you got Edward Low!", Label("UI Root/anchor/BarHeroPanel(Clone)/titleTrans"));
        // Sailor 1007 must now be on the current ship. The first row then shows Mary Read instead
        // of the invited sailor.
        Assert.NotNull(PlayerInfo.GetInstance().GetCurShip().GetSailor(1007));
        Step("UI Root/anchor/BarHeroPanel(Clone)/OnClose");
        Assert.Equal("Mary Read", Label(item + "titleTrans"));
        Step(item + "OnSwitch", 2);
        const string Switch = "UI Root/anchor/SailorTokenSwitchPanel(Clone)/";
        // Counts for ids 1003 and 1002 before the switch; the switch moves 10 tokens from the
        // first to the second.
        int from = SailorTokenManager.GetInstance().GetTokenNumById(1003), to = SailorTokenManager.GetInstance().GetTokenNumById(1002);
        Step(Switch + "uiGrid/SailorTokenSwitchListItem(Clone)/OnButtonDown");
        Assert.Equal("Jack Rackham", Label(Switch + "destNameTrans"));
        Step(Switch + "OnSwitch", 3);
        Assert.Equal(from - 10, SailorTokenManager.GetInstance().GetTokenNumById(1003));
        Assert.Equal(to + 10, SailorTokenManager.GetInstance().GetTokenNumById(1002));
        GameRun.Click(Switch + "OnClose");
        // Waits until Find returns null, meaning the switch panel is gone, before the row's count
        // is read.
        GameRun.Until(() => TouchScreen.Find("UI Root/anchor/SailorTokenSwitchPanel(Clone)") == null);
        // The count label has a leading space: with 50 tokens before the switch, it reads " x40".
        Assert.Equal(" x" + (from - 10), Label(item + "titleNumTrans"));
        Step(Bar + "closeObj");
        Closed("BarTabPanel(Clone)");
    }

    [Fact]
    public void Job29_SailorAtlasAndSailorRanking()
    {
        Ship();
        // The Library cabin: a tap (the first may collect its coins), and its panel's extra page.
        string library = "_ShipInside(Clone)/preCabinGroup(Clone)/Library_1(Clone)";
        Step(library);
        if (TouchScreen.Find("UI Root/anchor/BusinessCabinPanel(Clone)") == null) Step(library);
        Step("UI Root/anchor/BusinessCabinPanel(Clone)/OnExtra", 2);
        Assert.Equal("+1.5%", Label("UI Root/anchor/SailorIllustratedPanel(Clone)/armorValue"));
        Assert.Contains("SailorIllustratedItem(Clone)/iconTrans sprite=player_icon_4", GameRun.Screen());
        // Grace O'Malley (1005), in no partner group before: her group shows.
        Step("UI Root/anchor/SailorIllustratedPanel(Clone)/uiGrid/SailorIllustratedItem(Clone)#3/OnButtonDown");
        Assert.Equal("Sea rovers", Label("UI Root/anchor/SailorIllustratedPanel(Clone)/middle/partnerNameTxt"));
        // Her chapter is cleared: the story jump shows, not the lock.
        Assert.StartsWith("no active object", TouchScreen.Click("UI Root/anchor/SailorIllustratedPanel(Clone)/lockObj"));
        Step("UI Root/anchor/SailorIllustratedPanel(Clone)/skipObj", 2);
        Step("UI Root/anchor/StoryPanel(Clone)/OnClose", 2);
        // OnRank opens the sailor ranking, which is checked for a row named Anne Bonny.
        Step("UI Root/anchor/SailorIllustratedPanel(Clone)/OnRank", 2);
        Assert.Contains("container_/preRankListItem(Clone)/nameTxt_ label=\"Anne Bonny\"", GameRun.Screen());
        Step("UI Root/anchor/SailorRankListPanel(Clone)/OnConfirm");
        Step("UI Root/anchor/SailorIllustratedPanel(Clone)/OnClose");
        Closed("SailorIllustratedPanel(Clone)");
    }

    [Fact]
    public void Job30_PassiveSkillsOverview()
    {
        Ship();
        Step(Hud + "OnEnterSkills", 2);
        string items = "SkillTabPassivePanel(Clone)/grid/preItem/";
        // One Contains matches two consecutive dump lines: the title line, a newline, then the
        // description's full path. That path is built from Hud by swapping its last segment for
        // SkillTabPanel. Title and description must therefore belong to the same row, in this
        // order.
        Assert.Contains(items + "titleTrans label=\"Iron hull\"\n" + Hud.Replace("BaseUIPanel/", "SkillTabPanel(Clone)/") + items + "decTrans label=\"Armor +10\"", GameRun.Screen());
        Assert.Contains(items + "skillImg sprite=skill_304", GameRun.Screen());
        // A skill's tip names the sailor who brings it.
        Step("UI Root/anchor/SkillTabPanel(Clone)/" + items + "OnImgClick");
        Assert.Equal("Grace O'Malley", Label("UI Root/anchor/SkillTipDetailPanel(Clone)/SailorPosObj/SkillSailorItem(Clone)/nameTrans"));
        Step("UI Root/anchor/SkillTipDetailPanel(Clone)/OnClose");
        Step("UI Root/anchor/SkillTabPanel(Clone)/closeObj");
        Closed("SkillTabPanel(Clone)");
    }

    [Fact]
    public void Job31_KnapsackListsItems()
    {
        // The crew screen's knapsack holds the cards.
        Ship();
        Step(Hud + "OnSailor", 2);
        Step(Crew + "OnKnapsack");
        string cards = "KnapsackDetailPanel(Clone)/uiTable/KnapsackListItem2(Clone)/nameLabelTrans label=\"";
        Assert.Contains(cards + "Skill reset card\"", GameRun.Screen());
        // No card name may begin with this bracketed markup; names are expected to show as plain
        // text.
        Assert.DoesNotContain(cards + "[4EABC5]", GameRun.Screen());
        // A tapped card tells what it does.
        Step("UI Root/anchor/KnapsackDetailPanel(Clone)/uiTable/KnapsackListItem2(Clone)#0/OnButtonDown");
        Assert.Equal("Resets a sailor's skills.", Label("UI Root/anchor/LightTipPanel(Clone)/labelTrans"));
        Step("UI Root/anchor/KnapsackDetailPanel(Clone)/OnClose");
        Step(Crew + "OnClose");
        SeaChart("OnKnapScak");
        Assert.Contains("uiTable/preInfoObj/nameLabel label=\"Exp small book\"", GameRun.Screen());
        Assert.Contains("uiTable/preInfoObj/nameLabel label=\"Step stone\"", GameRun.Screen());
        Assert.DoesNotContain("nameLabel label=\"knapsack_item_", GameRun.Screen());
        Step("UI Root/anchor/PackageInfoPanel(Clone)/OnClose");
        Closed("PackageInfoPanel(Clone)");
        // The store's second tab lists the knapsack too, with the diamonds.
        SeaChart("OnShop");
        Step("UI Root/anchor/StoreTabPanel(Clone)/tab_1");
        const string info = "UI Root/anchor/StoreTabPanel(Clone)/KnapsackInfoPanel(Clone)/";
        Assert.Contains(info + "uiTable/preInfoObj/nameLabel label=\"Step stone\"", GameRun.Screen());
        // The diamond label must equal the player's money as plain int.ToString output, with no
        // digit separators.
        Assert.Equal(PlayerInfo.GetInstance().GetMoney().ToString(), Label(info + "lbDiamond"));
    }
}
