using Xunit;

// Jobs 73-83: tasks, rewards, gifts, CD key, shop/top-up, promotions, help, settings, run from the ship screen.
public class JobsGTests
{
    const string Hud = "UI Root/anchor/BaseUIPanel/";
    const string Anchor = "UI Root/anchor/";

    // The ship screen with no panel open; reuses the running game when its HUD is up (on the deck too).
    static void Ship()
    {
        GameRun.ClosePanels();
        if (!(UIManager.HasInstance() && UIManager.GetInstance().GetBasePanel() is BaseUIPanelController && GameManager.GetInstance().IsModelFinishedImpl())) GameRun.Ship();
    }

    static void Open(string button, string panel)
    {
        Ship();
        GameRun.Click(Hud + button);
        GameRun.Until(() => GameRun.Screen().Contains(Anchor + panel + "\n"));
        GameRun.Run(2);
        GameRun.Until(GameRun.Answered); // the answer its page asks for once it is up
    }

    static void Close(string path)
    {
        GameRun.Run(1);
        GameRun.Click(path);
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void DailyTaskRewardIsClaimedAndGoJumps()
    {
        Open("btnObjs_1", "DailyTaskPanel(Clone)");
        string row = Anchor + "DailyTaskPanel(Clone)/uiGrid/Task_2/";
        Assert.Contains(row + "taskTitleTrans label=\"Spin the slot once[1/1]\"", GameRun.Screen());
        Assert.Contains(row + "rewardItemObjs_1/Label label=\"x10\"", GameRun.Screen());
        GameRun.Click(row + "OnHunt");
        GameRun.Until(() => GameRun.Screen().Contains(row + "spriteBg sprite=rizidian"));
        // "Go" on the story battle task opens the sea chart's story map.
        GameRun.Click(Anchor + "DailyTaskPanel(Clone)/uiGrid/Task_1/OnSkip");
        GameRun.Until(() => GameRun.Screen().Contains(Anchor + "MapController(Clone)\n"));
        // "Go" on the armament step-up task opens the smithy on its step tab, and the smithy closes.
        Open("btnObjs_1", "DailyTaskPanel(Clone)");
        GameRun.Click(Anchor + "DailyTaskPanel(Clone)/uiGrid/Task_4/OnSkip");
        GameRun.Until(() => GameRun.Screen().Contains(Anchor + "ArmamentTabPanel(Clone)/ArmamentStepPanel(Clone)\n"));
        Close(Anchor + "ArmamentTabPanel(Clone)/OnClose");
        // The meal tab: lunch is served and eating it fills the energy.
        Open("btnObjs_2", "AllRewardPackagePanel(Clone)");
        GameRun.Click(Anchor + "AllRewardPackagePanel(Clone)/foodButton");
        GameRun.Run(2);
        GameRun.Click(Anchor + "AllRewardPackagePanel(Clone)/LuxuryFoodPanel(Clone)/OnEat");
        GameRun.Until(() => PlayerInfo.GetInstance().GetPhysicalPower() == 110);
        Close(Anchor + "AllRewardPackagePanel(Clone)/closeObj");
    }

    [Fact]
    public void AchievementAndLevelGiftAreClaimed()
    {
        Open("OnLog", "HelpTabPanel(Clone)");
        string page = Anchor + "HelpTabPanel(Clone)/AchievePanel(Clone)/";
        int money = PlayerInfo.GetInstance().GetMoney();
        Assert.Contains(page + "uiGrid/AchieveItemPanel(Clone)/titleTrans label=\"Rich\"", GameRun.Screen());
        GameRun.Click(page + "uiGrid/AchieveItemPanel(Clone)/OnButtonDown");
        GameRun.Until(() => PlayerInfo.GetInstance().GetMoney() == money + 10);
        Close(page + "OnClose");
        // The level gifts up to the player's level wait in the reward package.
        Open("btnObjs_2", "AllRewardPackagePanel(Clone)");
        GameRun.Click(Anchor + "AllRewardPackagePanel(Clone)/levelRewardButton");
        GameRun.Run(2);
        string gift = Anchor + "AllRewardPackagePanel(Clone)/LevelRewardPanel(Clone)/uiGrid/LevelRewardListItem(Clone)/";
        int coin = PlayerInfo.GetInstance().GetCoin();
        GameRun.Click(gift + "buttonObj");
        GameRun.Until(() => PlayerInfo.GetInstance().GetCoin() == coin + 5000);
        Assert.Contains(gift + "button03LabelTrans label=\"Got reward\"", GameRun.Screen());
        GameRun.Click(Anchor + "AllRewardPackagePanel(Clone)/LevelRewardPanel(Clone)/uiGrid/LevelRewardListItem(Clone)#1/buttonObj"); // level 10's
        GameRun.Until(() => PlayerInfo.GetInstance().GetCoin() == coin + 5000 + 10000);
        Close(Anchor + "AllRewardPackagePanel(Clone)/closeObj");
        // The main task: "go" leads to the slot, a spin finishes it, and its claim (28000) brings the next task.
        Open("mainTaskButtonObj", "MainTaskPanel(Clone)");
        string task = Anchor + "MainTaskPanel(Clone)/";
        if (GameRun.Screen().Contains("Set sail[0/1]"))
        {
            GameRun.Click(task + "skipObj/OnSkip");
            GameRun.Until(() => GameRun.Screen().Contains(Anchor + "SlotPanel(Clone)/OnSpin\n"));
            GameRun.Click(Anchor + "SlotPanel(Clone)/OnSpin");
            GameRun.Until(() => MainTaskManager.GetInstance().GetMainTaskState() == MainTaskState.Finish);
            Ship();
            Open("mainTaskButtonObj", "MainTaskPanel(Clone)");
        }
        coin = PlayerInfo.GetInstance().GetCoin();
        GameRun.Click(task + "hasFinishObj/OnHunt");
        GameRun.Until(() => GameRun.Screen().Contains("Crew up[0/3]"));
        Assert.Equal(coin + 500, PlayerInfo.GetInstance().GetCoin());
        Close(task + "OnClose");
        // The task list: a new player's guide leads there, its last touch running command 30000.
        JobsATests.NewPlayerToShip();
        for (int step = 0; step < 3; step++)
        {
            GameRun.Click(Anchor + "GuideTalkPanel(Clone)/OnClose");
            GameRun.Run(1);
            GameRun.Click(Anchor + "GuideTouchPanel(Clone)/OnClickObject");
            GameRun.Run(2);
        }
        string row = Anchor + "TaskPanel(Clone)/uiGrid/TaskItem(Clone)/";
        GameRun.Until(() => GameRun.Screen().Contains(row + "contentTrans label=\"Clear Green Islands\""));
        Assert.False(GuideManager.GetInstance().IsWorking());
        // The row's reward is its coins (the config's addCoin); the close ends the list.
        Assert.Contains(row + "rewardTrans label=\" [15506c]800[-]\"\n" + row + "contentTrans label=\"Clear Green Islands\"", GameRun.Screen());
        // The top-task button claims the first row, the finished "Daily coin" (400 coins), not the second (500).
        coin = PlayerInfo.GetInstance().GetCoin();
        GameRun.Click(Anchor + "TaskPanel(Clone)/OnGetTopTask");
        GameRun.Until(() => PlayerInfo.GetInstance().GetCoin() != coin);
        Assert.Equal(coin + 400, PlayerInfo.GetInstance().GetCoin());
        GameRun.Click(Anchor + "TaskPanel(Clone)/OnClose");
        GameRun.Until(() => !GameRun.Screen().Contains(Anchor + "TaskPanel(Clone)"));
        // Job 79's first-pay gifts: this new player, who has paid nothing, is shown their HUD button (btnObjs_3).
        GameRun.ClosePanels();
        GameRun.Click(Hud + "btnObjs_3");
        GameRun.Until(() => GameRun.Screen().Contains(Anchor + "FirstPayPanel(Clone)/uiGrid/preItem(Clone)/numTrans label=\"2w\""));
        GameRun.Click(Anchor + "FirstPayPanel(Clone)/OnEnter");
        GameRun.Until(() => GameRun.Screen().Contains(Anchor + "ShopPanel(Clone)/itemsTable/0shopItem/priceTrans label=\"US$ 0.99\""));
        GameRun.ClosePanels();
        // Its promotion, offered for 12 hours from now (a non-payer): the cost button orders its good (302) and pays through
        // the store, which answers unpaid.
        GameRun.Click(Hud + "btnObjs_4");
        GameRun.Until(() => GameRun.Screen().Contains(Anchor + "NewPromotionPanel(Clone)/costBtnTrans label=\"US$ 1.99\""));
        GameRun.Click(Anchor + "NewPromotionPanel(Clone)/costBtnTrans");
        GameRun.Until(() => PhoneSDK.Calls.Contains("Pay order-1 promotion_1001 unpaid"));
        GameRun.ClosePanels();
        JobsATests.EmailLogin();
    }

    [Fact]
    public void SignInRewardAndFriendsEnergyAreClaimed()
    {
        Open("btnObjs_2", "AllRewardPackagePanel(Clone)");
        string page = Anchor + "AllRewardPackagePanel(Clone)/SignInTaskPanel(Clone)/";
        Assert.Contains(Anchor + "AllRewardPackagePanel(Clone)/tabs_0/title/label label=\"Sign in task\"", GameRun.Screen());
        int coin = PlayerInfo.GetInstance().GetCoin();
        Assert.Contains(page + "uiGrid/preObj(Clone)/rewardObj_0/preTaskRewardItem(Clone)/numTrans label=\"300\"", GameRun.Screen());
        GameRun.Click(page + "uiGrid/preObj(Clone)/OnHunt");
        GameRun.Until(() => PlayerInfo.GetInstance().GetCoin() == coin + 300);
        // The energy tab: a friend's energy, once received (22911), shows in the HUD.
        GameRun.Click(Anchor + "AllRewardPackagePanel(Clone)/receivePPButton");
        GameRun.Until(() => GameRun.Screen().Contains("ReceivePPPanel(Clone)/table/preObj(Clone)/nameTrans label=\"Grace O'Malley\""));
        GameRun.Click(Anchor + "AllRewardPackagePanel(Clone)/ReceivePPPanel(Clone)/table/preObj(Clone)#0/OnReceiveOnePP");
        GameRun.Until(() => GameRun.Screen().Contains(Hud + "powerText label=\"85/100\""));
        Close(Anchor + "AllRewardPackagePanel(Clone)/closeObj");
    }

    // The reward package's bell tab: its ring button (20013) pays the bell's coins and starts its countdown.
    [Fact]
    public void BellIsRungFromTheRewardPackage()
    {
        Open("btnObjs_2", "AllRewardPackagePanel(Clone)");
        GameRun.Click(Anchor + "AllRewardPackagePanel(Clone)/clickClockButton");
        GameRun.Run(2);
        int coin = PlayerInfo.GetInstance().GetCoin();
        GameRun.Click(Anchor + "AllRewardPackagePanel(Clone)/ClickClockPanel(Clone)/OnClick");
        GameRun.Until(() => PlayerInfo.GetInstance().GetCoin() == coin + 300);
        Assert.Contains("ClickClockPanel(Clone)/notClickObj", GameRun.Screen());
        Close(Anchor + "AllRewardPackagePanel(Clone)/closeObj");
    }

    // The developer build's cheat panel (isDebugMode), from the cheat button that its HUD shows (built at the next login):
    // its add-coin button sends command 40.
    [Fact]
    public void CheatPanelAddsCoins()
    {
        SystemConstant.DEVELOP_MODE = true;
        try
        {
            GameRun.Login();
            Ship();
            GameRun.Click(Hud + "cheatButtonObj");
            GameRun.Run(1);
            int coin = PlayerInfo.GetInstance().GetCoin();
            GameRun.Click(Anchor + "CheatPanel(Clone)/OnAddCoin");
            GameRun.Until(() => PlayerInfo.GetInstance().GetCoin() == coin + 10000);
            Close(Anchor + "CheatPanel(Clone)/OnClose");
        }
        finally { SystemConstant.DEVELOP_MODE = false; }
    }

    [Fact]
    public void EventListOpensPayEventAndGoJumps()
    {
        Open("OnWonAct", "WonderfulActivityPanel(Clone)");
        string page = Anchor + "WonderfulActivityPanel(Clone)/PayActivityPanel(Clone)/";
        Assert.Contains(page + "uiGrid/PayActivityItem(Clone)/lbTile label=\"Top-up rewards\"", GameRun.Screen());
        GameRun.Click(page + "uiGrid/PayActivityItem(Clone)/OnButtonDown");
        string payEvent = Anchor + "PayEventPanel(Clone)/";
        GameRun.Until(() => GameRun.Screen().Contains(payEvent + "titleLabelTrans label=\"Top-up rewards\""));
        Assert.Contains(payEvent + "uiGrid/PayEventListItem(Clone)/slotObjs_0/numTrans label=\"1w\"", GameRun.Screen());
        Assert.Contains(payEvent + "totalValueTrans label=\"120 diamonds\"", GameRun.Screen());
        // "Go" leads to the shop.
        GameRun.Click(payEvent + "OnPay");
        GameRun.Until(() => GameRun.Screen().Contains(Anchor + "ShopPanel(Clone)\n"));
        GameRun.ClosePanels();
        // The link event opens its page; the world top-up rank (event 39) has the rank button, whose page lists its rows.
        Open("OnWonAct", "WonderfulActivityPanel(Clone)");
        Assert.Contains(page + "uiGrid/PayActivityItem(Clone)/lbTile label=\"Captain's festival\"", GameRun.Screen());
        GameRun.Click(page + "uiGrid/PayActivityItem(Clone)#2/OnButtonDown");
        GameRun.Until(() => UniWebView.LoadedUrls.Contains("https://example.com/festival"));
        GameRun.ClosePanels();
        Open("OnWonAct", "WonderfulActivityPanel(Clone)");
        GameRun.Click(page + "uiGrid/PayActivityItem(Clone)#3/OnButtonDown");
        GameRun.Until(() => GameRun.Screen().Contains(payEvent + "titleLabelTrans label=\"World top-up rank\""));
        Assert.Contains(payEvent + "uiGrid/PayEventListItem(Clone)/titleTrans label=\"Top-up rank\"", GameRun.Screen());
        GameRun.Click(payEvent + "objBtnRank");
        string rank = Anchor + "PayWorldRankPanel(Clone)/";
        GameRun.Until(() => GameRun.Screen().Contains(rank + "podiumRankListItems_0/nameText label=\"Grace O'Malley\""));
        Assert.Contains(rank + "grid/preRankListItem(Clone)/nameText label=\"Anne Bonny\"", GameRun.Screen());
        GameRun.ClosePanels();
    }

    [Fact]
    public void GiftIsClaimed()
    {
        Open("btnObjs_0", "GiftPanel(Clone)");
        int coin = PlayerInfo.GetInstance().GetCoin();
        Assert.Contains("label=\"Welcome gift\"", GameRun.Screen());
        Assert.Contains(Anchor + "GiftPanel(Clone)/titleLabel/label label=\"Gift reward\"", GameRun.Screen());
        GameRun.Click(Anchor + "GiftPanel(Clone)/endlessList/itemPrefab/OnButtonDown");
        GameRun.Until(() => !GameRun.Screen().Contains("label=\"Welcome gift\""));
        Assert.Contains("label=\"Daily diamonds\"", GameRun.Screen());
        Assert.Equal(coin + 5000, PlayerInfo.GetInstance().GetCoin());
        int money = PlayerInfo.GetInstance().GetMoney();
        GameRun.Click(Anchor + "GiftPanel(Clone)/endlessList/itemPrefab/OnButtonDown"); // the diamonds gift
        GameRun.Until(() => PlayerInfo.GetInstance().GetMoney() == money + 20);
        // The refresh lists what the server answers (21800: both gifts again).
        GameRun.Click(Anchor + "GiftPanel(Clone)/OnRequset");
        GameRun.Until(() => GameRun.Screen().Contains("label=\"Welcome gift\""));
        Assert.Contains("label=\"Daily diamonds\"", GameRun.Screen());
        Assert.DoesNotContain("NoDataPanel", GameRun.Screen());
        Close(Anchor + "GiftPanel(Clone)/OnClose");
    }

    [Fact]
    public void CdKeyIsRedeemed()
    {
        Open("OnOption", "VelneviaOptionPanel(Clone)");
        string option = Anchor + "VelneviaOptionPanel(Clone)/";
        Assert.Contains(option + "itemObjs_1/Label label=\"Gift code\"", GameRun.Screen());
        GameRun.Click(option + "OnItemB");
        GameRun.Run(1);
        string cdKey = Anchor + "InputCDKeyPanel(Clone)/";
        // With no code typed, the panel's own check answers; a typed code is redeemed (21803) with the success tip.
        GameRun.Click(cdKey + "OnConfirm");
        Assert.Contains("WeakTipPanel(Clone)/labelTrans label=\"Input cd key tip\"", GameRun.Screen());
        Assert.Null(TouchScreen.Type(cdKey + "nameUIInput", "CAPTAIN2026"));
        GameRun.Click(cdKey + "OnConfirm");
        GameRun.Until(() => GameRun.Screen().Contains("WeakTipPanel(Clone)/labelTrans label=\"Cd key exchange success\""));
        GameRun.Until(() => !GameRun.Screen().Contains(cdKey));
        GameRun.Run(1);
        Close(option + "OnClose");
    }

    [Fact]
    public void ShopPurchaseComesBackUnpaid()
    {
        Open("OnShop", "ShopPanel(Clone)");
        int money = PlayerInfo.GetInstance().GetMoney();
        string item = Anchor + "ShopPanel(Clone)/itemsTable/0shopItem/";
        Assert.Contains(item + "priceTrans label=\"US$ 0.99\"", GameRun.Screen());
        // The gift's text, laid out by BJLabel in runs that its measuring label fits.
        Assert.Contains(item + "giveHtmlObj/mountObj/preLb label=\"+60 diamonds\"", GameRun.Screen());
        GameRun.Click(item + "OnButtonDown");
        GameRun.Until(() => PhoneSDK.Calls.Contains("Pay order-1 diamonds_60 unpaid"));
        GameRun.Run(2);
        Assert.DoesNotContain("ShopPanel(Clone)", GameRun.Screen());
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
        Assert.Equal(money, PlayerInfo.GetInstance().GetMoney());
    }

    [Fact]
    public void FirstPayHiddenFromAPayerAndDiscountBoughtWithDiamonds()
    {
        // This paid player's HUD hides its first-pay button (btnObjs_3; a new player's opens the gifts, in job 74's test),
        // and the first pay has no other button.
        Ship();
        Assert.Null(TouchScreen.Find(Hud + "btnObjs_3"));
        Assert.Null(TouchScreen.Find(Hud + "OnFirstPay"));
        // The discount is on (operate_promotion): its HUD button (btnObjs_6) opens it. The second offer costs more
        // diamonds than the player holds; the first is bought.
        Open("btnObjs_6", "DiscountPromotionPanel(Clone)");
        string panel = Anchor + "DiscountPromotionPanel(Clone)/";
        int money = PlayerInfo.GetInstance().GetMoney();
        GameRun.Until(() => GameRun.Screen().Contains(panel + "uiGuid/DiscountPromotionItem(Clone)/costBtnTrans label=\"500\""));
        GameRun.Click(panel + "OnRight");
        GameRun.Run(1);
        GameRun.Click(panel + "uiGuid/DiscountPromotionItem(Clone)/OnBuy");
        GameRun.Run(0.3f);
        Assert.Contains("WeakTipPanel(Clone)/labelTrans label=\"Basic no enough money\"", GameRun.Screen());
        GameRun.Click(panel + "OnLeft");
        GameRun.Run(1);
        GameRun.Click(panel + "uiGuid/DiscountPromotionItem(Clone)/OnBuy");
        GameRun.Until(() => PlayerInfo.GetInstance().GetMoney() == money - 100);
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void HelpListsEachRowOnceAndCloses()
    {
        Ship();
        GameRun.Click(Hud + "OnHelp");
        GameRun.Run(1);
        string screen = GameRun.Screen();
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "contentTrans label=\"Assistant item daily fish\""));
        GameRun.Click("HelpPanel(Clone)/closeBtn");
        GameRun.Run(1);
        Assert.DoesNotContain("HelpPanel(Clone)", GameRun.Screen());
        // The metallurgy panel's "?" (from the sea chart) opens its own contextual help.
        Open("OnNavigation", "NavigationPanel(Clone)");
        GameRun.Click(Anchor + "NavigationPanel(Clone)/OnMetall");
        GameRun.Click(Anchor + "MetalluryTabPanel(Clone)/OnHelp");
        GameRun.Run(1);
        string help = Anchor + "WidgetHelperPanel(Clone)/";
        Assert.Contains(help + "lbTitle label=\"[eea642]Metallurgy[-]\"", GameRun.Screen());
        Assert.Contains(help + "uiTable/WidgetHelperItem(Clone)/lbContent label=\"[d1c1b8]Melt an item of your bag down into elements.[-]\\n\"", GameRun.Screen());
        GameRun.ClosePanels();
    }

    [Fact]
    public void OptionsOpenSupportAndSwitchLanguage()
    {
        Open("OnOption", "VelneviaOptionPanel(Clone)");
        string option = Anchor + "VelneviaOptionPanel(Clone)/";
        Assert.Contains(option + "timeLabel label=\"Game time: ", GameRun.Screen());
        // The like item asks the server once (22801) before its link opens.
        GameRun.Click(option + "OnItemD");
        GameRun.Until(() => PlayerInfo.GetInstance().IsAppLike());
        GameRun.ClosePanels();
        Open("OnOption", "VelneviaOptionPanel(Clone)");
        GameRun.Click(option + "OnItemC");
        GameRun.Until(() => UniWebView.LoadedUrls.Exists(u => u.StartsWith("https://example.com/support?game=")));
        GameRun.Until(() => TouchScreen.Find(Anchor + "WebPanel(Clone)") != null && TouchScreen.Find(Anchor + "WebPanel(Clone)/loadLab_") == null); // loaded
        Assert.True(TouchScreen.Find(Anchor + "WebPanel(Clone)").GetComponent<UniWebView>().visible);
        GameRun.Click(Anchor + "WebPanel(Clone)/OnClose");
        GameRun.ClosePanels();
        // Spanish, then back: each choice logs out and the login screen speaks it.
        foreach (string[] choice in new[] { new[] { "1", "Usuario", "Entrar al juego" }, new[] { "0", "User", "Enter game start btn" } })
        {
            Open("OnOption", "VelneviaOptionPanel(Clone)");
            GameRun.Click(option + "OnItemA");
            GameRun.Run(1);
            string list = Anchor + "SelectLanguagePanel(Clone)/";
            Assert.Contains(list + "uiTab/SelectLanguageItemPanel(Clone)/nameTrans label=\"Español\"", GameRun.Screen());
            GameRun.Click(list + "uiTab/SelectLanguageItemPanel(Clone)#" + choice[0] + "/OnButtonDown");
            GameRun.Click(list + "OnSure");
            GameRun.Until(() => GameRun.Screen().Contains("EnterGamePanel/nameLabelTrans label=\"" + choice[1] + "\""), 60);
            Assert.Contains("EnterGamePanel/startGameLabel/label label=\"" + choice[2] + "\"", GameRun.Screen());
            Assert.DoesNotContain("Lab/label label=\"btn_", GameRun.Screen()); // the language buttons read their rows
        }
    }
}
