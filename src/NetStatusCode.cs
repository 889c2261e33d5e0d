/// <summary>
/// Holds the integer status codes, grouped by feature, that the client compares against the "sc"
/// field of reply JSON, plus the client-side values SUCCESS and NET_ERROR. NetUtility tests replies
/// against SUCCESS and DATA_IS_NEW, SimpleCallableHandler writes NET_ERROR into a locally built
/// reply when a request fails, and NetStatusHandler keys its per-code handlers by these values.
/// Because the members are const, their values are copied into each compiled caller, so a changed
/// value takes effect only where callers are rebuilt. Some values are shared by two names, and a
/// few sit outside the numeric block of their neighbours.
/// </summary>
public class NetStatusCode
{	
	/// <summary>
	/// SimpleCallableHandler.Error puts this value in the "sc" field of a locally built reply, next
	/// to a localized "errorMsg", on timeout or maintenance.
	/// </summary>
	public const int NET_ERROR = -2000;
	/// <summary>
	/// NetUtility.IsSuccess tests "sc" against this zero, and FakeStatusAssign writes it so a
	/// locally built reply reads as successful.
	/// </summary>
	public const int SUCCESS = 0;
	// java error code
    public const int UNKNOW_ERROR = -1;
    /// <summary>
    /// The negative codes form a block apart from the positive feature codes. COMMAND_SIGN_ERROR
    /// and ACCOUNT_IS_BAN continue it further down at -8 and -9, which leaves -5 to -7 unassigned
    /// in this class.
    /// </summary>
    public const int PARAM_ERROR = -2;
    public const int LOGIN_IN_OTHER_PLACE = -3;
    public const int FORCE_RELOGIN = -4;
    public const int NOT_ENOUGH_MONEY = 1000;
    public const int NOT_ENOUGH_COIN = 1001;
    public const int NOT_ENOUGH_EXP = 1002;
    public const int NOT_ENOUGH_VIP_LEVEL = 1026;
    /// <summary>
    /// Shares the value 1047 with ARTIFACT_KNAPSACK_NOT_ENOUGH. The two cannot both be case labels
    /// in one switch, and NetStatusHandler keeps only the handler registered last for 1047.
    /// </summary>
    public const int PLAYER_BASIC_DATA_ISNT_SYNC = 1047;
    public const int COMMAND_SIGN_ERROR = -8;
    public const int ACCOUNT_IS_BAN = -9;
    public const int LOGIN_ID_HAD_EXISTED = 1050;
    /// <summary>
    /// NetUtility.IsDataNew returns true exactly when "sc" equals this value.
    /// </summary>
    public const int DATA_IS_NEW = 1003;
    public const int NOT_ENOUGH_PHYSICAL_POWER = 1004;
    public const int NOT_ENOUGH_PLAYER_LEVEL = 1005;
    public const int FULL_OF_BUILDER = 1006;
    public const int NOT_ENOUGH_EXP_BOOK = 1007;
    public const int FULL_OF_LIVING_CABIN = 1008;
    public const int NOT_ENOUGH_REPUTE = 1009;
    public const int FULL_OF_JAIL = 1010;
	public const int JDBCException = 1011;
	public const int GAME_ORDER_UNFINISH = 1012;
	public const int SIGN_ERROR = 1013;
	public const int NOT_EXISTS_ROW = 1014;
	public const int ERROR_STATE = 1015;
	/// <summary>
	/// Declared out of numeric order, because 1023 sits between 1015 and 1016. Reading the list top
	/// to bottom therefore does not show which values are free.
	/// </summary>
	public const int REWARD_TASK_HAD_RECEIVED = 1023;
	public const int HAS_SAILOR_IN_CABIN = 1016;
	public const int SUIT_EXIST = 1017;
	public const int SUIT_NOT_EXIST = 1018;
	public const int ERROR_CABIN_TYPE = 1019;
	public const int PLAYER_NAME_HAD_EXIST = 1020;
	public const int PLAYER_NAME_EXIST_RISK = 1021;
	public const int PLAYER_NAME_TOO_LONG = 1022;
	public const int UNFOUND_PILLAGE_ENEMY = 1031;
	public const int SHIELD_OF_PILLAGE = 1032;
	public const int ONLINE_OF_PILLAGE =1033;
	public const int HAS_REVENAGED = 1051;
	public const int NOT_ENOUGH_NOBILITY = 1053;
	public const int NO_ENOUGH_COIN_CAPACITY = 1034;
	public const int NO_ENOUGH_AVAILABLE_ROB_COUNT = 1040;
	public const int SHIP_SAILOR_EXISTED = 1041;
	public const int STORE_REFRESH_BUY_FAIL = 1048;
	public const int ARENA_STAT_RUNNING = 1044;
	/// <summary>
	/// This value lies inside the range used by VELNEVIA_SIGN_UP_FAIL_*, but no constant here
	/// currently shares it.
	/// </summary>
	public const int NO_ARENA_REWARD = 10000;
	public const int SAILOR_LEVEL_NOT_EQUAL_PLAYER = 1099;
	
	
	//friend
	public const int HAS_BEEN_FRIEND = 2000;
	public const int HAS_SEND_FRIEND_REQUEST = 2001;
	public const int PLAYER_ISNT_EXIST = 2002;
	public const int FRIEND_COUNT_LIMIT = 2004;
	public const int FRIEND_RECEIVE_PP_COUNT_LIMIT = 2005;
	public const int FRIEND_SEND_PP_COUNT_LIMIT = 2006;
	/// <summary>
	/// Declared after 2004 to 2006 although its value 2003 falls between them. The friend block
	/// spans 2000 to 2014, with 2007 to 2009 and 2011 unassigned here.
	/// </summary>
	public const int MSG_CONTAIN_SENSITIVE = 2003;
	public const int NO_EXISTED_FRIEND = 2010;
	public const int YOUR_FRIEND_COUNT_LIMIT = 2012;
	public const int CAN_NOT_DELETE_FRIEND = 2013;
	public const int CAN_NOT_SEND_MESSAGE = 2014;
	
	// sailor train
	public const int SAILOR_TRAIN_NO_ENOUGH_COUNT = 2100;
    public const int SAILOR_TRAIN_NO_ENOUGH_TOKEN = 2101;
	
	
	public const int FISH_REWARD_ALREADY_GET = 2200;
	public const int FISH_COMMIT_AGAIN = 2201;
	public const int FISH_STAT_RUNNING = 2202;
	
	public const int ARMAMENT_REINFORCE_FAIL = 2300;
	
	public const int ALREADY_BUY = 2600;
	
	public const int FRIEND_PEEP_LIKE_FAIL = 2700;
	public const int FRIEND_TRIBUTE_NO_ENOUGH_TIME_FAIL = 2701;
	public const int FRIEND_TRIBUTE_HELP_STATE_FAIL = 2702;
	
	// velnevia
	public const int UNKNOWN_HOST = 100;
	
	/// <summary>
	/// The sign-up failure codes run 10001 to 10013, then jump to 10101, 10201 and 10301 for the
	/// later names. A name's suffix does not give its value by arithmetic: _14 is 10101, not 10014.
	/// </summary>
	public const int VELNEVIA_SIGN_UP_FAIL_1 = 10001;
	public const int VELNEVIA_SIGN_UP_FAIL_2 = 10002;
	public const int VELNEVIA_SIGN_UP_FAIL_3 = 10003;
	public const int VELNEVIA_SIGN_UP_FAIL_4 = 10004;
	public const int VELNEVIA_SIGN_UP_FAIL_5 = 10005;
	public const int VELNEVIA_SIGN_UP_FAIL_6 = 10006;
	public const int VELNEVIA_SIGN_UP_FAIL_7 = 10007;
	public const int VELNEVIA_SIGN_UP_FAIL_8 = 10008;
	public const int VELNEVIA_SIGN_UP_FAIL_9 = 10009;
	public const int VELNEVIA_SIGN_UP_FAIL_10 = 10010;
	public const int VELNEVIA_SIGN_UP_FAIL_11 = 10011;
	public const int VELNEVIA_SIGN_UP_FAIL_12 = 10012;
	public const int VELNEVIA_SIGN_UP_FAIL_13 = 10013;
	public const int VELNEVIA_SIGN_UP_FAIL_14 = 10101;
	public const int VELNEVIA_SIGN_UP_FAIL_15 = 10102;
	public const int VELNEVIA_SIGN_UP_FAIL_16 = 10201;
	public const int VELNEVIA_SIGN_UP_FAIL_17 = 10202;
	public const int VELNEVIA_SIGN_UP_FAIL_18 = 10203;
	public const int VELNEVIA_SIGN_UP_FAIL_19 = 10204;
	public const int VELNEVIA_SIGN_UP_FAIL_20 = 10301;
	
	public const int EVENT_NO_EXISTED = 2800;
	public const int EVENT_FETCHED_ERROR = 2801;
	
	public const int NOT_ENOUGH_SLOT_SCORE = 2900;
	
	// CHAT
	public const int CHAT_TOO_LONG = 3000;
	
	
	// SOCIETY
	public const int RESET_NAME_SENSITIVE = 3001;
	public const int SOCIETY_DESC_SENSITIVE = 3002;
	public const int SOCIETY_HAS_JOINED = 3003;
	public const int SOCIETY_MAX_NUM = 3004;
	public const int NOT_ENOUGH_PERMISSION = 3005;
	public const int SOCIETY_MAX_VICE_OWNER = 3006;
	public const int SOCIETY_HAS_USED = 3007;
	public const int SOCIETY_NAME_TOO_LONG = 3008;
	public const int SOCIETY_REWARD_OVER_MAX = 3010;
	public const int SOCIETY_REWARD_HAS_GOT = 3011;
	public const int SOCIETY_REWARD_NOT_FETCH_TIME = 3012;
	public const int SOCIETY_LOGO_EMPTY = 3013;
	/// <summary>
	/// Shares 3014 with PET_NUM_LIMIT, so a switch cannot list both and NetStatusHandler holds one
	/// handler for the pair.
	/// </summary>
	public const int SOCIETY_LOGO_HAS_BUY = 3014;
	public const int SOCIETY_LOGO_NO_BUY = 3015;
	public const int OCCUPY_ROOM_OVERTIME = 3020;
	public const int OCCUPY_ROOM_CLOSE = 3021;
	public const int OCCUPY_ROOM_LORD_CHANGED = 3022;
	public const int OCCUPY_NO_SOCIETY = 3023;
	public const int OCCUPY_IS_LORDING = 3024;
	public const int OCCUPY_IN_FREEZE_TIME = 3025;
	public const int SOCIETY_NEED_SYNC = 3026;
	public const int OCCUPY_BATTLE_READY_LORDING = 3028;
	
	// ship
	public const int NOT_FIND_WARSHIP = 3200;
	public const int NOT_ENOUGH_MATERIAL = 3201;
	public const int HAS_HIGHEST_LEVEL_INHERIT = 3202;
	public const int NOT_FIND_RECEIVE_SHIP = 3203;
	public const int HAS_HIGHEST_LEVEL_STEP = 3204;
	public const int NOT_ENOUGH_WARSHIP_EXP = 3205;
	/// <summary>
	/// Although listed with the ship codes, its value 1052 lies in the 10xx range rather than in
	/// 3200 to 3206.
	/// </summary>
	public const int SHIP_HEAD_ROLL_TICK_CD = 1052;
	
	
	//pet
	public const int PET_MAX_LV = 3100;
	public const int PET_EXP_NOT_ENOUGH = 3101;
	public const int PET_SKILL_MAX_SLOT = 3102;
	public const int PET_ONLY_TYPE = 3103;
	/// <summary>
	/// Its value 3014 breaks the pet run 3100 to 3103 and equals SOCIETY_LOGO_HAS_BUY.
	/// </summary>
	public const int PET_NUM_LIMIT = 3014;
	
	
	
	// SHOP_INSPIRE_AGAIN
	public const int NOT_AGAIN_INSPIRE = 3600;
	
	//GVE
	public const int BUDO_APPLY_STOP = 3700;
	public const int BUDO_HAS_APPLY = 3701;
	public const int BUDO_NOT_APPLY = 3702;
	public const int NO_INFORMATION_TEMP = 3703;
	public const int NO_CHALLENGE_COUNT = 3704;
	public const int NO_ENOUGH_SUCCESS_COUNT = 3705;
	public const int CHALLENGEE_BOX_GETTED = 3706;
	public const int BUDO_STOP = 3707;
	public const int BUDO_NO_ENOUGH_PIRATE_COIN = 3708;
	public const int BUDO_NOT_BET_TIME = 3709;
	public const int BUDO_HAS_BET = 3710;
	public const int BUDO_NO_BET_NOT_REWARD = 3711;
	public const int BUDO_HAS_GET_REWARD = 3712;
	public const int BUDO_NOT_BET_RANK = 3713;
	public const int BUDO_NOT_BET_PLAYER = 3714;
	public const int BUDO_NOT_GET_REWARD_RANK = 3715;
	public const int BUDO_NOT_GET_REWARD_PLAYER = 3716;
	/// <summary>
	/// 3717 is not assigned; the GVE block otherwise runs 3700 to 3716.
	/// </summary>
	public const int BUDO_NO_UPDATE_ATTR = 3718;
	
	
	// SHIELD
	public const int SHIELD_PASS_TIME = 3800;
	
	// GVG
	public const int GVG_PAUSE = 3900;
	public const int GVG_APPLY_OVERDUE = 3901;
	public const int GVG_HAS_APPLY = 3902;
	/// <summary>
	/// This value has five digits (39003), unlike the 3900 to 3916 values around it, so a range
	/// test over the GVG block does not include it.
	/// </summary>
	public const int GVG_NO_APPLY = 39003;
	public const int GVG_NO_SOCIETY = 3904;
	public const int GVG_NO_PERMISSION = 3905;
	public const int GVG_NO_RANK_NOT_BET = 3906;
	public const int GVG_NO_TIME_NOT_BET = 3907;
	public const int GVG_NO_IN_RANK_NOT_BET = 3908;
	public const int GVG_HAS_BET = 3909;
	public const int GVG_NO_RANK_NO_REWARD = 3910;
	public const int GVG_NO_IN_RANK_NO_REWARD = 3911;
	public const int GVG_HAS_GET_REWARD = 3912;
	public const int GVG_BET_FAILED_NO_REWARD = 3914;
	public const int GVG_GET_REWARD_FAILED = 3915;
	public const int GVG_JUST_JOIN_NO_REWARD = 3916;
	
	//artifact
	
	public const int ARTIFACT_UNLOCK_FAIL = 4000;
	public const int ARTIFACT_MAX_LV = 4001;
	public const int ARTIFACT_EXP_FULL = 4002;
	public const int ARTIFACT_LOCK = 4003;
	public const int ARTIFACT_UNLOCK = 4004;
	/// <summary>
	/// Equals PLAYER_BASIC_DATA_ISNT_SYNC, so code that receives 1047 cannot tell the two apart
	/// from the value alone.
	/// </summary>
	public const int ARTIFACT_KNAPSACK_NOT_ENOUGH = 1047;
	
	public const int ARENA_NOT_RECOVER_COOL = 4500;
	public const int SKILLSLOTEXPANDED=1054;
	
	// achieve
	public const int ACHIEVE_GOT = 6000;
	public const int ACHIEVE_NOT_REACH = 6001;
	
	// maintask
	public const int MAINTASK_NOT_REACH = 7000;
	
	// GALROTRA
	public const int GALROTRA_SIGN_UP_FAIL_1 = 1060;
	/// <summary>
	/// Together with _1 above, these six codes run 1060 to 1065 inside the general 10xx range
	/// rather than in a block of their own.
	/// </summary>
	public const int GALROTRA_SIGN_UP_FAIL_2 = 1061;
	public const int GALROTRA_SIGN_UP_FAIL_3 = 1062;
	public const int GALROTRA_SIGN_UP_FAIL_4 = 1063;
	public const int GALROTRA_SIGN_UP_FAIL_5 = 1064;
	public const int GALROTRA_SIGN_UP_FAIL_6 = 1065;

	// ENDLESS_SEA
	public const int ENDLESS_SEA_ISHAD_RESET_COUNT = 5000;
	public const int ENDLESS_SEA_NOT_BUY_COUNT = 5001;
	public const int ENDLESS_SEA_HAD_RESET = 5002;
	public const int ENDLESS_SEA_NOT_RESET_COUNT = 5003;
	public const int ENDLESS_SEA_HAD_SPRITE = 5004;
	public const int ENDLESS_SEA_NOT_HAVE_RELIVE_COUNT = 5005;
	public const int ENDLESS_SEA_COOL_NOT_DONE = 5006;
	public const int ENDLESS_SEA_NOT_OVER_RECORD = 5007;
	/// <summary>
	/// 5008 is not assigned; the endless sea codes jump from 5007 to 5009.
	/// </summary>
	public const int ENDLESS_SEA_SWEEP_LOW_LEVEL = 5009;
	public const int ENDLESS_SEA_IN_SWEEP_NOT_RESET = 5010;
	public const int ENDLESS_SEA_NOT_IN_SWEEP = 5011;
	
	// society
	public const int SOCIETY_SKILL_HAD_OVER = 3027;
	
	// bar
	public const int BAR_COOL_NOT_DONE = 8000;
	
	// story jump
	public const int DIALOG_STORY_NEED_3_STAR =1056;
	
	// BATTLE_FIELD
	public const int BATTLE_TIME_OUT = 8100;
	
	//dialog_tips
	public const int GET_TERRITORY_REWARD_NO_ENOUGH_CONTRIBUTION =1055;
	public const int DIALOG_BUY_PP_THAN_MAX = 1028;
	
	//exchnage city
	public const int NOT_IN_OPEN_TIME = 8200;
	public const int HAD_GET_REWARD = 8201;
	
	//friends_shop
	public const int FRIENDSHIP_POINT_NOT_ENOUGH = 8300;
	public const int FRIEND_COIN_MAX = 8301;
	/// <summary>
	/// Its value 8400 sits in the next hundred, while the lines after it return to 8302 to 8304.
	/// </summary>
	public const int LEVEL_REWARD_HAS_RECEIVED = 8400;
	public const int CUR_DAY_HAD_SEND_FRIEND_PP=8302;
	public const int NOT_RECEIVE_COUNT=8303;
	public const int NOT_RECEIVE_REWARD=8304;
	//helpSpeed
	public const int FRIEND_CABIN_CAN_NOT_BE_SPEED=8306;
	/// <summary>
	/// The help-speed codes start at 8306, leaving 8305 unassigned between them and the friend shop
	/// codes.
	/// </summary>
	public const int MAX_OF_BEEN_SPEEDED=8307;
	public const int IS_NOT_FRIEND=8308;
	public const int HELPED_FOR_CUR_BUILDING_STATE=8309;
	public const int MAX_DAILY_HELP_COUNT=8310;
	
	//cdKey
	public const int CD_KEY_INVALID = 8501;
	public const int CD_KEY_USED = 8502;
	public const int CD_KEY_LIMIT = 8503;
	
	//like_model
	public const int CAN_NOT_LIKE_SYSTEM_FRIEND=2705;
	
	//divine
	public const int DIVINE_HAVE_NO_RESET_TIMES = 1058;
	
	//halloween
	public const int HALLOWEEN_HAD_KNIFE = 8604;
	/// <summary>
	/// The Halloween codes cover 8600 to 8605 but are declared out of order, with 8604 first and
	/// 8600 last.
	/// </summary>
	public const int HALLOWEEN_HAD_NO_KNIFE = 8601;
	public const int HALLOWEEN_HAD_NO_PUMPKIN = 8602;
	public const int HALLOWEEN_HAD_ENOUGTH = 8603;
	public const int HALLOWEEN_NOT_IN_TIME = 8605;
	public const int HALLOWEEN_NO_FIGHT_TIMES = 8600;
	
	// christmas
	public const int CHRISTMAS_MAKE_TREE = 8607;
	
	//pet upStar
	public const int IS_PET_MAX_STAR_LEVEL = 8700;
	public const int PET_UPSTAR_NUM_ERROR = 8701;
	public const int PET_UPSTAR_STAR_ERROR = 8702;


	/// <summary>
	/// 8703 and 8704 are not assigned; the pet star codes resume at 8705.
	/// </summary>
	public const int PET_NOT_ENOUGH_STAR_TO_TRAIN = 8705;
	public const int PET_NUM_BIGGER_MAX = 8706;
	
	/// <summary>
	/// Both level-requirement codes sit in existing blocks: 1100 after the 10xx codes, and 3206
	/// right after the ship codes 3200 to 3205.
	/// </summary>
	public const int NOT_ENOUGH_LEVEL_FOR_ADVANCE_UPGRADE = 1100;
	public const int NOT_ENOUGH_LEVEL_FOR_DISASSEMBLE = 3206;
}
