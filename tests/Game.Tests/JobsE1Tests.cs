using System;
using UnityEngine;
using Xunit;

// Jobs 48-55: the story map, battles and their results, elite, treasure, arena, rob, divine, endless sea.
public class JobsE1Tests
{
    const string Map = "UI Root/anchor/MapController(Clone)/";
    const string Chapter = "UI Root/anchor/MapStoryController(Clone)/";
    const string Story = "UI Root/anchor/StoryPanel(Clone)/";
    const string Confirm = "UI Root/anchor/UIConfirmPanel(Clone)/OnConfirm";
    const string MoneyConfirm = "UI Root/anchor/UIMoneyConfirmPanel(Clone)/OnConfirm";
    const string DlgConfirm = "UI Root/anchor/ConfirmDlg(Clone)/confirmBtn";

    static PlayerInfo Player { get { return PlayerInfo.GetInstance(); } }

    // The story map (21513), a chapter's stages with their stars (21515), and one stage's panel: chapter 100 is cleared,
    // chapter 200 (the second node) is the one being fought.
    static void OpenStage(int chapter, int stage)
    {
        GameRun.Ship();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnStory");
        GameRun.Click(Map + "nodeHolder/ChapterNode(Clone)" + (chapter == 100 ? "" : "#1") + "/OnButtonDown");
        GameRun.Click(Chapter + "mapLayer/StoryNode_" + chapter + "_" + stage);
        GameRun.Run(1);
    }

    // A panel of the sea chart, opened from the navigation panel.
    static void Navigate(string feature)
    {
        GameRun.Ship();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnNavigation");
        GameRun.Click("UI Root/anchor/NavigationPanel(Clone)/" + feature);
    }

    // Waits for a battle's result panel and closes it, back to the ship.
    static void CloseResult(string panel)
    {
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/" + panel + "/OnClose"), 150);
        GameRun.Click("UI Root/anchor/" + panel + "/OnClose");
        GameRun.Until(() => Application.loadedLevelName == HTSceneManager.SCENE_SHIP_INSIDE && GameManager.GetInstance().IsModelFinishedImpl(), 30);
        GameRun.Run(3);
    }

    // Stage 101 has 3 stars: its sweep (21502) is paid with diamonds, gives the stage's coins and exp and sets the power
    // that the server gives. The chapter's 8 stars reach its first chest tier, whose claim (21516) gives its coins and
    // marks it taken.
    [Fact]
    public void StoryCampaignSweepsAStageAndOpensItsChest()
    {
        OpenStage(100, 101);
        Assert.Contains(Chapter + "mapLayer/StoryNode_100_101/StarPoint/SailorStar3(Clone)", GameRun.Screen());
        Assert.Contains(Story + "coinTrans label=\"300\"", GameRun.Screen());
        int coin = Player.GetCoin(), money = Player.GetMoney(), exp = Player.GetExp();
        GameRun.Click(Story + "quickAttackObj/OnQuickBattle");
        GameRun.Click(MoneyConfirm);
        GameRun.Until(() => Player.GetCoin() == coin + 300); // the sweep's rewards, once its list has played
        Assert.Equal(exp + 50, Player.GetExp());
        Assert.Equal(money - GlobalConfigManager.QuickBattleStoryMoneyNum, Player.GetMoney());
        Assert.Equal(80 - 6, Player.GetPhysicalPower()); // the login's power less the stage's cost, as the server counts it
        GameRun.Click("UI Root/anchor/StorySweepRewardPanel(Clone)/OnClose");
        GameRun.Click(Story + "OnClose");
        GameRun.Click(Chapter + "OnReward");
        GameRun.Click("UI Root/anchor/StoryTreasureReward(Clone)/uiGrid/StoryTreasureRewardItem(Clone)/getRewardBtn/OnReward");
        GameRun.Until(() => Player.GetCoin() == coin + 800);
        Assert.Contains("(" + LanguageManager.GetInstance().GetText("dialog_label_got_reward") + ")", GameRun.Screen());
        GameRun.ClosePanels();
    }

    // A story fight on a cleared stage of the chapter being fought (201; 203 is still locked): 29100 starts the battle
    // level, both enemy ships are hit and sunk, 29101 brings the prize panel with its three stars and its next button
    // (202 is not passed yet), and its close goes back to the ship.
    [Fact]
    public void BattlePlaysToItsResultAndBack()
    {
        OpenStage(200, 201);
        Assert.DoesNotContain("StoryNode_200_203", GameRun.Screen());
        int coin = Player.GetCoin();
        GameRun.Click(Story + "OnBattle");
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/BattleMidInfo/parentNode/StoryMiddleInfo/titleLabel label=\"2-1\""), 30);
        GameRun.Until(() => GameRun.Screen().Contains("enemyShipBase/hpText label=\"0/3500\""), 150);
        GameRun.Until(() => GameRun.Screen().Split("WarPrizePanel(Clone)/startItemObj(Clone) ").Length == 4, 30);
        Assert.Equal(coin + 300, Player.GetCoin());
        Assert.Contains("UI Root/anchor/WarPrizePanel(Clone)/nextObj/OnNext", GameRun.Screen());
        CloseResult("WarPrizePanel(Clone)");
        GameRun.ClosePanels();
    }

    // Elite chapter 100 is cleared, 200 locked (its fight button takes no tap): 100's sweep (21514) costs its diamonds and
    // shows its rewards; its fight panel shows its row's energy, coins and exp and lists the teammates (22300), one joins,
    // and the fight (29100) plays to the elite result.
    [Fact]
    public void EliteStorySweepsAndFightsWithATeammate()
    {
        GameRun.Ship();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnStory");
        GameRun.Click(Map + "OnEliteStory");
        GameRun.Run(2);
        GameRun.Until(GameRun.Answered); // the page's answer, asked once it is up
        string grid = "UI Root/anchor/EliteSelectPanel(Clone)/uiStoryGrid/";
        Assert.Contains(grid + "200/fightLabel label=\"" + LanguageManager.GetInstance().GetText("dialog_elite_story_challenge_btn_disabled"), GameRun.Screen());
        Assert.Contains("EliteSelectPanel(Clone)/uiBtnGrid/btnObj(Clone)/nameTrans label=\"First sea\"", GameRun.Screen());
        Assert.Contains("EliteSelectPanel(Clone)/titleLabel/label label=\"Elite story\"", GameRun.Screen());
        Assert.Equal("button disabled: " + grid + "200/fightObj", TouchScreen.Click(grid + "200/fightObj"));
        GameRun.Run(1);
        Assert.Null(TouchScreen.Find("UI Root/anchor/ElitePanel(Clone)"));
        int money = Player.GetMoney();
        GameRun.Click(grid + "100/sweepObj");
        GameRun.Click(MoneyConfirm);
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/BattleSweepRewardPanel(Clone)/slotObjs_0/numTrans label=\"5\""));
        Assert.Equal(money - 5, Player.GetMoney());
        Assert.Equal(80 - 10, Player.GetPhysicalPower()); // the login's power less the row's cost, as the server counts it
        GameRun.Click("UI Root/anchor/BattleSweepRewardPanel(Clone)/OnClose");
        GameRun.Click(grid + "100/fightObj");
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/ElitePanel(Clone)/right_/slotObjs_0/numTrans label="));
        foreach (string shown in new[] { "ppTxt label=\"10\"", "coinTxt label=\"300\"", "expTxt label=\"50\"" }) // chapter 100's row
            Assert.Contains("UI Root/anchor/ElitePanel(Clone)/right_/" + shown, GameRun.Screen());
        GameRun.Click("UI Root/anchor/ElitePanel(Clone)/playerSlots__1/preAddPlayerObject(Clone)/OnButtonDown");
        GameRun.Click("UI Root/anchor/EliteMemberPanel(Clone)/endlessList/itemPrefab/OnButtonDown");
        GameRun.Click("UI Root/anchor/EliteMemberPanel(Clone)/OnClose");
        GameRun.Run(1);
        Assert.Contains("playerSlots__1/prePlayerObject(Clone)/nameTrans label=\"Grace O'Malley\"", GameRun.Screen());
        GameRun.Click("UI Root/anchor/ElitePanel(Clone)/OnFight");
        CloseResult("EliteStoryWarPrizePanel(Clone)");
        GameRun.ClosePanels();
    }

    // The hunts left come with the login data; a treasure map of the bag starts its hunt (22700, after the code's
    // warning when the coins may fill the chest), the battle plays, and its result (29101) gives the boxes' rewards and the hunts left,
    // and takes the map: the last one is used up, and the code refuses another hunt with it.
    [Fact]
    public void TreasureHuntPlaysAMap()
    {
        GameRun.Ship();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnStory");
        GameRun.Click(Map + "OnTreasure");
        GameRun.Until(() => GameRun.Screen().Contains("TreasurePanel(Clone)/uiGrid/TreasureListItem(Clone)/numTrans label=\"x 2\""));
        Assert.Equal(3, TranscriptManager.GetInstance().GetAvailableTreasureCount());
        string pirate = "UI Root/anchor/TreasurePanel(Clone)/uiGrid/TreasureListItem(Clone)#1/";
        Func<string> maps = () => TouchScreen.Find(pirate + "numTrans")?.GetComponent<UILabel>()?.text;
        GameRun.Until(() => maps() == "x 1");
        GameRun.Click(pirate + "OnButtonDown");
        if (Player.IsCoinWillFull(GlobalConfigManager.TreasureFullCoinDiff)) GameRun.Click(Confirm);
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/PublicWarPrizePanel(Clone)/uiGrid/storyItem(Clone)"), 150);
        Assert.Equal(2, TranscriptManager.GetInstance().GetAvailableTreasureCount());
        CloseResult("PublicWarPrizePanel(Clone)");
        GameRun.Until(() => maps() == "x 0");
        GameRun.Click(pirate + "OnButtonDown");
        Assert.Contains("WeakTipPanel(Clone)/labelTrans label=\"Not enough Pirate treasure map\"", GameRun.Screen());
        GameRun.ClosePanels();
    }

    // The arena: 21300's rank and enemies, the rank list (21303), a fight against the chosen enemy (21301), its battle
    // and prize panel, back to the ship.
    [Fact]
    public void ArenaFightsAnEnemy()
    {
        GameRun.Ship();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnEnterArena");
        GameRun.Run(2);
        GameRun.Until(GameRun.Answered); // the page's answer, asked once it is up
        string arena = "UI Root/anchor/ArenaPanel(Clone)/";
        Assert.Contains(arena + "enemyGrid/preArenaEnemyItem(Clone)/nameTxt_ label=\"Blackbeard\"", GameRun.Screen());
        GameRun.Click(arena + "OnRank");
        GameRun.Until(() => GameRun.Screen().Contains("/podiumRankListItems_0/nameTxt_ label=\"Charles Vane\""));
        Assert.DoesNotContain("podiumRankListItems_3", GameRun.Screen()); // the podium's three slots only
        GameRun.Click("UI Root/anchor/RankListPanel(Clone)/OnConfirm");
        GameRun.Run(1);
        int fights = Player.GetArenaTodayNum();
        GameRun.Click(arena + "enemyGrid/preArenaEnemyItem(Clone)#2/OnBattle");
        GameRun.Click(Confirm);
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/BattleMidInfo/parentNode/ArenaMiddleInfo/titleLabel"), 30);
        Assert.True(Player.GetArenaTodayNum() > fights, "the fight is counted"); // the server's count of the run's fights
        Assert.Contains("BattleMidInfo/battlePanel/enemyShipBase/nameLb label=\"Ching Shih\"", GameRun.Screen());
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/PublicWarPrizePanel(Clone)/winObj\n"), 150);
        CloseResult("PublicWarPrizePanel(Clone)");
        GameRun.ClosePanels();
    }

    // Rob: 21904's own rank, the local ranks' reputations (21903) and the world ranks (21907), a search (21901) that costs
    // the coins its label shows, the rob (21902, after the code's coin warning if due) whose battle is won for its coins; back
    // on the rob page, a shield from the bag (21912) puts the shield up; the fame shop exchanges (21914) its 20-fame coins and
    // then refuses the 40-fame ones.
    [Fact]
    public void RobSearchesRobsAndRaisesAShield()
    {
        GameRun.Ship();
        int coin = Player.GetCoin();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnRob");
        GameRun.Run(2);
        GameRun.Until(GameRun.Answered); // the page's answer, asked once it is up
        string rob = "UI Root/anchor/RobTabPanel(Clone)/RobPanel(Clone)/";
        Assert.Contains(rob + "myRobPlayerView_/areaValue label=\"Tortuga\"", GameRun.Screen());
        Assert.Contains(rob + "queryFeeLabelTrans_ label=\"200\"", GameRun.Screen());
        GameRun.Click(rob + "OnRank");
        GameRun.Until(() => GameRun.Screen().Contains("localRankListController(Clone)/podiumRankListItems_0/reputationText label=\"4100\""));
        GameRun.Click("UI Root/anchor/preRankList(Clone)/OnWorldRank");
        GameRun.Until(() => GameRun.Screen().Contains("worldRankListController(Clone)/podiumRankListItems_0/nameText label=\"Edward Teach\""));
        GameRun.Click("UI Root/anchor/preRankList(Clone)/OnConfirm");
        GameRun.Click(rob + "OnRequest");
        GameRun.Run(2);
        GameRun.Until(GameRun.Answered); // the search's answer
        Assert.Contains("label=\"Anne Bonny\"", GameRun.Screen());
        Assert.Equal(coin - 200, Player.GetCoin());
        GameRun.Click(rob + "OnRob");
        if (Player.IsCoinWillFull(GlobalConfigManager.FullCoinDiff)) GameRun.Click(Confirm);
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/BattleMidInfo/parentNode/RobMiddleInfo/titleLabel label=\"Rob\""), 30);
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/PublicWarPrizePanel(Clone)/winObj\n"), 150); // won, for its coins
        CloseResult("PublicWarPrizePanel(Clone)");
        Assert.Equal(coin + 200, Player.GetCoin());
        GameRun.Until(() => TouchScreen.Find(rob + "robShieldBtnObj_/OnUseShield") != null);
        GameRun.Click(rob + "robShieldBtnObj_/OnUseShield");
        GameRun.Until(() => GameRun.Screen().Contains("RobShieldSelectPanel(Clone)/robShieldUseTimeLabel/label label=\"Shield time (hours): 1\""));
        Assert.Contains("RobShieldSelectPanel(Clone)/titleLabel/label label=\"Rob shield\"", GameRun.Screen());
        GameRun.Click("UI Root/anchor/RobShieldSelectPanel(Clone)/confirmObj");
        GameRun.Until(() => Player.GetShiledTime() > GameManager.GetInstance().GetCurrentTime());
        GameRun.Click("UI Root/anchor/RobTabPanel(Clone)/OnTabFame");
        string shop = "UI Root/anchor/RobTabPanel(Clone)/PirateExchangePanel(Clone)/";
        GameRun.Until(() => GameRun.Screen().Contains(shop + "scoreLabel label=\"50\""));
        GameRun.Until(() => GameRun.Screen().Contains(shop + "uiTradeTable/preBudoExchangeInfoObj(Clone)/nameLabel label=\"Anne Bonny bought   Coins\""));
        Assert.DoesNotMatch(@"(?m)PirateExchangePanel\(Clone\)/(?!uiExchangeTable/)\S*/exchangeButtonObj$", GameRun.Screen()); // only its items' rows
        coin = Player.GetCoin();
        GameRun.Click(shop + "uiExchangeTable/prePirateExchangeItem(Clone)/exchangeButtonObj");
        GameRun.Until(() => GameRun.Screen().Contains(shop + "scoreLabel label=\"30\""));
        Assert.Equal(coin + 500, Player.GetCoin());
        Assert.Contains(shop + "uiExchangeTable/prePirateExchangeItem(Clone)/noScoreLabel label=\"No enough fame coin\"", GameRun.Screen());
        Assert.Null(TouchScreen.Find(shop + "uiExchangeTable/prePirateExchangeItem(Clone)#1/exchangeButtonObj"));
        GameRun.ClosePanels();
    }

    // Divine: a sign's star map (23802), its current star's fight (29100) won to the star result, whose inspire (23801)
    // costs its diamonds; the star now passed is swept (23804) and, its fights used, reset (23803).
    [Fact]
    public void DivineFightsSweepsAndResetsAStar()
    {
        Navigate("OnDivine");
        GameRun.Until(() => UIManager.GetInstance().PeakUIComponent() is DivineController);
        GameRun.Click("UI Root/anchor/DivinePanel(Clone)/uiGrid/100");
        GameRun.Run(1);
        string star = "UI Root/anchor/MapStarPanel(Clone)/Sign_100(Clone)/StarNode_101";
        GameRun.Click(star);
        GameRun.Click("UI Root/anchor/PublicStarPanel(Clone)/OnBattle");
        GameRun.Until(() => TouchScreen.Find("UI Root/anchor/StarWarPrizePanel(Clone)/OnInspire") != null, 150);
        Assert.Equal(102, Player.GetStarId());
        int money = Player.GetMoney();
        GameRun.Click("UI Root/anchor/StarWarPrizePanel(Clone)/OnInspire");
        GameRun.Click(DlgConfirm);
        GameRun.Until(() => Player.GetMoney() == money - 50);
        GameRun.Click("UI Root/anchor/StarWarPrizePanel(Clone)/OnClose");
        GameRun.Until(() => TouchScreen.Find(star) != null, 60);
        GameRun.Click(star);
        GameRun.Click("UI Root/anchor/PublicStarPanel(Clone)/OnSweep");
        GameRun.Click(MoneyConfirm);
        GameRun.Until(() => TouchScreen.Find("UI Root/anchor/BattleSweepRewardPanel(Clone)/OnClose") != null);
        GameRun.Click("UI Root/anchor/BattleSweepRewardPanel(Clone)/OnClose");
        GameRun.Click("UI Root/anchor/PublicStarPanel(Clone)/OnReset");
        GameRun.Click(DlgConfirm);
        GameRun.Until(() => Player.GetMoney() == money - 65);
        GameRun.ClosePanels();
    }

    // Endless sea: the panel (29000) with the selected skills in their slots; a sweep started (29009) and cancelled (29010);
    // a tap on the floor's ship starts its fight (29100), played to the endless result; the panel's close shows the HUD.
    [Fact]
    public void EndlessSeaSweepsAndFightsAFloor()
    {
        Navigate("OnEndlessSea");
        GameRun.Until(() => GameRun.Screen().Contains("EndlessSeaPanel(Clone)/uiTable/skill_1/skillsTrans_1 sprite=skill_102"));
        Assert.DoesNotContain("uiTable/skill_2/", GameRun.Screen());
        string sea = "UI Root/anchor/EndlessSeaPanel(Clone)/";
        string sweep = sea + "sweepTrans label=\"";
        GameRun.Click(sea + "OnSweep");
        GameRun.Until(() => GameRun.Screen().Contains(sweep + LanguageManager.GetInstance().GetText("endless_sea_cancel_sweep") + "\""));
        GameRun.Click(sea + "OnSweep");
        GameRun.Until(() => GameRun.Screen().Contains(sweep + LanguageManager.GetInstance().GetText("endless_sea_start_sweep") + "\""));
        GameRun.Until(() => TouchScreen.Find(sea + "shipOrBossObj").transform.localPosition.z == 0); // the ship has sailed in
        GameRun.Click(sea + "OnShipClick");
        CloseResult("EndlessWarPrizePanel(Clone)");
        GameRun.Until(() => TouchScreen.Find(sea + "OnClose") != null);
        GameRun.Click(sea + "OnClose");
        GameRun.Run(1);
        Assert.NotNull(TouchScreen.Find("UI Root/anchor/BaseUIPanel/OnStory"));
    }
}
