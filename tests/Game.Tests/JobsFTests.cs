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

    static bool Shows(string path)
    {
        foreach (string line in GameRun.Screen().Split('\n')) if (line == path || line.StartsWith(path + " ")) return true;
        return false;
    }

    [Fact]
    public void Job64ArmamentReinforce()
    {
        string level = Open("OnArmament", "ArmamentTabPanel") + "ArmamentLevelPanel(Clone)/";
        Assert.Contains(level + "nameTrans label=\"Cannons \"", GameRun.Screen());
        GameRun.Click(level + "OnReinforce");
        GameRun.Run(2);
        Assert.Contains(level + "levelTrans label=\"+3\"", GameRun.Screen());
        GameRun.Click(level + "uiGrid/preArmamentItemObj(Clone)#1/OnButtonDown");
        GameRun.Run(1);
        GameRun.Click(level + "OnReinforce");
        GameRun.Run(2);
        Assert.Contains(level + "nameTrans label=\"Hull plating \"", GameRun.Screen());
        Assert.Contains(level + "levelTrans label=\"+2\"", GameRun.Screen());
        GameRun.Click(Anchor + "ArmamentTabPanel(Clone)/OnClose");
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void Job71StoreBuy()
    {
        string store = Open("OnShop", "StoreTabPanel") + "StorePanel(Clone)/";
        string item = store + "uiStoreTable/preObj(Clone)/";
        Assert.Contains(item + "nameTrans label=\"Reinforce stone [34e23c]x2[-]\"", GameRun.Screen());
        GameRun.Click(item + "OnBuy");
        GameRun.Run(2);
        Assert.Contains(item + "boughtLabelTrans label=\"Has bought\"", GameRun.Screen());
        Assert.Contains(store + "uiTradeTable/preStoreInfoItem(Clone)/nameTrans label=\"Captain Flint bought Reinforce stone\"", GameRun.Screen());
        int coin = PlayerInfo.GetInstance().GetCoin();
        GameRun.Click(store + "uiStoreTable/preObj(Clone)#1/OnBuy");
        GameRun.Run(2);
        Assert.Equal(coin - 1500, PlayerInfo.GetInstance().GetCoin());
        Assert.Contains(store + "uiTradeTable/preStoreInfoItem(Clone)/nameTrans label=\"Captain Flint bought Step stone\"", GameRun.Screen());
        GameRun.Click(Anchor + "StoreTabPanel(Clone)/closeObj");
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void Job69PetHatch()
    {
        string egg = Open("OnPet", "PetPanel") + "pageOffset/PetHatchPanel/petEggControllers_0";
        Assert.Contains(egg + "/titleLabel label=\"Pet egg\"", GameRun.Screen());
        GameRun.Click(egg);
        GameRun.Run(4);
        Assert.Contains("SharePetPanel(Clone)/titleTrans label=\"You got Parrot!\"", GameRun.Screen());
        GameRun.Click(Anchor + "SharePetPanel(Clone)/OnClose");
        GameRun.Run(2);
        // The pet panel's close button (its End), as the prefab wires it.
        GameRun.ClosePanels();
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void Job67WarshipEquip()
    {
        string tabs = Open("OnCarpenter", "WarShipTabsPanel"), ship = tabs + "WarShipPanelController/";
        Assert.Contains(ship + "shipName label=\"Black Pearl\"", GameRun.Screen());
        GameRun.Click(tabs + "shipGrid/preShipItem#1/OnSelected");
        GameRun.Run(2);
        Assert.Contains(ship + "shipUseState label=\"Ship not use\"", GameRun.Screen());
        GameRun.Click(ship + "useOrBuyButton");
        GameRun.Run(2);
        Assert.Contains(ship + "shipName label=\"Royal Fortune\"", GameRun.Screen());
        Assert.Contains(ship + "shipUseState label=\"Ship is using\"", GameRun.Screen());
        GameRun.Click(tabs + "OnClose");
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void Job72SlotSpin()
    {
        string slot = Open("OnCasinoIcon", "SlotPanel");
        Assert.Contains(slot + "rewardsContainer/preRewardItem(Clone)/scoreLabel label=\"x100\"", GameRun.Screen());
        Assert.True(Shows(slot + "freeObj"));
        GameRun.Click(slot + "OnSpin");
        GameRun.Run(8);
        // The free spin is used up: the spin's cost in coins shows instead.
        Assert.False(Shows(slot + "freeObj"));
        Assert.True(Shows(slot + "coinObj"));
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
        GameRun.Click(artifact + "fumoBtnObj");
        GameRun.Run(3);
        Assert.Contains(artifact + "propView/attackTxt label=\"[7cd43b]+25[-]\"", GameRun.Screen());
        Assert.True(Shows(artifact + "energyBall/1/full"));
        GameRun.Click(artifact + "closeBtn");
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void Job70MetallBag()
    {
        string metall = Open("OnMetall", "MetalluryTabPanel");
        // The decompose page lists the bag: the reinforce stones among them.
        string bag = metall + "ElementPanel(Clone)/uiTable/preItem(Clone)/mountObj/preBagItem(Clone)/";
        Assert.Contains(bag + "itemIconTrans sprite=100\n", GameRun.Screen());
        GameRun.Click(metall + "closeObj");
        GameRun.Run(2);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void Job68TailorClothes()
    {
        string cloth = Open("OnTailor", "NewSuitPanel") + "WarshipClothPanel(Clone)/";
        // The outfits on sale, the first one selected with its price in blueprints or diamonds.
        Assert.Contains(cloth + "uiGrid/ShipClothItem(Clone)/shipClothTrans sprite=2", GameRun.Screen());
        Assert.Contains(cloth + "designNumTrans label=\"0/50\"", GameRun.Screen());
        Assert.Contains(cloth + "useOrBuyLabel label=\"Build\"", GameRun.Screen());
        GameRun.Click(Anchor + "NewSuitPanel(Clone)/closeObj");
        GameRun.Run(2);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }

    [Fact]
    public void Job65CrystalsFromTheCannonCabin()
    {
        GameRun.Ship();
        if (!HTSceneManager.GetInstance().IsShipInside()) GameRun.Click(Anchor + "BaseUIPanel/OnExtend");
        GameRun.Until(() => !HTSceneManager.GetInstance().IsLoadingSubScene() && CabinManager.GetInstance().IsLoaded());
        // A tap on the cannon cabin, as CabinCamera.GameSelect delivers it.
        UnityEngine.GameObject cabin = CabinManager.GetInstance().GetCabin(301).gameObject;
        CabinManager.GetInstance().activeCabin = cabin;
        cabin.SendMessage("Select");
        GameRun.Run(2);
        GameRun.Click(Anchor + "MilitaryCabinPanel(Clone)/OnExtraInfo");
        GameRun.Run(3);
        Assert.Contains(Anchor + "CrystalTabPanel(Clone)/firstObj/Label label=\"Crystal inlay\"", GameRun.Screen());
        GameRun.Click(Anchor + "CrystalTabPanel(Clone)/OnClose");
        GameRun.Run(1);
        Assert.Equal(1, UIManager.GetInstance().GetUICount());
    }
}
