/*
 * Declares the battle, channel, scene, language-key, daily-task and knapsack enumerations used as
 * shared numeric codes, with no logic attached, so each type is defined only by its member values.
 * Several enums give one value two names (ChannelType, KnapsackType). KnapsackType also places
 * item ids in numbered bands, so the integer behind a member matters more than its name. Types
 * marked Serializable are stored as their underlying integer, so renumbering a member changes what
 * saved or sent data maps to.
 */
using UnityEngine;

using System;

/// <summary>
/// Zero, nofight, is also default(BattleFightId), so an unassigned field reads as no fight. For 1
/// to 10 the names pair up by number with BattleType (story with normalDungeonBattle, rob with
/// pillageDuangeOnBattle), but 11 is play here and friendDuangeOnBattle there.
/// </summary>
public enum BattleFightId
{
    nofight = 0,
    story = 1,
    eliteStory = 2,
    star = 3,
    endless = 4,
    treasure = 5,
    arena = 6,
    budo = 7,
    occupy = 8,
    rob = 9,
    challange = 10, //无尽深海
    play = 11,
    gvg = 12,
    guide = 13,
    halloween = 14,
}

/// <summary>
/// There is no zero member, so default(BattleType) is an unnamed value that matches none of these
/// cases.
/// </summary>
public enum BattleType
{
    normalDungeonBattle = 1,
    eliteDungeonBattle = 2,
    starDungeonBattle = 3,
    endlessSeaDungeonBattle = 4
    ,
    treasureDungeonBattle = 5,
    arenaDungeOnBattle = 6,
    budoDuangeOnBattle = 7,
    occupDuangeOnBattle = 8,
    pillageDuangeOnBattle = 9,
    challangeDuangeOnBattle = 10,
    friendDuangeOnBattle = 11,
}

/// <summary>
/// null_key is 0 and therefore also default(BattleLanguageKey), so an unset key reads as null_key.
/// </summary>
public enum BattleLanguageKey
{
    null_key = 0,
    battle_turns_count = 1,
    battle_auto_fight = 2,
    battle_manual_fight = 3,
    battle_top = 4,
    battle_restart = 5,
    battle_normal_speed = 6,
    battle_double_speed = 7,
    battle_isvideo_now = 8,
}

/// <summary>
/// arena is 0, so a freshly created or unset serialized field of this type reads as arena rather
/// than as an empty source.
/// </summary>
[System.Serializable]
public enum BattleSourceType
{
    arena = 0,
    rob = 1,
    story = 2,
    friend = 3,
    guide = 4,
    treasure = 5,
    occupy = 6,
    occupyVideo = 7,
    star = 8,
    budoChallenge = 9,
    budoMyGameLog = 10,
    gvgLog = 11,
	endSea = 12,
}
/// <summary>
/// default(ChannelType) is galrotra_qq, the 0 value; there is no entry for an unset channel.
/// </summary>
[System.Serializable]
public enum ChannelType
{
    galrotra_qq = 0,
    sytalia = 1,
    sytaliaTorrezo = 2,
    sytaliaClaro = 3,
    sytaliaDalrelia = 4,
    sytaliaLormevan = 5,
    gameView = 6,
    gameView_third = 7,
    ixsavik = 8,
    /// <summary>
    /// These three names are aliases: sytaliaNaranya equals sytaliaTorrezo (2), sytaliaTigo equals
    /// sytaliaDalrelia (4) and sytaliaAlcatel equals sytaliaLormevan (5). Comparisons cannot tell a
    /// pair apart, a switch may list only one name of each pair, and ToString may return either
    /// name.
    /// </summary>
    sytaliaNaranya = sytaliaTorrezo,
    sytaliaTigo = sytaliaDalrelia,
    sytaliaAlcatel = sytaliaLormevan,
    /// <summary>
    /// r2game takes 9, the next free number, because the aliases above reuse existing values
    /// instead of using up new ones.
    /// </summary>
    r2game = 9,
}
/// <summary>
/// No member is 0, so default(BattleSceneName) has no name.
/// </summary>
public enum BattleSceneName
{
    GreenIslandsBattleScene = 1,
    SnowBattleScene = 2,
    FireBattleScene = 3,
    LightingBattleScene = 4,
}

/// <summary>
/// null_key is 1, not 0, so default(LanguageBasicKey) has no name. Values do not follow declaration
/// order: click_to_skip_the_plot (31) sits after 37, and the numbers jump to 1031–1034 and to 100
/// and above. The set therefore cannot be walked as a dense range.
/// </summary>
[System.Serializable]
public enum LanguageBasicKey
{
    null_key = 1,
    dialog_button_close = 2,//X
    dialog_button_enter = 3,//确认
    basic_return = 4,
    basic_money = 5,
    ship_expand_info = 10,
    dialog_button_rate_app = 11,
    dialog_button_rate_app_cancel = 12,
    dialog_confirm_title = 13,
    arena_info_btn_replay = 14,
    knapsack_detail_have_intro = 15,
    icon_unlock_condition_intro = 16,
    more_info_btn_intro = 17,
    rob_time_intro = 18,
    battle_info_prop_intro = 19,
    battle_info_total_intro = 20,
    battle_info_base_intro = 21,
    battle_info_cabin_intro = 22,
    battle_info_sailor_ability_intro = 23,
    battle_info_sailor_train_intro = 24,
    battle_info_spar_intro = 25,
    battle_info_warship_intro = 26,
    battle_info_sailor_token_intro = 27,
    battle_info_equip_intro = 28,
    battle_info_pet_intro =29,
    battle_info_society_skill_intro =30,
    /// <summary>
    /// These four keys use the 1031–1034 band instead of continuing after 30, which keeps them
    /// clear of 31–37 used below.
    /// </summary>
    battle_info_divine_intro = 1031,
    battle_info_artifact_intro = 1032,
    battle_info_ship_atlas_intro = 1033,
    battle_info_sailor_dream_intro = 1034,
    rob_shield_use_btn_name = 32,
    rob_shield_use_time_intro = 33,
    rob_shield_no_item_in_bag = 34,
    rob_shield_using_success_tip = 35,
    rob_shield_no_in_bag = 36,
    rob_shiled_pass_time = 37,
    click_to_skip_the_plot = 31,
    enter_game_start_btn = 100,

    russian = 101,
    turkish=102,
    btn_portuguese = 103,
    btn_spanish = 104,
    btn_english = 105,
    dialog_ship_first_floor_name=110,
    dialog_ship_second_floor_name=111,
    dialog_ship_third_floor_name=112,
    dialog_get_material_label=113,
}
/// <summary>
/// Values rise from UnStart 0 to Over 3, and 0 is the default, so an uninitialised task reads as
/// not started.
/// </summary>
public enum DailyTaskState
{
    UnStart = 0,
    Start = 1,
    Finish = 2,
    Over = 3,
}
/// <summary>
/// None 0 is the default. The three knapsack enums number things differently: TreasureMap is 10
/// here, 1500 in KnapsackGroupType and 101500 in KnapsackType. A cast between them compares
/// different numbering schemes.
/// </summary>
public enum KnapsackNewGroupType
{
    None = 0,
    //装备材料
    ShipMaterial = 1,//400000
    //强化材料
    ReinforceMaterial = 2,//401
    //炮装备精华
    ArmamentEssence = 3, //1801,1802,1803,1804,1805
    //金元素
    MetallElement = 4,//2201,2202,2203,2204
    //护盾
    Shields=5,//2301,2302,2303
    //升星道具
    StepStone=6, //501,502,503,504,505
    //强化材料
    ReinforceStone=7,//401,402,403
    //宠物蛋
    PetEgg=8, //2001
    //宠物食物
    PetFood=9, //2101,2102,2103
    //藏宝图
    TreasureMap=10,
    //经验书
    ExpBook=11,
    //卡牌
    Card=12,
    //炮装备升星书
    ArmamentStepBook=13,
    //水晶
    Crystals=14,
    //船员船票
    SailorToken = 15,
}
/// <summary>
/// All is 1, and every other group is a multiple of 100 from 1000 upward. Members are not listed in
/// numeric order; for example, MazeTools 6000 comes before Crystal 3000.
/// </summary>
public enum KnapsackGroupType
{
    None = 0,
    All=1,
    Card=1000,
    TreasureMap=1500,

    //炮装备
    Armament=2000,
    //炮装备升星书
    ArmamentStepBook=2100,
    //迷宫道具
    MazeTools=6000,
    //水晶
    Crystal=3000,
    //船建材
    ShipMaterial=4000,
    //金原素
    MetallElement=5000,
    //钓鱼铜钱活动道具
    FishTicketTools=7000,
    //钓鱼材料活动道具
    FishMaterialTools=7100
}
/// <summary>
/// All item ids share one int space, and some names share a value. ERROR and None are both 0, and
/// STAMINA equals PhysicalPower (100004). Each such pair is one value with two names.
/// </summary>
public enum KnapsackType
{
    None = 0,
    ERROR = None,
    PreciousMaterial = 100000,
    IsRecipe = 1000000,
    RealBag = 10000,
    Coin = 100001,
    Money = 100002,
    FameCoin = 100003,
    PhysicalPower = 100004,
    STAMINA = PhysicalPower,
    Exp = 100005,
    SlotScore = 100006,
    RatioCoin = 100007,
    ActivityCoin = 100011,
    ActivityMoney = 100012,
    Fame = 100015, 
    PirateCoin = 100016,
    FriendshipPoint = 100017,
    
    ExpBook1=100,
    ExpBook3=101,

    SailorToken=200,
	/// <summary>
	/// 四星船员船票
	/// </summary>
	Sailor4Token = 100201,
	/// <summary>
	/// 五星船员船票
	/// </summary>
	Sailor5Token=100202,
	/// <summary>
	/// 四转五船员船票
	/// </summary>
	Sailor4to5Token=100203,
    /// <summary>
    /// 万能船员船票
    /// </summary>
    SuperSailor = 100300,
    /// <summary>
    /// 万能天赋技能槽
    /// </summary>
    SixSkillSlot = 100350,
    /// <summary>
    /// The cards from SkillResetCard through NameResetCard run 1001–1006, and FishCoinTicket 1007
    /// and FishMaterialTicket 1008 further down continue the same run.
    /// </summary>
    SkillResetCard=1001,
	BarNormalRefreshCard = 1002,
	BarAdvancedRefreshCard = 1003,
	CabinChangeCard = 1004,
    SailorWorkRefreshCard = 1005,
    NameResetCard = 1006,


    ////升星道具
    ArmamentReinforceStone1=401,
    ArmamentReinforceStone2=402,
    ArmamentReinforceStone3=403,
    //强化道具
    StepStone1=501,
    StepStone2=502,
    StepStone3=503,
    StepStone4=504,
    StepStone5=505,
    //水晶
    Crystal1 = 100601,
    Crystal2=100602,
    Crystal3=100603,
    Crystal4=100604,
    Crystal5=100605,
    Crystal6=100606,
    //船舱Buff道具
    SocietyManor1=102001,
    SocietyManor2=102002,
    SocietyManor3=102003,
    SocietyManor4=102004,
    SocietyManor5=102005,
    //暴击水晶
    CritCrystal1=651,
    CritCrystal2=652,
    CritCrystal3=653,
    CritCrystal4=654,
    CritCrystal5=655,
    CritCrystal6=656,
    CritCrystal7=657,
    CritCrystal8=658,
    CritCrystal9=659,
    /// <summary>
    /// The tenth crystal of each kind is 6510, 6610, 6710 or 6810, so the ten ids of one kind are
    /// not contiguous: CritCrystal1–9 are 651–659, and CritCrystal10 is 6510.
    /// </summary>
    CritCrystal10=6510,
    //闪避水晶
    TenacityCrystal1=661,
    TenacityCrystal2=662,
    TenacityCrystal3=663,
    TenacityCrystal4=664,
    TenacityCrystal5=665,
    TenacityCrystal6=666,
    TenacityCrystal7=667,
    TenacityCrystal8=668,
    TenacityCrystal9=669,
    TenacityCrystal10=6610,
    DodgeCrystal1=671,
    DodgeCrystal2=672,
    DodgeCrystal3=673,
    DodgeCrystal4=674,
    DodgeCrystal5=675,
    DodgeCrystal6=676,
    DodgeCrystal7=677,
    DodgeCrystal8=678,
    DodgeCrystal9=679,
    DodgeCrystal10=6710,
    HitCrystal1=681,
    HitCrystal2=682,
    HitCrystal3=683,
    HitCrystal4=684,
    HitCrystal5=685,
    HitCrystal6=686,
    HitCrystal7=687,
    HitCrystal8=688,
    HitCrystal9=689,
    HitCrystal10=6810,
    //藏宝图
    TreasureMap=101500,
    TreasureMap1=1501,
    TreasureMap2=1502,
    TreasureMap3=1503,
    TreasureMap4=1504,

    ////炮装备升星道具
    Armament1StepBook=101610,
    Armament11StepBook=1611,
    Armament12StepBook=1612,
    Armament13StepBook=1613,
    Armament14StepBook=1614,
    Armament15StepBook=1615,
    Armament2StepBook=101620,
    Armament21StepBook=1621,
    Armament22StepBook=1622,
    Armament23StepBook=1623,
    Armament24StepBook=1624,
    Armament25StepBook=1625,
    Armament3StepBook=101630,
    Armament31StepBook=1631,
    Armament32StepBook=1632,
    Armament33StepBook=1633,
    Armament34StepBook=1634,
    Armament35StepBook=1635,
    Armament4StepBook=101640,
    Armament41StepBook=1641,
    Armament42StepBook=1642,
    Armament43StepBook=1643,
    Armament44StepBook=1644,
    Armament45StepBook=1645,
    Armament5StepBook=101650,
    Armament51StepBook=1651,
    Armament52StepBook=1652,
    Armament53StepBook=1653,
    Armament54StepBook=1654,
    Armament55StepBook=1655,
    //炮装备精华
    Armament1Essence=1801,
    Armament2Essence=1802,
    Armament3Essence=1803,
    Armament4Essence=1804,
    Armament5Essence=1805,
    //铸造材料
    ArmamentCrystal=1701,
    ArmamentDarksteel=1702,
    ArmamentTree=1703,
    //材建材
    BuildMater1=1901,

    //战船橡皮小
    ShipNullType=100400,
    Ship1Type=100401,
    Ship2Type=100402,
    Ship3Type=100403,
    Ship4Type=100404,
    Ship5Type=100405,
    Ship6Type=100406,
    ShipFullType= 100500,
    //新版本,含皮肤81
    NewShipOrClothType = 110000,
    NewShipNullType = 110100,
    NewShipFullType = 111000,
    //宠物蛋
    PetEgg=2001,
    //成长宠物蛋
    AdvancedPetEgg=2002,
    //稀有宠物蛋
    RarePetEgg=2003,
    //宠物食物
    PetFood=2101,
    //宠物宝石食物
    PetGemFood=2102,
    //宠物进阶食物
    PetAdvancedFood=2103,
    //冒险岛
    MetallAir=2201,
    MetallWater=2202,
    MetallFire=2203,
    MetallSoil=2204,
    //大副的小赌场
    BronzeShield=2301,
    SilverShield=2302,
    GoldShield=2303,
    //迷宫探险
    MazeRushItem=2401,
    MazeDecalItem=2402,
    MazNavItem=2403,
    MagicStone = 2405,
    //钓鱼铜钱活动
    FishCoinTicket=1007,
    //钓鱼材料活动
    FishMaterialTicket=1008,
	//扫荡卡
	MopUpCard = 2404,
	//快速战斗卡
	QuickBattleCard = 2406,
	//战船图纸
	WarShipDesgin=400,
	/// <summary>
	/// WarShipDesginStart 400000 and WarShipDesginEnd 400200 enclose the listed blueprint ids
	/// 400102–400129. WarShipDesgin itself is 400, which lies outside that span.
	/// </summary>
	WarShipDesginStart=400000,
	//测试
	WarShipDesgin102=400102,
	WarShipDesgin106=400106,
	WarShipDesgin107=400107,
	WarShipDesgin109=400109,
	WarShipDesgin116=400116,
	WarShipDesgin127=400127,
    WarShipDesgin129 = 400129,
    WarShipDesginEnd=400200,
	//船的皮肤设计图纸
	ClothDesgin = 300,
	/// <summary>
	/// ClothDesginStart 3000 and ClothDesginEnd 3100 enclose the ids 3002–3007. ClothDesgin itself
	/// is 300, which lies outside that span.
	/// </summary>
	ClothDesginStart=3000,
	ClothDesgin2=3002,
	ClothDesgin3=3003,
	ClothDesgin4=3004,
	ClothDesgin5=3005,
	ClothDesgin6=3006,
	ClothDesgin7=3007,
    ClothDesginEnd = 3100,
	//秘宝碎片
	ArtifactFragment = 500,

    ////Halloween101 Start
    HalloweenFamily = 701,
    HalloweenFriendship = 702,
    HalloweenLove = 703,
    HalloweenKnife = 801,
    ChristmasTree = 802,
    HalloweenPumpkin = 900,
    HalloweenPumpkinLantern1 = 901,
    HalloweenPumpkinLantern2 = 902,
    HalloweenPumpkinLantern3 = 903,
    HalloweenPumpkinLantern4 = 904,
    HalloweenPumpkinLantern5 = 905,
    HalloweenPumpkinLantern6 = 906,
    HalloweenPumpkinLantern7 = 907,
    HalloweenPumpkinLantern8 = 908,
    HalloweenPumpkinLantern9 = 909,
    ////降落船员船票Start
    PromotionDrop1 = 103001,
    PromotionDrop2 = 103002,
    PromotionDrop3 = 103003,
    ////降落船员船票End
    ////Halloween101 End

	////下面两个值为新的宠物抽卡需要的道具
    NormalPetTrainCard =2100,
    AdvancedPetTrainCard = 2101,
}
/// <summary>
/// null_key 0 is the default. Keys run 1–9, restart at 100, and skip 107 and 108, so consecutive
/// numbering cannot be assumed.
/// </summary>
[System.Serializable]
public enum LanguageArtifactKey
{
    null_key = 0,
    artifact_desc_intro = 1,//秘宝说明
    artifact_pro_intro = 2,//属性说明
    artifact_proValue = 3,//秘宝说明

    artifact_limit_level = 4,//限制等级
    artifact_knapsack = 5,//背包中用于解锁
    not_enough_level = 6,//等级不足
    not_enough_nobility = 7,//贵族等级不足
    artifact_name_with_level=8,//名称+等级

    artifact_unlock_intro = 9,//秘宝解锁条件


    //这里开始是之前没有翻译的词条
    artifact_level = 100,//秘宝升级的升级属性
    full_step = 101,//满阶//秘宝完全体
    full_level = 102,//满级
    button_level_up = 103,//秘宝
    artifact_costCoin    =104,        //消耗//铜钱
    artifact_attr        =105,        //级别351
    artifact_desc        =106,        //左下角的//秘宝名称+‘级别 秘宝未解锁时显示所解锁的秘宝名称
    artifact_unlock_conditions  =109        ,//左上角的词条//秘宝解锁条件
    artifact_levelup_success    =110        ,//重铸成功//秘宝升级成功
    artifact_unlock_fail        =111        ,//解锁失败//秘宝解锁失败
    artifact_max_lv             =112        ,//已满级//秘宝升级达到等级上限
    artifact_exp_full           =113        ,//经验槽已满//秘宝经验槽已满
    artifact_lock               =114        ,//所解锁的秘宝
    artifact_unlock             =115        ,//解锁
    artifact_story              =116        ,//探险进度//探险进度达到progress章ID可解锁
    artifact_nobility           =117        ,//贵族等级//需要贵族等级达到activeLv1级

    artifact_full               =118        ,//满阶//秘宝进阶达到上限时显示
    artifact_costInfo           =119        ,//消耗//注入秘宝经验消耗属性值
    artifact_add_exp            =120        ,//属性值*比例=添加经验//注入秘宝经验属性值
    artifact_unlock_success     =121        ,//解锁成功即将开放新的秘宝//秘宝解锁成功
    attifact_ball_full          =122        ,//属性积满可供注入//经验球积满//进阶后可继续注入经验
    artifact_fulled             =123        ,//（带大大的满字）//秘宝进阶达到上限
    artifact_stone_not_enough   =124,
    artifact_crit_prompt        =125,
    artifact_add_exp_crit       =126,
    artifact_name_with_max      =127,//秘宝名称+完全体
    artifact_name_with_unlock   =128,//秘宝名称+未解锁

    artifact_nobility_unlock     =129,//出航//贵族等级不足//点击解锁按钮时
    artifact_story_unlock        =130,//物语//探险进度不足//点击解锁按钮时
    artifact_name_level_full     =131,//满级满阶
    artifact_upgrade_succeess    =132,//进阶成功
    artifact_knapsack_use        =133,//从背包中使用
    artifact_fumobtn_desc        =134,//秘宝转化器
    artifact_unlockBtn_desc      =135,//秘宝仓库
    artifact_name                =136,//秘宝图库
    artifact_btn_cost            =137,//消耗材料
    artifact_unlock_desc         =138,//探险进度
    artifact_fumo_desc           =139,//满足打怪成就……
}
