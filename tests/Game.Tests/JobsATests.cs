/*
 * Runs the user jobs through GameRun against the one launched game, tapping and typing by scene
 * path and reading the screen dump. Nothing resets the game between tests: each starts from
 * wherever the last one left it, reaching the login screen through LoginScreen or the ship through
 * Ship. Most tests end back on the ship, or logged in with the shipped e-mail account, so the next
 * test plays the shipped player. Text reads strings through the LanguageManager so the asserts
 * follow the synced tables. Shows waits for a line instead of asserting at once, as results arrive
 * with the server's answer.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Jobs 1-12 (start, account, server), each run from the program's start as a user does.
public class JobsATests
{
    const string Enter = "UI Root/anchor/EnterGamePanel";

    /// <summary>
    /// The login screen counts as reached once the LoginManager exists and is idle.
    /// </summary>
    static bool AtLogin() { return LoginManager.GetInstance() != null && LoginManager.GetInstance().IsIdleState(); }

    // The login screen (the first launch, or the logout from the ship's options), with the notice read and closed.
    static void LoginScreen()
    {
        GameRun.Login();
        GameRun.Run(1);
        // Without the notice panel the screen is ready already; when the panel is there, its text
        // is checked before it is closed.
        if (TouchScreen.Find("UI Root/anchor/PublicListPanel(Clone)") == null) return;
        Assert.Contains("PublicListPanel(Clone) label=\"Welcome aboard, captain! The seas are open.\"", GameRun.Screen());
        GameRun.Click("UI Root/anchor/PublicListPanel(Clone)/OnClose");
        GameRun.Until(() => TouchScreen.Find("UI Root/anchor/PublicListPanel(Clone)") == null);
    }

    // The ship screen: entered from the login screen by its enter button, as the next test expects it.
    static void Ship()
    {
        // Away from the login screen, GameRun.Ship does the whole way in, or returns at once when
        // the ship is already shown. From the login screen the enter button is tapped, so the
        // entry itself is exercised.
        if (!AtLogin()) { GameRun.Ship(); return; }
        GameRun.Click(Enter + "/OnEnterGame");
        InShip();
    }

    static void InShip()
    {
        // Ready once the base panel is the ship HUD and the game reports its models finished; 60
        // seconds covers the scene loads.
        GameRun.Until(() => UIManager.GetInstance().GetBasePanel() is BaseUIPanelController && GameManager.GetInstance().IsModelFinishedImpl(), 60);
        GameRun.Run(2);
        GameRun.ClosePanels(); // the discount opens once after entering
    }

    [Fact]
    public void Job02SelectServer()
    {
        LoginScreen();
        GameRun.Click(Enter + "/OnServerSwitch");
        const string list = "UI Root/anchor/SelectServerPanel(Clone)/uiTab";
        // Waits for the server's list to fill before the item at #1 is tapped, which is expected
        // to be Port Royal; the first item then brings Tortuga back.
        Shows(list + "/SelectServerListItem(Clone)/nameTrans label=\"Port Royal\"");
        Assert.Contains(list + "/SelectServerListItem(Clone)/statusLabelTrans label=\"Recommended\"", GameRun.Screen());
        GameRun.Click(list + "/SelectServerListItem(Clone)#1/OnButtonDown");
        Shows(Enter + "/serverNameTrans label=\"Port Royal\"");
        GameRun.Click(Enter + "/OnServerSwitch");
        Shows(list + "/SelectServerListItem(Clone)/OnButtonDown");
        GameRun.Click(list + "/SelectServerListItem(Clone)/OnButtonDown");
        Shows(Enter + "/serverNameTrans label=\"Tortuga\"");
        Ship();
    }

    // Switch account, then one of the login panel's ways in; done when the login screen is idle again with no panel.
    static void SwitchAccount(string way)
    {
        GameRun.Click(Enter + "/OnAccountSwitch");
        GameRun.Click(Unio + "/" + way);
        GameRun.Run(1);
    }

    static void UntilLoggedIn(string panel)
    {
        // Logged in once the login screen is idle again and the given panel has closed, followed
        // by one more second of frames.
        GameRun.Until(() => AtLogin() && TouchScreen.Find(panel) == null);
        GameRun.Run(1);
    }

    const string Unio = "UI Root/anchor/GalroTraUnioLoginPanel(Clone)";

    // The e-mail login of the shipped account; the new-player jobs end here, so that the next test plays the shipped player.
    internal static void EmailLogin()
    {
        LoginScreen();
        SwitchAccount("OnGalroTraLogin");
        const string panel = "UI Root/anchor/GalroTraLoginPanel(Clone)";
        // Type is expected to return null when the text went into the field.
        Assert.Null(TouchScreen.Type(panel + "/accountUIInput", "flint@example.com"));
        Assert.Null(TouchScreen.Type(panel + "/passwordUIInput", "treasure"));
        GameRun.Click(panel + "/OnLogin");
        UntilLoggedIn(panel);
    }

    // A sign-up panel (the login's or the bind's): the e-mail, the password twice, then its sign-up button.
    static void SignUp(string panel, string email, string password)
    {
        Assert.Null(TouchScreen.Type(panel + "/accountUIInput", email));
        Assert.Null(TouchScreen.Type(panel + "/passwordUIInput", password));
        Assert.Null(TouchScreen.Type(panel + "/rePasswordUIInput", password));
        GameRun.Click(panel + "/OnSignUp");
    }

    [Fact]
    public void Job03LoginAndSignUp()
    {
        LoginScreen();
        // The login screen is expected in the load scene.
        Assert.Equal(HTSceneManager.SCENE_LOAD_SCENE, HTSceneManager.GetInstance().GetCurrentScene().GetName());
        SwitchAccount("OnQQLogin");
        UntilLoggedIn(Unio);
        // A QQ login is expected to show the player as Guest.
        Assert.Equal(AccountType.QQ, SessionManager.GetInstance().GetAccountType());
        Assert.Contains(Enter + "/playerNameTrans label=\"Guest\"", GameRun.Screen());
        SwitchAccount("OnGalroTraLogin");
        GameRun.Click("UI Root/anchor/GalroTraLoginPanel(Clone)/OnSignUp");
        GameRun.Run(1);
        const string signUp = "UI Root/anchor/GalroTraSignUpPanel(Clone)";
        SignUp(signUp, "", "bonny1"); // no e-mail: the field's hint is no account
        Shows("WeakTipPanel(Clone)/labelTrans label=\"" + Text("dialog_input_email_need_notify") + "\"");
        // A valid sign-up logs the new account in and shows its e-mail as the player name.
        SignUp(signUp, "anne@example.com", "bonny1");
        UntilLoggedIn(signUp);
        Assert.Contains(Enter + "/playerNameTrans label=\"anne@example.com\"", GameRun.Screen());
        // The test then returns to the shipped account, so the next test plays the shipped player.
        EmailLogin();
        Assert.Contains(Enter + "/playerNameTrans label=\"flint@example.com\"", GameRun.Screen());
        Ship();
    }

    [Fact]
    public void Job04BindAccount()
    {
        Ship();
        const string option = "UI Root/anchor/VelneviaOptionPanel(Clone)", bind = "UI Root/anchor/GalroTraUnioLoginBindingPanel(Clone)";
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnOption");
        // itemObjs_4 is expected to read Bind while nothing is bound, and OnItemE opens the
        // binding panel.
        Shows(option + "/itemObjs_4/Value label=\"Bind\"");
        GameRun.Click(option + "/OnItemE");
        GameRun.Run(1);
        GameRun.Click(bind + "/OnGalroTraLogin");
        GameRun.Run(1);
        const string signUp = "UI Root/anchor/GalroTraSignUpBindingPanel(Clone)";
        // Signing up on the binding panel is expected to bind a GalroTra account to the current
        // player.
        SignUp(signUp, "flint@example.com", "treasure");
        GameRun.Until(() => TouchScreen.Find(signUp) == null);
        Assert.True(SessionManager.GetInstance().HasLoginAccount(AccountType.GalroTra));
        // With the e-mail bound, the same panel shows its bound text, and Facebook is then bound
        // from it.
        GameRun.Click(option + "/OnItemE");
        GameRun.Run(1);
        Assert.Contains(bind + "/bjBindLab label=\"" + Text("dialog_binding_content") + "\"", GameRun.Screen());
        GameRun.Click(bind + "/OnFacebook");
        GameRun.Until(() => GameRun.Screen().Contains("WeakTipPanel(Clone)/labelTrans label=\"" + Text("dialog_account_binding_success_notify") + "\""));
        Assert.True(SessionManager.GetInstance().HasLoginAccount(AccountType.Facebook));
        GameRun.Until(() => TouchScreen.Find(bind) == null);
        GameRun.Click(option + "/OnClose");
        GameRun.Run(1);
    }

    [Fact]
    public void Job05SwitchAccountToQuickPlay()
    {
        LoginScreen();
        GameRun.Click(Enter + "/OnAccountSwitch");
        GameRun.Run(1);
        // Switching account is expected to log the phone SDK out first.
        Assert.Contains("Logout", string.Join(",", PhoneSDK.Calls));
        GameRun.Click("UI Root/anchor/GalroTraUnioLoginPanel(Clone)/OnQuickLogin");
        GameRun.Until(() => LoginManager.GetInstance().IsIdleState() && TouchScreen.Find("UI Root/anchor/GalroTraUnioLoginPanel(Clone)") == null);
        GameRun.Run(1);
        // Quick play is expected to give a generated name starting P00 and a login id other than
        // the shipped 10001.
        Assert.Contains(Enter + "/playerNameTrans label=\"P00", GameRun.Screen());
        Assert.NotEqual("10001", SessionManager.GetInstance().GetLoginId());
        EmailLogin(); // a quick-play account is a new player
        Assert.Equal("10001", SessionManager.GetInstance().GetLoginId());
        Ship();
    }

    const string Create = "UI Root/anchor/GameCreatePanel(Clone)";

    // A new account (switch account, quick play: the server gives a fresh login id) entering the game: the create panel.
    static void NewAccount()
    {
        LoginScreen();
        SwitchAccount("OnQuickLogin");
        UntilLoggedIn(Unio);
        GameRun.Click(Enter + "/OnEnterGame");
        // Entering with a fresh login id leads to the create panel instead of the ship, with 60
        // seconds allowed for loading.
        GameRun.Until(() => TouchScreen.Find(Create + "/OnConfirm") != null, 60);
        GameRun.Run(1);
    }

    // A new player named, the intro on the deck, then the tutorial battles (their dialogs tapped) to the ship.
    internal static void NewPlayerToShip()
    {
        NewAccount();
        GameRun.Click(Create + "/OnConfirm");
        // Confirming with the default name loads the ship deck scene for the intro.
        GameRun.Until(() => Application.loadedLevelName == HTSceneManager.SCENE_SHIP_DECK, 60);
        Assert.Contains("BaseScene/controller", GameRun.Screen());
        TutorialBattles();
    }

    // The tutorial battles, their dialogs tapped, to the ship.
    static void TutorialBattles()
    {
        const string dialog = "UI Root/anchor/BattleMidInfo/battlePanel/BattleDialog/OnContinue";
        // The first battle scene, then the lightning dragon battle, in that order.
        foreach (string level in new[] { BattleSceneFactory.GetSceneName(1), BattleSceneFactory.LIGHTING_DRAGON_BATTLESCENE })
        {
            GameRun.Until(() => Application.loadedLevelName == level, 60);
            GameRun.Until(() => TouchScreen.Find("UI Root/anchor/BattleMidInfo/parentNode/GuideMiddleInfo") != null, 60);
            // After the guide info appears, the test waits for a dialog or for the level to
            // change, since a battle may end without one.
            GameRun.Until(() => TouchScreen.Find(dialog) != null || Application.loadedLevelName != level, 120);
            // TouchScreen.Click is called directly and its result ignored, so a dialog that closes
            // before the tap does not fail the test.
            while (TouchScreen.Find(dialog) != null) { TouchScreen.Click(dialog); GameRun.Run(1); }
        }
        // 180 seconds, as the battles must end and the ship load before the HUD is ready.
        GameRun.Until(() => UIManager.GetInstance().GetBasePanel() is BaseUIPanelController && GameManager.GetInstance().IsModelFinishedImpl(), 180);
        GameRun.Run(2);
    }

    [Fact]
    public void Job08CreatePlayer()
    {
        NewAccount();
        // A name of spaces only is expected to be refused with the name hint.
        Assert.Null(TouchScreen.Type(Create + "/nameUIInput", "  "));
        GameRun.Click(Create + "/OnConfirm");
        GameRun.Run(1);
        Assert.Contains("WeakTipPanel(Clone)/labelTrans label=\"" + Text("dialog_input_name_notify") + "\"", GameRun.Screen());
        GameRun.Click(Create + "/OnRandomName");
        // The random name replaces the blank text in the field.
        Assert.DoesNotContain(Create + "/nameUIInput/label label=\"  \"", GameRun.Screen());
        GameRun.Click(Create + "/OnSelectPhoto");
        // The test expects icon 2 after one tap on the photo button.
        Assert.Equal(2, PlayerInfo.GetInstance().GetIcon());
        Assert.Null(TouchScreen.Type(Create + "/nameUIInput", "Anne Bonny"));
        GameRun.Click(Create + "/OnConfirm");
        GameRun.Until(() => Application.loadedLevelName == HTSceneManager.SCENE_SHIP_DECK, 60);
        Assert.Equal("Anne Bonny", PlayerInfo.GetInstance().GetUserName());
        GameRun.Until(() => Application.loadedLevelName.Contains("BattleScene"), 60); // the intro goes on to the tutorial battle
        TutorialBattles();
        // Ends on the shipped account, leaving the new player behind.
        EmailLogin();
    }

    [Fact]
    public void Job09IntroAndTutorialBattles()
    {
        NewPlayerToShip();
        Assert.Equal(HTSceneManager.SCENE_SHIP_INSIDE, Application.loadedLevelName);
        // A new player who finishes the tutorial is expected inside the ship at level 1.
        Assert.Equal(1, PlayerInfo.GetInstance().GetLevel());
        EmailLogin();
    }

    [Fact]
    public void Job81GuideLeadsANewPlayer()
    {
        NewPlayerToShip();
        const string talk = "UI Root/anchor/GuideTalkPanel(Clone)", touch = "UI Root/anchor/GuideTouchPanel(Clone)";
        Shows(talk + "/talkLabelTrans label=\"" + Text("guide_1_desc") + "\"");
        GameRun.Click(talk + "/OnClose");
        GameRun.Until(() => TouchScreen.Find(touch + "/OnClickObject") != null);
        // Records which side of the ship is shown before the tap, as the guide's touch is expected
        // to switch it.
        bool inside = HTSceneManager.GetInstance().IsShipInside();
        GameRun.Click(touch + "/OnClickObject");
        GameRun.Until(() => HTSceneManager.GetInstance().IsShipInside() != inside); // its event: the base panel's OnExtend (command 200)
        Shows(talk + "/talkLabelTrans label=\"" + Text("guide_3_desc") + "\"");
        // Skipping is expected to stop the guide and close both guide panels.
        GameRun.Click(talk + "/OnSkipGuide");
        GameRun.Until(() => GuideManager.GetInstance().IsSkipGuide());
        GameRun.Run(1);
        Assert.False(GuideManager.GetInstance().IsWorking());
        Assert.Null(TouchScreen.Find(talk));
        Assert.Null(TouchScreen.Find(touch));
        EmailLogin();
    }

    [Fact]
    public void Job10LoginScreenSettings()
    {
        LoginScreen();
        GameRun.Click(Enter + "/OnSeting");
        GameRun.Run(1);
        const string panel = "UI Root/anchor/SettingPanel(Clone)";
        bool music = SessionManager.GetInstance().IsMusicOn();
        // Music flips on each tap, so the second tap restores the starting setting.
        GameRun.Click(panel + "/OnMusic");
        Assert.NotEqual(music, SessionManager.GetInstance().IsMusicOn());
        GameRun.Click(panel + "/OnMusic");
        Assert.Equal(music, SessionManager.GetInstance().IsMusicOn());
        // Removing configs is expected to show its success tip.
        GameRun.Click(panel + "/OnRemoveConfigs");
        GameRun.Run(1);
        Assert.Contains("WeakTipPanel(Clone)/labelTrans label=\"" + Text("dialog_remove_config_success") + "\"", GameRun.Screen());
        GameRun.Click(panel + "/OnClose");
        GameRun.Run(1);
        Assert.Null(TouchScreen.Find(panel));
        Ship();
    }

    static string Text(string key) { return LanguageManager.GetInstance().GetText(key); }

    // Waits for the screen to show the line (a result that comes with the server's answer).
    static void Shows(string line) { GameRun.Until(() => GameRun.Screen().Contains(line)); }

    [Fact]
    public void Job01OlderClientIsOfferedTheUpdate()
    {
        Ship();
        // Version code 21 makes the client older than the server expects. finally sets it to 22
        // even if the login fails, so later tests see the current client.
        PlatformMetaData.Instance.versionCode = 21;
        try { LoginScreen(); } finally { PlatformMetaData.Instance.versionCode = 22; }
        const string dialog = "UI Root/anchor/GalroTraLoginOut(Clone)";
        Assert.Contains(dialog + "/contentTrans label=\"" + Text("dialog_has_new_version") + "\"", GameRun.Screen());
        // The update dialog is expected with social features open, and confirming it calls the
        // SDK's RateApp and closes the dialog.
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
        // The module load panel's slider reaching 1.00 marks the sync as finished.
        GameRun.Until(() => GameRun.Screen().Contains("GameModuleLoadPanel(Clone)/progress slider=1.00"), 60);
        // The loading screen on the way to the ship shows a hint from the synced hints.
        string loading = "";
        GameRun.Until(() => (loading = GameRun.Screen()).Contains("Loading/hintLabel label="), 60);
        Assert.DoesNotContain("Loading/hintLabel label=\"\"", loading);
        InShip();
        // A synced text is read back through the language manager.
        Assert.Equal("User", Text("dialog_label_user_name"));
        GameRun.Login(); // the login screen's captions, from the synced tables
        GameRun.Until(() => GameRun.Screen().Contains(Enter + "/startGameLabel/label label=\"Enter game start btn\""));
    }

    [Fact]
    public void Job07PlayerLoginLoadsTheBasicData()
    {
        Ship();
        Assert.Contains("BaseUIPanel/playerNameText label=\"Captain Flint\"", GameRun.Screen());
        Assert.Equal("10001", PlayerInfo.GetInstance().GetUserId());
        // The shop's product ids are expected to reach the phone SDK in this order on login.
        Assert.Contains("LoadAppShop [\"diamonds_60\",\"diamonds_330\",\"month_card\",\"promotion_1001\"]", PhoneSDK.Calls);
    }

    [Fact]
    public void Job11BackKeyAndLogout()
    {
        Ship();
        // Back on the ship opens the leave-game dialog, and back again closes it.
        Engine.PressKey(KeyCode.Escape);
        const string dialog = "UI Root/anchor/GalroTraLoginOut(Clone)";
        Shows(dialog + "/contentTrans label=\"" + Text("dialog_login_out_game") + "\"");
        Engine.PressKey(KeyCode.Escape);
        GameRun.Until(() => TouchScreen.Find(dialog) == null);
        GameRun.Click("UI Root/anchor/BaseUIPanel/OnOption");
        GameRun.Run(1);
        GameRun.Click("UI Root/anchor/VelneviaOptionPanel(Clone)/OnAccount");
        GameRun.Run(1);
        GameRun.Click("UI Root/anchor/UIConfirmPanel(Clone)/OnConfirm");
        // The logout ends at the load scene's idle login screen with no request pending.
        GameRun.Until(() => LoginManager.GetInstance() != null && LoginManager.GetInstance().IsIdleState() && HTSceneManager.GetInstance().GetCurrentScene().GetName() == HTSceneManager.SCENE_LOAD_SCENE && GameRun.Answered(), 60);
        Assert.Contains(Enter + "/serverNameTrans label=\"Tortuga\"", GameRun.Screen());
        GameRun.Run(1);
        // The back key on the login screen shows the same leave-game dialog.
        Engine.PressKey(KeyCode.Escape);
        Shows(dialog + "/contentTrans label=\"" + Text("dialog_login_out_game") + "\"");
        Engine.PressKey(KeyCode.Escape);
        GameRun.Until(() => TouchScreen.Find(dialog) == null);
        SwitchAccount("OnGalroTraLogin");
        GameRun.Click("UI Root/anchor/GalroTraLoginPanel(Clone)/OnSignUp");
        GameRun.Run(1);
        // Back on the sign-up panel is expected to close it and leave the login screen idle.
        Engine.PressKey(KeyCode.Escape);
        UntilLoggedIn("UI Root/anchor/GalroTraSignUpPanel(Clone)");
        Ship();
    }

    [Fact]
    public void Job12ResumeFromBackgroundResyncs()
    {
        Ship();
        // A second in the background is expected to reach the SDK's Pause. After resuming, the
        // game stays paused until its resync ends, and then the coin label shows the shipped
        // 35,000.
        Engine.Pause(true);
        GameRun.Run(1);
        Assert.Contains("Pause", PhoneSDK.Calls);
        Engine.Pause(false);
        Assert.True(GameManager.GetInstance().IsInPause());
        GameRun.Until(() => !GameManager.GetInstance().IsInPause());
        Assert.Contains("BaseUIPanel/coinText label=\"35,000\"", GameRun.Screen());
    }
}
