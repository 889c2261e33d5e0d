// The scenes that Unity would load from the game's scene files, which are not in the code: the first scene's objects
// with their components, and a builder for each level that the code loads by name.
using System;
using System.Reflection;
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
        Engine.RegisterPrefab("Gui/GameCreate/GameCreatePanel", p => p.AddComponent<GameCreateUI>());
        Engine.RegisterPrefab("GUI/Init/WebPanel", WebPanel);
        Engine.RegisterLevel(HTSceneManager.SCENE_SHIP_DECK, ShipDeck);
        Engine.RegisterLevel(HTSceneManager.SCENE_LOADING, Loading);
        Engine.RegisterLevel(HTSceneManager.SCENE_SHIP_INSIDE, ShipInside);
        BattleLevels();
        StoryNodes();
        ModePanels();
        TabPanels();
        CrewTabPanels();
        RewardTabPanels();
        SocialPanels();
        MessagePanels();
        Engine.RegisterLevel("Fish", Fish);
        Engine.RegisterLevel(HTSceneManager.SCENE_FRIEND_PEEP, FriendPeep);
        Engine.RegisterPrefab(NavigatorManager.UI_MAZE_PATH, p => { p.AddComponent<UIRootComponent>(); p.AddComponent<UIMazePanel>(); });
        Engine.RegisterLevel("MazePlay", MazePlay);
        Engine.RegisterPrefab(NavigatorManager.UI_BUDO_PATH, p => { UITabsComponent c = p.AddComponent<UITabsComponent>(); c.tabs = Tabs(p, c.tabs,
            new[] { LanguageTitlesKey.budo_intro_title, LanguageTitlesKey.budo_live_title, LanguageTitlesKey.budo_mygame_title, LanguageTitlesKey.budo_exchange_title },
            Page("Budo/BudoIntroPanel", typeof(BudoIntroController)), Page("Budo/BudoLivePanel", typeof(BudoLiveController)),
            Page("Budo/BudoMyGamePanel", typeof(BudoMyGamePanel)), Page("Budo/BudoExchangePanel", typeof(BudoExchangeController))); });
        Societies();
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
        Make("SceneManager", typeof(HTSceneManager)).GetComponent<HTSceneManager>().isPeepMode = true; // friend visits are on
        Make("AudioObject", typeof(AudioManager));
        Make("SailRenderCamera", typeof(SailRenderCamera), typeof(SailFactory), typeof(SailColorFactory)); // the sails' colours, for every level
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
        // The first scene goes on to the login level as the logout does.
        HTScene login = new LoadScene();
        login.Init();
        HTSceneManager.GetInstance().LoadScene(login);
    }

    // The login screen: LoginManager and EnterGamePanelUI on one object under the scene's UI root, the base of its UI stack.
    static void Login()
    {
        GameObject root = UIRoot();
        GameObject panel = Make("EnterGamePanel", typeof(UIComponent), typeof(LoginManager), typeof(EnterGamePanelUI));
        panel.transform.SetParent(UIManager.GetInstance().GetUIAnchor().transform, false);
        // The Enter button's and the language buttons' captions.
        EnterGamePanelUI ui = panel.GetComponent<EnterGamePanelUI>();
        ui.startGameLabel.basicKey = LanguageBasicKey.enter_game_start_btn;
        ui.portugueseLab.basicKey = LanguageBasicKey.btn_portuguese;
        ui.spanishLab.basicKey = LanguageBasicKey.btn_spanish;
        ui.englishLab.basicKey = LanguageBasicKey.btn_english;
    }

    // The web page's panel: its root holds the panel's script only; the web view is the one that the script adds itself.
    static void WebPanel(GameObject p)
    {
        WebController web = p.AddComponent<WebController>();
        UnityEngine.Object.DestroyImmediate(web._webView.gameObject);
        web._webView = null;
        Engine.Complete(p);
    }

    // The intro on the ship's deck: its scene manager plays the opening and then starts the tutorial battle.
    static void ShipDeck()
    {
        UIRoot();
        Make("BaseScene", typeof(BaseSceneManager));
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
            typeof(SailorModelFactory), typeof(PetFactory),
            typeof(ColorsFactory), typeof(BossFactory), typeof(ShipInsideController), typeof(DeckTouchHandler));
        ShipTouches();
        // The artifact factory's model per artifact id, as the scene holds it (read in its Awake).
        Engine.RegisterPrefab("ArtifactFactory", p => p.AddComponent<ArtifactFactory>().artifactInShips = new[] {
            new FactoryItemPair { id = 1, modelPath = "Artifact/artifact_1" }, new FactoryItemPair { id = 2, modelPath = "Artifact/artifact_2" } });
        Make("ArtifactFactory");
        Cabins(CabinFactory.GetInstance());
        ShipModels();
        GameObject hud = Make("BaseUIPanel", typeof(BaseUIPanelController), typeof(PlayerInfoController));
        hud.transform.SetParent(UIManager.GetInstance().GetUIAnchor().transform, false);
        // The HUD's own buttons, which it shows and hides by index (gift, daily task, all-reward, first pay, promotion,
        // seven-day, discount, Halloween): each opens its panel; so do its main task and (in a developer build) cheat buttons.
        BaseUIPanelController panel = hud.GetComponent<BaseUIPanelController>();
        string[] handlers = { "OnGift", "OnDailyTask", "OnAllRewardPackage", "OnFirstPay", "OnPromotion", "OnSevenDay", "OnDisCount", "OnHalloween" };
        for (int i = 0; i < handlers.Length; i++) Button(hud, panel.btnObjs[i], handlers[i]);
        Button(hud, panel.mainTaskButtonObj, "OnMainTask");
        Button(hud, panel.cheatButtonObj, "OnCheat");
    }

    // The cabin factory's table of models per cabin row and state, and the behaviour that each cabin prefab holds.
    static void Cabins(CabinFactory factory)
    {
        Engine.RegisterPrefab("NewCabin/Closed", p => Cabin(p, typeof(ClosedCabinBehavior)));
        Engine.RegisterPrefab("NewCabin/Open", p => Cabin(p, typeof(ClosedCabinBehavior)));
        Engine.RegisterPrefab("NewCabin/Building", p => Cabin(p, typeof(EmptyCabinBehavior)));
        Engine.RegisterPrefab("NewCabin/Business", p => Cabin(p, typeof(BusinessCabinBehavior)));
        Engine.RegisterPrefab("NewCabin/Military", p => Cabin(p, typeof(MilitaryCabinBehavior)));
        Engine.RegisterPrefab("NewCabin/Brand", p => p.AddComponent<CabinNameBehavior>());
        // The cabin panels' build timer: its time, bar and speed-up price are parts of timeObj_, which the panel hides when the build ends.
        foreach (Type panel in new[] { typeof(BusinessCabinController), typeof(BigBusinessCabinController), typeof(MilitaryCabinController) })
            Engine.RegisterPrefab("GUI/Cabin/" + panel.Name.Replace("Controller", "Panel"), p =>
            {
                CabinController c = (CabinController)p.AddComponent(panel);
                foreach (Transform part in new[] { c.timeTxt_, c.timeProgress_.transform, c.diamondTrans, c.freeTxtTrans }) part.SetParent(c.timeObj_.transform, false);
            });
        MiniJson.JsonValue models = HTUtility.LoadJsonConfig("GameConfigCarbinClient").Get("root");
        for (int i = 0; i < models.GetLength(); i++)
        {
            bool business = CabinConfigManager.GetInstance().IsBusinessCabin(models.Get(i).Get("id").GetInt());
            Engine.RegisterPrefab(models.Get(i).Get("path").GetString(), p => Cabin(p, business ? typeof(BusinessCabinBehavior) : typeof(MilitaryCabinBehavior)));
        }
        factory.cabinStateModels = new[] { CabinStates(factory, CabinType.bigBusiness, "Business"), CabinStates(factory, CabinType.business, "Business"),
            CabinStates(factory, CabinType.military, "Military") };
    }

    static void Cabin(GameObject prefab, Type kind)
    {
        Touchable(((CabinBehavior)prefab.AddComponent(kind)).cabinFrame, "cabin");
    }

    // What a tap on the ship reaches: the 3D camera's taps (cabins, and the bell and the drift bottle, both tagged "event",
    // which the scene's UIManager knows of), and on the deck, the passing ship and the Halloween ship and sailor.
    static void ShipTouches()
    {
        UIManager ui = UIManager.GetInstance();
        ui.camera3D.gameObject.AddComponent<CabinCamera>();
        UnityEngine.Object.DestroyImmediate(ui.shipHeadEvent_.gameObject);
        ui.shipHeadEvent_ = Touchable(Make("Bell", typeof(ShipHeadEvent)), "event").GetComponent<ShipHeadEvent>();
        Touchable(Make("DriftBottle", typeof(ShipDriftBottleEvent)), "event");
        Engine.RegisterPrefab("NewCabin/_Deck", p =>
        {
            DeckController deck = p.AddComponent<DeckController>();
            DeckOtherShipController other = deck.preOtherShipObj.AddComponent<DeckOtherShipController>();
            Touchable(other.otherShipParent.gameObject, "otherShip");
            Touchable(other.anchorShip.gameObject, "otherShip");
            Touchable(deck.preHalloweenShip, "halloween");
            Touchable(deck.preHalloweenSailor, "halloweenCollect");
        });
    }

    static GameObject Touchable(GameObject go, string tag)
    {
        go.tag = tag;
        go.layer = LayerMask.NameToLayer("3dui");
        go.AddComponent<BoxCollider>();
        return go;
    }

    static CabinStateObjectPair CabinStates(CabinFactory factory, CabinType type, string working)
    {
        Func<string, CabinModelPair> model = name => new CabinModelPair { modelPath = "NewCabin/" + name, modelName = name };
        CabinStateObject states = new CabinStateObject { closed_ = model("Closed"), open_ = model("Open"), building_ = model("Building"),
            default_ = model(working), brand_ = (GameObject)Resources.Load("NewCabin/Brand"), prop_ = factory.cabinProp };
        return new CabinStateObjectPair { type_ = type, stateObject_ = states };
    }

    // A friend's ship on a visit: the ship scene's factories and the visit's HUD with the friend's info.
    static void FriendPeep()
    {
        UIRoot();
        Make("FriendPeep", typeof(CameraManager), typeof(DeckManager), typeof(CabinFactory),
            typeof(SailorModelFactory), typeof(PetFactory), typeof(ArtifactFactory), typeof(ColorsFactory), typeof(BossFactory));
        ShipTouches();
        Cabins(CabinFactory.GetInstance());
        GameObject hud = Make("FriendPeepUIPanel", typeof(FriendPeepUIPanelController), typeof(FriendPlayerInfoController));
        hud.transform.SetParent(UIManager.GetInstance().GetUIAnchor().transform, false);
    }

    // The profile's and the friends' panels that hold their component as their prefabs do.
    static void SocialPanels()
    {
        Engine.RegisterPrefab("GUI/User/BattleInfoCollectPanel", p => p.AddComponent<BattleInfoCollectPanel>());
        Engine.RegisterPrefab("GUI/User/PropertyExplainPanel", p => p.AddComponent<PropertyExplainPanel>());
        // A portrait's buy dialog is a prefab of its own (a child of each live cell would wake as an open panel): its title.
        Engine.RegisterPrefab("GUI/User/IconBuyPanel", p => p.AddComponent<IconBuyPanel>().titleLabel.societyKey = LanguageTitlesKey.icon_buy_title);
        Engine.RegisterPrefab("IconSelectItemController.preBuyPanel_", p =>
        {
            p.transform.parent.GetComponent<IconSelectItemController>().preBuyPanel_ = (GameObject)Resources.Load("GUI/User/IconBuyPanel");
            UnityEngine.Object.DestroyImmediate(p);
        });
        // The profile's "Knapsack info" link opens the knapsack.
        Engine.RegisterPrefab("GUI/User/UserInfoPanel", p => Buttons(p, "OpenPackage", p.AddComponent<UserInfoController>().packageTrans.gameObject));
        // A VIP gift's row: its claim (or pay) button, which the row hides once the gift is claimed.
        Engine.RegisterPrefab("GUI/User/VIPRewardListItem", row => Button(row, row.AddComponent<VIPRewardListItemController>().buttonObj, "OnReward"));
        // A message row (a hidden template): its reply, delete and accept buttons, which the row shows by the message's
        // type (its confirm callbacks are no buttons).
        Engine.RegisterPrefab("FriendMsgController.preMsgObj", row =>
        {
            row.SetActive(false);
            FriendMsgListItemController c = row.AddComponent<FriendMsgListItemController>();
            Button(row, c.replyObj, "OnReply");
            Button(row, c.deleteObj, "OnDelete");
            Button(row, c.acceptObj, "OnAccept");
            UnityEngine.Object.DestroyImmediate(row.transform.Find("OnDeleteConfirm").gameObject);
            UnityEngine.Object.DestroyImmediate(row.transform.Find("OnAcceptRequest").gameObject);
        });
        // A recommended player's row (a hidden template) belongs to the panel it lies in.
        Engine.RegisterPrefab("GUI/Friend/FriendRecommendPanel", p =>
        {
            FriendRecommendPanel panel = p.AddComponent<FriendRecommendPanel>();
            panel.memberObj.SetActive(false);
            FriendRecommendItem row = panel.memberObj.GetComponent<FriendRecommendItem>();
            UnityEngine.Object.DestroyImmediate(row.paretContr.gameObject);
            row.paretContr = panel;
            Button(panel.memberObj, row.addFriendBtn.gameObject, "OnAddBtn"); // the add button that the row hides once added
            Buttons(p, "ChangeBatch", panel.changeBatchBtnLab.gameObject); // the "change batch" button, its caption
        });
        // A tribute of mine: its fetch (or a friend's help) button and its "need help" button, which the row shows by the
        // tribute's state, and their captions; the handlers that the row calls itself are no buttons.
        Engine.RegisterPrefab("GUI/Friend/MyTributeItem", row =>
        {
            MyTributeItem item = row.AddComponent<MyTributeItem>();
            Button(row, item.fetchBtnObj, "OnClick");
            Button(row, item.fetchBtnPressedObj, "OnRequestHelp");
            foreach (string handler in new[] { "OnClickFetch", "OnClickHelping", "OnSendHelpRequest" })
                UnityEngine.Object.DestroyImmediate(row.transform.Find(handler).gameObject);
            TributeCaptions(row, item.fetchBtnObj, item.fetchBtnPressedObj, item.needHelpBtnLabel, item.helpTaBtnLabel, item.helpedBtnLabel, item.fetchedBtnLabel, item.couldFetcheBtnLabel);
        });
        // A friend's tribute (his drift box, his tribute tab): the button that the row shows where a tap acts (help his
        // unhelped tribute, fetch my helped one), and its captions; the handlers that the row calls itself are no buttons.
        Engine.RegisterPrefab("GUI/Friend/FriendTributeItem", row =>
        {
            FriendTributeItem item = row.AddComponent<FriendTributeItem>();
            Button(row, item.fetchBtnObj, "OnClick");
            foreach (string handler in new[] { "OnClickHelping", "OnClickFetch", "OnSendHelpRequest" })
                UnityEngine.Object.DestroyImmediate(row.transform.Find(handler).gameObject);
            TributeCaptions(row, item.fetchBtnObj, item.fetchBtnPressedObj, item.needHelpBtnLabel, item.helpTaBtnLabel, item.helpedBtnLabel, item.fetchedBtnLabel, item.couldFetcheBtnLabel);
        });
        // A friend's two popups: the help one (energy, the drift box), whose owner refreshes the friendship points, and the
        // friend-actions one (visit, message, duel, shop, delete), whose owner drops a deleted friend.
        Engine.RegisterPrefab("GUI/Friend/FriendPanel", p =>
        {
            FriendController friends = p.AddComponent<FriendController>();
            FriendItemPopupDlg help = friends.helpDialogObj.GetComponent<FriendItemPopupDlg>(), actions = friends.communionDialogObj.GetComponent<FriendItemPopupDlg>();
            foreach (GameObject button in new[] { help.btnVisit, help.btnSendMsg, help.btnBattle, help.btnFriendShop, help.btnDeleteFriend, actions.btnDriftBox, actions.btnSendPP, actions.btnSendedPP })
                UnityEngine.Object.DestroyImmediate(button);
        });
        // A visited friend's social panel: the prefabs of its tabs, his tributes (to help) and his store.
        Engine.RegisterPrefab("GUI/Friend/FriendSocialTabpanel", p =>
        {
            FriendSocialTabsComponent tabs = p.AddComponent<FriendSocialTabsComponent>();
            UnityEngine.Object.DestroyImmediate(tabs.preSocialItem);
            UnityEngine.Object.DestroyImmediate(tabs.preStoreItem);
            tabs.preSocialItem = Page("GUI/Friend/FriendTributePanel", typeof(FriendTributeController));
            tabs.preStoreItem = Page("GUI/Store/StorePanel", typeof(StoreController));
        });
    }

    // The fishing level: the game's FishManager and its in-game panel under the UI root.
    static void Fish()
    {
        FishPrefabs();
        UIRoot();
        FishManager fish = Make("FishScene", typeof(FishManager)).GetComponent<FishManager>();
        fish.fishController_.transform.SetParent(UIManager.GetInstance().GetUIAnchor().transform, false);
        fish.fishController_.name = "FishPanel";
        // The fish swim across the sea from one side (range) or the other (revertRange), under the cannon's aim.
        foreach (FishPathParam path in fish.pathManager_.fishPathParams)
        {
            path.itweenPath.nodes = new System.Collections.Generic.List<Vector3> { new Vector3(-12, 0, 0), new Vector3(0, 0, 0), new Vector3(12, 0, 0) };
            path.range.center = new Vector3(-12, 0, 0);
            path.revertRange.center = new Vector3(12, 0, 0);
        }
    }

    // The fish of each kind, tagged and with a collider, in groups of one to three; the cannon's net has a trigger collider as
    // wide as the net and as deep as the sea, and its animation's clip; a caught fish's struggle, the score tip.
    static void FishPrefabs()
    {
        MiniJson.JsonValue kinds = HTUtility.LoadJsonConfig("GameConfigFish").Get("root");
        for (int i = 0; i < kinds.GetLength(); i++)
        {
            int id = kinds.Get(i).Get("id").GetInt();
            Engine.RegisterPrefab("Fish/Fish" + id, p => { p.tag = "fish"; p.AddComponent<Fish>().id_ = id; p.AddComponent<BoxCollider>(); });
            Engine.RegisterPrefab("Fish/Group/FishGroup" + id, p =>
            {
                RegularFishGroup group = p.AddComponent<RegularFishGroup>();
                foreach (GameObject blank in group.preFishs) UnityEngine.Object.DestroyImmediate(blank);
                group.preFishs = new[] { (GameObject)Resources.Load("Fish/Fish" + id) };
                group.min = 1;
                group.max = 3;
                for (int k = 0; k < group.fishPosTrans.Length; k++) group.fishPosTrans[k].localPosition = new Vector3(k % 3 - 1, 0, k / 3 - 1);
            });
        }
        // A caught fish struggles twice; the score tip's label is its first child.
        Engine.RegisterPrefab("Fish.struggle_", p =>
        {
            p.AddComponent<Animation>().clip = new AnimationClip { name = "struggle", length = 0.5f };
            p.AddComponent<BJAnimController>().times = 2;
        });
        Engine.RegisterPrefab("FishTipEffect.preCoinTxtTip", p => p.transform.Find("label").GetComponent<UILabel>());
        Engine.RegisterPrefab("FishBullet.preFishNet", p =>
        {
            p.AddComponent<FishNet>().netAnim.clip = new AnimationClip { name = "net", length = 1f };
            p.transform.localScale = new Vector3(4, 50, 4);
            p.AddComponent<BoxCollider>().isTrigger = true;
        });
    }

    // The maze level: its HUD under the UI root, and the builder of the map and the player.
    static void MazePlay()
    {
        UIRoot();
        MazeControlPanel hud = Make("MazeControlPanel", typeof(MazeControlPanel)).GetComponent<MazeControlPanel>();
        hud.transform.SetParent(UIManager.GetInstance().GetUIAnchor().transform, false);
        hud.tipPanel.gameObject.SetActive(false);
        GameObject scene = new GameObject("MazeScene");
        scene.SetActive(false);
        MazeSceneBuilder builder = scene.AddComponent<MazeSceneBuilder>();
        builder.mapBuilder = scene.AddComponent<MazeMapBuilder>();
        builder.mazePrefabs = Make("MazePrefabs", typeof(MazePrefabs)).GetComponent<MazePrefabs>();
        builder.mapRoot = new GameObject("mapRoot");
        builder.mapRoot.transform.SetParent(scene.transform, false);
        builder.docSaver = scene.AddComponent<MazeDocSaver>();
        builder.docSaver.controller = hud;
        scene.SetActive(true);
    }

    // The guild window's pages (rank, search, create, the member's page), the pages that the member's page opens (the
    // territory, the GVG tabs), the story chapters' occupation and its tabs, the tournaments' match lists, and the guild
    // emblems: the sail factory's badge per emblem of GameConfigSocietyLogo.
    static void Societies()
    {
        Engine.RegisterPrefab("Society/UISociety", p =>
        {
            SocietyController society = p.AddComponent<SocietyController>();
            society.societyRankPanel.AddComponent<SocietyRankController>();
            // The search results: clones of the hidden row, in the grid of the page's scroll view.
            SocietySearchController search = society.societySearchPanel.AddComponent<SocietySearchController>();
            Transform results = search.transform.Find("scroll/grid");
            results.parent.gameObject.AddComponent<UIScrollView>();
            search.searchItemPrefab.transform.SetParent(results, false);
            search.searchItemPrefab.gameObject.SetActive(false);
            search.tagSocietySearch.societyKey = LanguageSocietyKey.society_search; // the page's search caption
            society.societyCreatePanel.AddComponent<SocietyCreatorController>().logoPrefab.SetActive(false);
            SocietyManagerController manager = society.societyManagerPanel.AddComponent<SocietyManagerController>();
            foreach (GameObject page in manager.pages) UnityEngine.Object.DestroyImmediate(page);
            manager.pages = new[] { manager.memberPage, manager.noticePage, manager.activityPage, manager.territoryPage, manager.logPage };
            manager.logPage.AddComponent<SocietyLogController>();
            // The member rows sit in the grid of the member page's scroll view, beside the page's member menu.
            Transform members = manager.memberPage.transform.Find("scroll/grid");
            manager.societyMemberItem.transform.SetParent(members, false);
            manager.societyMemberItem.gameObject.SetActive(false);
            GameObject menu = manager.transform.Find("PopupDialog").gameObject;
            menu.AddComponent<SocietyPopupDlg>();
            menu.transform.SetParent(manager.memberPage.transform, false);
            menu.SetActive(false);
            // The four pages are prefabs of their own, which the window instantiates.
            foreach (GameObject page in new[] { society.societyRankPanel, society.societySearchPanel, society.societyCreatePanel, society.societyManagerPanel })
                page.transform.SetParent(null, false);
        });
        // The territory page, a prefab of its own that the member's page opens.
        Engine.RegisterPrefab("SocietyManagerController.preTerritoryPage", p => { p.AddComponent<SocietyTerritoryPanel>(); p.transform.SetParent(null, false); });
        Engine.RegisterPrefab("Society/UISocietyInfoPanel", p => { p.AddComponent<UIRootComponent>(); p.AddComponent<SocietyInfoViewer>(); });
        Engine.RegisterPrefab("Society/SocietyGVGTabPanel", p => { SocietyGVGTabController c = p.AddComponent<SocietyGVGTabController>(); c.tabs = Tabs(p, c.tabs,
            new[] { LanguageTitlesKey.society_gvg_info_title, LanguageTitlesKey.society_gvg_live_title, LanguageTitlesKey.society_gvg_my_society_title },
            Page("Society/GVGInfoPanel", typeof(GVGInfoController)), Page("Society/GVGLivePanel", typeof(GVGLiveController)),
            Page("Society/GVGMySocietyPanel", typeof(GVGMySocietyController))); });
        // A story chapter's occupation node, and the occupation panel's tabs (the chapter's room, its battles).
        Engine.RegisterPrefab("MapStoryController.occupyNode", p =>
        {
            MapStoryController map = p.transform.parent.GetComponent<MapStoryController>();
            map.occupyNode = Kind<SocietyStoryOccupyNode>(map.occupyNode);
        });
        Engine.RegisterPrefab("Society/OccupyTabPanel", p => { UITabsComponent c = p.AddComponent<UITabsComponent>(); c.tabs = Tabs(p, c.tabs,
            new[] { LanguageTitlesKey.society_occupy_title, LanguageTitlesKey.society_occupy_log_title },
            Page("Society/SocietyOccupyPanel", typeof(OccupyLogPanel).Assembly.GetType("SocietyOccupyPanel")), // an internal class
            Page("Society/OccupyLogPanel", typeof(OccupyLogPanel))); });
        // The rows of the tournaments' match lists are prefabs of their own, and each list sits in its page's scroll view
        // (the lists clear their scrollers' children).
        Rows("BudoLiveController.scroller", "Budo/LiveListItem");
        Rows("BudoMyGamePanel.scroller", "Budo/BudoMyGameItem");
        Rows("GVGLiveController.scroller", "Society/GVGLiveItemPanel");
        Rows("GVGMySocietyController.scroller", "Society/GVGSocietyItem");
        // The captions that the code never sets: the budo exchange rows' button, the occupation list's title, and the
        // occupation room's two fully-occupied labels (the progress, the lord's), on its right side.
        Engine.RegisterPrefab("BudoExchangeController.preBudoExchangeItem", row => row.AddComponent<BudoExchangeItem>().exchangeLabel.budoKey = LanguageBudoKey.budo_exchange_btn_name);
        Engine.RegisterPrefab("Society/StoryOccupyInfoPanel", p => p.AddComponent<StoryOccupyInfoController>().titleLabel.societyKey = LanguageTitlesKey.society_occupy_title);
        Engine.RegisterPrefab("Society/SocietyOccupyPanel", p =>
        {
            Component room = p.GetComponent(typeof(OccupyLogPanel).Assembly.GetType("SocietyOccupyPanel"));
            object right = room.GetType().GetField("right").GetValue(room);
            ((LanguageSocietyTextPair)right.GetType().GetField("fullyOccupyProgressLabel").GetValue(right)).societyKey = LanguageSocietyKey.society_occupy_progress;
            ((LanguageSocietyTextPair)right.GetType().GetField("fullyOccupyAllreadyLabel").GetValue(right)).societyKey = LanguageSocietyKey.society_occupy_fullyoccupyallready;
        });
    }

    static void Rows(string scroller, string row)
    {
        Engine.RegisterPrefab(scroller, s =>
        {
            UIInfiniteScroller list = s.GetComponent<UIInfiniteScroller>();
            UnityEngine.Object.DestroyImmediate(list.itemPrefab);
            UnityEngine.Object.DestroyImmediate(list.panel.gameObject);
            list.itemPrefab = (GameObject)Resources.Load(row);
            list.panel = s.transform.parent;
        });
    }

    static SailPartType[] Badges()
    {
        MiniJson.JsonValue logos = HTUtility.LoadJsonConfig("GameConfigSocietyLogo").Get("root");
        SailPartType[] badges = new SailPartType[logos.GetLength()];
        for (int i = 0; i < badges.Length; i++)
        {
            int id = logos.Get(i).Get("id").GetInt();
            badges[i] = new SailPartType { id_ = id, equipId_ = id.ToString(), texturePath_ = "Society/Badge/badge_" + id };
        }
        return badges;
    }

    // The tab panels' prefabs: their component and, per tab, its button, its title and the prefab of its page.
    static void TabPanels()
    {
        Engine.RegisterPrefab(NavigatorManager.UI_STORE_TAB_PATH, p => { StoreTabsComponent c = p.AddComponent<StoreTabsComponent>(); c.tabs = Tabs(p, c.tabs,
            new[] { LanguageTitlesKey.dialog_store_title, LanguageTitlesKey.dialog_knapsack_info_title },
            Page("GUI/Store/StorePanel", typeof(StoreController)), Page("GUI/Store/KnapsackInfoPanel", typeof(KnapsackInfoController))); });
        // A store row (a hidden template), the store's and a friend's store's: its buy button, which the row hides once its
        // good is bought. The friendship store's row is its own kind.
        foreach (string path in new[] { "StoreController.preObj", "FriendStore.preObj" })
            Engine.RegisterPrefab(path, row =>
            {
                row.SetActive(false);
                Button(row, row.AddComponent<StoreListItemController>().buyButtonObj, "OnBuy");
            });
        Engine.RegisterPrefab("FriendShipStore.preObj", row => { row.SetActive(false); Button(row, row.AddComponent<FriendShipStoreItem>().buyButtonObj, "OnBuy"); });
        // A fame shop row, a prefab of its own (the shop shows its copies as they are; see the rank lists below): its exchange
        // button, which the row hides while the fame can't pay for it.
        Engine.RegisterPrefab("prePirateExchangeItem", row => Button(row, row.AddComponent<PirateExchangeItemController>().exchangeButtonObj, "OnExchange"));
        // The metallurgy panel's "?" opens its own contextual help.
        Engine.RegisterPrefab(NavigatorManager.UI_METALL_PATH, p =>
        {
            MetallTabPanel c = p.AddComponent<MetallTabPanel>();
            c.key = WidgetHelperKey.PAGE_METALLURY;
            c.tabs = Tabs(p, c.tabs, new[] { LanguageTitlesKey.metall_element, LanguageTitlesKey.metall_metallurgy },
                Page("GUI/Metallurgy/ElementPanel", typeof(ElementPanel)), Page("GUI/Metallurgy/MetallCompPanel", typeof(MetallCompPanel)));
        });
        // The decompose page's exchange row: a table laid out around its two amounts.
        Engine.RegisterPrefab("GUI/Metallurgy/ElementPanel", p =>
        {
            ElementPanel element = p.AddComponent<ElementPanel>();
            element.lbTextLeft.transform.parent = element.lbTextRight.transform.parent = element.ExchangeTable.table.transform;
        });
        // A locked recipe's detail: its three captions.
        Engine.RegisterPrefab(MetallReceipeUnlockDetailPanel.UI_PATH, p =>
        {
            MetallReceipeUnlockDetailPanel detail = p.AddComponent<MetallReceipeUnlockDetailPanel>();
            detail.unlockLabel.metallKey = LanguageMetallKey.metall_unlock_intro_name;
            detail.finalKnapsackLabel.metallKey = LanguageMetallKey.metall_final_knapsack_intro_name;
            detail.requireElementsLabel.metallKey = LanguageMetallKey.metall_require_elements_intro_name;
        });
        Engine.RegisterPrefab(NavigatorManager.UI_SHIP_ATLAS_PATH, p => { ShipTabsPanel c = p.AddComponent<ShipTabsPanel>(); c.logoTabIndex = 1;
            c.tabs = Tabs(p, c.tabs, new[] { LanguageTitlesKey.dialog_ship_tab_suit_name, LanguageTitlesKey.dialog_ship_tab_logo_name },
                Page("GUI/Suit/WarshipClothPanel", typeof(WarshipClothPanel)), Page("GUI/Suit/WarshipLogoPanel", typeof(WarshipLogoPanel))); });
        // The warship build page: one material slot per step of a level (steps 0 to maxWarshipStep).
        Engine.RegisterPrefab("GUI/WarShip/WarShipBuildController", p =>
            Array.Resize(ref p.AddComponent<WarshipBuildController1>().knapsackItemObjs, GlobalConfigManager.MaxWarshipStep + 1));
        // The carpenter's tab captions: warship, build and dismantling.
        Engine.RegisterPrefab("GUI/WarShip/WarShipTabsPanel", p =>
        {
            WarShipTabsController tabs = p.AddComponent<WarShipTabsController>();
            tabs.warShipLB.societyKey = LanguageTitlesKey.dialog_ship_tab_warship_name;
            tabs.buildLB.societyKey = LanguageTitlesKey.ship_build_title;
            tabs.disassemblyLB.societyKey = LanguageTitlesKey.dialog_ship_dismantling;
        });
        Engine.RegisterPrefab("GUI/Pet/PetHatchPanel", p =>
        {
            PetHatchController hatch = p.AddComponent<PetHatchController>();
            PetEggType[] eggs = { PetEggType.Normal, PetEggType.HighLv, PetEggType.Rare };
            Array.Resize(ref hatch.petEggControllers, eggs.Length);
            for (int i = 0; i < eggs.Length; i++) hatch.petEggControllers[i].eggType = eggs[i];
        });
        Engine.RegisterPrefab("Slot/SlotPanel", p =>
        {
            SlotController slot = p.AddComponent<SlotController>();
            slot.scalePairs = Items<SlotController.ScalePair>(p, "scalePairs", 3);
            Buttons(p, "OnScale", Array.ConvertAll(slot.scalePairs, pair => pair.scaleObject)); // each multiplier is its own button
            slot.costCoinTxt.slotKey = LanguageSlotKey.slot_dialog_play_fee; // the spin's price
            Array.Resize(ref slot.slotGroups, 3);
            slot.slotLightController.rotatingAnimParam.time = 0.05f;
            SlotLight ring = slot.slotLightController.rotatingAnimParam.slotLight;
            ring.lights = new GameObject[8];
            for (int i = 0; i < 8; i++) ring.lights[i] = ring.transform.Find("lights_" + i).gameObject;
            SlotInfo symbols = p.AddComponent<SlotInfo>();
            symbols.itemConfigs = new SlotItemConfig[3];
            for (int i = 0; i < 3; i++) symbols.itemConfigs[i] = new SlotItemConfig { index = i + 1, weight = 1, isWeight = true };
        });
        Engine.RegisterPrefab("GUI/User/RanksTabPanel", p => { UITabsComponent c = p.AddComponent<UITabsComponent>(); c.tabs = Tabs(p, c.tabs,
            new[] { LanguageTitlesKey.rank_arena, LanguageTitlesKey.rank_pirate, LanguageTitlesKey.rank_fame, LanguageTitlesKey.rank_good, LanguageTitlesKey.rank_society },
            Page("GUI/User/ArenaRankPanel", typeof(ArenaRankController)), Page("GUI/User/PirateRankPanel", typeof(PirateRankController)),
            Page("GUI/User/FameRankPanel", typeof(FameRankListController)), Page("GUI/User/LikeRankPanel", typeof(LikeRankListController)),
            Page("GUI/User/SocietyRankPanel", typeof(RankSocietyRankController))); });
        // A rank list's podium: the three slots that the code fills and hides. A list that its page fills in place is hidden
        // until the page shows it; a list that the code copies (and the fame shop's row) is a prefab of its own, named as its
        // field (a child would show as a second, blank list).
        foreach (string page in new[] { "ArenaRankController", "PirateRankController", "FameRankListController", "LikeRankListController", "EndlessSeaRankController" })
            Engine.RegisterPrefab(page + ".preRankListContainer", p => { Podium(ref p.AddComponent<RankListContainer>().podiumRankListItems); p.SetActive(false); });
        Engine.RegisterPrefab("preRankListContainer", p => Podium(ref p.AddComponent<RankListContainer>().podiumRankListItems));
        Engine.RegisterPrefab("localRankListController", p => Podium(ref p.AddComponent<LocalRankListController>().podiumRankListItems));
        Engine.RegisterPrefab("worldRankListController", p => Podium(ref p.AddComponent<WorldRankListController>().podiumRankListItems));
        Engine.RegisterPrefab("GUI/Shop/PayWorldRankPanel", p => Podium(ref p.AddComponent<PayWorldRankController>().podiumRankListItems));
        foreach (string list in new[] { "RankListController.preRankListContainer", "SailorRankListController.preRankListContainer", "RobLocalRankController.preRankListContainer",
            "SocietyDevoteRankController.preRankListContainer", "RobRankListController.localRankListController", "RobRankListController.worldRankListController",
            "PirateExchangeController.prePirateExchangeItem" })
            Engine.RegisterPrefab(list, p =>
            {
                foreach (Component owner in p.transform.parent.GetComponents<Component>()) owner.GetType().GetField(p.name)?.SetValue(owner, Resources.Load(p.name));
                UnityEngine.Object.DestroyImmediate(p);
            });
        Engine.RegisterPrefab("GUI/Friend/MySocialTabPanel", p => { MysocialTabPanel c = p.AddComponent<MysocialTabPanel>(); c.tabs = Tabs(p, c.tabs,
            new[] { LanguageTitlesKey.dialog_friend_msg_title, LanguageTitlesKey.dialog_friend_list_title, LanguageTitlesKey.friend_social_drift_title, LanguageTitlesKey.basic_panel_eng_title },
            Page("GUI/Friend/FriendMsgPanel", typeof(FriendMsgController)), Page("GUI/Friend/FriendPanel", typeof(FriendController)),
            Page("GUI/Friend/MyTributePanel", typeof(MyTributeController)), Page("GUI/Friend/ReceivePPPanel", typeof(ReceivePPController))); });
        // Tabs whose button passes the tab object itself; a page that the prefab leaves unselected.
        Engine.RegisterPrefab("GUI/Armament/ArmamentTabPanel", p => { ArmamentTabController c = p.AddComponent<ArmamentTabController>(); Buttons(p, "OnTab", c.levelObj, c.stepObj); });
        foreach (string path in new[] { "GUI/Crystal/CrystalTabPanel", "GUI/Crystal/CrystalOnlyTabPanel" })
            Engine.RegisterPrefab(path, p =>
            {
                CrystalTabController c = p.AddComponent<CrystalTabController>();
                Buttons(p, "OnTab", c.firstObj, c.secObj);
                UnityEngine.Object.DestroyImmediate(c.selectedObj);
                c.selectedObj = null;
            });
        // The inlay page's four crystal slots of a cabin and their four attribute rows.
        Engine.RegisterPrefab("GUI/Crystal/CrystalInlayPanel", p =>
        {
            CrystalInlayController inlay = p.AddComponent<CrystalInlayController>();
            for (int i = 4; i < inlay.selectedItems.Length; i++) UnityEngine.Object.DestroyImmediate(inlay.selectedItems[i].gameObject);
            for (int i = 4; i < inlay.attrItems.Length; i++) UnityEngine.Object.DestroyImmediate(inlay.attrItems[i]);
            Array.Resize(ref inlay.selectedItems, 4);
            Array.Resize(ref inlay.attrItems, 4);
        });
        // The pet page's info, train and star-up pages are their own kinds of page (PetOptionPage order).
        Engine.RegisterPrefab("GUI/Pet/PetOptionPanel", p =>
        {
            PetOptionController pets = p.AddComponent<PetOptionController>();
            for (int i = 3; i < pets.petPages_.Length; i++) UnityEngine.Object.DestroyImmediate(pets.petPages_[i].gameObject);
            Array.Resize(ref pets.petPages_, 3);
            pets.petPages_[(int)PetOptionPage.Info] = Kind<PetInfoPageController>(pets.petPages_[(int)PetOptionPage.Info]);
            pets.petPages_[(int)PetOptionPage.Train] = Kind<PetTrainPageController>(pets.petPages_[(int)PetOptionPage.Train]);
            pets.petPages_[(int)PetOptionPage.StarUp] = Kind<PetStarUpPageController>(pets.petPages_[(int)PetOptionPage.StarUp]);
        });
        // The training panel's stat buttons, each holding its label and its check mark: a click passes the button itself.
        Engine.RegisterPrefab("GUI/Pet/PetTrainPanel", p =>
        {
            PetTrainController train = p.AddComponent<PetTrainController>();
            for (int i = 0; i < train.propSelectBtnObjs.Length; i++)
                train.propLabels[i].transform.parent = train.propSelectObjs[i].transform.parent = train.propSelectBtnObjs[i].transform;
            Buttons(p, "OnSelectProps", train.propSelectBtnObjs);
        });
        // The training show's result rows (the last one its summary).
        Engine.RegisterPrefab("PetOnTrainingController.prePetTrainItem", t => RowColors(t.AddComponent<PetTrainItem>()));
        Engine.RegisterPrefab("PetOnTrainingController.preSpecialPetTrainItem", t => RowColors(t.AddComponent<PetSpecialTrainItem>()));
        // The sail-logo page's palette: colour i of the sail colour factory, each its own button.
        Engine.RegisterPrefab("GUI/Suit/WarshipLogoPanel", p =>
        {
            WarshipLogoPanel logos = p.AddComponent<WarshipLogoPanel>();
            for (int i = 0; i < logos.palette.colorIds.Length; i++)
            {
                logos.palette.colorIds[i].id = i;
                Buttons(p, "OnSelectColor", logos.palette.colorIds[i].gameObject);
            }
        });
        // A sign of the divine list is its own button: the handler reads the sign id from the item's name.
        Engine.RegisterPrefab("Divine/SignListItem", p => Buttons(p, "OnCheck", p));
        Engine.RegisterPrefab("GUI/CheatPanel", p => p.AddComponent<CheatController>());
        // In every prefab: a list's item template is inactive; the label that BJLabel measures text with fits its text, and
        // a BJLabel's lines are as wide as a dialog's text (480 pixels: 40 letters of its size 24).
        Engine.RegisterPrefab("UIInfiniteScroller.itemPrefab", t => t.SetActive(false));
        Engine.RegisterPrefab("BJLabel.preLb", t =>
        {
            t.GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
            t.transform.parent.GetComponent<BJLabel>().MaxLineLength = 480;
        });
    }

    // Objects that the prefab makes buttons of one handler of its root: a click passes the object itself.
    static void Buttons(GameObject root, string handler, params GameObject[] objects)
    {
        foreach (GameObject o in objects)
        {
            o.AddComponent<BoxCollider>();
            UIButtonMessage message = o.AddComponent<UIButtonMessage>();
            message.target = root;
            message.functionName = handler;
        }
    }

    // A training result row's colours: a gain in green, a loss in red.
    static void RowColors(PetTrainItem row)
    {
        row.addColor_ = new Color(0f, 1f, 0f);
        row.minueColor_ = Color.red;
    }

    // The object of a blank component holds the concrete kind that the prefab has there instead.
    static T Kind<T>(Component blank) where T : Component
    {
        GameObject g = blank.gameObject;
        UnityEngine.Object.DestroyImmediate(blank);
        return g.AddComponent<T>();
    }

    // Three podium slots; the prefab's blank slots beyond them go.
    static void Podium<T>(ref T[] slots) where T : Component
    {
        for (int i = 3; i < slots.Length; i++) UnityEngine.Object.DestroyImmediate(slots[i].gameObject);
        Array.Resize(ref slots, 3);
    }

    // The bar's and the skills' tab panels (their component and, per tab, its title and its page), the token switch, and the sailor atlas's label rows.
    static void CrewTabPanels()
    {
        Engine.RegisterPrefab(NavigatorManager.UI_BAR_TAB_PATH, p => { BarTabsController c = p.AddComponent<BarTabsController>(); c.tabs = Tabs(p, c.tabs,
            new[] { LanguageTitlesKey.dialog_bar_title, LanguageTitlesKey.dialog_sailor_token_title },
            Page("GUI/Sailor/BarPanels", typeof(BarControllers)), Page("GUI/Sailor/SailorTokenPanel", typeof(SailorTokenController))); });
        Engine.RegisterPrefab(NavigatorManager.UI_SKILL_TAB_PANEL_PATH, p => { UITabsComponent c = p.AddComponent<UITabsComponent>();
            c.tabs = Tabs(p, c.tabs, new[] { LanguageTitlesKey.dialog_skill_passive }, Page(SkillTabPassiveController.GUI_PATH, typeof(SkillTabPassiveController))); });
        // The cabin panel's sailor item: its data view holds the sailor's details, each field an object of its own.
        Engine.RegisterPrefab("WorkCabinController.sailorItem_", p =>
        {
            Transform detail = p.GetComponent<CabinSailorItemController>().dataObj.transform.Find("SailorDetail");
            SailorDetailController c = detail.GetComponent<SailorDetailController>();
            foreach (FieldInfo f in typeof(SailorDetailController).GetFields())
                if (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType))
                {
                    Transform t = detail.Find(f.Name);
                    f.SetValue(c, f.FieldType == typeof(GameObject) ? t.gameObject : f.FieldType == typeof(Transform) ? t : (object)t.GetComponent(f.FieldType));
                }
        });
        // The upgrade tab's small and large exp books, each a button that selects it.
        Engine.RegisterPrefab("GUI/Sailor/SailorUpgradePanel", p =>
        {
            SailorUpgradeController c = p.AddComponent<SailorUpgradeController>();
            Buttons(p, "SelectBook1", c.book1Select.gameObject);
            Buttons(p, "SelectBook3", c.book3Select.gameObject);
        });
        // The token switch's light and mask sweep: their speed and range.
        Engine.RegisterPrefab("GUI/Sailor/SailorTokenSwitchPanel", p =>
        {
            SailorTokenSwitchAnim anim = p.AddComponent<SailorTokenSwitchController>().tokenSwitchAnim;
            anim.tokenLeftLight_.animTime_ = 0.5f;
            anim.maskMoveAnim_.moveSpeed_ = 2f;
            anim.maskMoveAnim_.nullRange_ = new Vector3(0.3f, 0.3f, 1.2f);
        });
        Engine.RegisterPrefab("GUI/Sailor/Illustrated/SailorIllustratedPanel", p =>
        {
            SailorIllustratedController atlas = p.AddComponent<SailorIllustratedController>();
            SailorIllustratedController.Middle middle = atlas.middle;
            Array.Resize(ref middle.addRateLabels.sequenceLabels_, 2);
            Array.Resize(ref middle.partnerAddRateLabels.sequenceLabels_, 2);
            middle.icons = new SailorIllustratedIconItem[4];
            for (int i = 0; i < middle.icons.Length; i++)
            {
                GameObject icon = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("GUI/Sailor/Illustrated/SailorIllustratedIcon"));
                icon.transform.SetParent(p.transform.Find("middle/icons_" + i), false);
                middle.icons[i] = icon.GetComponent<SailorIllustratedIconItem>();
            }
            // The story jump and the lock: the one of them that the code shows for the sailor.
            Button(p, atlas.skipObj, "OnStorySkip");
            Button(p, atlas.lockObj, "OnLock");
        });
        // The star-up's rows: the sailor's two military stats.
        Engine.RegisterPrefab("GUI/Sailor/SailorStarUp", p => Array.Resize(ref p.AddComponent<SailorStarUpController>().attr, 2));
    }

    // The reward package's, the events' and the log/help tab panels: their component and, per tab, its title and its page.
    static void RewardTabPanels()
    {
        Engine.RegisterPrefab("GUI/AllRewardPackage/AllRewardPackagePanel", p =>
        {
            AllRewardPackageController c = p.AddComponent<AllRewardPackageController>();
            c.tabs = Tabs(p, c.tabs, new[] { LanguageTitlesKey.dialog_sign_in_task_title, LanguageTitlesKey.dialog_newbie_task_title,
                LanguageTitlesKey.dialog_level_reward_title, LanguageTitlesKey.basic_panel_eng_title, LanguageTitlesKey.basic_panel_food_title,
                LanguageTitlesKey.dialog_title_label_click_clock }, Page("GUI/AllRewardPackage/SignInTaskPanel", typeof(SignInTaskController)),
                Page("GUI/AllRewardPackage/NewbieTaskPanel", typeof(NewbieTaskController)), Page("GUI/AllRewardPackage/LevelRewardPanel", typeof(LevelRewardController)),
                Page("GUI/Friend/ReceivePPPanel", typeof(ReceivePPController)), Page("GUI/AllRewardPackage/LuxuryFoodPanel", typeof(LuxuryFoodController)),
                ClickClockPage());
            GameObject[] buttons = { c.signInTaskButton, c.newbieTaskButton, c.levelRewardButton, c.receivePPButton, c.foodButton, c.clickClockButton };
            for (int i = 0; i < buttons.Length; i++) { c.tabs[i].collider = buttons[i]; c.tabs[i].titleBg = buttons[i].transform; }
        });
        // The gift list's title and its rows' claim caption.
        Engine.RegisterPrefab("GUI/Gift/GiftPanel", p =>
        {
            GiftController gift = p.AddComponent<GiftController>();
            gift.titleLabel.giftKey = LanguageGiftKey.gift_reward_title;
            gift.endlessList.itemPrefab.AddComponent<GiftItemController>().getgiftLabel.giftKey = LanguageGiftKey.gift_reward_btn;
        });
        Engine.RegisterPrefab("GUI/WonderfulActivityPanel", p =>
        {
            GameObject events = Page("GUI/Shop/PayActivityPanel", typeof(PayActivityController));
            events.GetComponent<PayActivityController>().uiTable.columns = 2; // the discount lines, two a row
            UITabsComponent c = p.AddComponent<UITabsComponent>();
            c.tabs = Tabs(p, c.tabs, new[] { LanguageTitlesKey.dialog_pay_activity_tile }, events);
        });
        // The promotion's cost button buys it.
        Engine.RegisterPrefab("GUI/Promotion/NewPromotionPanel", p => Buttons(p, "BuyItem", p.AddComponent<NewPromotionController>().costBtnTrans.gameObject));
        // The main task: its claim button sits on the finished view, its "leave for" link on the unfinished one, which
        // the panel shows only while a task is open.
        Engine.RegisterPrefab("GUI/MainTask/MainTaskPanel", p =>
        {
            MainTaskController c = p.AddComponent<MainTaskController>();
            p.transform.Find("OnHunt").SetParent(c.hasFinishObj.transform, false);
            p.transform.Find("OnSkip").SetParent(c.skipObj.transform, false);
            c.skipObj.SetActive(false);
        });
        // The task list, opened alone: a tab panel of one blank page (the panel as its own page would copy itself without end);
        // its close button (OnClose) is the panel's close, which ends it through that page.
        Engine.RegisterPrefab("GUI/Task/TaskPanel", p =>
        {
            UITabsComponent c = p.AddComponent<UITabsComponent>();
            c.tabs = Tabs(p, c.tabs, new[] { LanguageTitlesKey.task_title }, Page("GUI/Task/TaskPage", typeof(TabItemController)));
            c.closeObj = p.transform.Find("OnClose").gameObject;
            UnityEngine.Object.DestroyImmediate(c.closeObj.GetComponent<UIButtonMessage>());
        });
        Engine.RegisterPrefab("GUI/Task/LevelRewardListItem", p => Buttons(p, "RequestReward", p.AddComponent<LevelRewardListItemController>().buttonObj));
        // A pay event's rank button, which the page shows only for an event with a world rank.
        Engine.RegisterPrefab("GUI/Shop/PayEventPanel", p => Buttons(p, "OnRank", p.AddComponent<PayEventController>().objBtnRank));
        // The help page, also opened alone from the HUD: its close button hides it.
        Engine.RegisterPrefab("GUI/Help/HelpPanel", p =>
        {
            p.AddComponent<UIPanel>();
            p.AddComponent<HelpController>();
            GameObject close = p.transform.Find("closeBtn").gameObject;
            close.AddComponent<BoxCollider>();
            UIButtonActivate hide = close.AddComponent<UIButtonActivate>();
            hide.target = p;
            hide.state = false;
        });
        Engine.RegisterPrefab(NavigatorManager.UI_HELP_TAB_PANEL, p => { HelpTabsController c = p.AddComponent<HelpTabsController>(); c.tabs = Tabs(p, c.tabs,
            new[] { LanguageTitlesKey.achievement_titel, LanguageTitlesKey.dialog_help_title },
            Page("GUI/Achieve/AchievePanel", typeof(AchieveController)), Page("GUI/Help/HelpPanel", typeof(HelpController))); });
    }

    // The click-clock tab: its ring button calls the panel's OnClick.
    static GameObject ClickClockPage()
    {
        GameObject page = Page("GUI/AllRewardPackage/ClickClockPanel", typeof(ClickClockController));
        Buttons(page, "OnClick", page.GetComponent<ClickClockController>().clickObj);
        return page;
    }

    // The message dialogs: the level-up dialog holds one row per value that it counts up (hp, attack, armor, motion, pp);
    // the confirm and info dialogs' title and buttons name their texts.
    static void MessagePanels()
    {
        foreach (string path in new[] { "GUI/ConfirmDlg", "GUI/InfoDlg", "GUI/PetCardConfirm" })
            Engine.RegisterPrefab(path, p =>
            {
                ConfirmDlg dialog = p.AddComponent<ConfirmDlg>();
                dialog.title.basicKey = LanguageBasicKey.dialog_confirm_title;
                dialog.close.basicKey = LanguageBasicKey.dialog_button_close;
                dialog.confirm.basicKey = LanguageBasicKey.dialog_button_enter;
            });
        Engine.RegisterPrefab("GUI/Message/LevelUpTipPanel", p =>
        {
            LevelUpTipController levelUp = p.AddComponent<LevelUpTipController>();
            for (int i = 5; i < levelUp.itemsTrans.Length; i++) UnityEngine.Object.DestroyImmediate(levelUp.itemsTrans[i].gameObject);
            Array.Resize(ref levelUp.itemsTrans, 5);
        });
    }

    // A prefab's list of [Serializable] items: the objects of item i are its children <field>_<i>/<name>.
    static T[] Items<T>(GameObject owner, string field, int count) where T : new()
    {
        T[] items = new T[count];
        for (int i = 0; i < count; i++)
        {
            object item = items[i] = new T();
            foreach (FieldInfo f in typeof(T).GetFields())
            {
                if (f.FieldType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(f.FieldType)) continue;
                Transform t = owner.transform.Find(field + "_" + i + "/" + f.Name);
                f.SetValue(item, f.FieldType == typeof(GameObject) ? t.gameObject : f.FieldType == typeof(Transform) ? t : (object)t.GetComponent(f.FieldType));
            }
        }
        return items;
    }

    static GameObject Page(string path, Type kind)
    {
        GameObject page = (GameObject)Resources.Load(path);
        page.GetComponent(kind);
        return page;
    }

    // A tab panel's tabs, per page: its button tab_<i> and its caption, the prefab's own tabs_<i>/title with the page's title key.
    // The prefab's tabs beyond the pages go.
    static UITabItem[] Tabs(GameObject panel, UITabItem[] blank, LanguageTitlesKey[] titles, params GameObject[] pages)
    {
        UITabItem[] tabs = new UITabItem[pages.Length];
        for (int i = 0; i < pages.Length; i++)
        {
            Transform button = panel.transform.Find("tab_" + i);
            blank[i].title.societyKey = titles[i];
            foreach (string part in new[] { "selectTitle", "titleBg", "collider", "preTabItemObj", "controller" }) // one caption a tab; the rest is tab_<i>'s and the page's
                UnityEngine.Object.DestroyImmediate(panel.transform.Find("tabs_" + i + "/" + part).gameObject);
            tabs[i] = new UITabItem { title = blank[i].title, selectTitle = new LanguageTitlesTextPair(), titleBg = button, collider = button.gameObject, preTabItemObj = pages[i] };
        }
        for (int i = pages.Length; i < blank.Length; i++) UnityEngine.Object.DestroyImmediate(panel.transform.Find("tabs_" + i).gameObject);
        // The guide's buy button (OnBarTabBuyFirst) is the bar's tab panel's only; only its page answers it.
        foreach (UITabsComponent c in panel.GetComponents<UITabsComponent>()) if (!(c is BarTabsController)) UnityEngine.Object.DestroyImmediate(panel.transform.Find("OnBarTabBuyFirst").gameObject);
        return tabs;
    }

    // The battle levels (one per sea, the dragon and boss levels, the replay level): the battle's player and data, its
    // HUD, and the middle-info prefab of each fight mode with that mode's result controller (the rob's log is wrapped for
    // the arena's, RobController.OnRobSuccess).
    static void BattleLevels()
    {
        foreach (string level in Enum.GetNames(typeof(BattleSceneName))) Engine.RegisterLevel(level, Battle);
        foreach (string level in new[] { BattleSceneFactory.BOSS_BATTLESCENE, BattleSceneFactory.SNOW_DRAGON_BATTLESCENE,
            BattleSceneFactory.LIGHTING_DRAGON_BATTLESCENE, BattleSceneFactory.FIRE_DRAGON_BATTLESCENE,
            BattleSceneFactory.GREEN_DRAGON_BATTLESCENE, HTSceneManager.SCENE_ON_BATTLE }) Engine.RegisterLevel(level, Battle);
        Type[] modes = { typeof(BattleChapterController), typeof(BattleEliteChapterController), typeof(StarChepterController),
            typeof(BattleEndlessController), typeof(BattleTreasureController), typeof(BattleArenaController), typeof(BattleOccupyController),
            typeof(BattleArenaController), typeof(BattleGVGController), typeof(GuideChepterController), typeof(BattleHalloweenController) };
        string[] infos = { "Story", "EliteStory", "Star", "Endless", "Treasure", "Arena", "Occupy", "Rob", "GVG", "Guide", "Halloween" };
        for (int i = 0; i < modes.Length; i++)
        {
            Type mode = modes[i];
            Engine.RegisterPrefab("TBShipBattle/UI/" + infos[i] + "MiddleInfo", p => p.AddComponent(mode));
        }
    }

    // The story, battle-mode and sea-chart panels' content that the code can't ask for: the buttons that sit in the
    // objects that the code shows and hides.
    static void ModePanels()
    {
        // A chapter chest's tier: its claim button is the one that the row shows while the tier can be claimed.
        Engine.RegisterPrefab("GUI/Transcript/StoryTreasureRewardItem", p => Into(p.AddComponent<StoryTreasureRewardItem>().getRewardBtn, "OnReward"));
        // A stage: its sweep buttons, which the panel shows only once the stage is passed.
        Engine.RegisterPrefab("GUI/Transcript/StoryPanel", p =>
        {
            StoryController story = p.AddComponent<StoryController>();
            Into(story.quickAttackObj, "OnQuickBattle");
            Into(story.quick5AttackObj, "OnQuick5Battle");
        });
        // The elite chapters' screen: its title.
        Engine.RegisterPrefab("GUI/Transcript/EliteSelectPanel", p => p.AddComponent<EliteSelectController>().titleLabel.societyKey = LanguageTitlesKey.elite_story_title);
        // An elite chapter's row: its fight button (disabled while the chapter is locked) and its sweep button (shown once cleared).
        Engine.RegisterPrefab("GUI/Transcript/EliteSelectItemPanel", p =>
        {
            EliteSelectItemController row = p.AddComponent<EliteSelectItemController>();
            Button(row.fightObj, "OnFight");
            Button(row.sweepObj, "OnSweep");
        });
        // The rob page: its shield button (shown while no shield is up) and the shield picker, a prefab of its own.
        Engine.RegisterPrefab("GUI/Warfare/Pirate/RobShieldSelectPanel", p =>
        {
            RobShieldSelectPanel shield = p.AddComponent<RobShieldSelectPanel>();
            shield.robShieldUseTimeLabel.basicKey = LanguageBasicKey.rob_shield_use_time_intro;
            shield.confirmLabel.basicKey = LanguageBasicKey.rob_shield_use_btn_name;
            shield.titleLabel.societyKey = LanguageTitlesKey.rob_shield_title;
        });
        Engine.RegisterPrefab("GUI/Warfare/Pirate/RobPanel", p =>
        {
            RobController rob = p.AddComponent<RobController>();
            Into(rob.robShieldBtnObj_, "OnUseShield");
            UnityEngine.Object.DestroyImmediate(rob.preShieldPanel);
            rob.preShieldPanel = (GameObject)Resources.Load("GUI/Warfare/Pirate/RobShieldSelectPanel");
        });
        // The pumpkin panel: its buttons (get the knife, get, buy, carve, make the tree, the reward), each on the object that
        // the panel shows and hides, with its caption in it; the knife's prompt; the tree's greeting, hidden until the code shows it.
        Engine.RegisterPrefab("Actives/Halloween/HalloweenPumpkinPanel", p =>
        {
            HalloweenPumpkinController pumpkin = p.AddComponent<HalloweenPumpkinController>();
            Button(p, pumpkin.getKedaoBtnObj, "OnGetKedao");
            Button(p, pumpkin.getBtnObj, "OnGetPumpkin");
            Button(p, pumpkin.buyBtnObj, "OnBuyPumpkin");
            Button(p, pumpkin.makeBtnObj, "OnMakePumpkin");
            Button(p, pumpkin.treeBtnObj, "OnMakeTree");
            Button(p, pumpkin.getRewardBtnObj, "OnGetReward");
            pumpkin.getBtn.halloweenKey = LanguageHalloween.halloween_btn_get;
            pumpkin.buyBtn.halloweenKey = LanguageHalloween.halloween_btn_buy;
            pumpkin.makeBtn.halloweenKey = LanguageHalloween.halloween_pumpkin_make;
            pumpkin.getRewardBtn.halloweenKey = LanguageHalloween.halloween_btn_get_reward;
            pumpkin.getknifeTitle.halloweenKey = LanguageHalloween.halloween_pumpkin_get_title;
            pumpkin.getknifeDesc.halloweenKey = LanguageHalloween.halloween_pumpkin_get_desc;
            pumpkin.getknifeBtn.halloweenKey = LanguageHalloween.halloween_pumpkin_check;
            foreach (var caption in new[] { (pumpkin.getBtn, pumpkin.getBtnObj), (pumpkin.buyBtn, pumpkin.buyBtnObj), (pumpkin.makeBtn, pumpkin.makeBtnObj),
                (pumpkin.getRewardBtn, pumpkin.getRewardBtnObj), (pumpkin.getknifeBtn, pumpkin.getKedaoBtnObj) })
                caption.Item1.label.transform.parent.SetParent(caption.Item2.transform, false);
            pumpkin.treeBtnTrans.SetParent(pumpkin.treeBtnObj.transform, false);
            pumpkin.gotPetTrans.SetParent(pumpkin.gotPetObj.transform, false);
            pumpkin.gotPetObj.SetActive(false);
        });
        // The divine page opens a sign's star map itself (its map field stays empty); the sign's counters pulse their icons.
        Engine.RegisterPrefab("Divine/DivinePanel", p =>
        {
            DivineController divine = p.AddComponent<DivineController>();
            UnityEngine.Object.DestroyImmediate(divine.mapController.gameObject);
            divine.mapController = null;
            foreach (int sign in DivineManager.GetInstance().GetSigns().Keys) Engine.RegisterPrefab("Divine/Sign_" + sign, SignMap);
        });
        foreach (string effect in new[] { "DivinePropView.astrologyAnimEffect", "DivinePropView.progressAnimEffect" })
            Engine.RegisterPrefab(effect, e => e.GetComponent<CurrencyAnimEffect>().targetIcon = e.transform.Find("icon"));
        // The endless sea's six skill icons, each in its own slot with its box (an empty skill hides its slot).
        Engine.RegisterPrefab("GUI/EndlessSea/EndlessSeaPanel", p =>
        {
            EndlessSeaController sea = p.AddComponent<EndlessSeaController>();
            for (int i = 6; i < sea.skillsTrans.Length; i++) UnityEngine.Object.DestroyImmediate(sea.skillsTrans[i].gameObject);
            Array.Resize(ref sea.skillsTrans, 6);
            for (int i = 0; i < sea.skillsTrans.Length; i++) sea.skillsTrans[i].SetParent(sea.uiTable.transform.Find("skill_" + i), false);
        });
        // A story battle's result: its next and again buttons, which the panel shows by the stories passed.
        Engine.RegisterPrefab("GUI/Warfare/WarPrizePanel", p =>
        {
            WarPrizeController prize = p.AddComponent<WarPrizeController>();
            Into(prize.nextObj, "OnNext");
            Into(prize.againObj, "OnAgain");
        });
    }

    // A tribute row's captions: one on each of its two buttons, which the row sets by the tribute's state (help or fetch
    // on the first; need help, helped or fetched on the second).
    static void TributeCaptions(GameObject row, GameObject fetchButton, GameObject pressedButton, LanguageFriendSocialTextPair needHelp, LanguageFriendSocialTextPair helpTa, LanguageFriendSocialTextPair helped, LanguageFriendSocialTextPair fetched, LanguageFriendSocialTextPair couldFetch)
    {
        needHelp.friendSocialKey = LanguageFriendSocialKey.friend_social_btn_need_help;
        helpTa.friendSocialKey = LanguageFriendSocialKey.friend_social_btn_help_ta;
        helped.friendSocialKey = LanguageFriendSocialKey.friend_social_btn_helped;
        fetched.friendSocialKey = LanguageFriendSocialKey.friend_social_btn_fetched;
        couldFetch.friendSocialKey = LanguageFriendSocialKey.friend_social_btn_could_fetch;
        helpTa.label.transform.SetParent(fetchButton.transform, false);
        helped.label.transform.SetParent(pressedButton.transform, false);
        couldFetch.label = helpTa.label;
        needHelp.label = fetched.label = helped.label;
        foreach (string pair in new[] { "needHelpBtnLabel", "helpTaBtnLabel", "helpedBtnLabel", "fetchedBtnLabel", "couldFetcheBtnLabel" })
            UnityEngine.Object.DestroyImmediate(row.transform.Find(pair).gameObject);
    }

    // The object that is the button of a handler of the prefab's root or another owner (instead of the handler's own button).
    static void Button(GameObject button, string handler) => Button(button.transform.root.gameObject, button, handler);
    static void Button(GameObject owner, GameObject button, string handler)
    {
        UnityEngine.Object.DestroyImmediate(owner.transform.Find(handler).gameObject);
        Buttons(owner, handler, button);
    }

    // A sign's map: star i's slot (the star map names it after the star) holds its normal and passed node, and takes the
    // touch that selects it (its touch handler, a button to itself).
    static void SignMap(GameObject p)
    {
        SignMapNodes map = p.AddComponent<SignMapNodes>();
        for (int i = 0; i < map.normalNodes.Length; i++)
        {
            Transform slot = p.transform.Find("node_" + i);
            map.normalNodes[i].transform.SetParent(slot, false);
            map.passNodes[i].transform.SetParent(slot, false);
            slot.gameObject.AddComponent<TouchHandler>();
            Button(slot.gameObject, slot.gameObject, "OnSelectNode");
        }
    }

    // The handler buttons of the prefab's root that sit in that object.
    static void Into(GameObject holder, params string[] buttons)
    {
        Transform root = holder.transform.root;
        foreach (string button in buttons) root.Find(button).SetParent(holder.transform, false);
    }

    // The story map's stage nodes that can be played: a click on one selects it on the chapter's map.
    static void StoryNodes()
    {
        foreach (string node in new[] { "StoryFightNode", "StoryClearedNode", "StoryBossFightNode", "StoryBossClearedNode" })
            Engine.RegisterPrefab("GUI/Transcript/" + node, p => p.AddComponent<UIButtonMessage>().functionName = "OnSelectNode");
    }

    // The warship models (GameConfigShipClient paths): each sail's renderer draws with the sail's material; the sail
    // factory has a blank base texture, a blank logo texture per sail-logo config, a blank badge per guild emblem
    // (a guild member's sails carry the guild's badge) and no mesh textures.
    static void ShipModels()
    {
        SailFactory sails = SailFactory.GetInstance();
        sails.sailBaseParts_[0].texturePath_ = "Sail/sail_base";
        sails.sailMeshParts_ = new SailPartType[0];
        sails.sailBadgeParts_ = Badges();
        sails.sailLogoParts_ = Array.ConvertAll(SuitManager.GetInstance().GetSailLogoConfigArray(), c => new SailPartType { id_ = c.id_, texturePath_ = "Sail/Logo/" + c.id_ });
        MiniJson.JsonValue models = HTUtility.LoadJsonConfig("GameConfigShipClient").Get("root");
        for (int i = 0; i < models.GetLength(); i++)
            Engine.RegisterPrefab(models.Get(i).Get("path").GetString(), p =>
            {
                foreach (SailBehavior sail in p.AddComponent<ShipBehaviourImpl>().sailObjs) sail.GetComponent<Renderer>().sharedMaterial = sail.sailMaterial;
            });
    }

    // The skills' performances (Skill<id>, and a ship's normal attack Skill0_Ship<id>_Level<level> or Skill0_Cloth<id>): the
    // skill's player with its hit, which takes the damage off the target's health bar and shows its tip.
    static void BattleSkills()
    {
        Action<GameObject> hit = p =>
            p.AddComponent<TBShipSkillPlayer>().skillPlayers = new TBShipSkillItemPlayer[] { p.transform.Find("hit").gameObject.AddComponent<TBShipUnderattackItemPlayer>() };
        MiniJson.JsonValue ships = HTUtility.LoadJsonConfig("GameConfigShipClient").Get("root"), skills = HTUtility.LoadJsonConfig("GameConfigSkill").Get("root");
        for (int i = 0; i < ships.GetLength(); i++)
        {
            MiniJson.JsonValue ship = ships.Get(i);
            string name = ship.Get("isCloth").GetInt() > 0 ? "Cloth" + ship.Get("id").GetInt() : "Ship" + ship.Get("id").GetInt() + "_Level" + ship.Get("level").GetInt();
            Engine.RegisterPrefab("TBShipBattle/Skill/Skill0_" + name, hit);
        }
        for (int i = 0; i < skills.GetLength(); i++) Engine.RegisterPrefab("TBShipBattle/Skill/Skill" + skills.Get(i).Get("id").GetInt(), hit);
    }

    static void Battle()
    {
        ShipModels();
        BattleSkills();
        UIRoot();
        Transform anchor = UIManager.GetInstance().GetUIAnchor().transform;
        GameObject mid = Make("BattleMidInfo");
        mid.transform.SetParent(anchor, false);
        GameObject hud = Make("BattleUIPanel", typeof(UIPanel), typeof(BattleUIPanelController));
        hud.name = "battlePanel";
        hud.transform.SetParent(mid.transform, false);
        mid.AddComponent<BattleMidInfoCreator>();
        GameObject battle = Make("Battle");
        TBMagellanPlayer player = Make("battlePlayer", typeof(TBMagellanPlayer)).GetComponent<TBMagellanPlayer>();
        player.transform.SetParent(battle.transform, false);
        foreach (Type t in new[] { typeof(CameraManager), typeof(ColorsFactory), typeof(BossFactory), typeof(BattleGuideManager), typeof(TBMagellanData) })
            battle.AddComponent(t);
        battle.GetComponent<TBMagellanData>().bridge_ = player;
        player.cameraObj.GetComponent<Animation>().clip = new AnimationClip { name = "BattleCameraStart", length = 1f };
        // The treasure boxes of a positive battle, which the battle camera's touches open (tag "treasure").
        GameObject box = battle.AddComponent<TreasureBoxCreator>().preTreasure;
        box.AddComponent<TreasureBoxBeh>();
        Touchable(box, "treasure");
        player.cameraObj.gameObject.AddComponent<HTInput>();
        player.cameraObj.gameObject.AddComponent<EasyCameraSelect>().tag_ = "treasure";
    }

    // Each level has its own NGUI root with the UIManager and its cameras.
    static GameObject UIRoot()
    {
        GameObject root = Make("UI Root", typeof(UIRoot), typeof(UIManager));
        // What each camera draws: the UI camera the "gui" layer, the ship's cameras the rest.
        UIManager ui = root.GetComponent<UIManager>();
        ui.camera2D.cullingMask = 1 << LayerMask.NameToLayer("gui");
        ui.camera3D.cullingMask = ui.cameraDeck.cullingMask = ~ui.camera2D.cullingMask;
        return root;
    }
}
