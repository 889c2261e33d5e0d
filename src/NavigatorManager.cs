/*
 * Routes integer ids to UI actions. RunCommand first asks OpenPage to build a page for the id, and
 * if a page is made it is pushed on a stack of open UI objects; otherwise the id is matched
 * against a long list of commands. Commands reach their targets through Unity's SendMessage with a
 * method name, sent to the top of that stack, to the base panel obtained from UIManager, or to a
 * cabin picked through CabinManager. The stack is the state that ties these together: pages pushed
 * by RunCommand are the ones later commands address, and closing commands pop them. A separate
 * table keeps Vector3 positions by int key, and the class also handles logout and the first-pay
 * button toggle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJson;

/// <summary>
/// One shared instance is reached through GetInstance; all of its state lives in the two
/// collections below, so Clear resets it completely.
/// </summary>
public class NavigatorManager : RootManager
{
	//-1 00 common ui
	public const int DIALOG_COMMAND_CLOSE = 100;
	public const int DIALOG_COMMAND_ENTER = 101;
	public const int DIALOG_COMMAND_CLOSE_WITH_MASK = 103;
	public const int PAGE_LEVEL_UP = 105;

    /// <summary>
    /// Most ids in the 200 and 300 ranges act on the base panel from UIManager rather than on the
    /// stack top; the close-main-task and get-reward ids are the exceptions and address the stack
    /// top.
    /// </summary>
    public const int BASE_COMMAND_EXTEND = 200;
	public const int BASE_COMMAND_ENTERSHIP = 201;
	public const int BASE_COMMAND_ENTERDECK = 202;
    
    public const int BASE_COMMAND_DISPLAY_GIFT = 301;
	public const int BASE_COMMAND_NOT_DISPLAY_GIFT = 302;	
	public const int BASE_COMMAND_DISPLAY_NEWBIE_TASK = 305;
	public const int BASE_COMMAND_NOT_DISPLAY_NEWBIE_TASK = 306;
	public const int BASE_COMMAND_DISPLAY_SIGN_IN_TASK = 307;
	public const int BASE_COMMAND_NOT_DISPLAY_SIGN_IN_TASK = 308;
    public const int BASE_COMMAND_DISPLAY_DAILY_TASK = 309;
	public const int BASE_COMMAND_NOT_DISPLAY_DAILY_TASK = 310;   
    public const int BASE_COMMAND_DISPLAY_FIRST_PAY = 314;
	public const int BASE_COMMAND_NOT_DISPLAY_FIRST_PAY = 315;
    public const int BASE_COMMAND_DISPLAY_CHAT = 316;
	public const int BASE_COMMAND_NOT_DISPLAY_CHAT = 317;
    public const int BASE_COMMAND_DISPLAY_MAIN_TASK = 318;
    public const int BASE_COMMAND_NOT_DISPLAY_MAIN_TASK = 319;
    public const int BASE_COMMAND_DISPLAY_MAIN_TASK_UNSTART_STATE = 320;
    public const int BASE_COMMAND_DISPLAY_MAIN_TASK_START_STATE = 321;
    public const int BASE_COMMAND_DISPLAY_MAIN_TASK_FINISH_STATE = 322;
    public const int BASE_COMMAND_SHOW_SHOP_EFFECT = 323;
    public const int BASE_COMMAND_HIDE_SHOP_EFFECT = 324;   
    public const int BASE_COMMAND_OPEN_MAIN_TASK = 325;
    public const int BASE_COMMAND_CLOSE_MAIN_TASK = 326;
    public const int BASE_COMMAND_GET_REWARD_MAIN_TASK = 327;

	//-1 01 user info
	public const int PAGE_USER_INFO = 10000;
	public const int COMMAND_USER_VIP = 10011;
	public const int COMMAND_USER_NOBILITY = 10021;
	public const int COMMAND_USER_NOBILITY_UPGRADE = 10022;
    
    //-1 02 prison 
	public const int PAGE_PRISON = 20000;
	public const int COMMAND_PRISON_EXTEND = 20001;
	public const int COMMAND_PRISON_FIRST_SAILOR = 20002;
	public const int COMMAND_PRISON_RECRUIT_SAILOR = 20003;
	public const int COMMAND_PRISON_FREE_SAILOR = 20004;

    //-1 03 bar 
	public const int PAGE_BAR = 21000;
	public const int COMMAND_BAR_BUY_FIRST_SAILOR = 21002;
	public const int CLOSE_BAR_HERO_PANEL = 21003;
	public const int CLOSE_BAR_BUY_PANEL = 21004;
	public const int CLOSE_BAR_TAB_PANEL = 21005;
    
    //-1 04 task
	public const int PAGE_TASK = 30000;
	public const int COMMAND_GET_TOP_TASK = 30001;
    /// <summary>
    /// Handled in RunCommand by sending OnSkip to the stack top.
    /// </summary>
    public const int BASE_COMMAND_MAIN_TASK_GO = 231;

    
    //-1 05 skill
	public const int PAGE_SKILL = 40000;	


    //-1 06 sailor
	public const int PAGE_SAILOR = 22000;
	public const int COMMAND_SAILOR_LIVING_UPGRADE = 22001;
	public const int COMMAND_SAILOR_LIVING_UPGRADE_SPEED_UP = 22002;
	public const int COMMAND_SAILOR_TAB_LIST = 22011;
	public const int COMMAND_SAILOR_TAB_UPGRADE = 22021;
	public const int COMMAND_SAILOR_TAB_UPGRADE_FIRST_SAILOR = 22022;
	public const int COMMAND_SAILOR_TAB_UPGRADE_SMALL_BOOK = 22023;
	public const int COMMAND_SAILOR_TAB_UPGRADE_MEDIUM_BOOK = 22024;
	public const int COMMAND_SAILOR_TAB_UPGRADE_LARGE_BOOK = 22025;
	public const int COMMAND_SAILOR_TAB_TRAIN = 22027;
	public const int COMMAND_SAILOR_TAB_TRAIN_SAILOR = 22028;
	public const int COMMAND_SAILOR_TAB_SKILL_RESET = 22031;
	public const int COMMAND_SAILOR_TAB_SKILL_FIRST_SAILOR = 22032;
	public const int COMMAND_SAILOR_TAB_SKILL_RESET_SKILL = 22033;
	public const int COMMAND_SAILOR_TAB_SKILL_LEARN_SKILL = 22034;

    //-1 07 token 
	public const int PAGE_SAILOR_TOKEN = 23000;
	public const int COMMAND_EXCHANGE_TOP_TOKEN = 23001;

	public const int PAGE_SAILOR_ILLUSTRATED = 24000;

    //-1 08 arena
	public const int PAGE_ARENA = 50000;
	public const int COMMAND_ARENA_RANK = 50011;
	public const int COMMAND_ARENA_GET_REWARD = 50021;
	public const int COMMAND_ARENA_REFRESH = 50031;
	public const int COMMAND_ARENA_LOG = 50041;
	public const int COMMAND_ARENA_FIRST_PLAYER = 50051;
	public const int COMMAND_ARENA_CONFIRM_FIRST_PLAYER = 50052;

    //-1 09 transcript map
	public const int PAGE_TRANSCRIPT = 60000;
	/// <summary>
	/// Its single member has the same value as PAGE_TRANSCRIPT, so casting Page.Transcript to int
	/// gives 60000, the id OpenPage maps to MapController.
	/// </summary>
	public enum Page { Transcript = PAGE_TRANSCRIPT }
	public const int COMMAND_TRANSCRIPT_BIG_MAP_FIRST_NODE = 60011;
	public const int COMMAND_TRANSCRIPT_SMALL_MAP_FIRST_NODE = 60021;
	public const int COMMAND_TRANSCRIPT_SMALL_MAP_SECOND_NODE = 60022;
	public const int COMMAND_TRANSCRIPT_STORY_FIGHT = 60031;
	public const int COMMAND_TRANSCRIPT_SMALL_MAP_THIRD_NODE = 60033;
    public const int BASE_COMMAND_DIAPLAY_STORY = 60040;
    public const int BASE_COMMAND_HIDE_STORY = 60041;



    //sailor ui operator
	public const int COMMAND_SAILOR = 7000;
	public const int COMMAND_CABIN_EMPLOY = 70001;
	public const int COMMAND_CABIN_EMPLOY_FIRST_SAILOR = 70002;
	public const int COMMAND_CABIN_FIRST_CASUAL_SELECT = 70011;

	public const int COMMAND_CABIN_FIRST_MILITARY_SELECT = 70021;
	public const int COMMAND_CABIN_MILITARY_UPGRADE = 70023;
	public const int COMMAND_CABIN_MILITARY_ADD_UPGRADE = 70024;
	public const int COMMAND_CABIN_FIRST_MILITARY_BUILD_FIRST = 70029;
	
	public const int COMMAND_CABIN_FIRST_BUSINESS_SELECT = 70031;
	public const int COMMAND_CABIN_SECOND_BUSINESS_SELECT = 70032;
	public const int COMMAND_CABIN_THIRD_BUSINESS_SELECT = 70033;
	
	public const int COMMAND_SHOW_ARENA_OBJ = 71001;
	public const int COMMAND_SHOW_ENDLESS_OBJ = 71002;
	public const int COMMAND_SHOW_DIVINE_OBJ = 71003;
	public const int COMMAND_SHOW_ROB_OBJ = 71004;
	public const int COMMAND_GET_ROB_OBJ_STATUS = 71005;
    public const int COMMAND_SHOW_NEWBIE_OBJ = 71006;
    public const int COMMAND_SHOW_SIGN_IN_OBJ = 71007;
    public const int COMMAND_SHOW_LEVEL_REWARD_TIP = 71008;
    public const int COMMAND_HIDE_LEVEL_REWARD_TIP = 71009;
    public const int COMMAND_HIDE_LEVEL_REWARD = 71010;

    /// <summary>
    /// These three ids select a cabin, open the arena page, and do nothing, in that order of value.
    /// </summary>
    public const int COMMAND_THREE_GUIDE_OPEN_ARENA_CABIN= 71500;
    public const int COMMAND_THREE_GUIDE_OPEN_ARENA = 71501;
    public const int COMMAND_THREE_GUIDE_CLOSE_ARENA_CABIN = 71502;
	
	/// <summary>
	/// Armament ids: select, open and advanced-tab act directly; the equip and over ids are
	/// accepted by RunCommand without any action.
	/// </summary>
	public const int COMMAND_CABIN_ARMAMENT_SELECT = 72000;
	public const int COMMAND_CABIN_ARMAMENT_IN = 72001;
	public const int COMMAND_CABIN_ARMAMENT_EQUIP = 72002;
	public const int COMMAND_CABIN_ARMAMENT_SELECT_BOX = 72003;
	public const int COMMAND_CABIN_ARMAMENT_STRENGTHEN = 72004;
	public const int COMMAND_CABIN_ARMAMENT_ADVANCED_TAB = 72005;
	public const int COMMAND_CABIN_ARMAMENT_ADVANCED = 72006;
	public const int COMMAND_CABIN_ARMAMENT_OVER = 72007;
	
	/// <summary>
	/// OpenPage catches 90001, sends Select to a cabin and returns null, so RunCommand then carries
	/// on into its command switch with the same id.
	/// </summary>
	public const int COMMAND_CABIN_FIRST_MILITARY_BACK = 90001;
	
	public const int PAGE_SUIT = 80000;	
	public const int PAGE_ROB = 90000;
	public const int PAGE_FISH = 100000;
	public const int PAGE_FRIEND = 110000;
	public const int PAGE_ARMAMENT = 120000;
	public const int PAGE_STORE = 130000;
	public const int PAGE_SLOT = 140000;
	public const int PAGE_CARPENT = 150000;
	public const int PAGE_PET = 160000;
	public const int PAGE_DIVINE = 170000;
	public const int PAGE_MAZE = 180000;
	public const int PAGE_METALLURGY = 190000;
	public const int PAGE_BARBER = 200000;
	public const int PAGE_ENDLESSSEA = 31000;
	public const int PAGE_BUDO = 320000;
	public const int PAGE_ARTIFACT = 330000;
    public const int SKILL_TAB = 410000;
    public const int HELP_TAB = 420000;
	public const int PAGE_HALLOWEEN = 430000;


	/// <summary>
	/// Resource paths, relative to a Resources folder, passed to Resources.Load in OpenPage or to a
	/// Create method that takes a path.
	/// </summary>
	public const string WAR_SHIP_PANEL_PATH = "GUI/WarShip/WarShipTabsPanel";
	public const string UI_PET_PATH = "Pet/Prefabs/UIPetPanel";
	public const string UI_DIVINE_PATH = "Divine/DivinePanel";
	public const string UI_MAZE_PATH = "Maze/Prefabs/UIMazePanel";
	public const string UI_MAZE_LOADING = "Maze/Prefabs/UI_Loading";
	public const string UI_METALL_PATH = "GUI/Metallurgy/MetalluryTabPanel";
	public const string UI_BUDO_PATH = "Budo/BudoTabPanel";
	public const string UI_SHIP_ATLAS_PATH = "GUI/Suit/NewSuitPanel";
    public const string UI_SKILL_TAB_PANEL_PATH = "GUI/Skill/SkillTabPanel";
    public const string UI_BAR_TAB_PATH = "GUI/Sailor/BarTabPanel";
    public const string UI_HELP_TAB_PANEL = "GUI/Help/HelpTabPanel";
    public const string UI_STORE_TAB_PATH = "GUI/Store/StoreTabPanel";
    public const string UI_BAR_HERO_GUI_PATH = "GUI/Sailor/BarHeroPanel";
    public const string UI_BAR_BUY_GUI_PATH = "GUI/Sailor/BarBuyPanel";
    public const string UI_BAR_TAB_GUI_PATH = "GUI/Sailor/BarHeroPanel";
    /// <summary>
    /// Base panel commands for the daily task tag and the discount promotion, handled in
    /// RunCommand's second switch.
    /// </summary>
    public const int BASE_COMMAND_DISPLAY_DAILY_TASK_N = 400;
    public const int BASE_COMMAND_HIDE_DAILY_TASK_N = 401;
    public const int BASE_COMMAND_SHOW_DISCOUNT_PROMOTION = 500;
   
    /// <summary>
    /// Commands that RunCommand forwards to DeckManager to create or destroy the guide ship.
    /// </summary>
    public const int Deck_APPEAR_A_SHIP_FLOAT = 25000;
    public const int DESTROY_ON_DECK_GUIDE_SHIP = 25040;
	
	/// <summary>
	/// Created lazily by GetInstance on first call.
	/// </summary>
	static NavigatorManager instance_;
	
	/// <summary>
	/// Open pages in push order; the top is the target of every InvokeTopObjectMethod call. PopUI
	/// and ClearUIStatck only drop entries and never destroy the GameObjects.
	/// </summary>
	Stack<GameObject> objStack_ = new Stack<GameObject>();
	
	/// <summary>
	/// Positions stored by int key; AddPos writes, HasPos and GetPos read.
	/// </summary>
	Dictionary<int, Vector3> posBucket_ = new Dictionary<int, Vector3>();
	
	public NavigatorManager()
	{
	}
	
	/// <summary>
	/// The first call creates the instance and every later call returns that same object.
	/// </summary>
	public static NavigatorManager GetInstance()
	{
		if(instance_ == null)
		{
			instance_ = new NavigatorManager();
		}
		return instance_;
	}
	
	/// <summary>
	/// Empties the page stack and the position table without sending End to any page, so the
	/// GameObjects stay in the scene.
	/// </summary>
	public override void Clear ()
	{
		objStack_.Clear();
		posBucket_.Clear();
	}
	
	public override void Init ()
	{
	}
	
	/// <summary>
	/// Overwrites rather than throwing on a duplicate key: AddPos(3, a) then AddPos(3, b) leaves b
	/// stored under 3.
	/// </summary>
	public void AddPos(int key, Vector3 pos)
	{
		if(posBucket_.ContainsKey(key))
		{
			posBucket_[key] = pos;
		}else{
			posBucket_.Add (key, pos);
		}
	}
	public bool HasPos(int key)
	{
		return posBucket_.ContainsKey (key);
	}
	/// <summary>
	/// The Dictionary indexer throws KeyNotFoundException for a missing key, so callers should
	/// check HasPos first.
	/// </summary>
	public Vector3 GetPos(int key)
	{
		return posBucket_[key];
	}
	
	/// <summary>
	/// Pushed objects become the target of top-of-stack commands until popped; a null push is not
	/// rejected here.
	/// </summary>
	public void PushUI(GameObject obj)
	{
		objStack_.Push(obj);
	}
	
	/// <summary>
	/// Returns null on an empty stack instead of letting Stack.Pop throw InvalidOperationException.
	/// </summary>
	public GameObject PopUI()
	{
		if(objStack_.Count <= 0)
		{
			return null;
		}
		return objStack_.Pop();
	}
	
	/// <summary>
	/// Same empty-stack rule as PopUI, but the top entry stays on the stack.
	/// </summary>
	public GameObject PeekUI()
	{
		if(objStack_.Count <= 0)
		{
			return null;
		}
		return objStack_.Peek();
	}
	
	/// <summary>
	/// Works from the top down, popping each entry before sending it End: with B pushed after A, B
	/// gets End first, then A, and the stack ends empty.
	/// </summary>
	public void CloseAllUI()
	{
		while(objStack_.Count > 0)
		{
			this.CloseUI(PopUI());
		}
	}
	
	/// <summary>
	/// Drops every entry without sending End, unlike CloseAllUI.
	/// </summary>
	public void ClearUIStatck()
	{
		objStack_.Clear();
	}
	
	/// <summary>
	/// Builds the page for a page id in one of three ways: a controller's Create method,
	/// Resources.Load plus Instantiate, or UITabsComponent.Create with a prefab path. It never
	/// pushes; RunCommand does that with the returned object. Any id not listed here gives null,
	/// which is what tells RunCommand to treat the id as a command.
	/// </summary>
	public GameObject OpenPage(int pageId)
	{
		GameObject obj = null;
		
		switch(pageId)
		{
        case PAGE_BAR:
            // Instantiate returns an Object, so the cast gives the GameObject that RunCommand
            // pushes.
            obj = (GameObject)GameObject.Instantiate(Resources.Load(UI_BAR_TAB_PATH));
            break;
		case PAGE_TASK:
			obj = TaskController.Create().gameObject;
			break;
		case PAGE_SAILOR:
			obj = SailorTabController.Create().gameObject;
			break;
		case PAGE_ARENA:
			obj = ArenaController.Create().gameObject;
			break;
		case PAGE_SUIT:
			obj = WarShipTabController.Create(UI_SHIP_ATLAS_PATH).gameObject;
			break;
		case PAGE_TRANSCRIPT:
			obj = MapController.Create().gameObject;
			break;
		case PAGE_USER_INFO:
			obj = UserInfoController.Create().gameObject;
			break;
		case PAGE_SAILOR_TOKEN:
			obj = SocietyController.Create().gameObject;
			break;
		case PAGE_SAILOR_ILLUSTRATED:
			obj = SailorIllustratedController.Create().gameObject;
			break;
		case PAGE_ROB:
			obj = RobTabController.Create().gameObject;
			break;
		case PAGE_FISH:
			obj = FishUIPanelController.Create().gameObject;
			break;
		case PAGE_ARMAMENT:
			obj = ArmamentTabController.Create().gameObject;
			break;
		case PAGE_STORE:
            obj = UITabsComponent.Create(NavigatorManager.UI_STORE_TAB_PATH).gameObject;
			break;
		case PAGE_SLOT:
			obj = SlotController.Create().gameObject;
			break;
		case PAGE_CARPENT:
			obj = WarShipTabsController.Create(1).gameObject;
			break;
		case PAGE_PET:
			obj = (GameObject)GameObject.Instantiate(Resources.Load(NavigatorManager.UI_PET_PATH));
			break;
		case PAGE_ARTIFACT:
			obj = ArtifactController.Create().gameObject;
			break;
		case PAGE_MAZE:
			obj = (GameObject)GameObject.Instantiate(Resources.Load(NavigatorManager.UI_MAZE_PATH));
			break;
		case PAGE_METALLURGY:
            obj = UITabsComponent.Create(NavigatorManager.UI_METALL_PATH).gameObject;
			break;
		case PAGE_BUDO:
			obj = (GameObject)GameObject.Instantiate(Resources.Load(NavigatorManager.UI_BUDO_PATH));
			break;
		case HELP_TAB:
			obj = (GameObject)GameObject.Instantiate(Resources.Load(NavigatorManager.UI_HELP_TAB_PANEL));
			break;
		case SKILL_TAB:
			obj = (GameObject)GameObject.Instantiate(Resources.Load(NavigatorManager.UI_SKILL_TAB_PANEL_PATH));
			break;
		case PAGE_DIVINE:
			obj = DivineController.Create().gameObject;
			break;
		case PAGE_ENDLESSSEA:
			obj = EndlessSeaController.Create().gameObject;
			break;
		case COMMAND_SAILOR:
			obj = EndlessSeaController.Create().gameObject;
			break;
        case NavigatorManager.COMMAND_CABIN_FIRST_MILITARY_BACK:			
			// Sends Select to a cabin found by GlobalConfig.GetNewCabinIndex(2, 0) and leaves obj
			// null, so nothing is pushed for this id.
			InvokeObjectMethod("Select", CabinManager.GetInstance().GetCabin(GlobalConfig.GetNewCabinIndex(2, 0)).gameObject);
			break;
        case PAGE_HALLOWEEN:
		    obj = HalloweenStoryController.Create(null).gameObject;
		    break;
		default:
			break;
			
		}
		return obj;
	}
	
	/// <summary>
	/// Handles any id: page ids open and push a page and return at once; every other id goes
	/// through the switch below. For example RunCommand(50000) pushes an ArenaController page, and
	/// a later RunCommand(50051) sends OnBattleFirst to that page while it is still on top.
	/// </summary>
	public void RunCommand(int commId)
	{
		// Runs first, so ids OpenPage recognises never reach the switch.
		GameObject obj = OpenPage (commId);
		if(obj != null)
		{
			PushUI (obj);
			return ;
		}
		
		switch(commId)
		{
		// The message is sent before PopUI because InvokeTopObjectMethod targets PeekUI; popping
		// first would send OnConfirm to the object below.
		case NavigatorManager.DIALOG_COMMAND_ENTER:
		 	 InvokeTopObjectMethod ("OnConfirm");
			 PopUI ();
			 break;
		// Sends End to the top object and then removes it from the stack; the GameObject itself is
		// not destroyed here.
		case NavigatorManager.DIALOG_COMMAND_CLOSE:
			 InvokeTopObjectMethod ("End");
			 PopUI ();
			 break;
		case NavigatorManager.DIALOG_COMMAND_CLOSE_WITH_MASK:
			InvokeTopObjectMethod("EndWithMask");
			PopUI();
			break;
		case NavigatorManager.PAGE_LEVEL_UP:
			InvokeTopObjectMethod("OnClose");
			PopUI();
			break;
		case NavigatorManager.BASE_COMMAND_EXTEND:
			// Base panel commands call gameObject on GetBasePanel() directly, so a base panel must
			// exist when they run.
			InvokeObjectMethod("OnExtend",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
		case NavigatorManager.BASE_COMMAND_ENTERSHIP:
			InvokeObjectMethod ("EnterShip", UIManager.GetInstance().GetBasePanel().gameObject);
			break;
		case NavigatorManager.BASE_COMMAND_ENTERDECK:
			InvokeObjectMethod ("EnterDeck",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
        case NavigatorManager.BASE_COMMAND_DISPLAY_GIFT:
			InvokeObjectMethod ("DisplayGiftButton",  UIManager.GetInstance().GetBasePanel().gameObject);
            break;
		case NavigatorManager.BASE_COMMAND_NOT_DISPLAY_GIFT:
			InvokeObjectMethod ("HideGiftButton",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
		case NavigatorManager.BASE_COMMAND_DISPLAY_NEWBIE_TASK:
			InvokeObjectMethod ("DisplayNewbieTaskButton",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
		case NavigatorManager.BASE_COMMAND_NOT_DISPLAY_NEWBIE_TASK:
			InvokeObjectMethod ("HideNewbieTaskButton",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
		case NavigatorManager.BASE_COMMAND_DISPLAY_SIGN_IN_TASK:
			InvokeObjectMethod ("DisplaySignInTaskButton",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
		case NavigatorManager.BASE_COMMAND_NOT_DISPLAY_SIGN_IN_TASK:
			InvokeObjectMethod ("HideSignInTaskButton",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
		case NavigatorManager.BASE_COMMAND_DISPLAY_DAILY_TASK:
			InvokeObjectMethod ("DisplayDailyTaskButton",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
		case NavigatorManager.BASE_COMMAND_NOT_DISPLAY_DAILY_TASK:
			InvokeObjectMethod ("HideDailyTaskButton",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
        case NavigatorManager.BASE_COMMAND_DISPLAY_MAIN_TASK:
			InvokeObjectMethod ("DisplayMainTaskButton",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
        case NavigatorManager.BASE_COMMAND_NOT_DISPLAY_MAIN_TASK:
			InvokeObjectMethod ("HideMainTaskButton",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
        case NavigatorManager.BASE_COMMAND_DISPLAY_MAIN_TASK_UNSTART_STATE:
			InvokeObjectMethod ("DisplayMainTaskUnStartState",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
        case NavigatorManager.BASE_COMMAND_DISPLAY_MAIN_TASK_START_STATE:
			InvokeObjectMethod ("DisplayMainTaskStartState",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
        case NavigatorManager.BASE_COMMAND_DISPLAY_MAIN_TASK_FINISH_STATE:
			InvokeObjectMethod ("DisplayMainTaskFinishState",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
        case NavigatorManager.BASE_COMMAND_DISPLAY_FIRST_PAY:
			InvokeObjectMethod ("DisplayFirstPayButton",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
        case NavigatorManager.BASE_COMMAND_NOT_DISPLAY_FIRST_PAY:
			InvokeObjectMethod ("HideFirstPayButton",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
		case NavigatorManager.BASE_COMMAND_DISPLAY_CHAT:
			InvokeObjectMethod ("ShowChat",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
		case NavigatorManager.BASE_COMMAND_NOT_DISPLAY_CHAT:
			InvokeObjectMethod ("HideChat",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
        case NavigatorManager.BASE_COMMAND_OPEN_MAIN_TASK:
			InvokeObjectMethod ("OnMainTask",  UIManager.GetInstance().GetBasePanel().gameObject);
			break;
        case NavigatorManager.BASE_COMMAND_CLOSE_MAIN_TASK:
			// Unlike the other main-task ids, closing addresses the stack top and then pops it, so
			// the main task page is expected to be on top.
			InvokeTopObjectMethod("OnClose");
            PopUI();
			break;
		case NavigatorManager.BASE_COMMAND_GET_REWARD_MAIN_TASK:
			InvokeTopObjectMethod("GetReward");
			break;
		case COMMAND_USER_VIP:
			InvokeTopObjectMethod ("OnVIP");
			break;
		case COMMAND_USER_NOBILITY:
			InvokeTopObjectMethod ("OnNobility");
			break;
		case COMMAND_USER_NOBILITY_UPGRADE:
			InvokeTopObjectMethod("UpgradeRequest");
			break;
		case COMMAND_PRISON_EXTEND:
			InvokeTopObjectMethod("OnExtend");
			break;
		case COMMAND_PRISON_FIRST_SAILOR:
			InvokeTopObjectMethod("OnRecruitFirst");
			break;
		// Recruit and free both send their message to the top object and then remove it from the
		// stack.
		case COMMAND_PRISON_RECRUIT_SAILOR:
			InvokeTopObjectMethod("OnRecruit");
			PopUI();
			break;
		case COMMAND_PRISON_FREE_SAILOR :
			 InvokeTopObjectMethod("OnFree");
			 PopUI();
			 break;
        case COMMAND_BAR_BUY_FIRST_SAILOR:
             InvokeTopObjectMethod("OnBarTabBuyFirst");
			break;
        case CLOSE_BAR_HERO_PANEL:
            InvokeTopObjectMethod("OnCloseAllWin");
            PopUI();
            break;
        case CLOSE_BAR_BUY_PANEL:
            InvokeTopObjectMethod("OnConfirm");
            PopUI();
            break;
        case CLOSE_BAR_TAB_PANEL:
            InvokeTopObjectMethod("Close");
            PopUI();
            break;
		// Commands from here down to the armament group mostly target the stack top, and only some
		// of them pop it afterwards.
		case COMMAND_GET_TOP_TASK:
			InvokeTopObjectMethod("OnGetTopTask");
			break;
		case COMMAND_SAILOR_LIVING_UPGRADE:
			InvokeTopObjectMethod("OnUpgrade");
			break;
		case COMMAND_SAILOR_LIVING_UPGRADE_SPEED_UP :
			 InvokeTopObjectMethod("OnShowSpeedUpDialog");
			 break;
		case COMMAND_SAILOR_TAB_LIST :
			 InvokeTopObjectMethod("OnSailor");
			 break;
		case COMMAND_SAILOR_TAB_UPGRADE :
			 InvokeTopObjectMethod("OnUpgradeTab");
			 break;
		case COMMAND_SAILOR_TAB_UPGRADE_FIRST_SAILOR :
			 InvokeTopObjectMethod("OnUpgradeTabSelectFirst");
			 break;
		case COMMAND_SAILOR_TAB_UPGRADE_SMALL_BOOK :
			 InvokeTopObjectMethod ("OnUpgradeTabUpgradeA");
			 break;
		case COMMAND_SAILOR_TAB_UPGRADE_MEDIUM_BOOK :
			 InvokeTopObjectMethod ("OnUpgradeTabUpgradeB");
			 break;
		case COMMAND_SAILOR_TAB_UPGRADE_LARGE_BOOK :
			 InvokeTopObjectMethod ("OnUpgradeTabUpgradeC");
			 break;
		case COMMAND_SAILOR_TAB_TRAIN :
			 InvokeTopObjectMethod ("OnTrainTab");
			 break;
		case COMMAND_SAILOR_TAB_TRAIN_SAILOR :
			 InvokeTopObjectMethod ("OnTrainTabTrainSailor");
			 break;
		case COMMAND_SAILOR_TAB_SKILL_RESET :
			 InvokeTopObjectMethod("OnSkillTab");
			 break;
		case COMMAND_SAILOR_TAB_SKILL_FIRST_SAILOR :
			 InvokeTopObjectMethod("OnSkillTabSelectFirst");
			 break;
		case COMMAND_SAILOR_TAB_SKILL_RESET_SKILL :
			 InvokeTopObjectMethod("OnSkillTabSkillReset");
			 break;
		case COMMAND_SAILOR_TAB_SKILL_LEARN_SKILL :
			 InvokeTopObjectMethod("OnSkillTabSkillSave");
			 break;
		case COMMAND_EXCHANGE_TOP_TOKEN :
			 InvokeTopObjectMethod("OnExchangeTopItem");
			 break;
		// These four arena ids are matched with no action so they are accepted without reaching
		// the default error log.
		case COMMAND_ARENA_RANK :
			 break;
		case COMMAND_ARENA_GET_REWARD :
			 break;
		case COMMAND_ARENA_REFRESH :
			 break;
		case COMMAND_ARENA_LOG :
			 break;
		case COMMAND_ARENA_FIRST_PLAYER :
			InvokeTopObjectMethod("OnBattleFirst");
			break;
		case COMMAND_ARENA_CONFIRM_FIRST_PLAYER:
			InvokeTopObjectMethod("OnConfirm");
			// After confirming, the whole stack is dropped without sending End to the remaining
			// entries.
			ClearUIStatck();
			break;
		case COMMAND_TRANSCRIPT_BIG_MAP_FIRST_NODE:
			InvokeTopObjectMethod("OnSelectFirstNode");
			break;
		case COMMAND_TRANSCRIPT_SMALL_MAP_FIRST_NODE:
			InvokeTopObjectMethod("OnSelectFirstNode");
			break;
		case COMMAND_TRANSCRIPT_SMALL_MAP_SECOND_NODE:
			InvokeTopObjectMethod("OnSelectSecondNode");
			break;
		case COMMAND_TRANSCRIPT_SMALL_MAP_THIRD_NODE:
			InvokeTopObjectMethod("OnSelectThirdNode");
			break;
		case COMMAND_TRANSCRIPT_STORY_FIGHT:
			InvokeTopObjectMethod("OnBattle");
			// Same pattern as the arena confirm: OnBattle goes to the top, then every stack entry
			// is dropped.
			ClearUIStatck();
			break;
		case COMMAND_CABIN_EMPLOY:
			InvokeTopObjectMethod ("OnHireSailor");
			break;
		case COMMAND_CABIN_EMPLOY_FIRST_SAILOR:
			InvokeTopObjectMethod("OnEmployRequest");
			PopUI ();
			break;
		case COMMAND_CABIN_FIRST_CASUAL_SELECT:
			// Cabin selection: the cabin comes from GlobalConfig.GetNewCabinIndex with the two
			// arguments shown, and Select is sent to that cabin's GameObject, bypassing the stack.
			InvokeObjectMethod("Select", CabinManager.GetInstance().GetCabin(GlobalConfig.GetNewCabinIndex(0,0)).gameObject);
			break;
		case COMMAND_CABIN_FIRST_MILITARY_SELECT:
			InvokeObjectMethod("Select", CabinManager.GetInstance().GetCabin(GlobalConfig.GetNewCabinIndex(2,0)).gameObject);
			break;
		case COMMAND_CABIN_MILITARY_UPGRADE:
			InvokeTopObjectMethod ("OnUpgrade");
			break;
		case COMMAND_CABIN_MILITARY_ADD_UPGRADE:
			InvokeTopObjectMethod ("OnShowSpeedUpDialog");
			break;
		case COMMAND_CABIN_FIRST_MILITARY_BUILD_FIRST:
			InvokeTopObjectMethod ("OnBuildFirst");
			PopUI ();
			break;
		case COMMAND_CABIN_FIRST_BUSINESS_SELECT :
			 InvokeObjectMethod("Select", CabinManager.GetInstance().GetCabin(GlobalConfig.GetNewCabinIndex(1,0)).gameObject);
			break;
		case COMMAND_CABIN_SECOND_BUSINESS_SELECT :
			 InvokeObjectMethod("Select", CabinManager.GetInstance().GetCabin(GlobalConfig.GetNewCabinIndex(1,1)).gameObject);
			break;
		case COMMAND_CABIN_THIRD_BUSINESS_SELECT :
			InvokeObjectMethod("Select", CabinManager.GetInstance().GetCabin(GlobalConfig.GetNewCabinIndex(1,2)).gameObject);
			break;
        case BASE_COMMAND_DISPLAY_DAILY_TASK_N:
            InvokeObjectMethod("DisplayNTagLogObj", UIManager.GetInstance().GetBasePanel().gameObject);
			break;
        case BASE_COMMAND_HIDE_DAILY_TASK_N:
            InvokeObjectMethod("HideNTagLogObj", UIManager.GetInstance().GetBasePanel().gameObject);
			break;
		case BASE_COMMAND_SHOW_DISCOUNT_PROMOTION:
			InvokeObjectMethod("ShowDiscountPromotion", UIManager.GetInstance().GetBasePanel().gameObject);
			break;
	  case COMMAND_THREE_GUIDE_OPEN_ARENA_CABIN:
            
            // Uses the same cabin index, (1, 1), as COMMAND_CABIN_SECOND_BUSINESS_SELECT.
            InvokeObjectMethod("Select", CabinManager.GetInstance().GetCabin(GlobalConfig.GetNewCabinIndex(1,1)).gameObject);
            break;

	  case COMMAND_THREE_GUIDE_OPEN_ARENA:
            // Closes UIManager's UI first, then builds and pushes the arena page so it becomes the
            // stack top for later commands. This class's own stack is not cleared here.
            UIManager.GetInstance().CloseAllUI();
            GameObject arenaobj = ArenaController.Create().gameObject;
            PushUI(arenaobj);
            break;
		case COMMAND_CABIN_ARMAMENT_SELECT:
			// Uses the same cabin index, (1, 2), as COMMAND_CABIN_THIRD_BUSINESS_SELECT.
			InvokeObjectMethod("Select", CabinManager.GetInstance().GetCabin(GlobalConfig.GetNewCabinIndex(1, 2)).gameObject);
			break;
		case COMMAND_CABIN_ARMAMENT_IN:
			UIManager.GetInstance().CloseAllUI();
			GameObject armamentObj = ArmamentTabController.Create().gameObject;
			PushUI (armamentObj);
			break;
		case COMMAND_CABIN_ARMAMENT_EQUIP:
			break;
		case COMMAND_CABIN_ARMAMENT_SELECT_BOX:
			InvokeTopObjectMethod ("OnSelectKnapsack");
			break;
		case COMMAND_CABIN_ARMAMENT_STRENGTHEN:
			InvokeTopObjectMethod ("OnReinforce");
			PopUI ();
			break;
		case COMMAND_CABIN_ARMAMENT_ADVANCED_TAB:
			// Calls ArmamentTabController methods directly instead of by SendMessage, so the stack
			// top must be a GameObject carrying an ArmamentTabController; OnUpgrade runs before
			// OnSelect.
			GameObject intobj = PeekUI ();
			intobj.GetComponent<ArmamentTabController> ().OnUpgrade ();
			intobj.GetComponent<ArmamentTabController> ().OnSelect ();
			break;
		case COMMAND_CABIN_ARMAMENT_ADVANCED:
			InvokeTopObjectMethod ("OnMoveStep");
			break;
		// Both ids fall through to a shared no-op so they are accepted without an error log.
		case COMMAND_CABIN_ARMAMENT_OVER:
		case COMMAND_THREE_GUIDE_CLOSE_ARENA_CABIN:
			break;
        case NavigatorManager.BASE_COMMAND_SHOW_SHOP_EFFECT:
            // These base panel commands check for a base panel first and do nothing when there is
            // none.
            if (UIManager.GetInstance().GetBasePanel() != null)
            {
                InvokeObjectMethod("ShowShopEffect", UIManager.GetInstance().GetBasePanel().gameObject);
            }
			break;
        case NavigatorManager.BASE_COMMAND_HIDE_SHOP_EFFECT:
			if (UIManager.GetInstance().GetBasePanel() != null)
            {
                InvokeObjectMethod("HideShopEffect", UIManager.GetInstance().GetBasePanel().gameObject);
            }
			break;
        case NavigatorManager.BASE_COMMAND_DIAPLAY_STORY:
            if (UIManager.GetInstance().GetBasePanel() != null)
            {
                InvokeObjectMethod("ShowStoryEffect", UIManager.GetInstance().GetBasePanel().gameObject);
            }
            break;
        case NavigatorManager.BASE_COMMAND_HIDE_STORY:
            if (UIManager.GetInstance().GetBasePanel() != null)
            {
                InvokeObjectMethod("HideStoryEffect", UIManager.GetInstance().GetBasePanel().gameObject);
            }
            break;
        // Unguarded base panel calls: they require GetBasePanel() to return a panel.
        case NavigatorManager.COMMAND_SHOW_ARENA_OBJ:
            InvokeObjectMethod("ShowArenaObj", UIManager.GetInstance().GetBasePanel().gameObject);
            break;
        case NavigatorManager.COMMAND_SHOW_ROB_OBJ:
            InvokeObjectMethod("ShowRobObj", UIManager.GetInstance().GetBasePanel().gameObject);
            break;
        case NavigatorManager.COMMAND_SHOW_NEWBIE_OBJ:
            InvokeObjectMethod("ShowNewbieObj", UIManager.GetInstance().GetBasePanel().gameObject);
            break;
        case NavigatorManager.COMMAND_SHOW_SIGN_IN_OBJ:
            InvokeObjectMethod("ShowSignInObj", UIManager.GetInstance().GetBasePanel().gameObject);
            break;
        case NavigatorManager.COMMAND_SHOW_LEVEL_REWARD_TIP:
            if (UIManager.GetInstance().GetBasePanel() != null)
            {
                InvokeObjectMethod("ShowLevelRewardTipBtn", UIManager.GetInstance().GetBasePanel().gameObject);
            }
            break;
        case NavigatorManager.COMMAND_HIDE_LEVEL_REWARD_TIP:
            if (UIManager.GetInstance().GetBasePanel() != null)
            {
                InvokeObjectMethod("HideLevelRewardTipBtn", UIManager.GetInstance().GetBasePanel().gameObject);
            }
            break;
        case NavigatorManager.COMMAND_HIDE_LEVEL_REWARD:
            if (UIManager.GetInstance().GetBasePanel() != null)
            {
                InvokeObjectMethod("HideLevelRewardBtn",UIManager.GetInstance().GetBasePanel().gameObject);
            }
            break;
        case NavigatorManager.BASE_COMMAND_MAIN_TASK_GO:
            InvokeTopObjectMethod("OnSkip");
			break;
        case NavigatorManager.Deck_APPEAR_A_SHIP_FLOAT:
			// Deck ids do not touch the stack; they only forward to DeckManager.
			DeckManager.GetInstance().CreateGuideShip();
			break;
        case NavigatorManager.DESTROY_ON_DECK_GUIDE_SHIP:
			DeckManager.GetInstance().DestoryGuideShip();
			break;
		default:
            // Reached only by ids that neither OpenPage nor any case above recognises.
            BJDebug.LogError("[NavigatorManager] Can't find command id "+commId);
			break;
		}
	}
	
	/// <summary>
	/// Sends End to the given object; CloseAllUI uses it after popping each entry.
	/// </summary>
	void CloseUI(GameObject currentObj)
	{
		InvokeObjectMethod ("End", currentObj);
	}

	/// <summary>
	/// Does nothing when the stack is empty, so top-of-stack commands are quietly ignored when no
	/// page is open.
	/// </summary>
	void InvokeTopObjectMethod(string method)
	{
		GameObject obj = PeekUI ();
		if(obj != null)
		{
			InvokeObjectMethod(method, obj);
		}
		obj = null;
	}	
	/// <summary>
	/// SendMessage calls the named method on every MonoBehaviour attached to the GameObject;
	/// DontRequireReceiver means a missing method raises no error, so a renamed handler silently
	/// stops receiving the command.
	/// </summary>
	void InvokeObjectMethod(string method, GameObject currentObj)
	{
		currentObj.SendMessage (method, null, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Leaves the scenes named here, or any scene whose name contains BattleScene, by resetting the
	/// socket manager and loading a LoadScene; from any other scene it only sends the logout
	/// request.
	/// </summary>
	public void Logout()
	{
		HTScene currentScene = HTSceneManager.GetInstance().GetCurrentScene();
		if(currentScene.GetName() == "ShipInside" ||
                currentScene.GetName() == "FriendPeep" ||
                currentScene.GetName() == "Fish" ||
                currentScene.GetName() == "MazePlay" ||
					currentScene.GetName().Contains("BattleScene"))
		{
			// Clear then Init resets the socket manager before the new scene loads, so the logout
			// request below goes through the reinitialised SocketManager.
			SocketManager.GetInstance().Clear();
			SocketManager.GetInstance().Init();
            HTScene scene = new LoadScene();
			scene.Init();
			HTSceneManager.GetInstance().LoadScene(scene);
		}		
		// Runs in every case, after the scene switch when there is one.
		this.LoginOut();
	}

	/// <summary>
	/// Sends ON_LOGIN_OUT with the user id as gpId; RequestSuccess is registered as the reply
	/// callback.
	/// </summary>
	public void LoginOut()
	{
		SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_LOGIN_OUT, new SystemDelegate.NetDelegate(RequestSuccess));
		cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(cmd);
	}
	
	/// <summary>
	/// The reply to the logout request is not used.
	/// </summary>
	void RequestSuccess(JsonValue jsonData)
	{
	}

    /// <summary>
    /// Hides the first-pay button once the player has any VIP score or any money total, otherwise
    /// shows it: VIP 0 and money 0 shows it, while money 30 hides it. Both paths go through
    /// RunCommand, so they act on the base panel.
    /// </summary>
    public void ShowFirstPayIcon()
    {
        if (PlayerInfo.GetInstance().GetVipScore() > 0 || PlayerInfo.GetInstance().GetMoneyTotal() > 0)
        {
            this.RunCommand(NavigatorManager.BASE_COMMAND_NOT_DISPLAY_FIRST_PAY);
        }
        else
        {
            this.RunCommand(NavigatorManager.BASE_COMMAND_DISPLAY_FIRST_PAY);
        }

    }
}
