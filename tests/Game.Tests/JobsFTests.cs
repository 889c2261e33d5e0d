using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Section F jobs (ship, equipment, pets, production), each run from the ship screen as a user does.
public class JobsFTests
{
    const string Anchor = "UI Root/anchor/";

    // Opens a feature from the sea chart and gives the path of its panel.
    static string Open(string button, string panel)
    {
        GameRun.Ship();
        GameRun.Click(Anchor + "BaseUIPanel/OnNavigation");
        GameRun.Click(Anchor + "NavigationPanel(Clone)/" + button);
        GameRun.Run(3);
        return Anchor + panel + "(Clone)/";
    }

    static string Label(string path) => Regex.Match(GameRun.Screen(), "^" + Regex.Escape(path) + " label=\"([^\"]*)\"", RegexOptions.Multiline).Groups[1].Value;

    // The buy panel's confirm; once charged, the share panel that shows the bought ship is closed.
    static void ConfirmBuy(System.Func<bool> charged)
    {
        GameRun.Click(Anchor + "preBuyPanel(Clone)/OnBuy");
        GameRun.Until(charged);
        GameRun.Run(3);
        GameRun.Click(Anchor + "ShipSharePanel(Clone)/OnClose");
    }

    static bool Shows(string path)
    {
        foreach (string line in GameRun.Screen().Split('\n')) if (line == path || line.StartsWith(path + " ")) return true;
        return false;
    }

    [Fact]
    public void Job64ArmamentReinforceAndStepUp()
    {
        string level = Open("OnArmament", "ArmamentTabPanel") + "ArmamentLevelPanel(Clone)/";
        Assert.Contains(level + "nameTrans label=\"Cannons \"", GameRun.Screen());
        GameRun.Click(level + "OnReinforce");
        GameRun.Until(() => Label(level + "levelTrans") == "+3");
        // The second item reinforced shows its own next level.
        GameRun.Click(level + "uiGrid/preArmamentItemObj(Clone)#1/OnButtonDown");
        GameRun.Run(1);
        Assert.Contains(level + "nameTrans label=\"Hull plating \"", GameRun.Screen());
        GameRun.Click(level + "OnReinforce");
        GameRun.Until(() => Label(level + "levelTrans") == "+2");
        GameRun.Run(2);
        // The step tab's own button; the step-up (22401) takes a step stone and starts the item's next step at level 1.
        string step = Anchor + "ArmamentTabPanel(Clone)/ArmamentStepPanel(Clone)/";
        GameRun.Click(Anchor + "ArmamentTabPanel(Clone)/stepObj");
        GameRun.Run(1);
        Assert.Contains(step + "stepButtonTrans label=\"Step up\"", GameRun.Screen());
        int stones = KnapsackManager.GetInstance().GetItemNum(KnapsackType.StepStone1);
        GameRun.Click(step + "OnMoveStep");
        GameRun.Until(() => Label(step + "levelTrans") == "+1");
        Assert.Equal(stones - 1, KnapsackManager.GetInstance().GetItemNum(KnapsackType.StepStone1));
        GameRun.Run(2);
        GameRun.Click(Anchor + "ArmamentTabPanel(Clone)/OnClose");
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void Job71StoreBuyAndRefresh()
    {
        string store = Open("OnShop", "StoreTabPanel") + "StorePanel(Clone)/";
        string item = store + "uiStoreTable/preObj(Clone)/";
        Assert.Contains(item + "nameTrans label=\"Exp small book [34e23c]x2[-]\"", GameRun.Screen());
        GameRun.Click(item + "buyButtonObj");
        GameRun.Until(() => GameRun.Screen().Contains(item + "boughtLabelTrans label=\"Has bought\""));
        // A bought good's buy button is gone.
        Assert.StartsWith("no active object", TouchScreen.Click(store + "uiStoreTable/preObj(Clone)#0/buyButtonObj"));
        // The second good is charged and logged as itself.
        int coin = PlayerInfo.GetInstance().GetCoin();
        GameRun.Click(store + "uiStoreTable/preObj(Clone)#1/buyButtonObj");
        GameRun.Until(() => PlayerInfo.GetInstance().GetCoin() == coin - 1500);
        Assert.Contains(" bought Exp large book\"", GameRun.Screen());
        // A paid refresh brings new goods and counts itself.
        int money = PlayerInfo.GetInstance().GetMoney();
        GameRun.Click(store + "OnRefresh");
        GameRun.Run(1);
        GameRun.Click(Anchor + "UIMoneyConfirmPanel(Clone)/OnConfirm");
        GameRun.Until(() => GameRun.Screen().Contains(item + "nameTrans label=\"Exp large book [34e23c]x2[-]\""));
        Assert.Equal(money - 10, PlayerInfo.GetInstance().GetMoney());
        Assert.Equal(1, PlayerInfo.GetInstance().GetRefreshStoreCount());
        // A refreshed good is charged its shown price.
        coin = PlayerInfo.GetInstance().GetCoin();
        int price = int.Parse(Label(item + "priceTrans"));
        GameRun.Click(item + "buyButtonObj");
        GameRun.Until(() => PlayerInfo.GetInstance().GetCoin() == coin - price);
        // The second refresh takes the next price: 20 diamonds.
        money = PlayerInfo.GetInstance().GetMoney();
        GameRun.Click(store + "OnRefresh");
        GameRun.Run(1);
        GameRun.Click(Anchor + "UIMoneyConfirmPanel(Clone)/OnConfirm");
        GameRun.Until(() => PlayerInfo.GetInstance().GetMoney() == money - 20);
        GameRun.Click(Anchor + "StoreTabPanel(Clone)/closeObj");
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void Job69PetHatchFightAndStarUp()
    {
        string egg = Open("OnPet", "PetPanel") + "pageOffset/PetHatchPanel/petEggControllers_0/";
        int eggs = int.Parse(Label(egg + "countLabel").TrimStart('x'));
        // Two eggs hatch (23400), each one fewer in the bag.
        for (int i = 1; i <= 2; i++)
        {
            GameRun.Click(egg.TrimEnd('/'));
            GameRun.Until(() => GameRun.Screen().Contains("SharePetPanel(Clone)/titleTrans label=\"You got Parrot!\""));
            Assert.Equal("x" + (eggs - i), Label(egg + "countLabel"));
            GameRun.Run(3);
            GameRun.Click(Anchor + "SharePetPanel(Clone)/OnClose");
            GameRun.Run(3);
        }
        // The pet page's info page: its button sets the pet to fight or rest (23405).
        string pets = Anchor + "PetPanel(Clone)/pageOffset/PetOptionPanel/", info = pets + "petPages__0/";
        GameRun.Click(Anchor + "PetPanel(Clone)/OnPet");
        GameRun.Run(2);
        string fight = Label(info + "fightLabel");
        GameRun.Click(info + "OnRequest");
        GameRun.Until(() => Label(info + "fightLabel") != fight);
        // The train page opens the training panel: attack picked, one general training (23402, 1000 coins) is shown.
        GameRun.Click(pets + "OnTrain");
        GameRun.Click(pets + "petPages__1/OnGoTrainPage");
        GameRun.Run(1);
        int coin = PlayerInfo.GetInstance().GetCoin();
        GameRun.Click(Anchor + "PetTrainPanel(Clone)/propSelectBtnObjs_0");
        GameRun.Click(Anchor + "PetTrainPanel(Clone)/OnTrain");
        GameRun.Until(() => GameRun.Screen().Contains("PetOnTrainingPanel(Clone)/itemParentObj/preSpecialPetTrainItem(Clone)/propAddNum_0 label=\"(12)\""));
        Assert.Equal(coin - 1000, PlayerInfo.GetInstance().GetCoin());
        GameRun.Click(Anchor + "PetOnTrainingPanel(Clone)/OnClose");
        GameRun.Click(pets + "OnInfo");
        GameRun.Until(() => Label(info + "trainLabels_0") == "+ 12");
        // The star-up page: the other parrot is given up for a second star (23404).
        GameRun.Click(pets + "OnStarUp");
        GameRun.Click(pets + "petPages__2/OnGoStarUpPage");
        GameRun.Run(1);
        GameRun.Click(Anchor + "PetUpStarPanel(Clone)/uiGrid/PetOptionItem/OnSelectItem");
        GameRun.Click(Anchor + "PetUpStarPanel(Clone)/OnStarUp");
        GameRun.Until(() => Shows(pets + "starNode/PetStar2"));
        Assert.Single(PetManager.GetInstance().GetPets());
        // The pet panel has no close button: the back key closes it.
        GameRun.ClosePanels();
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void Job67WarshipBuiltAndDisassembled()
    {
        string tabs = Open("OnCarpenter", "WarShipTabsPanel"), ship = tabs + "WarShipPanelController/";
        Assert.Equal("Ship build", Label(tabs + "buildLB/label"));
        // The warship (id over 100) is bought with coins; then the build and disassembly tabs open.
        int coin = PlayerInfo.GetInstance().GetCoin();
        GameRun.Click(tabs + "shipGrid/preShipItem#3/OnSelected");
        GameRun.Run(2);
        GameRun.Click(ship + "useOrBuyButton");
        GameRun.Run(1);
        ConfirmBuy(() => PlayerInfo.GetInstance().GetCoin() == coin - 10000);
        GameRun.Run(1);
        GameRun.Click(tabs + "OnBuildShip");
        GameRun.Run(2);
        // A fill takes the first step's material (a reinforce stone).
        string build = tabs + "WarShipBuildController/";
        int stones = KnapsackManager.GetInstance().GetItemNum(KnapsackType.ExpBook1);
        GameRun.Click(build + "fillBtnObj");
        GameRun.Until(() => GameRun.Screen().Contains(build + "knapsackItemObjs_0/numTrans label=\"1/1\""));
        Assert.Equal(stones - 1, KnapsackManager.GetInstance().GetItemNum(KnapsackType.ExpBook1));
        GameRun.Click(tabs + "OnDisassemblyShip");
        GameRun.Run(2);
        GameRun.Click(tabs + "WarShipDisassemblyController/OnDisassembly");
        GameRun.Run(1);
        GameRun.Click(Anchor + "ConfirmDlg(Clone)/confirmBtn");
        GameRun.Until(() => PlayerInfo.GetInstance().GetCoin() == coin - 11000);
        GameRun.Click(tabs + "OnClose");
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void Job72SlotSpinAndExchange()
    {
        string slot = Open("OnCasinoIcon", "SlotPanel");
        Assert.Contains(slot + "rewardsContainer/preRewardItem(Clone)/scoreLabel label=\"x100\"", GameRun.Screen());
        // No free spin is left: each spin costs its price times the bet (x1, then x5 by its own button) and wins 1000 coins
        // and 100 score.
        int coin = PlayerInfo.GetInstance().GetCoin(), score = PlayerInfo.GetInstance().GetSlotScore();
        for (int i = 1; i <= 2; i++)
        {
            if (i == 2) GameRun.Click(slot + "scalePairs_2/scaleObject");
            Assert.Equal("Play fee: " + (i == 2 ? 5 : 1) * GlobalConfigManager.CostCoinOfSlotMachine + " coins", Label(slot + "costCoinTxt/label"));
            GameRun.Click(slot + "OnSpin");
            GameRun.Until(() => PlayerInfo.GetInstance().GetSlotScore() == score + 100 * i);
            GameRun.Run(8);
        }
        Assert.Equal(coin + 2000 - 6 * GlobalConfigManager.CostCoinOfSlotMachine, PlayerInfo.GetInstance().GetCoin());
        // Each exchange costs 100 score, until the code's own check refuses one.
        GameRun.Click(slot + "OnExchange");
        GameRun.Run(3);
        string exchange = Anchor + "SlotExchangePanel(Clone)/";
        for (int left = score + 100; left >= 0; left -= 100)
        {
            GameRun.Click(exchange + "exchangeTable/preSlotExchangeItem(Clone)/OnExchange");
            GameRun.Until(() => GameRun.Screen().Contains(exchange + "scoreLabel label=\"" + left + "\""));
        }
        GameRun.Click(exchange + "exchangeTable/preSlotExchangeItem(Clone)/OnExchange");
        GameRun.Run(0.3f);
        Assert.Contains("WeakTipPanel(Clone)/labelTrans label=\"Slot exchange no enough score\"", GameRun.Screen());
        GameRun.Click(exchange + "OnClose");
        GameRun.Run(1);
        GameRun.Click(slot + "OnClose");
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void Job66ArtifactFill()
    {
        string artifact = Open("OnArtifact", "ArtifactPanel");
        Assert.Contains(artifact + "propView/nameLevelTxt label=\"Trident Lv.2\"", GameRun.Screen());
        Assert.Contains(artifact + "propView/attackTxt label=\"[7cd43b]+15[-]\"", GameRun.Screen());
        // Using a stone while holding none: the panel's own check refuses it.
        GameRun.Click(artifact + "OnKnapsack");
        GameRun.Until(() => GameRun.Screen().Contains("WeakTipPanel(Clone)/labelTrans label=\"Artifact stone not enough\""));
        GameRun.Click(artifact + "fumoBtnObj");
        GameRun.Run(3);
        Assert.Contains(artifact + "propView/attackTxt label=\"[7cd43b]+25[-]\"", GameRun.Screen());
        Assert.True(Shows(artifact + "energyBall/1/full"));
        // The level's last ball (26000, ball 7) levels the artifact up.
        for (int ball = 2; ball <= 6; ball++)
        {
            GameRun.Click(artifact + "fumoBtnObj");
            GameRun.Until(() => Shows(artifact + "energyBall/" + ball + "/full"));
        }
        GameRun.Click(artifact + "fumoBtnObj");
        GameRun.Until(() => GameRun.Screen().Contains(artifact + "propView/nameLevelTxt label=\"Trident Lv.3\""));
        // The next artifact is locked at its price; unlocking it (26001) charges that price.
        GameRun.Click(artifact + "rightBtnObj");
        GameRun.Run(2);
        Assert.Contains(artifact + "propView/nameLevelTxt label=\"Compass of fate\"", GameRun.Screen());
        Assert.True(Shows(artifact + "propView/unlockObj")); // its unlock section, which the Trident's view hid
        Assert.Contains(artifact + "propView/slots_0/StoryRewardItem(Clone)/numTrans label=\"2000\"", GameRun.Screen());
        int coin = PlayerInfo.GetInstance().GetCoin();
        GameRun.Click(artifact + "lockBtnObj");
        GameRun.Until(() => GameRun.Screen().Contains(artifact + "propView/nameLevelTxt label=\"Compass of fate Lv.1\""));
        Assert.Equal(coin - 2000, PlayerInfo.GetInstance().GetCoin());
        // Its first ball costs the price shown, and leaves it at its level.
        Assert.Contains(artifact + "propView/slots_0/StoryRewardItem(Clone)/numTrans label=\"500\"", GameRun.Screen());
        GameRun.Click(artifact + "fumoBtnObj");
        GameRun.Until(() => PlayerInfo.GetInstance().GetCoin() == coin - 2000 - 500);
        GameRun.Run(1);
        Assert.True(Shows(artifact + "energyBall/1/full"));
        Assert.Contains(artifact + "propView/nameLevelTxt label=\"Compass of fate Lv.1\"", GameRun.Screen());
        GameRun.Click(artifact + "closeBtn");
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void Job70MetallDecomposeAndCompose()
    {
        string metall = Open("OnMetall", "MetalluryTabPanel");
        // The decompose page lists the bag: the reinforce stones among them.
        string page = metall + "ElementPanel(Clone)/", bag = page + "uiTable/preItem(Clone)/mountObj/preBagItem(Clone)/";
        Assert.Contains(bag + "itemIconTrans sprite=100\n", GameRun.Screen());
        // Decompose a reinforce stone (the entry with icon 100) into the first element (23701): the stone goes, the element comes.
        string[] icons = Regex.Matches(GameRun.Screen(), Regex.Escape(bag) + "itemIconTrans sprite=(\\S+)").Select(m => m.Groups[1].Value).ToArray();
        GameRun.Click(page + "uiTable/preItem(Clone)#" + System.Array.IndexOf(icons, "100") + "/OnBtnDown");
        string air = page + "elementsMountObj_0/preElement(Clone)/";
        GameRun.Click(air + "OnBtnDown");
        int count = int.Parse(Label(air + "numTxt")), stones = KnapsackManager.GetInstance().GetItemNum(KnapsackType.ExpBook1);
        GameRun.Click(page + "OnDecompose");
        GameRun.Until(() => Label(air + "numTxt") == (count + 1).ToString());
        Assert.Equal(stones - 1, KnapsackManager.GetInstance().GetItemNum(KnapsackType.ExpBook1));
        // The recipes' page: the locked recipe tells its unlock task and the progress (23703).
        GameRun.Click(metall + "tab_1");
        GameRun.Run(2);
        GameRun.Click(metall + "MetallCompPanel(Clone)/uiTable/1preItem(Clone)");
        string task = Label(Anchor + "MetallRecipeUnlockDetailPanel(Clone)/unlockTxt");
        Assert.Equal("Metall unlock intro", Label(Anchor + "MetallRecipeUnlockDetailPanel(Clone)/unlockLabel/label"));
        Assert.Equal("Compose it from the elements to get a ship model.", Label(Anchor + "MetallRecipeUnlockDetailPanel(Clone)/detailTxt"));
        GameRun.Click(Anchor + "MetallRecipeUnlockDetailPanel(Clone)/closeObj");
        // Compose the owned recipe (23702): it takes its elements, two of air among them.
        GameRun.Click(metall + "MetallCompPanel(Clone)/uiTable/0preItem(Clone)#0");
        GameRun.Run(1);
        GameRun.Click(metall + "MetallCompPanel(Clone)/OnComp");
        GameRun.Until(() => GameRun.Screen().Contains("WeakTipPanel(Clone)/labelTrans label=\"Metall comp success\""));
        Assert.Equal(count - 1, KnapsackManager.GetInstance().GetItemNum(KnapsackType.MetallAir));
        GameRun.Click(metall + "closeObj");
        GameRun.Run(2);
        // The task's progress is the Cannons' reinforce level before a reinforce (22400), and after it the level reached.
        string level = Open("OnArmament", "ArmamentTabPanel") + "ArmamentLevelPanel(Clone)/", before = Label(level + "levelTrans");
        GameRun.Click(level + "OnReinforce");
        GameRun.Until(() => Label(level + "levelTrans") != before);
        int reached = int.Parse(Label(level + "levelTrans").TrimStart('+'));
        Assert.Equal("Reinforce equipment to +5: " + (reached - 1) + "/5\\n", task);
        GameRun.Run(2);
        GameRun.Click(Anchor + "ArmamentTabPanel(Clone)/OnClose");
        GameRun.Run(1);
        Open("OnMetall", "MetalluryTabPanel");
        GameRun.Click(metall + "tab_1");
        GameRun.Run(2);
        GameRun.Click(metall + "MetallCompPanel(Clone)/uiTable/1preItem(Clone)");
        Assert.Equal("Reinforce equipment to +5: " + reached + "/5\\n", Label(Anchor + "MetallRecipeUnlockDetailPanel(Clone)/unlockTxt"));
        GameRun.Click(Anchor + "MetallRecipeUnlockDetailPanel(Clone)/closeObj");
        GameRun.Click(metall + "closeObj");
        GameRun.Run(2);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void Job68TailorOutfitAndSailLogo()
    {
        string cloth = Open("OnTailor", "NewSuitPanel") + "WarshipClothPanel(Clone)/";
        Assert.Contains(cloth + "designNumTrans label=\"0/50\"", GameRun.Screen());
        Assert.Contains(cloth + "activeTrans label=\"Outfits come from events, or buy them here.\"", GameRun.Screen());
        // The first outfit, bought with diamonds (23601), costs its 50 diamonds.
        int money = PlayerInfo.GetInstance().GetMoney();
        GameRun.Click(cloth + "OnMoney");
        GameRun.Click(cloth + "buyOrUseBtn");
        GameRun.Run(1);
        ConfirmBuy(() => PlayerInfo.GetInstance().GetMoney() == money - 50);
        // The sail-logo page lists the logos: the locked second one is bought (21705), then used in a colour of the palette (21706).
        GameRun.Click(Anchor + "NewSuitPanel(Clone)/tab_1");
        GameRun.Run(2);
        string logos = Anchor + "NewSuitPanel(Clone)/WarshipLogoPanel(Clone)/";
        GameRun.Click(logos + "container/preLogoItem#2");
        GameRun.Run(1);
        Assert.Contains(Anchor + "preBuyPanel(Clone)/htmlObject/mountObj/preLb label=\"Buy Sail logo for 20 ", GameRun.Screen()); // its name and price
        GameRun.Click(Anchor + "preBuyPanel(Clone)/OnBuy");
        GameRun.Until(() => PlayerInfo.GetInstance().GetMoney() == money - 70);
        GameRun.Run(1);
        GameRun.Click(logos + "container/preLogoItem#2");
        GameRun.Click(logos + "palette/colorIds_2");
        Assert.True(Shows(logos + "palette/colorIds_2/preColorUseFlag(Clone)"));
        GameRun.Click(logos + "equipBtnObj");
        GameRun.Until(() => GameRun.Screen().Contains("WeakTipPanel(Clone)/labelTrans label=\"Suit confirm use\""));
        Assert.Equal(2, WarShipManager.GetInstance().GetSelectedShipInfo().GetLogoId());
        // The third logo bought too, the reopened tailor still shows both bought logos unlocked (21705 answers every logo bought).
        GameRun.Click(logos + "container/preLogoItem#3");
        GameRun.Run(1);
        GameRun.Click(Anchor + "preBuyPanel(Clone)/OnBuy");
        GameRun.Until(() => PlayerInfo.GetInstance().GetMoney() == money - 90);
        GameRun.Run(1);
        GameRun.Click(Anchor + "NewSuitPanel(Clone)/closeObj");
        GameRun.Run(2);
        Open("OnTailor", "NewSuitPanel");
        GameRun.Click(Anchor + "NewSuitPanel(Clone)/tab_1");
        GameRun.Run(2);
        Assert.Contains(logos + "container/preLogoItem/logoSprite sprite=2\n", GameRun.Screen());
        Assert.DoesNotContain(logos + "container/preLogoItem/lockObj", GameRun.Screen());
        GameRun.Click(Anchor + "NewSuitPanel(Clone)/closeObj");
        // A friend's visit (22900, his own sailLogos) leaves them unlocked too.
        string social = Anchor + "MySocialTabPanel(Clone)/";
        GameRun.Ship();
        GameRun.Click(Anchor + "BaseUIPanel/OnFriend");
        GameRun.Run(2);
        GameRun.Click(social + "tab_1");
        GameRun.Until(() => Shows(social + "FriendPanel(Clone)/scroller/item_1/nameTrans"));
        GameRun.Click(social + "FriendPanel(Clone)/scroller/item_1/OnCommunionClick");
        GameRun.Click(social + "FriendPanel(Clone)/communionDialogObj/OnVisit");
        GameRun.Until(() => Shows(Anchor + "FriendPeepUIPanel/OnReturn"));
        GameRun.Run(2);
        GameRun.Click(Anchor + "FriendPeepUIPanel/OnReturn");
        GameRun.Until(() => Shows(social + "closeObj"));
        Open("OnTailor", "NewSuitPanel");
        GameRun.Click(Anchor + "NewSuitPanel(Clone)/tab_1");
        GameRun.Run(2);
        Assert.DoesNotContain(logos + "container/preLogoItem/lockObj", GameRun.Screen());
        GameRun.Click(Anchor + "NewSuitPanel(Clone)/closeObj");
        // A new login keeps them (20004's sailLogos).
        GameRun.Login();
        Open("OnTailor", "NewSuitPanel");
        GameRun.Click(Anchor + "NewSuitPanel(Clone)/tab_1");
        GameRun.Run(2);
        Assert.DoesNotContain(logos + "container/preLogoItem/lockObj", GameRun.Screen());
        GameRun.Click(Anchor + "NewSuitPanel(Clone)/closeObj");
        GameRun.Run(2);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void Job65CrystalsInlaidAndSynthesized()
    {
        GameRun.Ship();
        if (!HTSceneManager.GetInstance().IsShipInside()) GameRun.Click(Anchor + "BaseUIPanel/OnExtend");
        GameRun.Until(() => !HTSceneManager.GetInstance().IsLoadingSubScene() && CabinManager.GetInstance().IsLoaded());
        GameRun.Run(1);
        // A tap on the cannon cabin opens its panel; its crystal button opens the crystal panel on the inlay page.
        string cannon = "_ShipInside(Clone)/preCabinGroup(Clone)/Cannon_1(Clone)";
        GameRun.Until(() => TouchScreen.Find(cannon) != null);
        GameRun.Click(cannon);
        GameRun.Until(() => Shows(Anchor + "MilitaryCabinPanel(Clone)"));
        GameRun.Click(Anchor + "MilitaryCabinPanel(Clone)/OnExtraInfo");
        string tabs = Anchor + "CrystalTabPanel(Clone)/", inlay = tabs + "CrystalInlayPanel(Clone)/";
        GameRun.Until(() => Shows(inlay + "uiTable/CrystalInlayListItem(Clone)/numTrans"));
        // The crit crystal goes into the cabin's open slot (21109) and leaves the bag.
        int crit = KnapsackManager.GetInstance().GetItemNum(KnapsackType.CritCrystal1);
        GameRun.Click(inlay + "uiTable/CrystalInlayListItem(Clone)");
        GameRun.Until(() => Label(inlay + "uiTable/CrystalInlayListItem(Clone)/numTrans") == (crit - 1).ToString());
        Assert.Equal("+10", Label(inlay + "attrItems_0/Value"));
        // Three of the rest make one crystal of the next level, for the level's coins (21110).
        GameRun.Run(2);
        GameRun.Click(tabs + "secObj");
        string synthetic = tabs + "CrystalSyntheticPanel(Clone)/";
        GameRun.Until(() => Shows(synthetic + "uiGrid/CrystalSyntheticListItem(Clone)"));
        GameRun.Click(synthetic + "uiGrid/CrystalSyntheticListItem(Clone)/OnButtonDown");
        int coin = PlayerInfo.GetInstance().GetCoin();
        GameRun.Click(synthetic + "OnSynthetic");
        GameRun.Until(() => PlayerInfo.GetInstance().GetCoin() == coin - 100);
        Assert.Equal(crit - 4, KnapsackManager.GetInstance().GetItemNum(KnapsackType.CritCrystal1));
        Assert.Contains(synthetic + "uiGrid/CrystalSyntheticListItem(Clone)/lbName label=\"Crit crystal II\"", GameRun.Screen());
        GameRun.Run(3);
        GameRun.Click(tabs + "OnClose");
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }
}
