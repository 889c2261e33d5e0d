using System;
using UnityEngine.StandIn;
using Xunit;

// Section D (player profile and social), each job run from the ship screen as a user does.
public class JobsDTests
{
    const string User = "UI Root/anchor/UserInfoPanel(Clone)/";
    const string Social = "UI Root/anchor/MySocialTabPanel(Clone)/";

    static void Open(string button) { GameRun.Ship(); GameRun.Click("UI Root/anchor/BaseUIPanel/" + button); GameRun.Run(2); }
    static void Shows(string text) { GameRun.Until(() => GameRun.Screen().Contains(text)); }
    static void Close(string path) { GameRun.Run(1); GameRun.Click(path); GameRun.Run(1); }

    [Fact] // 32
    public void UserInfoShowsThePlayersStats()
    {
        Open("OnUserInfo");
        Shows(User + "nameTrans label=\"" + PlayerInfo.GetInstance().GetUserName());
        // Its sub-panels: where the stats come from, and what they mean.
        GameRun.Click(User + "OnPropInfoPanel");
        Shows("BattleInfoCollectPanel(Clone)/container/preItem(Clone)/nameLabel label=\"Battle info base intro\"");
        Close("UI Root/anchor/BattleInfoCollectPanel(Clone)/OnBtnDown");
        GameRun.Click(User + "OnPropExplain");
        Shows("PropertyExplainPanel(Clone)/title label=\"Attributes\"");
        // Every attribute of the helper's table has its row, not only the last.
        Assert.Contains("The damage your ship takes before it sinks.", GameRun.Screen());
        Assert.Contains("The damage each of your shots deals.", GameRun.Screen());
        Close("UI Root/anchor/PropertyExplainPanel(Clone)/OnBtnDown");
        // The "Knapsack info" link opens the knapsack.
        GameRun.Click(User + "packageTrans");
        Shows("PackageInfoPanel(Clone)/uiTable/preInfoObj/nameLabel label=\"Crit crystal I\"");
        Close("UI Root/anchor/PackageInfoPanel(Clone)/OnClose");
        Close(User + "OnClose");
    }

    [Fact] // 33
    public void RenameTakesTheNewNameAfterTheServerAgrees()
    {
        Open("OnUserInfo");
        int money = PlayerInfo.GetInstance().GetMoney();
        GameRun.Click(User + "OnResetName");
        Assert.Null(TouchScreen.Type("UI Root/anchor/ResetNamePanel(Clone)/nameUIInput", "Blackbeard"));
        GameRun.Click("UI Root/anchor/ResetNamePanel(Clone)/OnConfirm");
        GameRun.Click("UI Root/anchor/UIMoneyConfirmPanel(Clone)/OnConfirm");
        Shows("BaseUIPanel/playerNameText label=\"Blackbeard\"");
        Assert.Equal(money - 100, PlayerInfo.GetInstance().GetMoney());
        Close(User + "OnClose");
    }

    [Fact] // 34: portrait 4 needs a sailor the player lacks (its detail opens); portrait 5 is bought (21703), then used (21704)
    public void IconSelectUsesTheChosenPortrait()
    {
        Open("OnUserInfo");
        GameRun.Click(User + "OnIconSelect");
        GameRun.Click("UI Root/anchor/IconSelectPanel(Clone)/dragPanel/4 4/OnSelectIcon");
        Shows("preDetailPanel_(Clone)/requireLabels1__0 label=\"Needs the sailor Calico Tom\"");
        Close("UI Root/anchor/preDetailPanel_(Clone)/OnClick");
        GameRun.Click("UI Root/anchor/IconSelectPanel(Clone)/dragPanel/5 5/OnSelectIcon");
        GameRun.Run(1);
        Shows("IconBuyPanel(Clone)/titleLabel/label label=\"Icon buy\"");
        GameRun.Click("UI Root/anchor/IconBuyPanel(Clone)/OnBuy");
        GameRun.Until(() => !GameRun.Screen().Contains("dragPanel/5 5/lockObj_"));
        GameRun.Click("UI Root/anchor/IconSelectPanel(Clone)/dragPanel/5 5/OnSelectIcon");
        Shows(User + "iconTrans sprite=player_icon_5");
        // After another portrait is used, the bought one is still owned: it is used again with no buy.
        GameRun.Click("UI Root/anchor/IconSelectPanel(Clone)/dragPanel/1 1/OnSelectIcon");
        Shows(User + "iconTrans sprite=player_icon_1");
        GameRun.Click("UI Root/anchor/IconSelectPanel(Clone)/dragPanel/5 5/OnSelectIcon");
        Shows(User + "iconTrans sprite=player_icon_5");
        Close("UI Root/anchor/IconSelectPanel(Clone)/OnClose");
        Close(User + "OnClose");
    }

    [Fact] // 35
    public void RanksListFameAndSocieties()
    {
        Open("OnUserInfo");
        GameRun.Click(User + "OnRank");
        Shows("ArenaRankPanel(Clone)/rankTrans label=\"Arena rank120\""); // the arena page's rank (21303 myRank)
        GameRun.Click("UI Root/anchor/RanksTabPanel(Clone)/tab_1");
        Shows("PirateRankPanel(Clone)/preRankListContainer/container_/preRankListItem(Clone)/coinTxt_ label=\"900\"");
        Shows("PirateRankPanel(Clone)/timeLabel_ label=\"Refreshes in 30 minutes\"");
        GameRun.Click("UI Root/anchor/RanksTabPanel(Clone)/tab_2");
        Shows("FameRankPanel(Clone)");
        Shows("Grace O'Malley");
        GameRun.Click("UI Root/anchor/RanksTabPanel(Clone)/tab_4");
        Shows("SocietyRankPanel(Clone)/scroller/item_0/labSocietyName label=\"Black Flag\"");
        Close("UI Root/anchor/RanksTabPanel(Clone)/closeObj");
        Close(User + "OnClose");
    }

    [Fact] // 36
    public void NobilityShowsTheCurrentRank()
    {
        Open("OnUserInfo");
        GameRun.Click(User + "OnNobility");
        Shows("NobilityPanel(Clone)/currentNobilityNameTrans label=\"Knight\"");
        Close("UI Root/anchor/NobilityPanel(Clone)/OnClose");
    }

    [Fact] // 37
    public void VipShowsThePrivilegesOfEachLevel()
    {
        Open("OnUserInfo");
        GameRun.Click(User + "OnVIP");
        Shows("VIPListSubItem(Clone)/labelTrans label=\"1.Extra energy purchase\"");
        Shows("VIPListSubItem(Clone)/labelTrans label=\"1.Energy purchases\"");
        Close("UI Root/anchor/VIPPanel(Clone)/OnClose");
        Close(User + "OnClose");
    }

    [Fact] // 38
    public void VipGiftsListEachLevel()
    {
        Open("OnVipGift");
        Shows("VIPRewardPanel(Clone)/uiGrid/VIPRewardListItem(Clone)/levelLabel label=\"2\"");
        // Level 1 is reached: its gift (20007) shows the coins it gives.
        string row = "UI Root/anchor/VIPRewardPanel(Clone)/uiGrid/VIPRewardListItem(Clone)#0/";
        GameRun.Click(row + "buttonObj");
        Shows("CurrencyTipPanel(Clone)/labelSprite label=\"+ 2000\"");
        // The re-sync (20004) that follows names the level claimed, and coins with the gift: 35,000 and 2,000.
        Shows("VIPRewardListItem(Clone)/levelLabel label=\"1\"\nUI Root/anchor/VIPRewardPanel(Clone)/uiGrid/VIPRewardListItem(Clone)/titleLabel label=\"VIP 1 gift\"\nUI Root/anchor/VIPRewardPanel(Clone)/uiGrid/VIPRewardListItem(Clone)/buttonOffObj");
        Shows("BaseUIPanel/coinText label=\"37,000\"");
        // The claimed gift shows "Got reward" with no claim button: it can't be claimed again.
        Assert.StartsWith("no active object", TouchScreen.Click(row + "buttonObj"));
        Close("UI Root/anchor/VIPRewardPanel(Clone)/OnClose");
    }

    [Fact] // 40
    public void FriendRequestIsAgreed()
    {
        Open("OnFriend");
        string row = Social + "FriendMsgPanel(Clone)/uiGrid/preReqObj(Clone)/";
        Shows(row + "nameTrans label=\"Bartholomew\"");
        GameRun.Click(row + "OnEnter");
        GameRun.Until(() => !GameRun.Screen().Contains(row + "nameTrans"));
        // Henry's help request (the newest) shows accept, not reply; Grace's message shows reply, not accept.
        string msg = Social + "FriendMsgPanel(Clone)/uiGrid/preMsgObj(Clone)";
        Shows(msg + "/contentTrans label=\"Request drift reward\"");
        Assert.StartsWith("no active object", TouchScreen.Click(msg + "#0/replyObj"));
        Assert.StartsWith("no active object", TouchScreen.Click(msg + "#1/acceptObj"));
        // Accepting pays the help's 100 coins (22907) and drops the request.
        int coins = PlayerInfo.GetInstance().GetCoin();
        GameRun.Click(msg + "#0/acceptObj");
        Shows("ConfirmDlg(Clone)/htmlObject/mountObj/preLb label=\"Spent 100 <img src='HtmlAtlas/coin' heig\"");
        GameRun.Click("UI Root/anchor/ConfirmDlg(Clone)/confirmBtn");
        GameRun.Until(() => PlayerInfo.GetInstance().GetCoin() == coins - 100 && !GameRun.Screen().Contains("Request drift reward"));
        GameRun.Click(msg + "/replyObj");
        Shows("FriendSendMsgPanel(Clone)/titleTrans label=\"Receiver: Grace O'Malley\"");
        Close("UI Root/anchor/FriendSendMsgPanel(Clone)/OnClose");
        // Deleting a friend's message asks first, then deletes it on the server (22102).
        GameRun.Click(msg + "/deleteObj");
        GameRun.Click("UI Root/anchor/UIConfirmPanel(Clone)/OnConfirm");
        GameRun.Until(() => !GameRun.Screen().Contains(msg));
        Close(Social + "closeObj");
    }

    [Fact] // 39
    public void FriendListShowsTheFriendsAndAddsOne()
    {
        Open("OnFriend");
        GameRun.Click(Social + "tab_1");
        Shows(Social + "tabs_1/title/label label=\"Friend list\""); // each tab's title
        Shows(Social + "FriendPanel(Clone)/scroller/item_1/nameTrans label=\"Henry Every\"");
        Assert.DoesNotContain(Social + "OnBarTabBuyFirst", GameRun.Screen()); // the bar's buy button is the bar's tab panel's only
        Assert.Null(TouchScreen.Type(Social + "FriendPanel(Clone)/gpIdUIInput", "10005"));
        GameRun.Click(Social + "FriendPanel(Clone)/OnAdd");
        Shows("WeakTipPanel(Clone)/labelTrans label=\"Friend request sent to 10005\"");
        Close(Social + "closeObj");
    }

    [Fact] // 41: my tributes are fetched (22908) or friends are asked to help (22913); a friend's drift box is helped (22907)
    public void TributesAreFetchedAndHelped()
    {
        Open("OnFriend");
        GameRun.Click(Social + "tab_2");
        string tributes = Social + "MyTributePanel(Clone)/container2/MyTributeItem(Clone)";
        Shows(tributes + "/rewardObjNameLabel label=\"Exp large book [34e23c]x1[-]\"");
        Shows(tributes + "/fetchBtnObj/label label=\"Friend social btn could fetch\"");
        GameRun.Click(tributes + "#0/fetchBtnObj");
        GameRun.Until(() => GameRun.Screen().Split(tributes + "/hadReceivedObj").Length == 3);
        Assert.StartsWith("no active object", TouchScreen.Click(tributes + "#0/fetchBtnPressedObj")); // fetched: no help to ask
        GameRun.Click(tributes + "#1/fetchBtnPressedObj");
        Shows("NeedHelpSelectPanel(Clone)/leftTable/preObj(Clone)/nameTrans label=\"Grace O'Malley\"");
        GameRun.Click("UI Root/anchor/NeedHelpSelectPanel(Clone)/leftTable/preObj(Clone)#0/OnButtonDown");
        GameRun.Click("UI Root/anchor/NeedHelpSelectPanel(Clone)/OnConfrim");
        Shows("WeakTipPanel(Clone)/labelTrans label=\"Invite friends success\"");
        GameRun.Click(Social + "tab_1");
        Shows(Social + "FriendPanel(Clone)/scroller/item_1/nameTrans");
        GameRun.Click(Social + "FriendPanel(Clone)/scroller/item_1/OnHelpClick");
        GameRun.Click(Social + "FriendPanel(Clone)/helpDialogObj/btnDriftBox");
        string drift = "UI Root/anchor/FriendDriftBox(Clone)/uiTable/FriendTributeItem(Clone)";
        Shows(drift + "/nameLabel label=\"Exp small book [34e23c]x2[-]\"");
        // His helped tribute (#0) says so and offers no help; his unhelped one (#1) is helped with its button.
        Shows(drift + "/fetchBtnPressedObj/label label=\"Friend social btn helped\"");
        Assert.StartsWith("no active object", TouchScreen.Click(drift + "#0/fetchBtnObj"));
        Assert.StartsWith("no active object", TouchScreen.Click(drift + "#0/OnClickHelping"));
        Assert.StartsWith("no active object", TouchScreen.Click(drift + "#2/OnClickFetch")); // his fetched one: no fetch again
        GameRun.Click(drift + "#1/fetchBtnObj");
        Shows("WeakTipPanel(Clone)/labelTrans label=\"Exp small book helped you\"");
        Close("UI Root/anchor/FriendDriftBox(Clone)/OnClose");
        Close(Social + "closeObj");
    }

    [Fact] // 42
    public void ReceiveFriendEnergy()
    {
        Open("OnFriend");
        GameRun.Click(Social + "tab_3");
        string row = Social + "ReceivePPPanel(Clone)/table/preObj(Clone)/";
        Shows(row + "nameTrans label=\"Grace O'Malley\"");
        GameRun.Click(row + "OnReceiveOnePP");
        GameRun.Until(() => !GameRun.Screen().Contains(row + "nameTrans label=\"Grace O'Malley\""));
        Shows(row + "nameTrans label=\"Henry Every\"");
        Shows("BaseUIPanel/powerText label=\"85/100\"");
        // Receive all (22912): the rest comes, and no energy is left to receive.
        GameRun.Click(Social + "ReceivePPPanel(Clone)/OnReceiveAllPP");
        Shows(Social + "ReceivePPPanel(Clone)/noDataObj");
        Shows("BaseUIPanel/powerText label=\"90/100\"");
        Assert.DoesNotContain(row + "nameTrans", GameRun.Screen());
        // Again, with nothing left: the server refuses it (8304), and the code says so.
        GameRun.Click(Social + "ReceivePPPanel(Clone)/OnReceiveAllPP");
        Shows("WeakTipPanel(Clone)/labelTrans label=\"Not receive reward\"");
        Close(Social + "closeObj");
    }

    [Fact] // 43: the friendship store, and a friend's own store (22500 for him, 22501)
    public void FriendshipStoreAndAFriendsStoreSell()
    {
        Open("OnFriend");
        GameRun.Click(Social + "tab_1");
        GameRun.Click(Social + "FriendPanel(Clone)/OnFriendshipStore");
        string store = "UI Root/anchor/FriendShipStore(Clone)/";
        Shows(store + "uiStoreTable/preObj(Clone)/nameTrans label=\"Exp small book [34e23c]x2[-]\"");
        Assert.DoesNotMatch(@"(?m)FriendShipStore\(Clone\)/(?!uiStoreTable/)\S*/buyButtonObj$", GameRun.Screen()); // only its goods' rows
        int points = PlayerInfo.GetInstance().GetFriendshipPoint();
        GameRun.Click(store + "uiStoreTable/preObj(Clone)/buyButtonObj");
        GameRun.Until(() => PlayerInfo.GetInstance().GetFriendshipPoint() == points - 10);
        Assert.StartsWith("no active object", TouchScreen.Click(store + "uiStoreTable/preObj(Clone)#0/buyButtonObj"));
        GameRun.Click(store + "uiStoreTable/preObj(Clone)#1/buyButtonObj"); // the 15-point good takes 15
        GameRun.Until(() => PlayerInfo.GetInstance().GetFriendshipPoint() == points - 25);
        // A refresh (22505) brings other goods for the price its dialog names.
        int price = GlobalConfigManager.GetStoreRefreshDiamod(PlayerInfo.GetInstance().GetRefreshStoreCount());
        GameRun.Click(store + "OnRefresh");
        GameRun.Click("UI Root/anchor/UIMoneyConfirmPanel(Clone)/OnConfirm");
        Shows(store + "uiStoreTable/preObj(Clone)/nameTrans label=\"Exp large book [34e23c]x2[-]\"");
        Assert.Equal(points - 25 - price, PlayerInfo.GetInstance().GetFriendshipPoint());
        Close(store + "OnClose");
        GameRun.Click(Social + "FriendPanel(Clone)/scroller/item_1/OnCommunionClick");
        GameRun.Click(Social + "FriendPanel(Clone)/communionDialogObj/btnFriendShop");
        store = "UI Root/anchor/FriendStore(Clone)/";
        Shows(store + "titleTrans label=\"Henry Every's store\"");
        Shows(store + "uiStoreTable/preObj(Clone)/priceTrans label=\"960\"");
        int coins = PlayerInfo.GetInstance().GetCoin();
        GameRun.Click(store + "uiStoreTable/preObj(Clone)#0/buyButtonObj");
        GameRun.Until(() => PlayerInfo.GetInstance().GetCoin() == coins - 960);
        Assert.StartsWith("no active object", TouchScreen.Click(store + "uiStoreTable/preObj(Clone)#0/buyButtonObj"));
        Close(store + "OnClose");
        Close(Social + "closeObj");
    }

    [Fact] // 39: players are recommended (22010), another batch on request; energy goes once a day (22909); the list is built again on each visit of its tab and after a delete
    public void FriendsAreRecommendedGivenEnergyOnceAndDeleted()
    {
        Open("OnFriend");
        foreach (string tab in new[] { "tab_1", "tab_0", "tab_1" }) { GameRun.Click(Social + tab); GameRun.Run(1); }
        string friends = Social + "FriendPanel(Clone)/";
        Shows(friends + "scroller/item_1/nameTrans label=\"Henry Every\"");
        GameRun.Click(friends + "OnRecommend");
        Shows("FriendRecommendPanel(Clone)/contentsTable/memberObj(Clone)/nameTrans label=\"Anne Bonny\"");
        // A recommended player's Add (22003), on a row made while the panel waited for 22010.
        string add = "UI Root/anchor/FriendRecommendPanel(Clone)/contentsTable/memberObj(Clone)#1/addFriendBtn";
        GameRun.Click(add);
        Shows("WeakTipPanel(Clone)/labelTrans label=\"Friend request sent to Samuel Bellamy\"");
        Assert.StartsWith("no active object", TouchScreen.Click(add)); // added: the row hid its button
        // Another batch (22010 with the shown players), whose player can be added.
        GameRun.Click("UI Root/anchor/FriendRecommendPanel(Clone)/changeBatchBtnLab");
        Shows("FriendRecommendPanel(Clone)/contentsTable/memberObj(Clone)/nameTrans label=\"Mary Read\"");
        GameRun.Click(add);
        Shows("WeakTipPanel(Clone)/labelTrans label=\"Friend request sent to Calico Jack\"");
        Close("UI Root/anchor/FriendRecommendPanel(Clone)/OnConfirm");
        GameRun.Until(() => !GameRun.Screen().Contains("FriendRecommendPanel(Clone)"));
        foreach (string[] send in new[] { new[] { "btnSendPP", "Friend send pp success" }, new[] { "btnSendedPP", "Cur day had send friend pp" } })
        {
            GameRun.Click(friends + "scroller/item_0/OnHelpClick");
            GameRun.Click(friends + "helpDialogObj/" + send[0]);
            Shows("WeakTipPanel(Clone)/labelTrans label=\"" + send[1] + "\"");
        }
        GameRun.Click(friends + "scroller/item_1/OnCommunionClick");
        GameRun.Click(friends + "communionDialogObj/btnDeleteFriend");
        GameRun.Click("UI Root/anchor/UIConfirmPanel(Clone)/OnConfirm");
        Shows(friends + "countLabelTrans label=\"Friends: 1/30\"");
        Assert.DoesNotContain(friends + "scroller/item_1/", GameRun.Screen());
        Close(Social + "closeObj");
    }

    [Fact] // 44
    public void VisitAFriendsShipTakeHelpLikeAndReturn()
    {
        Open("OnFriend");
        GameRun.Click(Social + "tab_1");
        string friends = Social + "FriendPanel(Clone)/";
        Shows(friends + "scroller/item_0/nameTrans");
        GameRun.Click(friends + "scroller/item_1/OnCommunionClick");
        GameRun.Click(friends + "communionDialogObj/OnVisit");
        Shows("FriendPeepUIPanel/playerNameLabel label=\"Henry Every\"");
        Assert.Equal(HTSceneManager.SCENE_FRIEND_PEEP, HTSceneManager.GetInstance().GetCurrentScene().GetName());
        GameRun.Run(2);
        // Taps on his cabins: coins taken from his cheese shop (22905), his upgrade sped up (22904); then a like (22903).
        int coins = PlayerInfo.GetInstance().GetCoin();
        GameRun.Click("_ShipInside(Clone)/preCabinGroup(Clone)/Cheese_1(Clone)/cabinFrame");
        GameRun.Until(() => PlayerInfo.GetInstance().GetCoin() == coins + 300);
        GameRun.Click("_ShipInside(Clone)/preCabinGroup(Clone)/Building(Clone)/cabinFrame");
        Shows("WeakTipPanel(Clone)/labelTrans label=\"Help success\"");
        Close("UI Root/anchor/FriendPeepUIPanel/OnLike");
        Shows("FriendPeepUIPanel/likeCountLabel label=\"8\"");
        // His drift bottle opens his social panel on his tributes.
        GameRun.Click("DriftBottle");
        Shows("FriendSocialTabpanel(Clone)/FriendTributePanel(Clone)/uiTable/FriendTributeItem(Clone)/nameLabel label=\"Exp large book");
        Shows("FriendSocialTabpanel(Clone)/FriendTributePanel(Clone)/uiTable/FriendTributeItem(Clone)/fetchBtnObj/label label=\"Friend social btn help ta\"");
        Close("UI Root/anchor/FriendSocialTabpanel(Clone)/OnClose");
        // The enter button goes to his deck, then back inside.
        GameRun.Click("UI Root/anchor/FriendPeepUIPanel/OnEnter");
        Shows("FriendPeepUIPanel/enterTrans label=\"Ship\"");
        Shows("\n_Deck(Clone)\n");
        GameRun.Click("UI Root/anchor/FriendPeepUIPanel/OnEnter");
        Shows("FriendPeepUIPanel/enterTrans label=\"Deck\"");
        Shows("\n_ShipInside(Clone)\n");
        GameRun.Run(1);
        GameRun.Click("UI Root/anchor/FriendPeepUIPanel/OnReturn");
        Shows(friends + "scroller/item_0/nameTrans");
        Close(Social + "closeObj");
    }

    [Fact] // 45: a duel with a friend (22009) plays its battle to the result and comes back to the friends list
    public void FriendDuelPlaysToItsResult()
    {
        Open("OnFriend");
        GameRun.Click(Social + "tab_1");
        Shows(Social + "FriendPanel(Clone)/scroller/item_0/nameTrans");
        GameRun.Click(Social + "FriendPanel(Clone)/scroller/item_0/OnCommunionClick");
        GameRun.Click(Social + "FriendPanel(Clone)/communionDialogObj/btnBattle");
        GameRun.Until(() => GameRun.Screen().Contains("UI Root/anchor/PublicWarPrizePanel(Clone)/winObj"), 150);
        GameRun.Click("UI Root/anchor/PublicWarPrizePanel(Clone)/OnClose");
        GameRun.Until(() => GameRun.Screen().Contains(Social + "FriendPanel(Clone)/scroller/item_0/nameTrans"), 60);
        Assert.Equal(HTSceneManager.SCENE_SHIP_INSIDE, HTSceneManager.GetInstance().GetCurrentScene().GetName());
        Close(Social + "closeObj");
    }

    [Fact] // 46
    public void ChatSendsAWorldMessage()
    {
        Open("OnChat");
        Assert.Null(TouchScreen.Type("UI Root/anchor/ChatPanel(Clone)/chatUIInput", "Ahoy there"));
        GameRun.Click("UI Root/anchor/ChatPanel(Clone)/OnChat");
        Shows("[FFFFFF]Ahoy there[-]");
        GameRun.Run(1);
        Close("UI Root/anchor/ChatPanel(Clone)/OnClose");
    }

    [Fact] // 47
    public void InviteFacebookFriends()
    {
        Open("OnInvite");
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnInvite");
        Shows("WeakTipPanel(Clone)/labelTrans label=\"Social invite friends success");
        lock (FB.Calls) Assert.Contains(FB.Calls, c => c.StartsWith("AppRequest"));
        // The friend picked in the dialog earns the invite task (22601): its wait layer shows until the answer, which brings
        // the energy it gives.
        Assert.Contains("LoadingMaskLayer(Clone)", GameRun.Screen());
        GameRun.Until(() => !GameRun.Screen().Contains("LoadingMaskLayer(Clone)"));
        Shows("BaseUIPanel/powerText label=\"95/100\"");
    }
}
