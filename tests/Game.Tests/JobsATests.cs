using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Jobs 1-12 (start, account, server), each run from the program's start as a user does.
public class JobsATests
{
    const string Enter = "UI Root/anchor/EnterGamePanel";

    static bool AtLogin() { return LoginManager.GetInstance() != null && LoginManager.GetInstance().IsIdleState(); }

    // The login screen (the game's own logout from the ship), with the notice read and closed. GameRun.Login() is
    // used only for the first launch: once the login level is gone it launches the game a second time.
    static void LoginScreen()
    {
        if (ReferenceEquals(HTSceneManager.GetInstance(), null)) GameRun.Login();
        else if (!AtLogin())
        {
            GameRun.ClosePanels();
            NavigatorManager.GetInstance().Logout();
            GameRun.Until(AtLogin, 60);
        }
        GameRun.Run(1);
        if (TouchScreen.Find("UI Root/anchor/PublicListPanel(Clone)") == null) return;
        Assert.Contains("PublicListPanel(Clone) label=\"Welcome aboard, captain! The seas are open.\"", GameRun.Screen());
        GameRun.Click("UI Root/anchor/PublicListPanel(Clone)/OnClose");
        GameRun.Run(1);
    }

    // The ship screen: entered from the login screen by its enter button, as the next test expects it.
    static void Ship()
    {
        if (!AtLogin()) { GameRun.Ship(); return; }
        GameRun.Click(Enter + "/OnEnterGame");
        InShip();
    }

    static void InShip()
    {
        GameRun.Until(() => UIManager.GetInstance().GetBasePanel() is BaseUIPanelController && GameManager.GetInstance().IsModelFinishedImpl(), 60);
        GameRun.Run(2);
    }

    [Fact]
    public void Job02SelectServer()
    {
        LoginScreen();
        GameRun.Click(Enter + "/OnServerSwitch");
        GameRun.Run(2);
        const string list = "UI Root/anchor/SelectServerPanel(Clone)/uiTab";
        Assert.Contains(list + "/SelectServerListItem(Clone)/nameTrans label=\"Port Royal\"", GameRun.Screen());
        GameRun.Click(list + "/SelectServerListItem(Clone)#1/OnButtonDown");
        GameRun.Run(2);
        Assert.Contains(Enter + "/serverNameTrans label=\"Port Royal\"", GameRun.Screen());
        GameRun.Click(Enter + "/OnServerSwitch");
        GameRun.Run(2);
        GameRun.Click(list + "/SelectServerListItem(Clone)/OnButtonDown");
        GameRun.Run(2);
        Assert.Contains(Enter + "/serverNameTrans label=\"Tortuga\"", GameRun.Screen());
        Ship();
    }

    [Fact]
    public void Job03LoginWithGalroTraAccount()
    {
        LoginScreen();
        LoginWithGalroTraAccount();
        Assert.Contains(Enter + "/playerNameTrans label=\"flint@example.com\"", GameRun.Screen());
        Ship();
    }

    // The e-mail login (461) of the shipped account.
    static void LoginWithGalroTraAccount()
    {
        GameRun.Click(Enter + "/OnAccountSwitch");
        GameRun.Click("UI Root/anchor/GalroTraUnioLoginPanel(Clone)/OnGalroTraLogin");
        GameRun.Run(1);
        const string panel = "UI Root/anchor/GalroTraLoginPanel(Clone)";
        Assert.Null(TouchScreen.Type(panel + "/accountUIInput", "flint@example.com"));
        Assert.Null(TouchScreen.Type(panel + "/passwordUIInput", "treasure"));
        GameRun.Click(panel + "/OnLogin");
        GameRun.Until(() => LoginManager.GetInstance().IsIdleState() && TouchScreen.Find(panel) == null);
        GameRun.Run(1);
    }

    [Fact]
    public void Job05SwitchAccountToQuickPlay()
    {
        LoginScreen();
        GameRun.Click(Enter + "/OnAccountSwitch");
        GameRun.Run(1);
        Assert.Contains("Logout", string.Join(",", PhoneSDK.Calls));
        GameRun.Click("UI Root/anchor/GalroTraUnioLoginPanel(Clone)/OnQuickLogin");
        GameRun.Until(() => LoginManager.GetInstance().IsIdleState() && TouchScreen.Find("UI Root/anchor/GalroTraUnioLoginPanel(Clone)") == null);
        GameRun.Run(1);
        Assert.Contains(Enter + "/playerNameTrans label=\"P00", GameRun.Screen());
        Assert.NotEqual("10001", SessionManager.GetInstance().GetLoginId());
        LoginWithGalroTraAccount();
        Assert.Equal("10001", SessionManager.GetInstance().GetLoginId());
        Ship();
    }

    [Fact]
    public void Job10LoginScreenSettings()
    {
        LoginScreen();
        GameRun.Click(Enter + "/OnSeting");
        GameRun.Run(1);
        const string panel = "UI Root/anchor/SettingPanel(Clone)";
        bool music = SessionManager.GetInstance().IsMusicOn();
        GameRun.Click(panel + "/OnMusic");
        Assert.NotEqual(music, SessionManager.GetInstance().IsMusicOn());
        GameRun.Click(panel + "/OnMusic");
        Assert.Equal(music, SessionManager.GetInstance().IsMusicOn());
        GameRun.Click(panel + "/OnRemoveConfigs");
        GameRun.Run(1);
        Assert.Contains("WeakTipPanel(Clone)/labelTrans label=\"" + Text("dialog_remove_config_success") + "\"", GameRun.Screen());
        GameRun.Click(panel + "/OnClose");
        GameRun.Run(1);
        Assert.Null(TouchScreen.Find(panel));
        Ship();
    }

    static string Text(string key) { return LanguageManager.GetInstance().GetText(key); }

    [Fact]
    public void Job01OlderClientIsOfferedTheUpdate()
    {
        Ship();
        PlatformMetaData.Instance.versionCode = 21;
        try { LoginScreen(); } finally { PlatformMetaData.Instance.versionCode = 22; }
        const string dialog = "UI Root/anchor/GalroTraLoginOut(Clone)";
        Assert.Contains(dialog + "/contentTrans label=\"" + Text("dialog_has_new_version") + "\"", GameRun.Screen());
        Assert.True(SessionManager.GetInstance().IsOpenSocial());
        GameRun.Click(dialog + "/confirmBtn");
        GameRun.Run(1);
        Assert.Contains("RateApp", PhoneSDK.Calls);
        Assert.Null(TouchScreen.Find(dialog));
        Ship();
    }

    [Fact]
    public void Job06EnterGameSyncsTheConfigs()
    {
        LoginScreen();
        GameRun.Click(Enter + "/OnEnterGame");
        GameRun.Until(() => TouchScreen.Find("UI Root/anchor/GameModuleLoadPanel(Clone)") != null);
        GameRun.Until(() => GameRun.Screen().Contains("GameModuleLoadPanel(Clone)/progress slider=1.00"), 60);
        InShip();
        Assert.Equal("User", Text("dialog_label_user_name"));
    }

    [Fact]
    public void Job07PlayerLoginLoadsTheBasicData()
    {
        Ship();
        Assert.Contains("BaseUIPanel/playerNameText label=\"Captain Flint\"", GameRun.Screen());
        Assert.Equal("10001", PlayerInfo.GetInstance().GetUserId());
        Assert.Contains("LoadAppShop [\"diamonds_60\",\"diamonds_330\",\"month_card\",\"promotion_1001\"]", PhoneSDK.Calls);
    }

    [Fact]
    public void Job11BackKeyAndLogout()
    {
        Ship();
        Engine.PressKey(KeyCode.Escape);
        GameRun.Run(1);
        const string dialog = "UI Root/anchor/GalroTraLoginOut(Clone)";
        Assert.Contains(dialog + "/contentTrans label=\"" + Text("dialog_login_out_game") + "\"", GameRun.Screen());
        Engine.PressKey(KeyCode.Escape);
        GameRun.Run(1);
        Assert.Null(TouchScreen.Find(dialog));
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnOption");
        GameRun.Run(1);
        GameRun.Click("UI Root/anchor/VelneviaOptionPanel(Clone)/OnAccount");
        GameRun.Run(1);
        GameRun.Click("UI Root/anchor/UIConfirmPanel(Clone)/OnConfirm");
        GameRun.Until(() => LoginManager.GetInstance() != null && LoginManager.GetInstance().IsIdleState() && HTSceneManager.GetInstance().GetCurrentScene().GetName() == HTSceneManager.SCENE_LOAD_SCENE, 60);
        Assert.Contains(Enter + "/serverNameTrans label=\"Tortuga\"", GameRun.Screen());
        Ship();
    }

    [Fact]
    public void Job12ResumeFromBackgroundResyncs()
    {
        Ship();
        Engine.Pause(true);
        GameRun.Run(1);
        Assert.Contains("Pause", PhoneSDK.Calls);
        Engine.Pause(false);
        Assert.True(GameManager.GetInstance().IsInPause());
        GameRun.Until(() => !GameManager.GetInstance().IsInPause());
        Assert.Contains("BaseUIPanel/coinText label=\"25,000\"", GameRun.Screen());
    }
}
