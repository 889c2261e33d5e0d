using System;
using UnityEngine;
using Xunit;

// Jobs 48-55: the story map, battles and their results, elite, treasure, arena, rob, divine, endless sea.
public class JobsE1Tests
{
    const string Map = "UI Root/anchor/MapController(Clone)/";
    const string Chapter = "UI Root/anchor/MapStoryController(Clone)/";
    const string Story = "UI Root/anchor/StoryPanel(Clone)/";

    // The story map (21513), a chapter's stages with their stars (21515), and one stage's panel: chapter 100 is cleared,
    // chapter 200 (the second node) is the one being fought.
    static void OpenStage(int chapter, int stage)
    {
        GameRun.Ship();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnStory");
        GameRun.Run(1);
        GameRun.Click(Map + "nodeHolder/ChapterNode(Clone)" + (chapter == 100 ? "" : "#1") + "/OnButtonDown");
        GameRun.Run(1);
        GameRun.Click(Chapter + "mapLayer/StoryNode_" + chapter + "_" + stage);
        GameRun.Run(1);
    }

    // Stage 101 has 3 stars: its sweep (21502) is paid with diamonds and sets the power that the server gives.
    [Fact]
    public void StoryCampaignSweepsAStage()
    {
        OpenStage(100, 101);
        Assert.Contains(Chapter + "mapLayer/StoryNode_100_101/StarPoint/SailorStar3(Clone)", GameRun.Screen());
        Assert.Contains(Story + "coinTrans label=\"300\"", GameRun.Screen());
        GameRun.Click(Story + "OnQuickBattle");
        GameRun.Run(1);
        GameRun.Click("UI Root/anchor/UIMoneyConfirmPanel(Clone)/OnConfirm");
        GameRun.Run(3);
        Assert.Equal(54, PlayerInfo.GetInstance().GetPhysicalPower());
        GameRun.ClosePanels();
    }

    // A story fight on a cleared stage of the chapter being fought (201; 203 is still locked): 29100 starts the battle
    // level, the battle plays to its end, 29101 brings the prize panel with its three stars, and its close goes back to the ship.
    [Fact]
    public void BattlePlaysToItsResultAndBack()
    {
        OpenStage(200, 201);
        Assert.DoesNotContain("StoryNode_200_203", GameRun.Screen());
        int coin = PlayerInfo.GetInstance().GetCoin();
        GameRun.Click(Story + "OnBattle");
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/BattleMidInfo/parentNode/StoryMiddleInfo/titleLabel label=\"2-1\""), 30);
        GameRun.Until(() => GameRun.Screen().Contains("WarPrizePanel(Clone)"), 150);
        GameRun.Until(() => GameRun.Screen().Split("WarPrizePanel(Clone)/startItemObj(Clone) ").Length == 4, 10);
        Assert.Equal(coin + 300, PlayerInfo.GetInstance().GetCoin());
        GameRun.Click("UI Root/anchor/WarPrizePanel(Clone)/OnClose");
        GameRun.Until(() => Application.loadedLevelName == HTSceneManager.SCENE_SHIP_INSIDE && GameManager.GetInstance().IsModelFinishedImpl(), 30);
        GameRun.Run(3);
        GameRun.ClosePanels();
    }

    // The arena: 21300's rank and enemies, a fight against the first enemy (21301), its battle and prize panel, back to the ship.
    [Fact]
    public void ArenaFightsAnEnemy()
    {
        GameRun.Ship();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnEnterArena");
        GameRun.Run(2);
        Assert.Contains("UI Root/anchor/ArenaPanel(Clone)/enemyGrid/preArenaEnemyItem(Clone)/nameTxt_ label=\"Blackbeard\"", GameRun.Screen());
        GameRun.Click("UI Root/anchor/ArenaPanel(Clone)/enemyGrid/preArenaEnemyItem(Clone)/OnBattle");
        GameRun.Run(1);
        GameRun.Click("UI Root/anchor/UIConfirmPanel(Clone)/OnConfirm");
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/BattleMidInfo/parentNode/ArenaMiddleInfo/titleLabel"), 30);
        Assert.Equal(1, PlayerInfo.GetInstance().GetArenaTodayNum());
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/PublicWarPrizePanel(Clone)/OnClose"), 150);
        GameRun.Click("UI Root/anchor/PublicWarPrizePanel(Clone)/OnClose");
        GameRun.Until(() => Application.loadedLevelName == HTSceneManager.SCENE_SHIP_INSIDE && GameManager.GetInstance().IsModelFinishedImpl(), 30);
        GameRun.Run(3);
        GameRun.ClosePanels();
    }

    // Rob: 21904's own rank and fame, and a search (21901) that shows the enemy found and costs its coins.
    // An elite chapter's fight panel shows the chapter's rewards in its slots.
    [Fact]
    public void EliteStoryOpensAChapterToFight()
    {
        GameRun.Ship();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnStory");
        GameRun.Run(1);
        GameRun.Click(Map + "OnEliteStory");
        GameRun.Run(2);
        string grid = "UI Root/anchor/EliteSelectPanel(Clone)/uiStoryGrid";
        GameRun.Click(grid + "/" + TouchScreen.Find(grid).transform.GetChild(0).name + "/OnFight");
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/ElitePanel(Clone)/right_/slotObjs_0/numTrans label="));
        GameRun.ClosePanels();
    }

    [Fact]
    public void RobSearchesAnEnemy()
    {
        GameRun.Ship();
        int coin = PlayerInfo.GetInstance().GetCoin();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnRob");
        GameRun.Run(2);
        Assert.Contains("RobPanel(Clone)/myRobPlayerView_/areaValue label=\"Tortuga\"", GameRun.Screen());
        GameRun.Click("UI Root/anchor/RobTabPanel(Clone)/RobPanel(Clone)/OnRequest");
        GameRun.Run(2);
        Assert.Contains("label=\"Anne Bonny\"", GameRun.Screen());
        Assert.Equal(coin - 100, PlayerInfo.GetInstance().GetCoin());
        GameRun.Click("UI Root/anchor/RobTabPanel(Clone)/OnClose");
        GameRun.Run(1);
    }

    // Elite story: the map's elite button opens the chapters' elite stages from the config.
    [Fact]
    public void EliteStoryListsItsStages()
    {
        GameRun.Ship();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnStory");
        GameRun.Run(1);
        GameRun.Click(Map + "OnEliteStory");
        GameRun.Run(2);
        Assert.Contains("UI Root/anchor/EliteSelectPanel(Clone)/uiStoryGrid/100/fightLabel", GameRun.Screen());
        Assert.Contains("uiStoryGrid/200/fightLabel label=\"" + LanguageManager.GetInstance().GetText("dialog_elite_story_challenge_btn_disabled"), GameRun.Screen());
        GameRun.Click("UI Root/anchor/EliteSelectPanel(Clone)/OnClose");
        GameRun.Run(1);
    }

    // The player's level (20) opens treasure hunts from the story map, and divine (23802) and the endless sea (29000)
    // from the sea chart.
    [Fact]
    public void LevelGatedFeaturesOpen()
    {
        GameRun.Ship();
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnStory");
        GameRun.Run(1);
        GameRun.Click(Map + "OnTreasure");
        GameRun.Until(() => TouchScreen.Find("UI Root/anchor/TreasurePanel(Clone)") != null);
        GameRun.ClosePanels();
        foreach (string feature in new[] { "OnDivine", "OnEndlessSea" })
        {
            GameRun.Click("UI Root/anchor/BaseUIPanel/OnNavigation");
            GameRun.Run(1);
            GameRun.Click("UI Root/anchor/NavigationPanel(Clone)/" + feature);
            GameRun.Until(() => UIManager.GetInstance().PeakUIComponent() is DivineController || UIManager.GetInstance().PeakUIComponent() is EndlessSeaController);
            GameRun.Run(2);
            for (int i = 0; i < 3 && UIManager.GetInstance().PeakUIComponent() != UIManager.GetInstance().GetBasePanel(); i++)
            {
                UnityEngine.StandIn.Engine.PressKey(KeyCode.Escape);
                GameRun.Run(1);
            }
        }
        Assert.NotNull(TouchScreen.Find("UI Root/anchor/BaseUIPanel/OnStory"));
    }
}
