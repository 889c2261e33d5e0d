/// <summary>
/// Gathers named 16-bit integer codes as public compile-time constants, with no methods, instance
/// fields or state. Other code refers to them by name, such as NetProtocol.ON_LOGIN, instead of
/// writing the raw number. Because each is a const, the C# compiler copies its value into every
/// place that uses it, so changing a value here only reaches code that is recompiled against it.
/// The declarations are not in numeric order, but most values fall into bands of nearby numbers
/// shared by names with a common prefix. A few values are given to more than one name.
/// </summary>
public class NetProtocol
{
	/// <summary>
	/// -1 is the only negative value. Every other constant lies between 40 and 29205, inside the
	/// short range of -32768 to 32767, and a new value outside that range will not compile.
	/// </summary>
	public const short ON_MAINTAIN = -1;

	/// <summary>
	/// Values 20000 to 20018 form one band whose members are spread through the file, from
	/// ON_SYNC_CONFIG at 20000 to ON_GET_FOOD at 20018. 20003 is the only number in that span with
	/// no name, so search the whole class before reusing a number in this band.
	/// </summary>
	public const short ON_SYNC_TIME = 20001;

	public const short ON_BINDING_ACCOUNT = 20002;

	/// <summary>
	/// 306 belongs with the 300 to 309 names declared further down (300 to 305 and 307 to 309), not
	/// with the 200xx values around it here.
	/// </summary>
	public const short ON_LOG = 306;

	public const short ON_LOGIN = 20004;

	public const short ON_PROFILE_CREATED = 20005;

	public const short ON_SKIP_GUIDE = 20010;

	public const short ON_SHIP_HEAD_ROLL_TICK = 20013;

	public const short ON_FAME_RANK = 20014;

	public const short ON_LIKE_RANK = 20015;

	public const short ON_DEVOTE_RANK = 20016;

	/// <summary>
	/// Names containing CABIN use 21100 to 21110, with 21108 unused. ON_LOADSAILORS at 21200 opens
	/// the band the sailor names use.
	/// </summary>
	public const short ON_LOADCABINS = 21100;

	public const short ON_LOADSAILORS = 21200;

	public const short ON_BUILD_CABIN = 21101;

	public const short ON_REBUILD_CABIN = 21102;

	public const short ON_INFO_CABIN = 21103;

	/// <summary>
	/// 2304 has four digits, unlike the other cabin values in 21100 to 21110, so code that groups
	/// codes by numeric range will not place this one with them.
	/// </summary>
	public const short ON_REMOVE_CABIN = 2304;

	public const short ON_UPGRADE_CABIN = 21104;

	public const short ON_SPEEDUP_CABIN = 21105;

	public const short ON_COLLECT_CABIN = 21106;

	public const short ON_ONCE_FINISH_CABIN = 21107;

	public const short ON_CABIN_INLAY_CRYSTAL = 21109;

	public const short ON_CABIN_SYNTHETIC_CRYSTAL = 21110;

	/// <summary>
	/// 102 and 110, together with 40 for ON_CHEAT, are the only positive values below 300.
	/// </summary>
	public const short ON_REGISTER = 102;

	public const short ON_LOAD_DATA = 110;

	public const short ON_SYNC_CONFIG = 20000;

	public const short ON_OPEN_TREASURE = 20011;

	public const short ON_RESET_NAME = 20012;

	public const short ON_GET_SERVERS = 300;

	public const short ON_GET_GOODS = 301;

	public const short ON_GET_ORDER_NO = 302;

	public const short ON_PAY_APPSTORE = 303;

	public const short ON_GET_VERSION = 304;

	public const short ON_PAY_GOOGLE_PLAY = 305;

	public const short ON_STAT_PLAYER = 307;

	public const short ON_UPDATE_PUSH_TOKEN = 308;

	public const short ON_PAY_NPAY = 309;

	/// <summary>
	/// The 400s hold sign-up, login, binding and role names. They use 400 and 401 for the VELNEVIA
	/// prefix, 450, 451, 453 and 454 (skipping 452) for GALROTRA, and 460 to 462 for NEW_GALROTRA.
	/// </summary>
	public const short ON_VELNEVIA_SIGN_UP = 400;

	public const short ON_VELNEVIA_LOGIN = 401;

	public const short ON_GALROTRA_LOGIN = 450;

	public const short ON_GALROTRA_ACCOUNT_BINDING = 451;

	public const short ON_GALROTRA_CREATE_ROLE = 453;

	public const short ON_GALROTRA_LOAD_ROLES = 454;

	public const short ON_NEW_GALROTRA_SIGN_UP = 460;

	public const short ON_NEW_GALROTRA_LOGIN = 461;

	public const short ON_NEW_GALROTRA_BINDING = 462;

	/// <summary>
	/// 20006 is also the value of ON_LOGIN_OUT at the end of the class. A lookup from number to
	/// name therefore finds two candidates, and a C# switch cannot list both constants as case
	/// labels because they are equal.
	/// </summary>
	public const short ON_BUY_NOBILITY = 20006;

	public const short ON_GET_VIP_REWARD = 20007;

	public const short ON_BUY_PHYSICAL_POWER = 20008;

	public const short ON_BUY_COIN = 20009;

	/// <summary>
	/// Sailor names use 21200 and 21202 to 21220, leaving 21201 and 21207 without a name.
	/// </summary>
	public const short ON_LOAD_PRISON_SAILORS = 21202;

	public const short ON_UPGRADE_SAILOR = 21203;

	public const short ON_RECRUIT_SAILOR = 21204;

	public const short ON_EMPLOY_SAILOR = 21205;

	public const short ON_FIRE_SAILOR = 21206;

	public const short ON_FREE_SAILOR = 21208;

	public const short ON_MANUAL_REFRESH_SAILOR = 21209;

	public const short ON_EXCHANGE_SAILOR_TOKEN = 21210;

	public const short ON_FRELL_ALL_JAIL = 21211;

	public const short ON_ADVANCED_REFRESH_SAILOR = 21212;

	public const short ON_SAILOR_TOKEN_SWITCH = 21213;

	public const short ON_SAILOR_TRAIN = 21214;

	public const short ON_SAILOR_TRAIN_SAVE = 21215;

	public const short ON_RECRUIT_PRISON_SAILOR = 21216;

	public const short ON_REQUEST_SAILOR_RANK = 21217;

	public const short ON_WORK_RESET = 21218;

	public const short ON_SAVE_WORK_RESET = 21219;

	public const short ON_BUY_BAR_TOKEN = 21220;

	/// <summary>
	/// 21300 to 21306 is an unbroken run with one name per value.
	/// </summary>
	public const short ON_FETCH_ENEMIES = 21300;

	public const short ON_BATTLE = 21301;

	public const short ON_ARENA_INFO = 21302;

	public const short ON_FETCH_RANKS = 21303;

	public const short ON_GET_REWARD = 21304;

	public const short ON_BUY_ARENA_COUNT = 21305;

	public const short ON_RECOVER_COOL = 21306;

	public const short ON_FINISH_STORY = 21500;

	public const short ON_TEST_BATTLE = 21501;

	public const short ON_QUICK_BATTLE = 21502;

	/// <summary>
	/// 21503 here and 21504 on the next name are also the values of ON_SOCIETY_OCCUPY_INFO and
	/// ON_SOCIETY_OCCUPY_POLLING declared later. A dictionary keyed by these numbers can hold only
	/// one entry for each pair.
	/// </summary>
	public const short ON_READY_STORY = 21503;

	public const short ON_NEW_FINISH_STORY = 21504;

	/// <summary>
	/// 22300 and 22301 are the only values in the 223xx band.
	/// </summary>
	public const short ON_ELITESTORY_MEMBER = 22300;

	public const short ON_ELITESTORY_FIGHT = 22301;

	/// <summary>
	/// 21600 and 21605 are the only values in the 216xx band, leaving 21601 to 21604 free.
	/// </summary>
	public const short ON_SAVE_SELECTED_SKILLS = 21600;

	public const short ON_RESET_ALL_SKILL = 21605;

	public const short ON_RECEIVE_REWARD = 21400;

	public const short ON_REQUEST_FB_TASK = 21401;

	public const short ON_CHEAT = 40;

	/// <summary>
	/// Names with SUIT, SAIL and ICON share 21701 to 21708, and they are declared out of numeric
	/// order: 21707 and 21708 come before 21705.
	/// </summary>
	public const short ON_BUY_SUIT = 21701;

	public const short ON_EQUIP_SUIT = 21702;

	public const short ON_USE_SAIL_MESH = 21707;

	public const short ON_SEND_PLAYER_SUIT = 21708;

	public const short ON_BUY_SUIT_SAIL = 21705;

	public const short ON_USE_SUIT_SAIL = 21706;

	public const short ON_BUY_ICON = 21703;

	public const short ON_USE_ICON = 21704;

	public const short ON_QUERY_GIFT = 21800;

	public const short ON_GET_GIFT = 21801;

	public const short ON_MONTH_CARD = 21802;

	public const short ON_CD_KEY = 21803;

	/// <summary>
	/// The 219xx band runs from 21901 to 21915 with no gaps, and 21900 is not used.
	/// </summary>
	public const short ON_QUERY_ROB_ENEMY = 21901;

	public const short ON_ROB = 21902;

	public const short ON_ROB_RANK = 21903;

	public const short ON_FETCH_ROB_INFO = 21904;

	public const short ON_FETCH_ROB_LOG = 21905;

	public const short ON_ROB_SPEEDUP = 21906;

	public const short ON_QUERY_CONVOY = 21907;

	public const short ON_QUERY_FINISH = 21908;

	public const short ON_CONVOY = 21909;

	public const short ON_CONVOY_INSPIRE = 21910;

	public const short ON_BUY_CONVOY_COUNT = 21911;

	public const short ON_USE_ROB_SHIELD = 21912;

	public const short ON_REVENAGE = 21913;

	public const short ON_FAME_EXCHANGE = 21914;

	public const short ON_FAME_EXCHANGE_INFO = 21915;

	/// <summary>
	/// Friend names use 22000 to 22011 (without 22002) and 22101 to 22103 here, then 22900 to 22913
	/// further down, where they share the band with the social names.
	/// </summary>
	public const short ON_FRIEND_SEND_MSG = 22101;

	public const short ON_FRIEND_DELETE_MSG = 22102;

	public const short ON_LOAD_FRIENDS = 22001;

	public const short ON_FRIEND_GET_PP = 22008;

	public const short ON_FRIEND_SEND_PP = 22007;

	public const short ON_FRIEND_DELETE = 22006;

	public const short ON_FRIEND_FIGHT = 22009;

	public const short ON_LOAD_FRIEND_REQUESTS = 22000;

	public const short ON_ADD_FRIEND = 22003;

	public const short ON_FRIEND_AGREE = 22004;

	public const short ON_FRIEND_REJECT = 22005;

	public const short ON_SOCIETY_SEND_MSG = 22103;

	public const short ON_FRIEND_RECOMMEND = 22010;

	/// <summary>
	/// 22909 and the 22910 to 22913 values below extend the 229xx run that ends at
	/// ON_FRIEND_SOCIAL_FETCH_TRIBUTE, not the 220xx one around them.
	/// </summary>
	public const short ON_SEND_FRIEND_PP = 22909;

	public const short ON_ADD_FB_FRIEND = 22011;

	public const short ON_LOAD_RECEIVE_PP = 22910;

	public const short ON_RECEIVE_FRIEND_PP_ONE = 22911;

	public const short ON_RECEIVE_FRIEND_PP_ALL = 22912;

	public const short ON_INVITE_FIREND_HELP = 22913;

	public const short ON_FISH_RANK = 22200;

	public const short ON_FISH_START = 22201;

	public const short ON_FISH_COMMIT = 22202;

	public const short ON_NEW_FISH_COMMIT = 22203;

	public const short ON_FISH_OPEN_TREASURES = 22204;

	public const short ON_FISH_GET_REWARD = 22205;

	public const short ON_FISH_GET_MATERIAL = 22206;

	public const short ON_ARMAMENT_REINFORCE = 22400;

	public const short ON_ARMAMENT_MOVE_STEP = 22401;

	public const short ON_TREASURE_FIGHT = 22700;

	public const short ON_STORE_LOAD = 22500;

	public const short ON_STORE_BUY = 22501;

	public const short ON_STORE_REFRESH = 22502;

	public const short ON_FRIENDSHIP_STORE_LOAD = 22503;

	public const short ON_FRIENDSHIP_STORE_BUY = 22504;

	public const short ON_FRIENDSHIP_STORE_REFRESH = 22505;

	public const short ON_DAILY_TASK_LOAD = 22600;

	/// <summary>
	/// 22601 is also the value of ON_MAIN_TASK_ACCEPT, so once either name is turned into a number
	/// the two cannot be told apart.
	/// </summary>
	public const short ON_INVITE_FB_FRIEND = 22601;

	public const short ON_SHARE_TO_FB = 22602;

	public const short ON_DAILY_TASK_GET_REWARD = 22603;

	public const short ON_GET_FOOD = 20018;

	/// <summary>
	/// 28000 and 28001 are the only values in the 28xxx range.
	/// </summary>
	public const short ON_MAIN_TASK_LOAD = 28000;

	public const short ON_RECIEVE_LEVEL_REWARD = 28001;

	public const short ON_MAIN_TASK_ACCEPT = 22601;

	/// <summary>
	/// 22702 falls in the 227xx band next to ON_TREASURE_FIGHT at 22700, not near 28000 with the
	/// other main-task names. 22701 has no name.
	/// </summary>
	public const short ON_MAIN_TASK_GET_REWARD = 22702;

	public const short ON_APP_RATE = 22800;

	public const short ON_APP_LIKE = 22801;

	public const short ON_FRIEND_SOCIAL_PEEP = 22900;

	public const short ON_FRIEND_SOCIAL_LIKE = 22903;

	public const short ON_FRIEND_SOCIAL_STEAL = 22905;

	public const short ON_FRIEND_SOCIAL_TRIBUTE = 22906;

	public const short ON_FRIEND_SOCIAL_HELP_TA = 22907;

	public const short ON_FRIEND_SOCIAL_FETCH_TRIBUTE = 22908;

	public const short ON_FRIEND_HELP_SPEED = 22904;

	public const short ON_SEVEN_DAY = 23001;

	public const short ON_LOAD_EVENTS = 23002;

	public const short ON_GET_EVENT_REWARD = 23003;

	public const short ON_BUY_FOR_DIAMOND = 23004;

	public const short ON_SLOT_SPIN = 23100;

	public const short ON_SLOT_EXCHANGE = 23101;

	public const short ON_SLOT_EXCHANGE_INFO = 23102;

	public const short ON_SLOT_GETINFO = 23103;

	public const short ON_CHAT_LOAD = 23200;

	public const short ON_CHAT_SEND = 23201;

	/// <summary>
	/// The society band runs from 23300 to 23327 with no gaps, though 23325 to 23327 are declared
	/// after the 215xx values below.
	/// </summary>
	public const short ON_SOCIETY_CREATE = 23300;

	public const short ON_SOCIETY_RANK = 23301;

	public const short ON_SOCIETY_SEARCH = 23302;

	public const short ON_SOCIETY_OPEN = 23303;

	public const short ON_SOCIETY_JOIN = 23304;

	public const short ON_SOCIETY_AGREE = 23305;

	public const short ON_SOCIETY_REFUSE = 23306;

	public const short ON_SOCIETY_FETCHNOTICE = 23307;

	public const short ON_SOCIETY_UPDATENOTICE = 23308;

	public const short ON_SOCIETY_QUIT = 23309;

	public const short ON_SOCIETY_KICK = 23310;

	public const short ON_SOCIETY_UPGRADE = 23311;

	public const short ON_SOCIETY_DEMOTION = 23312;

	public const short ON_SOCIETY_LOG = 23313;

	public const short ON_SOCIETY_AUDIT = 23314;

	public const short ON_SOCIETY_RESET_LOGO = 23315;

	public const short ON_SOCIETY_DESC_PULL = 23316;

	public const short ON_SOCIETY_DESC_UPDATE = 23317;

	public const short ON_SOCIETY_TERRITORY_INFO = 23318;

	public const short ON_SOCIETY_GET_TERRITORY_REWARD = 23319;

	public const short ON_SOCIETY_OCCUPY_SPEED_UP = 23320;

	public const short ON_SOCIETY_GET_LOGO = 23321;

	public const short ON_SOCIETY_LOGO_BUY = 23322;

	public const short ON_SOCIETY_LOGO_APPLY = 23323;

	public const short ON_SOCIETY_OWNER_TRANSFER = 23324;

	/// <summary>
	/// This name and the next repeat 21503 and 21504. The rest of this run, 21505 to 21519, has one
	/// name per value and skips 21511 and 21512.
	/// </summary>
	public const short ON_SOCIETY_OCCUPY_INFO = 21503;

	public const short ON_SOCIETY_OCCUPY_POLLING = 21504;

	public const short ON_SOCIETY_OCCUPY_FIGHT = 21505;

	public const short ON_SOCIETY_OCCUPY_QUIT_ROOM = 21506;

	public const short ON_SOCIETY_OCCUPY_LOG_FETCH = 21507;

	public const short ON_SOCIETY_OCCUPY_BATTLE_LOG = 21508;

	public const short ON_SOCIETY_OCCUPY_BUILD = 21509;

	public const short ON_SOCIETY_OCCUPY_QUIT = 21510;

	public const short ON_SOCIETY_INFO_IN_MAP = 21513;

	public const short ON_ELITE_STORY_SWEEP = 21514;

	public const short ON_LOAD_STORY_CUR_STAR = 21515;

	public const short STORY_TREASURE_REWARD_INFO = 21516;

	public const short STORY_TREASURES_REWARD_INFO = 21517;

	public const short STORY_OCCUPY_PART_CHAPTER = 21518;

	public const short STORY_OCCUPY_MY_SOCIETY = 21519;

	public const short ON_SOCIETY_RESET_NAME = 23327;

	public const short ON_SOCIETY_SKILL_REQ = 23325;

	public const short ON_SOCIETY_SKILL_UPGRADE = 23326;

	/// <summary>
	/// Pet values 23400 to 23407 are all present, though the declarations start with 23402 and jump
	/// about.
	/// </summary>
	public const short ON_AUTO_TRAIN_PET = 23402;

	public const short ON_HATCH_PET = 23400;

	public const short ON_SAVE_TRAIN_PET = 23403;

	public const short ON_TRAIN_PET = 23401;

	public const short ON_PET_UPSTAR = 23404;

	public const short ON_SET_PET_ISFIGHT = 23405;

	public const short ON_ADD_SKILL_SLOT = 23406;

	public const short ON_FIGHT_PET = 23407;

	public const short ON_SHIP_STEP = 23500;

	public const short ON_SHIP_INHERIT = 23501;

	public const short ON_BUY_CLOTH = 23601;

	public const short ON_EQUIP_CLOTH = 23602;

	public const short ON_TAKEOFF_CLOTH = 23603;

	public const short ON_STAR_BATTLE = 23800;

	public const short ON_STAR_INSPIRE = 23801;

	public const short ON_STAR_LOAD = 23802;

	public const short ON_STAR_RESET = 23803;

	public const short ON_STAR_SWEEP = 23804;

	public const short ON_METALL_ELEMENT = 23701;

	public const short ON_METALL_COMP = 23702;

	public const short ON_METALL_GET = 23703;

	public const short ON_METALL_SINGLE_GET = 23704;

	public const short ON_START_MAZE_GAME = 23900;

	public const short ON_OPEN_MAZE_BOX = 23901;

	public const short ON_END_MAZE_GAME = 23902;

	public const short ON_USE_MAZE_ITEM = 23903;

	public const short ON_FETCH_MAZE_INFO = 23904;

	public const short ON_MAZE_SWEEP = 23905;

	/// <summary>
	/// The 240xx band spans 24000 to 24016 and skips only 24010 and 24011. Its declarations swap
	/// neighbouring numbers, such as 24004 before 24003.
	/// </summary>
	public const short ON_BUDO_APPLY = 24000;

	public const short ON_GET_ATTR = 24001;

	public const short ON_BUDO_INFO = 24002;

	public const short ON_UPDATE_ATTR = 24004;

	public const short ON_SIXTEEN_PIRATE_GET = 24003;

	public const short ON_SIXTEEN_BOX_GET = 24006;

	public const short ON_SIXTEEN_PIRATE_CHALLENGE = 24005;

	public const short ON_BUDO_MYGAME_INFO_GET = 24008;

	public const short ON_BUDO_MYGAME_REWARD = 24007;

	public const short ON_BUDO_MYGAME_WATCH_LOG = 24009;

	public const short ON_BUDO_LIVE = 24012;

	public const short ON_BUDO_LIVE_BET = 24013;

	public const short ON_BUDO_LIVE_REWARD = 24014;

	public const short ON_BUDO_EXCHANGE = 24015;

	public const short ON_BUDO_EXCHANGE_INFO = 24016;

	/// <summary>
	/// 25001 and 25006 are the only unused numbers between 25000 and 25010.
	/// </summary>
	public const short ON_GVG_APPLY = 25000;

	public const short ON_GVG_BET = 25002;

	public const short ON_GVG_MY_SOCIETY = 25003;

	public const short ON_GVG_MY_SOCIETY_LOG = 25004;

	public const short ON_GVG_LIVE = 25005;

	public const short ON_GVG_LIVE_GET_REWARD = 25007;

	public const short ON_GVG_MY_SOCIETY_REWARD = 25008;

	public const short ON_GVG_STATUS = 25009;

	public const short ON_GVG_INFO = 25010;

	public const short ON_ARTIFACT_STEP = 26000;

	public const short ON_ARTIFACT_LOCK = 26001;

	public const short ON_READ_ACHIEVE = 27000;

	public const short ON_REWARD_ACHIEVE = 27001;

	/// <summary>
	/// The run from 29000 to 29011 leaves 29006 unused, and 29008 is declared separately below
	/// ON_BAR_BUY.
	/// </summary>
	public const short ON_ENDLESS_SEA_INIT = 29000;

	public const short ON_ENDLESS_SEA_BUY = 29001;

	public const short ON_ENDLESS_BATTLE = 29002;

	public const short ON_ENDLESS_SEA_RESET = 29003;

	public const short ON_ENDLESS_GET_REWARD = 29004;

	public const short ON_ENDLESS_SPRITE = 29005;

	public const short ON_ENDLESS_RANK = 29007;

	public const short ON_ENDLESS_AUTO_SWEEP = 29009;

	public const short ON_ENDLESS_STOP_SWEEP = 29010;

	public const short ON_ENDLESS_SWEEP_OVER = 29011;

	/// <summary>
	/// 21450 sits numerically in the 214xx band with ON_RECEIVE_REWARD and ON_REQUEST_FB_TASK, not
	/// with the 29xxx values declared around it.
	/// </summary>
	public const short ON_BAR_BUY = 21450;

	public const short ON_ENDLESS_REMOVE_COOL = 29008;

	public const short ON_LOAD_SERVER_CONFIG = 20017;

	public const short ON_BATTLE_START = 29100;

	public const short ON_BATTLE_FINISH = 29101;

	/// <summary>
	/// 29201 to 29205 leave 29200 unused, and 29205 is the largest value in the class.
	/// </summary>
	public const short ON_BUY_KNAPSACK = 29201;

	public const short ON_GET_KEDAO = 29202;

	public const short ON_MAKE_PUMPKIN = 29203;

	public const short ON_GET_PET_BY_PUMPKIN = 29204;

	public const short ON_MAKE_CHRISTMAS_TREE = 29205;

	/// <summary>
	/// 27002 continues the 27000 and 27001 pair declared above.
	/// </summary>
	public const short ON_BIND_FB = 27002;

	/// <summary>
	/// Shares 20006 with ON_BUY_NOBILITY. Declaring it last gives it no priority, because equal
	/// constants are indistinguishable once compiled into a comparison or a switch.
	/// </summary>
	public const short ON_LOGIN_OUT = 20006;
}
