using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Section B of the jobs: the main ship screen and its economy, run through the program from its start.
public class JobsBTests
{
    const string Hud = "UI Root/anchor/BaseUIPanel/";

    static string Label(string path)
    {
        Match m = Regex.Match(GameRun.Screen(), "^" + Regex.Escape(path) + " label=\"([^\"]*)\"", RegexOptions.Multiline);
        Assert.True(m.Success, "no label " + path);
        return m.Groups[1].Value;
    }

    static int Number(string path) { return int.Parse(Label(path).Replace(",", "")); }

    // The ship's inside (the cabins), reached through the HUD's ship/deck button.
    static void Inside()
    {
        if (HTSceneManager.GetInstance() != null && HTSceneManager.GetInstance().GetCurrentScene().GetName() == HTSceneManager.SCENE_SHIP_INSIDE
            && GameManager.GetInstance().IsModelFinishedImpl()) GameRun.ClosePanels();
        else GameRun.Ship();
        if (HTSceneManager.GetInstance().IsShipInside()) return;
        GameRun.Click(Hud + "OnExtend");
        GameRun.Until(() => !HTSceneManager.GetInstance().IsLoadingSubScene() && CabinManager.GetInstance().IsLoaded());
        GameRun.Run(1);
    }

    // A tap on a 3D cabin: a typed click on its path in the dump.
    static void Tap(int index)
    {
        GameRun.Click(PathOf(CabinManager.GetInstance().GetCabin(index).transform));
        GameRun.Until(GameRun.Answered); // the coins it collects, or the panel's answer
        GameRun.Run(1);
    }

    static string PathOf(Transform t)
    {
        if (t.parent == null) return t.name;
        int k = 0;
        foreach (Transform s in t.parent) { if (s == t) break; if (s.name == t.name && s.gameObject.activeInHierarchy) k++; }
        return PathOf(t.parent) + "/" + t.name + (k > 0 ? "#" + k : "");
    }

    static string CabinPanel(int index, string kind = "BusinessCabinPanel")
    {
        Tap(index);
        if (!GameRun.Screen().Contains("UI Root/anchor/" + kind + "(Clone)\n")) Tap(index);
        return "UI Root/anchor/" + kind + "(Clone)/";
    }

    [Fact]
    public void Job13_MainShipScreen()
    {
        Inside();
        Assert.Equal(PlayerInfo.GetInstance().GetUserName(), Label(Hud + "playerNameText"));
        Assert.Equal("VIP 1", Label(Hud + "vipText"));
        Assert.Equal("Cabin Bar", Label("_ShipInside(Clone)/preCabinGroup(Clone)/Bar_3(Clone)/Brand(Clone)/nameLabel"));
        // The cheat button is a developer build's: hidden here, with its handler (job 84's test taps it where shown).
        Assert.DoesNotContain(Hud + "cheatButtonObj", GameRun.Screen());
        Assert.StartsWith("no active object", TouchScreen.Click(Hud + "OnCheat"));
        Assert.StartsWith("no active object", TouchScreen.Click(Hud + "OnMainTask")); // on mainTaskButtonObj (job 74's test opens it there)
    }

    // The deck and the inside views; on the deck, a passing ship's tap.
    [Fact]
    public void Job14_DeckAndShipViews()
    {
        Inside();
        GameRun.Click(Hud + "OnExtend");
        GameRun.Until(() => !HTSceneManager.GetInstance().IsLoadingSubScene() && !HTSceneManager.GetInstance().IsShipInside());
        GameRun.Run(1);
        Assert.Contains("\n_Deck(Clone)\n", GameRun.Screen());
        Assert.DoesNotContain("\n_ShipInside(Clone)\n", GameRun.Screen());
        // A ship passes by once a minute; a tap on it tells the level of the fishing deck's warship.
        GameRun.Until(() => TouchScreen.Find("_Deck(Clone)/preOtherShipObj(Clone)") != null, 60);
        GameRun.Click("_Deck(Clone)/preOtherShipObj(Clone)/otherShipParent");
        GameRun.Until(() => GameRun.Screen().Contains("TopTipPanel(Clone)/labelTrans label=\"Get a warship at level 20\""));
        Inside();
        Assert.Contains("\n_ShipInside(Clone)\n", GameRun.Screen());
        Assert.DoesNotContain("\n_Deck(Clone)\n", GameRun.Screen());
    }

    // The bell rings from the reward package's click-clock tab (20013); its 3D object on the ship, rung during the
    // countdown, is refused (1052); a won arena fight leaves a treasure box on the sea, whose tap opens it (20011).
    [Fact]
    public void Job19_RingTheTreasureBellAndOpenATreasureBox()
    {
        Inside();
        int coin = Number(Hud + "coinText");
        GameRun.Click(Hud + "btnObjs_2");
        GameRun.Run(1);
        string clock = "UI Root/anchor/AllRewardPackagePanel(Clone)/";
        GameRun.Click(clock + "clickClockButton");
        GameRun.Run(1);
        GameRun.Click(clock + "ClickClockPanel(Clone)/clickObj");
        GameRun.Until(() => Number(Hud + "coinText") == coin + 300);
        Assert.Contains(clock + "ClickClockPanel(Clone)/notClickObj", GameRun.Screen());
        GameRun.Click(clock + "closeObj");
        GameRun.Run(1);
        GameRun.Click("Bell");
        GameRun.Until(() => GameRun.Screen().Contains("WeakTipPanel(Clone)/labelTrans label=\"" + LanguageManager.GetInstance().GetText("dialog_shiphead_roll_rick_timecd") + "\""));
        Assert.Equal(coin + 300, Number(Hud + "coinText"));
        GameRun.Run(1);
        Assert.Matches("^0[01]:[0-5][0-9]:[0-5][0-9]$", Label("Bell/lbTime"));
        Assert.DoesNotContain("Bell/redTipObj", GameRun.Screen());

        GameRun.Click(Hud + "OnEnterArena");
        GameRun.Run(2);
        GameRun.Click("UI Root/anchor/ArenaPanel(Clone)/enemyGrid/preArenaEnemyItem(Clone)/OnBattle");
        GameRun.Run(1);
        GameRun.Click("UI Root/anchor/UIConfirmPanel(Clone)/OnConfirm");
        string box = null; // the first treasure lands on one of the first group's points
        GameRun.Until(() => (box = Enumerable.Range(0, 8).Select(i => "Battle/firstTreaPoints_" + i + "/preTreasure").FirstOrDefault(p => TouchScreen.Find(p) != null)) != null, 60);
        coin = PlayerInfo.GetInstance().GetCoin();
        GameRun.Click(box);
        GameRun.Until(() => PlayerInfo.GetInstance().GetCoin() == coin + 200);
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/PublicWarPrizePanel(Clone)/OnClose"), 150);
        GameRun.Click("UI Root/anchor/PublicWarPrizePanel(Clone)/OnClose");
        GameRun.Until(() => Application.loadedLevelName == HTSceneManager.SCENE_SHIP_INSIDE && GameManager.GetInstance().IsModelFinishedImpl(), 30);
        GameRun.Run(3);
    }

    [Fact]
    public void Job15_BuildACabin()
    {
        Inside();
        int coin = Number(Hud + "coinText");
        // A slot above the player's level names its level, and a tap on it builds nothing.
        Assert.Contains("Closed(Clone)/Brand(Clone)/nameLabel label=\"Opens at level 25\"", GameRun.Screen());
        Tap(303);
        Assert.Null(TouchScreen.Find("UI Root/anchor/CabinBuildListPanel(Clone)"));
        Tap(300);
        GameRun.Click("UI Root/anchor/CabinBuildListPanel(Clone)/uiGrid/CabinBuildListItem(Clone)#2/OnButtonDown");
        GameRun.Until(() => CabinManager.GetInstance().GetCabin(300) is EmptyCabinBehavior);
        GameRun.Run(1);
        Assert.Equal(coin - 800, Number(Hud + "coinText"));
        Assert.Matches("/Building\\(Clone\\)/Brand\\(Clone\\)/nameLabel label=\"Sail loft\"", GameRun.Screen());
        Assert.Matches("/Building\\(Clone\\)/Tip\\(Clone\\) label=\"00:0[01]:", GameRun.Screen());
        // The free speed-up finishes the build (21103) as the cabin picked, at level 1.
        Tap(300);
        GameRun.Click("UI Root/anchor/MilitaryCabinPanel(Clone)/OnShowSpeedUpDialog");
        GameRun.Until(() => GameRun.Screen().Contains("/Sail_1(Clone)/Brand(Clone)/nameLabel label=\"Sail loft\""));
        GameRun.Run(2); // the finished build's report (21103) answers
        Assert.Contains("/Sail_1(Clone)/Brand(Clone)/nameLabel label=\"Sail loft\"", GameRun.Screen());
        Assert.Contains("/Sail_1(Clone)/Brand(Clone)/levelLabel label=\"1\"", GameRun.Screen());
        GameRun.Click("UI Root/anchor/MilitaryCabinPanel(Clone)/OnClose");
    }

    [Fact]
    public void Job16_UpgradeSpeedUpAndFinishACabin()
    {
        Inside();
        Tap(301); // the gun deck, a military cabin
        string panel = "UI Root/anchor/MilitaryCabinPanel(Clone)/";
        Assert.Equal("Cabin info title level 2", Label(panel + "infoTitleLabel_"));
        int coin = Number(Hud + "coinText"), money = Number(Hud + "moneyText");
        Assert.Equal("2400", Label(panel + "upgradeRequirementCoinNum")); // level 3's price, and 6 minutes
        GameRun.Click(panel + "OnUpgrade");
        GameRun.Until(() => GameRun.Screen().Contains(panel + "timeObj_/timeTxt_ label=\"00:05:"));
        Assert.Equal(coin - 2400, Number(Hud + "coinText"));
        Assert.True(CabinManager.GetInstance().GetCabin(301) is EmptyCabinBehavior);
        // A build longer than the free 5 minutes is sped up for the diamonds its dialog shows (21105); finishing the next
        // level at once costs diamonds too (21107).
        GameRun.Click(panel + "OnShowSpeedUpDialog");
        Assert.Equal("Speed up for 6 diamonds?", Label("UI Root/anchor/UIMoneyConfirmPanel(Clone)/contentTrans"));
        GameRun.Click("UI Root/anchor/UIMoneyConfirmPanel(Clone)/OnConfirm");
        GameRun.Until(() => Label(panel + "infoTitleLabel_") == "Cabin info title level 3");
        Assert.Equal(money - 6, Number(Hud + "moneyText"));
        Assert.DoesNotContain(panel + "timeObj_/timeTxt_", GameRun.Screen()); // the build's timer goes with it
        money = Number(Hud + "moneyText");
        GameRun.Until(() => GameRun.Screen().Contains("/Cannon_3(Clone)/Brand(Clone)/levelLabel label=\"3\"")); // the finished build reported (21103)
        GameRun.Click(panel + "OnOnceFinish");
        Assert.Equal("Finish now for 32 diamonds?", Label("UI Root/anchor/UIMoneyConfirmPanel(Clone)/contentTrans"));
        GameRun.Click("UI Root/anchor/UIMoneyConfirmPanel(Clone)/OnConfirm");
        GameRun.Until(() => Label(panel + "infoTitleLabel_") == "Cabin info title level 4");
        Assert.Equal(money - 32, Number(Hud + "moneyText"));
        Assert.Contains("/Cannon_3(Clone)/Brand(Clone)/levelLabel label=\"4\"", GameRun.Screen());
        // The rebuild (21102) turns the gun deck into the list's first cabin at its level, for the row's diamonds.
        GameRun.Click(panel + "OnResetCabin");
        GameRun.Click("UI Root/anchor/CabinBuildListPanel(Clone)/uiGrid/CabinBuildListItem(Clone)#0/OnButtonDown");
        GameRun.Click("UI Root/anchor/ConfirmDlg(Clone)/confirmBtn");
        GameRun.Until(() => GameRun.Screen().Contains("/Armor_3(Clone)/Brand(Clone)/levelLabel label=\"4\""));
        Assert.Equal(money - 32 - 40, Number(Hud + "moneyText"));
        Assert.Equal("Cabin info title level 4", Label(panel + "infoTitleLabel_"));
        GameRun.Click(panel + "OnClose");
        GameRun.Run(2);
        // Another cabin finished at once (21107): the Tailor, level 2 to 3, for the diamonds its dialog shows.
        string tailor = CabinPanel(200);
        money = Number(Hud + "moneyText");
        GameRun.Click(tailor + "OnOnceFinish");
        Assert.Equal("Finish now for 15 diamonds?", Label("UI Root/anchor/UIMoneyConfirmPanel(Clone)/contentTrans"));
        GameRun.Click("UI Root/anchor/UIMoneyConfirmPanel(Clone)/OnConfirm");
        GameRun.Until(() => Label(tailor + "infoTitleLabel_") == "Cabin info title level 3");
        Assert.Equal("Cabin Tailor", Label(tailor + "titleTrans"));
        Assert.Equal(money - 15, Number(Hud + "moneyText"));
        GameRun.Click(tailor + "OnClose");
        GameRun.Run(2);
        // The first row's cabins have the big business panel: the Bar's upgrade (21104), its 4 minutes sped up for free.
        string bar = CabinPanel(100, "BigBusinessCabinPanel");
        coin = Number(Hud + "coinText");
        Assert.Equal("2000", Label(bar + "upgradeRequirementCoinNum"));
        GameRun.Click(bar + "OnUpgrade");
        GameRun.Until(() => GameRun.Screen().Contains(bar + "timeObj_/timeTxt_ label=\"00:03:"));
        Assert.Equal(coin - 2000, Number(Hud + "coinText"));
        GameRun.Click(bar + "OnShowSpeedUpDialog");
        GameRun.Until(() => Label(bar + "infoTitleLabel_") == "Cabin info title level 4");
        GameRun.Until(() => GameRun.Screen().Contains("/Bar_3(Clone)/Brand(Clone)/levelLabel label=\"4\"")); // the finished build reported (21103)
        Assert.DoesNotContain(bar + "timeObj_", GameRun.Screen());
        GameRun.Click(bar + "OnClose");
    }

    [Fact]
    public void Job17_CollectCabinCoins()
    {
        Inside();
        int coin = PlayerInfo.GetInstance().GetCoin(); // the label may still count up an earlier answer's coins
        Tap(100);
        GameRun.Until(() => Number(Hud + "coinText") == coin + 1500);
        Assert.Contains("Bar_3(Clone)/CoinTip(Clone)/coinLabel label=\"1500\"", GameRun.Screen());
    }

    [Fact]
    public void Job18_HireAndFireASailorInACabin()
    {
        Inside();
        string panel = CabinPanel(203);
        GameRun.Click(panel + "OnHireSailor");
        Assert.Equal("Mary Read", Label("UI Root/anchor/EmploySailorPanel(Clone)/sailorNameLabel"));
        GameRun.Click("UI Root/anchor/EmploySailorPanel(Clone)/OnSelectItem");
        GameRun.Until(() => !GameRun.Screen().Contains("EmploySailorPanel(Clone)"));
        Assert.Equal(203, PlayerInfo.GetInstance().GetCurShip().GetSailor(1003).GetWorkCabinId());
        Assert.Equal("Sailor fire verb", Label(panel + "sailorItem_/expelButtonTrans"));
        Assert.Equal("Mary Read", Label(panel + "sailorItem_/dataObj/SailorDetail/nameTrans"));
        GameRun.Click(panel + "sailorItem_/OnSelectSailor");
        GameRun.Until(() => !PlayerInfo.GetInstance().GetCurShip().GetSailor(1003).IsWorking());
        GameRun.Click(panel + "OnClose");
    }

    // The ship-entry answers carry the server's messages: a system tip, a horn banner, then the app rate (22800), the
    // bought diamonds and the level-up dialogs one after another; the HUD takes touches again afterwards.
    [Fact]
    public void Job22_NotificationsAtShipEntry()
    {
        GameRun.Login();
        GameRun.Click("UI Root/anchor/EnterGamePanel/OnEnterGame");
        const string Ui = "UI Root/anchor/";
        GameRun.Until(() => GameRun.Screen().Contains(Ui + "TopTipPanel(Clone)/labelTrans label=\"System notice"), 60);
        GameRun.Until(() => GameRun.Screen().Contains(Ui + "HornTipPanel(Clone)/labelSprite label=\"Horn:"));
        GameRun.Until(() => TouchScreen.Find(Ui + "HornTipPanel(Clone)") == null);
        GameRun.Until(() => TouchScreen.Find(Ui + "DiscountPromotionPanel(Clone)") != null); // the discount, once after entering
        GameRun.ClosePanels();
        // The likes ranking's answer brings the dialogs: app rating, bought diamonds, level-up.
        GameRun.Click(Hud + "OnUserInfo");
        GameRun.Until(() => TouchScreen.Find(Ui + "UserInfoPanel(Clone)/OnRank") != null);
        GameRun.Click(Ui + "UserInfoPanel(Clone)/OnRank");
        GameRun.Until(() => TouchScreen.Find(Ui + "RanksTabPanel(Clone)/tab_3") != null);
        GameRun.Click(Ui + "RanksTabPanel(Clone)/tab_3");
        GameRun.Until(() => GameRun.Screen().Contains("LikeRankPanel(Clone)\n"));
        GameRun.Run(1);
        GameRun.Click(Ui + "RanksTabPanel(Clone)/closeObj");
        GameRun.Until(() => TouchScreen.Find(Ui + "UIConfirmPanel(Clone)/OnConfirm") != null);
        GameRun.Click(Ui + "UIConfirmPanel(Clone)/OnConfirm");
        GameRun.Until(() => TouchScreen.Find(Ui + "BuyMoneyTipPanel(Clone)/OnEnter") != null);
        Assert.Equal("+ 100", Label(Ui + "BuyMoneyTipPanel(Clone)/valueTrans"));
        GameRun.Click(Ui + "BuyMoneyTipPanel(Clone)/OnEnter");
        GameRun.Until(() => TouchScreen.Find(Ui + "LevelUpTipPanel(Clone)") != null);
        Assert.Equal("User attr physical power:", Label(Ui + "LevelUpTipPanel(Clone)/itemsTrans_4/Label"));
        GameRun.Run(2);
        GameRun.Click(Ui + "LevelUpTipPanel(Clone)/OnClose");
        GameRun.Until(() => TouchScreen.Find(Ui + "LevelUpTipPanel(Clone)") == null);
        GameRun.ClosePanels();
        GameRun.Click(Hud + "OnMoneyToCoin");
        GameRun.Until(() => TouchScreen.Find(Ui + "MoneyToCoinPanel(Clone)/OnClose") != null);
        GameRun.Click(Ui + "MoneyToCoinPanel(Clone)/OnClose");
    }

    [Fact]
    public void Job20_BuyCoinsWithDiamonds()
    {
        Inside();
        int money = Number(Hud + "moneyText");
        GameRun.Click(Hud + "OnMoneyToCoin");
        string panel = "UI Root/anchor/MoneyToCoinPanel(Clone)/";
        Assert.Equal("Exchanges left: 10", Label(panel + "exchangeTimeLab"));
        GameRun.Click(panel + "OnEnter");
        GameRun.Until(() => Label(panel + "exchangeTimeLab") == "Exchanges left: 9");
        Assert.Equal("36,000", Label(Hud + "coinText")); // the player's 35,000 (20004) and the 1,000 bought
        Assert.Equal(money - 10, Number(Hud + "moneyText"));
        GameRun.Click(panel + "OnClose");
    }

    [Fact]
    public void Job21_BuyPhysicalPower()
    {
        Inside();
        int money = Number(Hud + "moneyText");
        GameRun.Click(Hud + "OnBuyPP");
        Assert.StartsWith("Buy energy for 20 diamonds?", Label("UI Root/anchor/UIConfirmPanel(Clone)/nullLabel"));
        GameRun.Click("UI Root/anchor/UIConfirmPanel(Clone)/OnConfirm");
        GameRun.Until(() => Label(Hud + "powerText") == "[ff0000]180[-]/100");
        Assert.Equal(money - 20, Number(Hud + "moneyText"));
    }
}
