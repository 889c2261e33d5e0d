using System;
using UnityEngine;


/// <summary>
/// There is no zero member, so default(LevelType) is 0, which is not a named level.
/// </summary>
[Serializable]
public enum LevelType
{
	normal = 1,		// 普通
	elite = 2,		// 精英
	boss = 3,		// Boss
}

public enum MainTaskState
{
	Start = 0,
	Finish = 1,
};

/// <summary>
/// A holder of int codes for maze map cells. 0 is not assigned, so an unset cell value matches no
/// kind.
/// </summary>
public struct MapNodeType
{
	public const int wall = 1;
	//墙
	public const int road = 2;
	//路
	public const int box = 3;
	//宝箱
	public const int start = 4;
	//起点
	public const int end = 5;
	//终点
	public const int nav = 6;
	//导航
};

/// <summary>
/// Each event string equals its constant's name. Senders and listeners compare the exact text, so
/// the strings must not be changed on one side only.
/// </summary>
public struct MazeCtrlEvent
{
	public const string CLICK_EVENT_LEFT = "CLICK_EVENT_LEFT";
	//左
	public const string CLICK_EVENT_RIGHT = "CLICK_EVENT_RIGHT";
	//右

	public const string PRESSED_EVENT_FORWARD = "PRESSED_EVENT_FORWARD";
	//按下前进
	public const string UNPRESSED_EVENT_FORWARD = "UNPRESSED_EVENT_FORWARD";
	//松开前进

	public const string ITEM_RUSH_EVENT = "ITEM_RUSH_EVENT";
	//冲锋
	public const string ITEM_SPRAY_PAINT_EVENT = "ITEM_SPRAY_PAINT_EVENT";
	//喷漆
	public const string ITEM_NAV_EVENT = "ITEM_NAV_EVENT";
	//导航

	public const string MAZE_START_EVENT = "MAZE_START_EVENT";
	//开始迷宫
	public const string MAZE_END_EVENT = "MAZE_END_EVENT";
	//结束迷宫
};

/// <summary>
/// The element ids are fixed at 2201 to 2204. Casting any other number gives an unnamed value.
/// </summary>
public enum MetallElementType
{
	air = 2201,
	water = 2202,
	fire = 2203,
	soil = 2204,
}

/// <summary>
/// The implicit values run from Init = 0 to GoToPlot = 11. Appending keeps the existing numbers.
/// Inserting in the middle renumbers every later state.
/// </summary>
public enum LoginState
{
	Init,           // 初始化
	VersionCheck,   // 资源检查
	ServerMaintain, // 服务器维护，需要拦截
	LoadServer,     // 装载服务器信息
	Login,          // 登录
	LoginFinish,    // 登录结束
	/// <summary>
	/// Idle is 6 and sits between LoginFinish and SwitchAccount, so the numeric order is not the
	/// order in which the steps are always taken.
	/// </summary>
	Idle,           // 空闲 (没有任何操作，正常游戏流程会跳转到这里）
	SwitchAccount,  // 切换账号
	SyncConfig,		// 同步Config
	PlayerLogin,     // 玩家登录试玩
	LoadPlayerData, // 读取玩家数据
	GoToPlot,       // 直接进入剧情
};

/// <summary>
/// Process, Finish and End are pinned to 0, 1 and 2, so these values do not depend on member order.
/// </summary>
public enum PayAcitivityState
{
	Process = 0,	// 进行中
	Finish = 1,		// 已完成
	End = 2,		// 结束
};

public enum PayAcitivityUIBtn
{
	NONE = 0,		// 没有
	PAY = 1,		// 充值
	JUMP = 2,		// 跳转
};

/// <summary>
/// SLOT is 3, a third currency beside diamonds and pearls. It has no counterpart in MoneyType,
/// where 3 is Design.
/// </summary>
public enum PayAcitivityUICurrency
{
	NONE = 0,		// 没有
	DIAMOND = 1,	// 钻石
	COIN = 2,		// 珍珠
	SLOT = 3,		// 苹果机的游戏币
};

/// <summary>
/// Values 7 to 24 are unused. The page entries continue from 25 to 42.
/// </summary>
public enum PayAcitivityUIJumpKey
{
	NONE = 0,
	PAGE_SHOP = 1,				// 商城
	PAGE_ARENA = 2,				// 竞技
	PAGE_ROB = 3,				// 邪恶海贼团
	PAGE_SLOT = 4,				// 苹果机
	PAGE_STORE = 5,				// 商店
	PAGE_BAR = 6,				// 酒馆
	
	PAGE_SAILOR_LIST			= 25,	// 船员列表
	PAGE_SAILOR_LVUP			= 26,	// 船员升级
	PAGE_SAILOR_SKILL			= 27,	// 船员技能
	PAGE_SAILOR_TRAIN			= 28,	// 船员训练
	PAGE_SAILOR_IDEAL			= 29,	// 船员理想
	PAGE_EQUIP_STRONGER			= 30,	// 战舰强化
	PAGE_EQUIP_UPGRADE			= 31,	// 战舰升级
	PAGE_SPAR_COMP				= 32,	// 特王色战舰
	PAGE_SOCIETY_MY				= 33,	// 海贼会馆
	PAGE_DIAMOND_TOCOIN			= 34,	// 珍珠购买
	PAGE_PET					= 35,	// 宠物
	PAGE_DOCK					= 36,	// 船坞
    PAGE_MAZE                   = 37,   // 迷宫
    PAGE_BUDO                   = 38,   // 城主争霸赛
    PAGE_ARTIFACT               = 39,   // 会徽界面 
    PAGE_DIVINE                 = 40,   // 占星界面
    PAGE_ENDLESS                = 41,   // 无尽试炼

	PAGE_METALLURGY				= 42,	//炼金工厂
};

/// <summary>
/// PayEventState shares Finish = 1 and End = 2 with PayAcitivityState, but its 0 is None instead of
/// Process.
/// </summary>
public enum PayEventState
{
	None = 0,		// 没有
	Finish = 1,		// 已完成
	End = 2,		// 结束
};

public enum PayEventType
{
	Total = 0,		// 累计
	SinglePay = 1,	// 单次
	Specify = 2,	// 指定金额
	Common = Total,
};

public enum PayRankState
{
	None = 0,		// 没有
	Rank = 1,		// 是
};

/// <summary>
/// 货币类型 (顺着原来的排，由于钻石被占走了2，将2改为3)
/// </summary>
public enum MoneyType
{
	/// <summary>
	/// Value 4 is not assigned, so casting 4 gives an unnamed MoneyType. PirateCoin is 5.
	/// </summary>
	None = 0,
	Coin = 1,		// 珍珠
	Diamond = 2,	// 钻石
	Design = 3,		// 象征点
	/// <summary>
	/// The explicit numbers are what matter for matching values, so keep them when reordering.
	/// </summary>
	PirateCoin = 5,		// 渡渡币
	FriendshipPoint = 6,	// 友情点
	Active = 7, // 活跃度
	Stamina = 8,
}
