// The scenes that Unity would load from the game's scene files, which are not in the code: the first scene's objects
// with their components, and a builder for each level that the code loads by name.
using System;
using UnityEngine;
using UnityEngine.StandIn;

public static class Scenes
{
    // Starts the game as Unity does: the first scene, then frames.
    public static void Boot(string assets)
    {
        Engine.AssetsDirectory = assets;
        Engine.RegisterLevel(HTSceneManager.SCENE_STARTUP, Startup);
        Engine.RegisterLevel(HTSceneManager.SCENE_LOAD_SCENE, Login);
        Engine.RegisterLevel(HTSceneManager.SCENE_LOADING, Loading);
        Engine.RegisterLevel(HTSceneManager.SCENE_SHIP_INSIDE, ShipInside);
        Application.LoadLevel(HTSceneManager.SCENE_STARTUP);
        Engine.Step();
    }

    // An object of the scene: a prefab instance, so the references that the scene file would set are there.
    public static GameObject Make(string name, params Type[] components)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(name));
        go.name = name;
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static void Startup()
    {
        Make("SceneManager", typeof(HTSceneManager));
        Make("AudioObject", typeof(AudioManager));
        Make("SailRenderCamera", typeof(SailRenderCamera), typeof(SailFactory));
        Make("MobileSDKPlatformMsgHandler", typeof(MobileSDKPlatformMsgHandler));
        Make("_Main", typeof(Main), typeof(GamePlatform), typeof(SocketManager), typeof(LanguageManager),
            typeof(LanguagePngManager), typeof(FontChangeManager), typeof(GUIHelpManager), typeof(WeakTipManager),
            typeof(GuideManager), typeof(MessageManager), typeof(ChatManager), typeof(MainTaskManager),
            typeof(DailyTaskManager), typeof(RedTipManager), typeof(CabinManager), typeof(SailorManager),
            typeof(BarManager), typeof(CombinationShipManager), typeof(DivineManager), typeof(EndlessSeaManager),
            typeof(FragmentManager), typeof(GVGManager), typeof(KnapsackManager), typeof(MazeManager),
            typeof(MetallManager), typeof(PetManager), typeof(PlayerManager), typeof(RecipeTaskManager),
            typeof(RoleManager), typeof(SailorTokenManager), typeof(SkillPassiveManager), typeof(SlotManager),
            typeof(SocietySkillManager), typeof(SuitManager), typeof(BudoManager), typeof(ScreenshotManager), typeof(SocietyManager),
            typeof(SignInInitManager), typeof(ShipFactoryImpl));
        Make("StartUpManager", typeof(StartUpManager));
        Login();
    }

    // The login screen: LoginManager and EnterGamePanelUI on one object under the scene's UI root.
    static void Login()
    {
        GameObject root = UIRoot();
        GameObject panel = Make("EnterGamePanel", typeof(LoginManager), typeof(EnterGamePanelUI));
        panel.transform.SetParent(UIManager.GetInstance().GetUIAnchor().transform, false);
    }

    static void Loading()
    {
        UIRoot();
        Make("LoadingCharacterFactory", typeof(LoadingCharacterFactory));
        Make("Loading", typeof(LoadingSync));
    }

    static void ShipInside()
    {
        UIRoot();
        Make("ShipInside", typeof(CameraManager), typeof(DeckManager), typeof(CabinFactory),
            typeof(SailColorFactory), typeof(SailorModelFactory), typeof(PetFactory), typeof(ArtifactFactory),
            typeof(ColorsFactory), typeof(BossFactory), typeof(ShipInsideController));
        GameObject hud = Make("BaseUIPanel", typeof(BaseUIPanelController), typeof(PlayerInfoController));
        hud.transform.SetParent(UIManager.GetInstance().GetUIAnchor().transform, false);
    }

    // Each level has its own NGUI root with the UIManager and its cameras.
    static GameObject UIRoot()
    {
        return Make("UI Root", typeof(UIRoot), typeof(UIManager));
    }
}
