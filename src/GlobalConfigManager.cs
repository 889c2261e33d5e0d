/*
 * Holds the game's tuning values as public static fields and fills them from one JSON config when
 * Load runs. Load takes the config's root array of key/value pairs and flattens it with ToFlatJson
 * into one object of strings. It then reads each key either through a JsonUtility helper that also
 * receives the field's current value, or directly through Get. Comma-separated strings become
 * fresh arrays or, through GetListValues, lists that are cleared and refilled in place. After most
 * fields are set, Load broadcasts the flat object and then rebuilds the reward, pet-training and
 * cost lists. The getters below read this state, and most of them clamp through GetArrayValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiniJson;

/// <summary>
/// Every member is static, so all callers share one set of values. A second Load overwrites the
/// scalars, swaps in new arrays where the config has the key, and refills the list fields in their
/// existing instances.
/// </summary>
public class GlobalConfigManager
{
    /// <summary>
    /// Name passed to HTUtility.LoadJsonConfig at the start of Load; the whole config comes from
    /// this one source.
    /// </summary>
    private const string CONFIG_FILE_NAME = "GameConfigValues";
    /// <summary>
    /// Key of the top-level array in the loaded config. Each element of that array is an object
    /// with "key" and "value" entries, which ToFlatJson turns into one property of the flat object.
    /// </summary>
    private const string CONFIG_JSON_ROOT = "root";

    public const string ENEMY_ID = "enemyId";
    public const int FishSceneCount = 2;
    public static double PerfectDreamValue;                 //每天产出最大的伤害数
    public static int ExpandSkillSlotMoneyNum;              //开启船技能栏需要的钻石
    public static int MaxPhysicalPower;                     //最大的体力数
    public static int FirstBookTypeExp;                     //第一类技能书增加的经验
    public static int SecondBookTypeExp;                    //第二类技能书增加的经验
    public static int ThirdBookTypeExp;                     //第三类技能书增加的经验

    public static float RateOfCabinDepreciation;            //舰船折旧率
    public static int CoinNumPerDiamond;                    //每多少金币可以换一个钻石
    public static int SecondsPerDiamond;                    //每多少秒可以换取一个钻石
    public static int PhysicalPowerOfArena;                 //演武场每次消耗的体力
    public static int PhysicalPowerOfArenaTryBattle;        //点击开始试炼消耗的体力
    public static int JailExtendNum;                        //扩充监狱栏空间的数量
    public static int JailExtendMoney;                      //扩充监狱栏空间的钻石

    public static int FirstBookTypeMoneyNum;                //第一类技能书需要的金币
    public static int SecondBookTypeMoneyNum;               //第二类技能书需要的金币
    public static int ThirdBookTypeMoneyNum;                //第三类技能书需要的金币
    public static int RefreshGameBarMoneyNum;               //刷新赛马需要的消耗
    public static int SellSailorPriceRate;                  //出售船员的价格倍率 
    public static int RefreshSailorSkillMoneyNum;           //刷新船员需要的钻石
    public static int RefreshPlayerNameMoneyNum;            //刷新玩家名需要的钻石
    public static int QuickBattleStoryMoneyNum;             //快速战斗的钻石
    public static int QuickEliteBattleStoryMoneyNum;        //精英副本快速战斗的钻石
    public static int TokenNumPerSailor;                    //英雄令按星级折算列表
    public static int ReputeNumPerSailorToken;              //纳贤令折算为声望的比率
    public static int TokenNumPerExchangeRepute;            //声望折算为英雄令的比率
    /// <summary>
    /// Stays null until Load finds buyPhysicalPowerMoneys. GetBuyPhysicalPowerMoney indexes this
    /// array directly, so the key must have been loaded before that getter is called.
    /// </summary>
    public static int[] BuyPhysicalPowerMoneys;             //购买体力的钻石配置列表
    /// <summary>
    /// The list fields are created once here. GetListValues clears and refills the same instance,
    /// so a reference taken earlier from a field or getter shows the new contents after a reload.
    /// </summary>
    public static List<int> DeltaNumOfExchangeDiamonds = new List<int>();          //兑换金币消耗的钻石配置列表
    public static int DeltaNumOfExchangeCoin;               //兑换钻石对应的金币
    public static int SendFriendPpMaxCount;                 //每天可赠送体力最大数目 
    public static int FriendReceivePpMul;                   //根据好友的最大体力配置的倍数
    /// <summary>
    /// Null until Load reads moneyOfAdvanceRefreshBar; GetAdvancedRefreshMoney relies on it holding
    /// at least one entry.
    /// </summary>
    public static int[] MoneyOfAdvanceRefreshBar;

    public static int SailorTokenSwitchOpen;                //新的英雄令兑换处理是否开启
    public static List<int> SailorTokenSwitchDiamods = new List<int>();            //新的英雄令兑换一次消耗的钻石数
    public static List<int> SailorTokenSwitchCoins = new List<int>();              //新的英雄令兑换一次消耗的金币数
    public static int SailorTokenSwitchNeedCount;           //每天免费兑换的次数
    public static List<int> SailorTokenSwitchCoinArray1Star = new List<int>();    //拥有一星船员获得的奖励
    public static List<int> SailorTokenSwitchCoinArray2Star = new List<int>();    //拥有二星船员获得的奖励
    public static List<int> SailorTokenSwitchCoinArray3Star = new List<int>();    //拥有三星船员获得的奖励

    public static int SailorTrainConsumeTokenNum;           //消耗的英雄令数目
    public static float AddSailorDelay = 1f;                //开始演武场时添加船员过程的时间系数
    public static List<int> BuyArenaCountMoneys = new List<int>();                 //购买演武场次数消耗的钻石
    public static int BaseLevelOfArena = 10;                //开启演武场系统需要的等级
    public static int BaseLevelOfTreasure = 20;             //开启宝箱系统需要的等级
    public static int BaseLevelOfFriendStore = 35;          //开启好友商店需要的等级
    public static int BaseLevelOfEnterSociety = 20;         //加入军团需要的等级
    public static int BaseLevelOfCreateSociety = 25;        //创建军团需要的等级
    public static int BaseLevelOfChat = 20;                 //开启聊天需要的等级
    public static List<int> ArenaRecoverCost = new List<int>(); //演武场CD的钻石

    public static int MaxPillageTimesOfArena;               //演武场掠夺的最大次数  
    public static int ArmamentPrimaryReinforceMaxLevel;     //武装初级强化的等级上限
    public static int ArmamentMediumReinforceMaxLevel;      //武装中级强化的等级上限
    public static int ArmamentAdvancedReinforceMaxLevel;    //武装高级强化的等级上限
    public static int ArmamentMoveStepReduceLevel;          //武装池机动步数减少1点要求强化等级
    public static int ArmamentAddPercentReinforce;          //武装池高级强1等级激活的移动力和射程加X%
    /// <summary>
    /// Null until Load reads cabinCrystalSlotUnlockLevels. GetCrystalSlotUnlockNum counts how many
    /// of these levels a given level has reached.
    /// </summary>
    public static int[] CabinCrystalSlotUnlockLevels;       //水晶库炮位解锁的等级列表 
    /// <summary>
    /// Null until Load reads crystalSyntheticConsumeCoins. GetCrystalSyntheticCostCoin picks an
    /// entry by level.
    /// </summary>
    public static int[] CrystalSyntheticConsumeCoins;       //水晶合成的金币配置列表
    public static int CrystalSyntheticConsumeCrystal;       //水晶合成的折损精华数 

    public static int RecoverPhysicalPowerTime;             //恢复体力值的时间
    public static int RecoverPhysicalPowerNum;              //恢复体力值的数量

    public static int DeltaTimeOfNextPillage;               //匹配下一个对手时，时间间隔
    public static string StarDataOfPillage;                 //相应星级掠夺对手后，玩家影响星级 
    public static string CoinDataOfPillage;                 //对应星级掠夺对手后，玩家影响金币比率
    public static string SailorTokenDropRateOfPillage;      //掠夺成功获得英雄令的概率
    public static int NewPlayerShieldTime;                  //新手免战时间
    public static int SecondsPerDiamondOfPillage;           //每秒刷新时间需要的钻石数
    public static int MaxTimesOfPillage;                    //掠夺次免战战胜一次时间 
    public static int PeriodOfPillageTime = 0;                  //连续掠夺上限次数的间隔时间
    public static int BaseLevelOfPillage;                       //开启掠夺基础等级需求
    public static int FriendOnlyStealAvailable = 0;             //是否只能掠夺好友
    public static List<int> CoinNumOfPillageSearch = new List<int>();              //掠夺搜索消耗的金币
    public static List<int> CostMoneySpeedUpOfPillages = new List<int>();          //掠夺加速消耗的钻石
    public static int MsgMaxCount = 0;                          //消息记录最大条数
    public static int MsgContentMaxCount = 0;                   //消息内容最大长度
    public static int ChatMaxCount = 0;                         //单条聊天最大条数
    public static int ChatContentMaxCount = 0;                  //每条聊天最大长度
    public static int ChatterMaxCount = 0;                      //聊天记录最大人数
    public static int LimiFriendSociallogsCount = 200;   //游戏社交记录最大记录数
    public static int ChatLoadTimeInterval = 0;                 //聊天界面自动刷新时间
    public static int BaseCoinCapacity;                         //基础玩家金币上限
    public static int ResetPlayerSkillsMoneyNum;                //重置营地技能消耗的钻石数
    public static int BaseMoneyOfAdvanceRefreshBar;             //赛马初级刷新消耗的钻石

    public static int CoinOfFightWithFriend;                    //与好友挑战消耗的金币
    public static int TurnsOfBattleSkip = 20;                   //战斗中速战消耗的回合数
    public static List<int> TimeRangeOfBreakfast = new List<int>();               //早餐发放体力时段
    /// <summary>
    /// A Default array is copied into its list only when the config lacks the key entirely. A key
    /// that is present but holds an empty string leaves the list empty, and the default is not
    /// used.
    /// </summary>
    public static int[] DefaultTimeRangeOfBreakfast = { 5, 7 };                   //早餐发放体力时段，默认值
    public static List<int> TimeRangeOfLunch = new List<int>();                   //午餐发放体力时段
    public static int[] DefaultTimeRangeOfLunch = { 12, 14 };                     //午餐发放体力时段，默认值
    public static List<int> TimeRangeOfDinner = new List<int>();                  //晚餐发放体力时段
    public static int[] DefaultTimeRangeOfDinner = { 18, 20 };                    //晚餐发放体力时段，默认值
    public static List<int> StarRateOfBattleStory = new List<int>();              //购买战斗副本次数星级概率配置
    public static int[] DefaultStarRateOfBattleStory = { 40, 60 };                //购买战斗副本次数星级概率配置，默认值
    public static int PhysicalPowerOfLunch = 50;                //午餐发放的体力 
    public static int PhysicalPowerOfDinner = 50;               //晚餐发放的体力
    public static int AddPpOfBell = 50;                         //赏钟增加的体力

    public static bool IsHideSkipGuide = false;                 //隐藏跳过引导
    public static int ShowBattleInfoEquipIntro = 15;            //显示功能引导，军需官
    public static int ShowBattleInfoSparIntro = 20;             //显示功能引导，训练官
    public static int ShowBattleInfoSocietySkillIntro = 25;     //显示功能引导，社会武装
    public static int ShowBattleInfoWarshipIntro = 30;          //显示功能引导，武装池
    public static int ShowBattleInfoArtifactIntro = 55;         //显示功能引导，魔法水晶
    public static bool isFunctionShow = false;//开服7天投放功能
    public static bool IsNeedLevelUpGift = false;               //升级礼包是否开启 
    public static bool OpenAniSkip = false;                     //是否开启动画跳过

    // Rob
    public static int RankNumCount = 15;                        //每次排名系统刷新的排名数
    public static int RobRankLimitCount = 200;                  //掠夺只能排前200名
    public static int LimitArenaRankInfoCount = 100;            //排名系统客户端缓存的信息条数
    public static int LimitRobRankInfoCount = 200;              //掠夺排行缓存最大200条记录
    public static int LimitRobFetchTime = 100;                  //掠夺排行缓存时间
    public static int LimitArenaFetchTime = 10;                 //排名系统客户端缓存时间为10秒

    public static int OccupyOpenSecondsPerDiamond = 30;         //开启3倍军团增益需要的钻石

    // Occupy
    public static int TreasureFullCoinDiff = 100000;            //占据令金币补充配置值  
    public static int LimitOccupyInfoRefreshTime = 30;          //占领缓存刷新时间间隔
    public static int LimitOccupyLogCount = 50;                 //占领记录缓存数量 
    public static int LimitOccupyTime = 120;                    //单次占领时间
    public static int OccupyFreezeTime = 3000;                  //占领冷却时间  
    public static int OccupyPollTimeInterval = 10;              //轮询占领信息的时间间隔
    public static int EndHourOfDay4OccupyStory = 22;            //每天占领经济结算时间
    public static int BeginHourOfDay4OccupyStory = 20;          //每天开始占领

    public static int OccupyRecoverTimeMinSpan = 10;            //增加积极度最小时间间隔（分钟）  
    public static int FullyOccupyTimeMinSpan = 30;              //获取军团长奖励经济（分钟）
    public static int OccupyBattleRecoverTimeMinSpan = 10;      //增加积极度最小时间间隔（战斗中）

    // SlotMachine
    public static int CostCoinOfSlotMachine = 10000;            //老虎机消耗的金币
    public static int[] DefaultScaleOfSlotMachine = { 1, 10, 20 };                //老虎机倍率，默认值
    public static List<int> ScaleOfSlotMachine = new List<int>();                 //老虎机倍率
    public static int DefaultSlotScale = 1;                     //老虎机默认倍率

    // Fish
    public static float FishRefreshMaxTime = 10f;               //钓鱼刷新的最大时间
    public static int TimeZone = 8;                             //时区
    public static float FishCoinRate = 0.01f;                   //钓鱼金币比率
    public static int FishCoinParam = 75;                       //钓鱼金币参数

    // BattleTreasure
    public static float TreasureFetchInterval = 3600f;          //每次拉取站夺宝箱间隔
    public static List<int> BattleTreasureTurns = new List<int>();                //战斗宝箱回合设置
    public static int[] DefaultBattleTreasureTurns = { 4, 8, 15 };                //战斗宝箱回合设置，默认值
    public static List<int> MoneyOfRefreshStore = new List<int>();                //刷新商店消耗的钻石

    // EliteStory
    public static float EliteStoryFetchInterval = 3600f;        //每次拉取精英副本进度间隔
    public static int EliteStoryStartId = 100;                  //精英副本起始id
    public static List<int> PillageShieldTimes = new List<int>();                 //掠夺免战计时配置 
    public static int[] DefaultPillageShieldTimes = { 100, 200, 300 };            //掠夺免战计时配置，默认值

    public static int MaxWarshipLevel = 5;                      //武装池战舰最大等级
    public static int MaxWarshipStep = 6;                       //武装池战舰最大阶数

    // Player
    public static float RefreshPlayerInterval = 3600f;          //每次刷新玩家间隔
    public static string StatisticalIP = "192.168.1.1";         //统计IP
    public static int StatisticalPort = 1000;                   //统计端口
    public static int RefreshTimeOfSailorRank = 100;            //船员图鉴榜刷新时间
    public static int FullCoinDiff = 100000;                    //玩家金币补充配置值 
    public static int CostCoinOfCreateSociety = 5000000;        //创建社会需要的金币
    public static int MaxCountSocietyMember = 20;               //军团最大人数
    public static int MaxNumOfSocietyViceLord = 3;              //军团最大副团长数
    public static int FreeSlotCount = 3;                        //免费槽位数

    public static int AdditionCoinRatioOfStory = 100;           //副本增加的金币比率
    public static int AdditionExpRatioOfStory = 10;             //副本增加的经验比率
    /// <summary>
    /// The initializer stays in effect unless the config carries expOfPetFood. In that case Load
    /// replaces it with a new array, which may have a different length.
    /// </summary>
    public static int[] ExpOfPetFood = { 100, 500, 1000 };      //不同的零食增加的经验
    /// <summary>
    /// Replaced by a fresh array when consumeMoneyOfAddSkill is present; otherwise these four costs
    /// remain.
    /// </summary>
    public static int[] ConsumeMoneyOfAddSkill = { 50, 100, 150, 200 };   //进化获得相应技能消耗的钻石
    public static int ConsumeExpOfUpgrade = 100;                //升级消耗的经验值
    public static int MaxCountOfPet = 10;                       //宠物最大数量

    /// <summary>
    /// Replaced by a fresh array when buyMazeGameCountMoney is present; otherwise these four costs
    /// remain.
    /// </summary>
    public static int[] BuyMazeGameCountMoney = { 5, 7, 10, 15 };//购买迷宫次数的钻石

    // illustrated
    public static int[] IllustratedSailorNum;                   //图鉴提升加成的水手数   
    /// <summary>
    /// Read as a pair with IllustratedSailorNum: entry i here is the rate granted once entry i
    /// there is reached, so this array needs at least as many entries.
    /// </summary>
    public static int[] IllustratedBattleRate;                  //图鉴所对应的提升加成数值

    public static int EnCourageStarCountMoney = 50;             //体内1星副本鼓舞需要消耗钻石数
    public static int EnCourageStarBattleProp = 80;             //1星副本鼓舞提升的概率

    public static int BudoSignUpCostCoin = 500000;              //武道大会报名所需金币
    public static int WorldGvgSignUpCostCoin = 800000;          //军团战报名所需金币
    public static int FriendShopPricePromotion = 120;           //好友商店诸葛亮将价格提升（点击一次的倍数）
    public static int ArenaRewardTime = 22;                     //每日演武场结算发放奖励的时间
    public static int MaxHelpTaCount = 50;                      //帮助好友商店总人数（婚庆娶TA）
    public static int PlayerDailyPraiseMaxCount = 10;           //每日用户点赞次数
    public static int RankLimitCount = 9999;                    //上限排名显示
    public static string QqGroup;                               //QQ群号
    public static string Email;                                 //游戏反馈联系邮箱

    public static int LookTAShopLevel = 35;                     //查看TA商店功能开启等级
    public static int TurnsOfBattleAtShort = 2;

    public static int RobMineRankLimitCount = 99999;            //掠夺英雄排名上限
    public static int FishMaterialOpenLevel = 40;               //钓鱼兑换功能开启等级
    public static int CostOfBuySeaReset = 100;                  //海上冒险重置的钻石
    public static int EncourageSeaBattleProp = 80;              //鼓舞提高星级概率
    public static int CostOfEndlessEncourage = 5;               //无尽海冒险鼓舞的消耗的钻石数
    public static int EndlessSeaMaxRankCount = 9999;            //榜单显示的次数上限
    public static int SweepTimeOfEndlessSea = 120;              //扫荡时间
    public static int BaseTimeOfEndlessSeaSweep = 300;          //基础时间  
    public static float RatioOfEndlessSeaSweep = 0.5f;          //倍率

    /// <summary>
    /// Null until Load reads appRateLevels. ShouldAppRate matches a level against these entries
    /// exactly.
    /// </summary>
    public static int[] AppRateLevels;                          // 评价游戏对应的等级 
    public static int AdditionExpWarShipInherit;                //继承目标所获得的基础经验值(-数值）
    public static int BarCoinCostValue = 300000;                //使用金币赛马的值
    public static int BarMoneyCostValue = 100;                  //使用钻石赛马的值
    public static int BarMoneyCostValue4Ten = 3000;             //10连赛马钻石消耗
    public static int NumOfBarBuyCount = 10;                    //赛马一次槽位购买的数量

    // 加速
    public static string DirectPayUrlTw;
    public static string AliPayUrlQQ;
    public static long MinSpeedUpTime = 300;
    public static int ConsumeDevoteNumber = 20;                 //获取积极度点数消耗的贡献值树枝
    public static int ConsumeExpOfRefreshSkill = 0;             //刷新技能需要的技能书
    // 重置副本次数
    public static List<int> CostOfBuyStarCount = new List<int>();                 //购买副本的次数
    public static int[] DefaultCostOfBuyStarCount = { 10, 20, 30, 40, 50 };       //购买副本的次数，默认值
    public static int CostOfSweepStar = 1;                      //扫荡钻石配置
    public static List<int> BattleStarVIPLevelBuyCount = new List<int>();         //vip等级副本可购买次数
    public static int[] DefaultBattleStarVIPLevelBuyCount = { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 2 };//vip等级副本可购买次数，默认值

    public static List<int> EliteStorys = new List<int>();                        //获得每个海域重置功勋的精英副本ID
    public static int[] DefaultEliteStorys = { 4, 9, 14, 18, 25, 30, 32 };        //获得每个海域重置功勋的精英副本ID，默认值
    public static int MonthCanBuyLessDay = 6;                   //月卡可以购买的天数
    public static int MaxPhysical = 600;                        //体力最大值
    /// <summary>
    /// Null until Load reads guideLevel. GetGuideLevel matches a level against these entries
    /// exactly.
    /// </summary>
    public static int[] GuideLevel;                             //功能引导对应的等级
    public static List<KnapsackItem> PromotionReward = new List<KnapsackItem>();  //进阶奖励
    /// <summary>
    /// Held in hours. GetPromotionTime multiplies it by 3600 to add it to a time in seconds.
    /// </summary>
    public static long promotionTime = 12L;                     //进阶礼包开启时间，单位小时
    public static int promotionLevel = 15;                      //进阶礼包开启等级
    public static bool IsFirstPay = false;                      //是否第一种付费方式 
    public static int eliteStoryEnterLevel = 12;
    public static int inviteFbFriendNumber = 1;                 //邀请Facebook好友送体力的个数
    public static List<int> MilitaryOpenLevel = new List<int>();        //上将头像加成等级
    public static int[] DefaultMilitaryOpenLevel = { 1, 10, 15, 25, 30, 40, 45, 55 }; //上将头像加成等级
    public static int X4SPEED_LEVEL_LIMIT = 10;                 //战斗4倍加速开启的等级

    /// <summary>
    /// Must run before the getters below, because several arrays are null and several lists are
    /// empty until it does. Each step assigns one field or rebuilds one collection. A malformed
    /// numeric piece in any comma list makes int.Parse throw, and the fields after that point keep
    /// their earlier values.
    /// </summary>
    public static void Load()
    {
        //--  计时器 
        System.TimeSpan  nowTimeS = new System.TimeSpan(System.DateTime.Now.Ticks);

        JsonValue json = HTUtility.LoadJsonConfig(CONFIG_FILE_NAME);
        // Flattening first lets every later lookup be a single Get by key on one object, instead
        // of a search through the array of pairs.
        JsonValue root = ToFlatJson(json.Get(CONFIG_JSON_ROOT));

        // One index variable is shared by all the split-and-parse loops below; each loop resets it
        // in its own header.
        int i = 0;
        // JsonUtility reads pass the field's current value as the last argument. For OpenPetLevel
        // on the first Load that is 35, and on a later Load it is whatever the previous Load
        // stored.
        OpenPetLevel = JsonUtility.GetInt(root, "openPetLevel", OpenPetLevel);
        CabinAdvanceUpgradeLevel = JsonUtility.GetInt(root, "cabinAdvanceUpgradeLevel", CabinAdvanceUpgradeLevel);
        // The flag is inverted. A configured value above 0 sets IsLanguageLimitRu to false, while
        // 0, or the 0 passed as fallback, sets it to true. For example "1" gives false and "0"
        // gives true.
        IsLanguageLimitRu = JsonUtility.GetInt(root, "language_limit_ru", 0) > 0 ? false : true;
        AddSailorDelay = JsonUtility.GetFloat(root, "addSailorDelay", AddSailorDelay);
        inviteFbFriendNumber = JsonUtility.GetInt(root, "inviteFbFriendNumber", inviteFbFriendNumber);
        ConsumeDevoteNumber = JsonUtility.GetInt(root, "consumeDevoteNumber", ConsumeDevoteNumber);
        LookTAShopLevel = JsonUtility.GetInt(root, "lookTaShopLevel", LookTAShopLevel);
        MaxHelpTaCount = JsonUtility.GetInt(root, "maxHelpTaCount", MaxHelpTaCount);
        PlayerDailyPraiseMaxCount = JsonUtility.GetInt(root, "playerDailyPraiseMaxCount", PlayerDailyPraiseMaxCount);
        ArenaRewardTime = JsonUtility.GetInt(root, "arenaRewardTime", ArenaRewardTime);
        FriendShopPricePromotion = JsonUtility.GetInt(root, "friendShopPricePromotion", FriendShopPricePromotion);

        BudoSignUpCostCoin = JsonUtility.GetInt(root, "budoSignUpCostCoin", BudoSignUpCostCoin);
        WorldGvgSignUpCostCoin = JsonUtility.GetInt(root, "worldGvgSignUpCostCoin", WorldGvgSignUpCostCoin);
        // From here the reads go straight through Get and GetInt with no fallback argument. What
        // these fields receive for an absent key depends on JsonValue, not on their initializers.
        ConsumeExpOfRefreshSkill = root.Get("consumeExpOfRefreshSkill").GetInt();
        FreeSlotCount = root.Get("freeSlotCount").GetInt();
        AdditionCoinRatioOfStory = root.Get("additionCoinRatioOfStory").GetInt();
        AdditionExpRatioOfStory = root.Get("additionExpRatioOfStory").GetInt();
        AdditionExpWarShipInherit = root.Get("additionExpWarShipInherit").GetInt();
        PerfectDreamValue = root.Get("perfectDreamValue").GetDouble();
        ExpandSkillSlotMoneyNum = root.Get("expandSkillSlotMoneyNum").GetInt();
        MaxPhysicalPower = root.Get("maxPhysicalPower").GetInt();
        FirstBookTypeExp = root.Get("firstBookTypeExp").GetInt();
        SecondBookTypeExp = root.Get("secondBookTypeExp").GetInt();
        ThirdBookTypeExp = root.Get("thirdBookTypeExp").GetInt();
        RateOfCabinDepreciation = root.Get("rateOfCabinDepreciation").GetFloat();
        CoinNumPerDiamond = root.Get("coinNumPerDiamond").GetInt();
        SecondsPerDiamond = root.Get("secondsPerDiamond").GetInt();
        PhysicalPowerOfArena = root.Get("physicalPowerOfArena").GetInt();
        PhysicalPowerOfArenaTryBattle = root.Get("physicalPowerOfArenaTryBattle").GetInt();
        JailExtendNum = root.Get("jailExtendNum").GetInt();
        JailExtendMoney = root.Get("jailExtendMoney").GetInt();
        FirstBookTypeMoneyNum = root.Get("firstBookTypeMoneyNum").GetInt();
        SecondBookTypeMoneyNum = root.Get("secondBookTypeMoneyNum").GetInt();
        ThirdBookTypeMoneyNum = root.Get("thirdBookTypeMoneyNum").GetInt();
        RefreshGameBarMoneyNum = root.Get("refreshGameBarMoneyNum").GetInt();
        // Read as a float and then cast, so a fractional rate is truncated toward zero: "2.7"
        // becomes 2.
        SellSailorPriceRate = (int)root.Get("sellSailorPriceRate").GetFloat();
        RefreshSailorSkillMoneyNum = root.Get("refreshSailorSkillMoneyNum").GetInt();
        RefreshPlayerNameMoneyNum = root.Get("refreshPlayerNameMoneyNum").GetInt();
        QuickBattleStoryMoneyNum = root.Get("quickBattleStoryMoneyNum").GetInt();
        QuickEliteBattleStoryMoneyNum = root.Get("quickEliteBattleStoryMoneyNum").GetInt();
        TokenNumPerSailor = root.Get("tokenNumPerSailor").GetInt();
        ReputeNumPerSailorToken = root.Get("reputeNumPerSailorToken").GetInt();
        TokenNumPerExchangeRepute = root.Get("tokenNumPerExchangeRepute").GetInt();
        // Turns a comma-separated string into a new array. If the key is absent, the field keeps
        // its previous reference, which is null before the first successful read. Each piece goes
        // through int.Parse, so an empty piece, as in "5,,10" or a trailing comma, throws
        // FormatException.
        if (!root.Get("buyPhysicalPowerMoneys").IsNull())
        {
            string[] values = root.Get("buyPhysicalPowerMoneys").GetString().Split(',');
            BuyPhysicalPowerMoneys = new int[values.Length];
            for (i = 0; i < values.Length; ++i)
            {
                BuyPhysicalPowerMoneys[i] = int.Parse(values[i]);
            }
        }
        // No default array is given, so if the key is absent this list stays empty.
        // GetDeltaNumOfExchangeDiamond needs at least one entry to return anything.
        GetListValues(root, DeltaNumOfExchangeDiamonds, "deltaNumOfExchangeDiamond", null);
        DeltaNumOfExchangeCoin = root.Get("deltaNumOfExchangeCoin").GetInt();
        SailorTokenSwitchOpen = root.Get("sailortokenSwitchOpen").GetInt();
        SailorTrainConsumeTokenNum = root.Get("sailorTrainConsumeTokenNum").GetInt();
        // The arena purchase and recovery cost lists have no defaults either. Their getters repeat
        // the last entry for counts beyond the list.
        GetListValues(root, BuyArenaCountMoneys, "buyArenaCountMoney", null);
        GetListValues(root, ArenaRecoverCost, "arenaRecoverCost", null);
        MaxPillageTimesOfArena = root.Get("maxPillageTimesOfArena").GetInt();
        ArmamentPrimaryReinforceMaxLevel = root.Get("armamentPrimaryReinforceMaxLevel").GetInt();
        ArmamentMediumReinforceMaxLevel = root.Get("armamentMediumReinforceMaxLevel").GetInt();
        ArmamentAdvancedReinforceMaxLevel = root.Get("armamentAdvancedReinforceMaxLevel").GetInt();
        ArmamentMoveStepReduceLevel = root.Get("armamentMoveStepReduceLevel").GetInt();
        ArmamentAddPercentReinforce = root.Get("armamentAddPercentReinforce").GetInt();
        // Same split-and-parse pattern as above. The resulting levels are counted by
        // GetCrystalSlotUnlockNum, which does not require them to be sorted.
        if (!root.Get("cabinCrystalSlotUnlockLevels").IsNull())
        {
            string[] values = root.Get("cabinCrystalSlotUnlockLevels").GetString().Split(',');
            CabinCrystalSlotUnlockLevels = new int[values.Length];
            for (i = 0; i < values.Length; ++i)
            {
                CabinCrystalSlotUnlockLevels[i] = int.Parse(values[i]);
            }
        }
        // Costs per level. GetCrystalSyntheticCostCoin reads entry level minus one and repeats the
        // last entry from the array's length onward.
        if (!root.Get("crystalSyntheticConsumeCoins").IsNull())
        {
            string[] values = root.Get("crystalSyntheticConsumeCoins").GetString().Split(',');
            CrystalSyntheticConsumeCoins = new int[values.Length];
            for (i = 0; i < values.Length; ++i)
            {
                CrystalSyntheticConsumeCoins[i] = int.Parse(values[i]);
            }
        }
        CrystalSyntheticConsumeCrystal = root.Get("crystalSyntheticConsumeCrystal").GetInt();
        SendFriendPpMaxCount = root.Get("sendFriendPpMaxCount").GetInt();
        FriendReceivePpMul = root.Get("friendReceivePpMul").GetInt();
        // Per-refresh costs. GetAdvancedRefreshMoney repeats the last entry once the refresh count
        // reaches the array length.
        if (!root.Get("moneyOfAdvanceRefreshBar").IsNull())
        {
            string[] values = root.Get("moneyOfAdvanceRefreshBar").GetString().Split(',');
            MoneyOfAdvanceRefreshBar = new int[values.Length];
            for (i = 0; i < values.Length; ++i)
            {
                MoneyOfAdvanceRefreshBar[i] = int.Parse(values[i]);
            }
        }
        GetListValues(root, SailorTokenSwitchDiamods, "sailorTokenSwitchDiamod", null);
        // The key "sailorTokenSwitchCoinArray" fills SailorTokenSwitchCoins. The three star lists
        // below use longer keys with the same prefix and are read separately.
        GetListValues(root, SailorTokenSwitchCoins, "sailorTokenSwitchCoinArray", null);
        SailorTokenSwitchNeedCount = root.Get("sailorTokenSwitchNeedCount").GetInt();
        GetListValues(root, SailorTokenSwitchCoinArray1Star, "sailorTokenSwitchCoinArray1Star", null);
        GetListValues(root, SailorTokenSwitchCoinArray2Star, "sailorTokenSwitchCoinArray2Star", null);
        GetListValues(root, SailorTokenSwitchCoinArray3Star, "sailorTokenSwitchCoinArray3Star", null);
        RecoverPhysicalPowerTime = root.Get("recoverPhysicalPowerTime").GetInt();
        RecoverPhysicalPowerNum = root.Get("recoverPhysicalPowerNum").GetInt();
        DeltaTimeOfNextPillage = root.Get("deltaTimeOfNextPillage").GetInt();
        // These three settings are kept as raw strings; nothing here splits or parses them.
        StarDataOfPillage = root.Get("starDataOfPillage").GetString();
        CoinDataOfPillage = root.Get("coinDataOfPillage").GetString();
        SailorTokenDropRateOfPillage = root.Get("sailorTokenDropRateOfPillage").GetString();
        NewPlayerShieldTime = root.Get("newPlayerShieldTime").GetInt();
        SecondsPerDiamondOfPillage = root.Get("secondsPerDiamondOfPillage").GetInt();
        MaxTimesOfPillage = root.Get("maxTimesOfPillage").GetInt();
        PeriodOfPillageTime = root.Get("periodOfPillageTime").GetInt();
        BaseLevelOfPillage = root.Get("baseLevelOfPillage").GetInt();
        // The level gates switch back to the fallback style, so each keeps its current value as
        // the argument passed, for example 10 for BaseLevelOfArena on the first Load.
        BaseLevelOfArena = JsonUtility.GetInt(root, "baseLevelOfArena", BaseLevelOfArena);
        BaseLevelOfTreasure = JsonUtility.GetInt(root, "baseLevelOfTreasure", BaseLevelOfTreasure);
        BaseLevelOfFriendStore = JsonUtility.GetInt(root, "baseLevelOfFriendStore", BaseLevelOfFriendStore);
        // Both pillage cost lists are read without defaults, so an absent key leaves them empty.
        GetListValues(root, CostMoneySpeedUpOfPillages, "costMoneySpeedUpOfPillage", null);
        GetListValues(root, CoinNumOfPillageSearch, "coinNumOfPillageSearch", null);
        BaseLevelOfEnterSociety = JsonUtility.GetInt(root, "baseLevelOfEnterSociety", BaseLevelOfEnterSociety);
        BaseLevelOfChat = JsonUtility.GetInt(root, "baseLevelOfChat", BaseLevelOfChat);
        BaseLevelOfCreateSociety = JsonUtility.GetInt(root, "baseLevelOfCreateSociety", BaseLevelOfCreateSociety);
        BaseCoinCapacity = root.Get("baseCoinCapacity").GetInt();
        ResetPlayerSkillsMoneyNum = root.Get("resetPlayerSkillsMoneyNum").GetInt();
        BaseMoneyOfAdvanceRefreshBar = root.Get("baseMoneyOfAdvanceRefreshBar").GetInt();
        CoinOfFightWithFriend = root.Get("coinOfFightWithFriend").GetInt();
        // Key names differ from field names here: petTrainCost1 fills PetTrainCostNormal, and
        // petTrainCost2 fills PetTrainCostHigh.
        PetTrainCostNormal = root.Get("petTrainCost1").GetInt();
        PetTrainCostHigh = root.Get("petTrainCost2").GetInt();


        FullCoinDiff = JsonUtility.GetInt(root, "fullCoinDiff", FullCoinDiff);
        TreasureFullCoinDiff = JsonUtility.GetInt(root, "treasureFullCoinDiff", TreasureFullCoinDiff);

        // The two illustrated arrays are parsed independently. Because GetIllustratedBattleRate
        // uses one index into both, their entries must line up position by position in the config.
        if(!root.Get("illustratedSailorNum").IsNull())
        {
            string[] values = root.Get("illustratedSailorNum").GetString().Split(',');
            IllustratedSailorNum = new int[values.Length];
            for (i = 0; i < values.Length; ++i)
                IllustratedSailorNum[i] = int.Parse(values[i]);
        }

        if (!root.Get("illustratedBattleRate").IsNull())
        {
            string[] values = root.Get("illustratedBattleRate").GetString().Split(',');
            IllustratedBattleRate = new int[values.Length];
            for (i = 0; i < values.Length; ++i)
                IllustratedBattleRate[i] = int.Parse(values[i]);
        }

        GetListValues(root, MoneyOfRefreshStore, "moneyOfRefreshStore", null);
        RankNumCount = JsonUtility.GetInt(root, "rankNumCount", RankNumCount);
        RobRankLimitCount = JsonUtility.GetInt(root, "robRankLimitCount", RobRankLimitCount);
        TurnsOfBattleSkip = JsonUtility.GetInt(root, "turnsOfBattleSkip", TurnsOfBattleSkip);
        LimitRobRankInfoCount = JsonUtility.GetInt(root, "limitRobRankInfoCount", LimitRobRankInfoCount);
        LimitArenaRankInfoCount = JsonUtility.GetInt(root, "limitArenaRankInfoCount", LimitArenaRankInfoCount);
        LimitRobFetchTime = JsonUtility.GetInt(root, "limitRobFetchTime", LimitRobFetchTime);
        LimitArenaFetchTime = JsonUtility.GetInt(root, "limitArenaFetchTime", LimitArenaFetchTime);

        LimitOccupyInfoRefreshTime = JsonUtility.GetInt(root, "limitOccupyInfoRefreshTime", LimitOccupyInfoRefreshTime);//占领缓存刷新时间间隔
        LimitOccupyLogCount = JsonUtility.GetInt(root, "limitOccupyLogCount", LimitOccupyLogCount);
        FriendOnlyStealAvailable = JsonUtility.GetInt(root, "friendOnlyStealAvailable", FriendOnlyStealAvailable);
        // The first lists that have defaults. If scaleOfSlotMachine is absent the list becomes {1,
        // 10, 20}; if it is present but empty the list stays empty.
        GetListValues(root, ScaleOfSlotMachine, "scaleOfSlotMachine", DefaultScaleOfSlotMachine);
        GetListValues(root, PillageShieldTimes, "pillageShieldTime", DefaultPillageShieldTimes);
        DefaultSlotScale = JsonUtility.GetInt(root, "defaultSlotScale", DefaultSlotScale);
        GetListValues(root, BattleTreasureTurns, "battleTreasureTurns", DefaultBattleTreasureTurns);

        // Direct string reads; the contact fields take whatever GetString yields for their keys.
        QqGroup = root.Get("qqGroup").GetString();
        Email = root.Get("email").GetString();
        MsgMaxCount = root.Get("msgMaxCount").GetInt();
        MsgContentMaxCount = root.Get("msgContentMaxCount").GetInt();
        ChatMaxCount = root.Get("chatMaxCount").GetInt();
        ChatContentMaxCount = root.Get("chatContentMaxCount").GetInt();
        ChatterMaxCount = root.Get("chatterMaxCount").GetInt();
        ChatLoadTimeInterval = root.Get("chatLoadTimeInterval").GetInt();

        FishRefreshMaxTime = JsonUtility.GetFloat(root, "fishRefreshMaxTime", FishRefreshMaxTime);
        // TimeZone uses a direct read, so its initializer of 8 does not serve as the fallback.
        TimeZone = root.Get("timeZone").GetInt();
        FishCoinRate = root.Get("fishCoinRate").GetFloat();
        FishCoinParam = root.Get("fishCoinParam").GetInt();
        EliteStoryFetchInterval = JsonUtility.GetFloat(root, "eliteStoryFetchInterval", EliteStoryFetchInterval);
        EliteStoryStartId = JsonUtility.GetInt(root, "eliteStoryStartId", EliteStoryStartId);
        TreasureFetchInterval = JsonUtility.GetFloat(root, "treasureFetchInterval", TreasureFetchInterval);
        RefreshPlayerInterval = JsonUtility.GetFloat(root, "refreshPlayerInterval", RefreshPlayerInterval);
        RefreshTimeOfSailorRank = JsonUtility.GetInt(root, "refreshTimeOfSailorRank", RefreshTimeOfSailorRank);
        StatisticalIP = JsonUtility.GetString(root, "statisticalIP", StatisticalIP);
        StatisticalPort = JsonUtility.GetInt(root, "statisticalPort", StatisticalPort);
        // Parsed like the other arrays. ShouldAppRate scans it for an exact level match.
        if (!root.Get("appRateLevels").IsNull())
        {
            string[] values = root.Get("appRateLevels").GetString().Split(',');
            AppRateLevels = new int[values.Length];
            for (i = 0; i < values.Length; ++i)
                AppRateLevels[i] = int.Parse(values[i]);
        }
        CostCoinOfSlotMachine = JsonUtility.GetInt(root, "costCoinOfSlotMachine", CostCoinOfSlotMachine);

        // The key "timeOfOccupyStory" fills LimitOccupyTime; the names do not match.
        LimitOccupyTime = JsonUtility.GetInt(root, "timeOfOccupyStory", LimitOccupyTime);
        OccupyFreezeTime = JsonUtility.GetInt(root, "occupyFreezeTime", OccupyFreezeTime);
        OccupyPollTimeInterval = JsonUtility.GetInt(root, "occupyPollTimeInterval", OccupyPollTimeInterval);
        OccupyOpenSecondsPerDiamond = JsonUtility.GetInt(root, "occupyOpenSecondsPerDiamond", OccupyOpenSecondsPerDiamond);
        EndHourOfDay4OccupyStory = JsonUtility.GetInt(root, "endHourOfDay4OccupyStory", EndHourOfDay4OccupyStory);
        BeginHourOfDay4OccupyStory = JsonUtility.GetInt(root, "beginHourOfDay4OccupyStory", BeginHourOfDay4OccupyStory);

        OccupyRecoverTimeMinSpan = JsonUtility.GetInt(root, "occupyRecoverTimeMinSpan", OccupyRecoverTimeMinSpan);
        FullyOccupyTimeMinSpan = JsonUtility.GetInt(root, "fullyOccupyTimeMinSpan", FullyOccupyTimeMinSpan);
        OccupyBattleRecoverTimeMinSpan = JsonUtility.GetInt(root, "occupyBattleRecoverTimeMinSpan", OccupyBattleRecoverTimeMinSpan);

        CostCoinOfCreateSociety = JsonUtility.GetInt(root, "costCoinOfCreateSociety", CostCoinOfCreateSociety);
        MaxCountSocietyMember = JsonUtility.GetInt(root, "maxCountSocietyMember", MaxCountSocietyMember);
        MaxNumOfSocietyViceLord = JsonUtility.GetInt(root, "maxNumOfSocietyViceLord", MaxNumOfSocietyViceLord);
        MaxWarshipLevel = JsonUtility.GetInt(root, "maxWarshipLevel", MaxWarshipLevel);
        MaxWarshipStep = JsonUtility.GetInt(root, "maxWarshipStep", MaxWarshipStep);

        EnCourageStarCountMoney = JsonUtility.GetInt(root, "enCourageStarCountMoney", EnCourageStarCountMoney);
        EnCourageStarBattleProp = JsonUtility.GetInt(root, "enCourageStarBattleProp", EnCourageStarBattleProp);

        // When this key is present, a new array replaces the initializer, so its length follows
        // the config.
        if (!root.Get("expOfPetFood").IsNull())
        {
            string[] values = root.Get("expOfPetFood").GetString().Split(',');
            ExpOfPetFood = new int[values.Length];
            for (i = 0; i < values.Length; ++i)
                ExpOfPetFood[i] = int.Parse(values[i]);
        }
        // consumeExpOfRefreshSkill was already read directly near the top of Load. This second
        // read receives that result as its fallback argument and so overwrites it.
        ConsumeExpOfRefreshSkill = JsonUtility.GetInt(root, "consumeExpOfRefreshSkill", ConsumeExpOfRefreshSkill);
        // Replaces the initializer of four skill costs with the configured list when the key is
        // present.
        if (!root.Get("consumeMoneyOfAddSkill").IsNull())
        {
            string[] values = root.Get("consumeMoneyOfAddSkill").GetString().Split(',');
            ConsumeMoneyOfAddSkill = new int[values.Length];
            for (i = 0; i < values.Length; ++i)
                ConsumeMoneyOfAddSkill[i] = int.Parse(values[i]);
        }

        MaxCountOfPet = JsonUtility.GetInt(root, "maxCountOfPet", MaxCountOfPet);

        // Maze purchase costs, replaced as a whole when the key is present.
        if (!root.Get("buyMazeGameCountMoney").IsNull())
        {
            string[] values = root.Get("buyMazeGameCountMoney").GetString().Split(',');
            BuyMazeGameCountMoney = new int[values.Length];
            for (i = 0; i < values.Length; ++i)
                BuyMazeGameCountMoney[i] = int.Parse(values[i]);
        }

        DirectPayUrlTw = root.Get("velnevia_pay_url_tw").GetString();

        // The endless-sea values use the fallback style, so each keeps its current value as the
        // argument passed.
        CostOfBuySeaReset = JsonUtility.GetInt(root, "costOfBuySeaReset", CostOfBuySeaReset);
        EncourageSeaBattleProp = JsonUtility.GetInt(root, "encourageSeaBattleProp", EncourageSeaBattleProp);
        CostOfEndlessEncourage = JsonUtility.GetInt(root, "costOfEndlessEncourage", CostOfEndlessEncourage);
        EndlessSeaMaxRankCount = JsonUtility.GetInt(root, "endlessSeaMaxRankCount", EndlessSeaMaxRankCount);

        SweepTimeOfEndlessSea = JsonUtility.GetInt(root, "sweepTimeOfEndlessSea", SweepTimeOfEndlessSea);
        BaseTimeOfEndlessSeaSweep = JsonUtility.GetInt(root, "baseTimeOfEndlessSeaSweep", BaseTimeOfEndlessSeaSweep);
        RatioOfEndlessSeaSweep = JsonUtility.GetFloat(root, "ratioOfEndlessSeaSweep", RatioOfEndlessSeaSweep);

        AliPayUrlQQ = root.Get("galrotra_pay_url_qq").GetString();

        RankLimitCount = root.Get("rankLimitCount").GetInt();
        TurnsOfBattleAtShort = root.Get("turnsOfBattleAtShort").GetInt();
        RobMineRankLimitCount = JsonUtility.GetInt(root, "robMineRankLimitCount", RobMineRankLimitCount);
        FishMaterialOpenLevel = JsonUtility.GetInt(root, "fishMaterialOpenLevel", FishMaterialOpenLevel);
        BarCoinCostValue = JsonUtility.GetInt(root, "barCoinCostValue", BarCoinCostValue);
        BarMoneyCostValue = JsonUtility.GetInt(root, "barMoneyCostValue", BarMoneyCostValue);
        BarMoneyCostValue4Ten = JsonUtility.GetInt(root, "barMoneyCostValue4Ten", BarMoneyCostValue4Ten);
        NumOfBarBuyCount = JsonUtility.GetInt(root, "numOfBarBuyCount", NumOfBarBuyCount);
        // Read as a long to match the field's type; the current value is passed as the fallback.
        MinSpeedUpTime = JsonUtility.GetLong(root, "minSpeedUpTime", MinSpeedUpTime);

        // An absent key gives the five default costs {10, 20, 30, 40, 50}. GetStarResetMoney then
        // returns 50 for any count of 4 or more.
        GetListValues(root, CostOfBuyStarCount, "costOfBuyStarCount", DefaultCostOfBuyStarCount);
        CostOfSweepStar = root.Get("costOfSweepStar").GetInt();
        // An absent key gives sixteen defaults: entries 0 to 9 are 1 and entries 10 to 15 are 2.
        // GetResetMaxCount indexes these by VIP level.
        GetListValues(root, BattleStarVIPLevelBuyCount, "battleStarVIPLevelBuyCount", DefaultBattleStarVIPLevelBuyCount);

        // The lookup key is spelled "nonthCanBuyLessDay", so the config entry must use that exact
        // spelling to change MonthCanBuyLessDay.
        MonthCanBuyLessDay = JsonUtility.GetInt(root, "nonthCanBuyLessDay", MonthCanBuyLessDay);
        GetListValues(root, EliteStorys, "eliteStorys", DefaultEliteStorys);
        MaxPhysical = JsonUtility.GetInt(root, "maxPhysical", MaxPhysical);

        if (!root.Get("guideLevel").IsNull())
        {
            string[] values = root.Get("guideLevel").GetString().Split(',');
            GuideLevel = new int[values.Length];
            for (i = 0; i < values.Length; ++i)
                GuideLevel[i] = int.Parse(values[i]);
        }

        // Integer flags become booleans by testing for a value above 0, with 0 passed as the
        // fallback, so a missing key gives false.
        IsFirstPay = JsonUtility.GetInt(root, "isFirstPay", 0) > 0 ? true : false;
        GetListValues(root, MilitaryOpenLevel, "militaryOpenLevel", DefaultMilitaryOpenLevel);
        GetListValues(root, TimeRangeOfBreakfast, "timeRangeOfBreakfast", DefaultTimeRangeOfBreakfast);
        GetListValues(root, TimeRangeOfLunch, "timeRangeOfLunch", DefaultTimeRangeOfLunch);
        // The dinner settings read keys named with "Supper": timeRangeOfSupper here, and
        // physicalPowerOfSupper for PhysicalPowerOfDinner.
        GetListValues(root, TimeRangeOfDinner, "timeRangeOfSupper", DefaultTimeRangeOfDinner);
        GetListValues(root, StarRateOfBattleStory, "starRateOfBattleStory", DefaultStarRateOfBattleStory);
        PhysicalPowerOfLunch = JsonUtility.GetInt(root, "physicalPowerOfLunch", PhysicalPowerOfLunch);
        PhysicalPowerOfDinner = JsonUtility.GetInt(root, "physicalPowerOfSupper", PhysicalPowerOfDinner);
        AddPpOfBell = JsonUtility.GetInt(root, "addPpOfBell", AddPpOfBell);

        //-- 计时器
        System.TimeSpan nowTimeE = new System.TimeSpan(System.DateTime.Now.Ticks);
        // Duration() returns the absolute span, so the logged number is non-negative even if the
        // system clock moved back during Load.
        System.TimeSpan abstime = nowTimeE.Subtract(nowTimeS).Duration();
        string str = abstime.TotalSeconds.ToString();

        BJDebug.Log("GlobalConfigManager : "+str);

        // Listeners receive the flat object at this point. PromotionReward, the pet-training list,
        // eventStoryCostInfo and the other fields assigned below still hold their earlier values
        // while the listeners run.
        EventNotificationCenter.GetInstance().Broadcast("global_config_init_event", root);

        //--进阶奖励
        PromotionReward.Clear();
        JsonValue jsonReward = JsonUtility.ToObjectFromJS(root.Get("promotion_1001_reward").GetString());
        if (jsonReward != null)
        {
            for (i = 0; i < jsonReward.GetLength(); ++i)
            {
                KnapsackItem rewardItem = new KnapsackItem();
                // KnapsackItem.Init reads each array element, and the items are added in config
                // order.
                rewardItem.Init(jsonReward.Get(i));
                PromotionReward.Add(rewardItem);
            }
        }
        // Direct read. GetPromotionLevel compares against this value with >=, and
        // GetPromotionLevelInStory compares with ==.
        promotionLevel = root.Get("promotion_1001_level").GetInt();
        eliteStoryEnterLevel = JsonUtility.GetInt(root, "eliteStoryEnterLevel", eliteStoryEnterLevel);
        X4SPEED_LEVEL_LIMIT = JsonUtility.GetInt(root, "X4SpeedLevelLimit", X4SPEED_LEVEL_LIMIT);

        IsHideSkipGuide = JsonUtility.GetInt(root, "skipGuideBtnStatus", 0) > 0 ? true : false;
        IsNeedLevelUpGift = JsonUtility.GetInt(root, "isNeedLevelUpGift", 0) > 0 ? true : false;

        ShowBattleInfoEquipIntro = root.Get("showBattleInfoEquipIntro").GetInt();
        ShowBattleInfoSparIntro = root.Get("showBattleInfoSparIntro").GetInt();
        ShowBattleInfoSocietySkillIntro = root.Get("showBattleInfoSocietySkillIntro").GetInt();
        ShowBattleInfoWarshipIntro = root.Get("showBattleInfoWarshipIntro").GetInt();
        ShowBattleInfoArtifactIntro = root.Get("showBattleInfoArtifactIntro").GetInt();
        // Direct read turned into a flag; a value above 0 enables it.
        isFunctionShow = root.Get("isFunctionShow").GetInt() > 0;
        OpenAniSkip = JsonUtility.GetInt(root, "openAniSkip", 0) > 0 ? true : false;
        // The four feed URL fields pass their current strings as fallback; two of them start out
        // empty.
        FbFeed_galrotra_url = JsonUtility.GetString(root, "fbFeed_galrotra_url", FbFeed_galrotra_url);
        FbFeed_r2_url = JsonUtility.GetString(root, "fbFeed_r2_url", FbFeed_r2_url);
        FbFeed_gameview_url = JsonUtility.GetString(root, "fbFeed_gameview_url", FbFeed_gameview_url);
        FbFeed_allazo_url = JsonUtility.GetString(root, "fbFeed_allazo_url", FbFeed_allazo_url);

        Quick5BattleNeedVip = root.Get("quick5BattleNeedVip").GetInt();
        ShowThreeStarTipLevel = JsonUtility.GetInt(root, "showThreeStarTipLevel", ShowThreeStarTipLevel);

        refreshNPCShipTime = JsonUtility.GetFloat(root, "refreshNPCShipTime", refreshNPCShipTime);

        // Read as a long with the current id passed as the fallback.
        SystemFriendGpId = JsonUtility.GetLong(root, "systemFriendGpId", SystemFriendGpId);

        // The string is unescaped after lookup, so the config can store the pattern with
        // JavaScript-style escapes. The fallback pattern passes through the same unescape step.
        ChatRegex = JsonUtility.UnEscapeJavascriptString(JsonUtility.GetString(root, "chatRegex", ChatRegex));

        IsOpenChatTranlate = JsonUtility.GetInt(root, "isOpenChatTranlate", 0) > 0 ? true : false;

        // GetHalloweenBuyCost maps three knapsack types to the 701, 702 and 703 costs.
        buyHalloweenCandyCost_701 = root.Get("buyHalloweenCandyCost_701").GetInt();
        buyHalloweenCandyCost_702 = root.Get("buyHalloweenCandyCost_702").GetInt();
        buyHalloweenCandyCost_703 = root.Get("buyHalloweenCandyCost_703").GetInt();
        buyHalloweenCandyCost_900 = root.Get("buyHalloweenCandyCost_900").GetInt();

        halloweenPetSource = root.Get("halloweenPetSource").GetInt();
        halloweenOpenLevel = root.Get("halloweenOpenLevel").GetInt();

        // The key "petTrainStarLimit" fills PetTrainLeastLevel.
        PetTrainLeastLevel = root.Get("petTrainStarLimit").GetInt();

        petTrains_.Clear();
        // Uses ToString on the value and then the parsed result directly, so the key must parse to
        // an array for the loop below to run. The list was cleared first, so it holds only this
        // load's entries.
        JsonValue json1 = JsonUtility.ToObjectFromJS(root.Get("petAutoTrainProp").ToString());
        for (int j = 0; j < json1.GetLength(); ++j)
        {
            PetTrain pt = new PetTrain();
            pt.Load(json1.Get(j));
            petTrains_.Add(pt);
        }

        // The fallback here is the literal 1, not the field. A reload without this key resets
        // SweepStoryStar to 1 even if an earlier load set it otherwise.
        SweepStoryStar = JsonUtility.GetInt(root, "sweepStoryStar", 1);
        MaxSkillLevel = JsonUtility.GetInt(root, "maxSkillLevel", MaxSkillLevel);
        DisassembleWarShipLevelLimit = JsonUtility.GetInt(root, "disassembleWarShipLevelLimit", DisassembleWarShipLevelLimit);
        // An absent key gives the default map list {10, 18, 25, 30, 32}, which GetOccupyStorys
        // reads by index.
        GetListValues(root, OccupyStorys, "occupyStorys", DefaultOccupyStorys);

        eventStoryRewardClothShipId = root.Get("eventStoryRewardClothShipId").GetInt();
        // The cost list is cleared and then rebuilt from the parsed array. A null parse leaves it
        // empty, the same way PromotionReward is handled.
        JsonValue eventStoryCostInfoJson = JsonUtility.ToObjectFromJS(root.Get("eventStoryCostInfo").GetString());
        eventStoryCostInfo.Clear();
        if (eventStoryCostInfoJson != null)
        {
            for (i = 0; i < eventStoryCostInfoJson.GetLength(); ++i)
            {
                KnapsackItem rewardItem = new KnapsackItem();
                rewardItem.Init(eventStoryCostInfoJson.Get(i));
                eventStoryCostInfo.Add(rewardItem);
            }
        }

        MaxPetNumLimit = JsonUtility.GetInt(root, "maxPetNumLimit", MaxPetNumLimit);
        // The four return rates are read directly as floats; their initializers of 0 are not
        // passed as fallbacks.
        MoneyCardTrainCardReturnRate = root.Get("moneyCardTrainCardReturnRate").GetFloat();
        CoinCardTrainCardReturnRate = root.Get("coinCardTrainCardReturnRate").GetFloat();
        MoneyTrainCardReturnRate = root.Get("moneyTrainCardReturnRate").GetFloat();
        CoinTrainCardReturnRate = root.Get("coinTrainCardReturnRate").GetFloat();
    }

    /// <summary>
    /// 埋点请求ip配置
    /// </summary>
    public static string FbFeed_galrotra_url = "http://feed.example:8012/";
    public static string FbFeed_r2_url = "http://203.0.113.10/";
    public static string FbFeed_gameview_url = string.Empty;
    public static string FbFeed_allazo_url = string.Empty;

    /// <summary>
    /// Read directly in Load, so the initializer of 5 applies only until Load runs.
    /// </summary>
    public static int Quick5BattleNeedVip = 5;                  //战斗5倍速开启的等级
    public static int ShowThreeStarTipLevel = 20;
    public static float refreshNPCShipTime = 60f;
    /// <summary>
    /// 三件万圣节糖果商品热卖价格 
    /// </summary>
    public static int buyHalloweenCandyCost_701 = 4;

    public static int buyHalloweenCandyCost_702 = 4;

    public static int buyHalloweenCandyCost_703 = 4;

    public static int buyHalloweenCandyCost_900 = 15;

    public static long SystemFriendGpId = 8888888888L;          //系统好友的id gpId

    public static bool IsLanguageLimitRu = true;                //是否打开limitRu

    /// <summary>
    /// Initial pattern for chatRegex. Load runs whatever string it ends up with through
    /// UnEscapeJavascriptString.
    /// </summary>
    public static string ChatRegex = "<\\s*?span id=result_box[^>]*><\\s*?span[^>]*>([\\s\\S]*?)</\\s*?span\\s*?>";

    public static bool IsOpenChatTranlate = true;               //是否打开聊天翻译功能
    
    /// <summary>
    /// 万圣节宠物来源
    /// </summary>
    public static int halloweenPetSource = 1;

    public static int CabinAdvanceUpgradeLevel = 15;        // 重复抽舰船提升进阶度需要的等级
    public static int halloweenOpenLevel = 15;                  //万圣节三叉戟开启等级 
    /// <summary>
    /// Rebuilt on each Load. GetPetTrain indexes it without clamping, unlike the getters built on
    /// GetArrayValue.
    /// </summary>
    public static List<PetTrain> petTrains_ = new List<PetTrain>();   //宠物的自动喂养相应属性 
    public static int SweepStoryStar = 1;                       //副本扫荡开启的星级条件
    public static int PetTrainCostNormal = 0;                   //宠物3星训练消耗的钻石数目
    public static int PetTrainCostHigh = 0;                     //宠物2星训练消耗的钻石数目
    public static int MaxSkillLevel = 6;                        //宠物技能最大等级
    public static int PetTrainLeastLevel = 0;                   //训练宠物熟练度的最低星级
    public static int OpenPetLevel = 35;                        //开启宠物升星的最低玩家等级
    public static int MaxPetNumLimit = 100;                     //背包可存储宠物的最大数目
    public static int DisassembleWarShipLevelLimit = 2;         //舰船拆解的等级限制
    public static List<int> OccupyStorys = new List<int>();                       //占领玩法地图列表
    /// <summary>
    /// Copied into OccupyStorys only when occupyStorys is absent from the config.
    /// </summary>
    public static int[] DefaultOccupyStorys = new int[] { 10, 18, 25, 30, 32 };   //占领玩法地图列表

    public static int eventStoryRewardClothShipId = 8;      //通过指定章节经历的事件所得的衣服船员（印度尼亚底猫）ID
    /// <summary>
    /// Cleared and refilled by Load from eventStoryCostInfo, so its contents reflect only the
    /// latest load.
    /// </summary>
    public static List<KnapsackItem> eventStoryCostInfo = new List<KnapsackItem>();       //经历事件副本需要消耗的物品信息列表


    // 返还部分道具
    public static float MoneyCardTrainCardReturnRate = 0f;           //钻石训练卡返还的比例
    public static float CoinCardTrainCardReturnRate = 0f;            //金币训练卡返还的比例
    public static float MoneyTrainCardReturnRate = 0f;               //钻石训练书返还的比例
    public static float CoinTrainCardReturnRate = 0f;                //金币训练书返还的比例

    //-------------------------------------------------------------------
    public static int GetBuyPhysicalPowerMoney(int buyPpTotalTimes, int buyPpTimes)
    {
        int ret = 0;
        // The index is the first argument minus the second. For example, 10 and 7 give index 3.
        int index = buyPpTotalTimes - buyPpTimes;
        // Past the end, the last price repeats: with prices {20, 50, 100}, index 3 is greater than
        // 2 and returns 100, while index 1 returns 50. A negative index, when buyPpTimes is larger
        // than buyPpTotalTimes, is not clamped and throws.
        if (index > BuyPhysicalPowerMoneys.Length - 1)
        {
            ret = BuyPhysicalPowerMoneys[BuyPhysicalPowerMoneys.Length - 1];
        }
        else
        {
            ret = BuyPhysicalPowerMoneys[index];
        }
        return ret;
    }

    public static int GetAdvancedRefreshMoney(int advancedRefreshBarTimes)
    {
        // Clamps to the last cost: with {10, 20}, counts 2 and above return 20, and count 0
        // returns 10.
        if (advancedRefreshBarTimes >= MoneyOfAdvanceRefreshBar.Length)
        {
            return MoneyOfAdvanceRefreshBar[MoneyOfAdvanceRefreshBar.Length - 1];
        }
        return MoneyOfAdvanceRefreshBar[advancedRefreshBarTimes];
    }

    /// <summary>
    /// Scans every threshold and keeps the rate of the last one met, so with ascending thresholds
    /// the highest reached tier wins. With thresholds {5, 10, 20} and rates {1, 3, 6}, num 12 gives
    /// 3, num 20 gives 6, and num 3 gives 0.
    /// </summary>
    public static int GetIllustratedBattleRate(int num)
    {
        int rate = 0;
        for (int i = 0; i < IllustratedSailorNum.Length; ++i)
        {
            if (num >= IllustratedSailorNum[i])
            {
                rate = IllustratedBattleRate[i];
            }
        }
        return rate;
    }

    public static bool IsMaxIllustratedSailorNum(int num)
    {
        // True once num reaches the final threshold: with {5, 10, 20}, num 20 or more returns
        // true. The array must be loaded and non-empty.
        return num >= IllustratedSailorNum[IllustratedSailorNum.Length - 1];
    }

    /// <summary>
    /// Returns the first threshold still above num, or 0 when num has passed them all. With {5, 10,
    /// 20}, num 12 gives 20, and num 25 gives 0.
    /// </summary>
    public static int GetNextIllustratedSailorNum(int num)
    {
        int ret = 0;
        for (int i = 0; i < IllustratedSailorNum.Length; ++i)
        {
            if (num < IllustratedSailorNum[i])
            {
                ret = IllustratedSailorNum[i];
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Counts the unlock levels at or below the given level rather than stopping at the first miss.
    /// With {1, 10, 30}, level 15 gives 2 and level 30 gives 3.
    /// </summary>
    public static int GetCrystalSlotUnlockNum(int level)
    {
        int ret = 0;
        for (int i = 0; i < CabinCrystalSlotUnlockLevels.Length; ++i)
        {
            if (level >= CabinCrystalSlotUnlockLevels[i])
            {
                ++ret;
            }
        }
        return ret;
    }

    public static int GetCrystalSyntheticCostCoin(int level)
    {
        // Level is 1-based. With {100, 200, 300}, level 1 gives 100, level 2 gives 200, and level
        // 3 or more gives 300. Level 0 would index -1, so callers must pass 1 or higher.
        if (level >= CrystalSyntheticConsumeCoins.Length)
        {
            return CrystalSyntheticConsumeCoins[CrystalSyntheticConsumeCoins.Length - 1];
        }
        return CrystalSyntheticConsumeCoins[level - 1];
    }

    /// <summary>
    /// Fills a caller-owned list in place. An absent key gives the default array or, with a null
    /// default, an empty list. A present but empty string gives an empty list with no default. Any
    /// other value is split on commas and parsed.
    /// </summary>
    public static void GetListValues(JsonValue configJson, List<int> valueList, string key, int[] defaultArray)
    {
        // Clearing first means a reload replaces the contents instead of appending to them.
        valueList.Clear();
        if (!configJson.Get(key).IsNull())
        {
            // An empty configured value returns here, so the default array is skipped even when
            // one was given.
            if (configJson.Get(key).GetString() == null || configJson.Get(key).GetString() == string.Empty)
            {
                return;
            }
            var splites = configJson.Get(key).GetString().Split(',');
            for (int i = 0; i < splites.Length; ++i)
            {
                // int.Parse throws on an empty piece, so "5,,7" or "5,7," aborts the fill, leaving
                // the pieces parsed so far in the list.
                valueList.Add(int.Parse(splites[i]));
            }
        }
        else if (defaultArray != null)
        {
            // AddRange copies the default elements, so later changes to the list do not touch the
            // Default array.
            valueList.AddRange(defaultArray);
        }
    }

    /// <summary>
    /// Same flow as GetListValues, but the separator is '-': "5-10-20" becomes {5, 10, 20}. Because
    /// '-' is the separator, this format cannot carry negative numbers.
    /// </summary>
    public static void GetListValuesByRod(JsonValue configJson, List<int> valueList, string key, int[] defaultArray)
    {
        valueList.Clear();
        if (!configJson.Get(key).IsNull())
        {
            if (configJson.Get(key).GetString() == null || configJson.Get(key).GetString() == string.Empty)
            {
                return;
            }
            var splites = configJson.Get(key).GetString().Split('-');
            for (int i = 0; i < splites.Length; ++i)
            {
                valueList.Add(int.Parse(splites[i]));
            }
        }
        else if (defaultArray != null)
        {
            valueList.AddRange(defaultArray);
        }
    }

    /// <summary>
    /// This and the getters below wrap GetArrayValue around one list each. Each passes a count as
    /// the index, so costs rise per use and then hold at the last configured tier.
    /// </summary>
    public static int GetBuyArenaMoney(int buyCount)
    {
        return GetArrayValue(BuyArenaCountMoneys, buyCount);
    }

    public static int GetArenaRecoverCost(int count)
    {
        return GetArrayValue(ArenaRecoverCost, count);
    }

    public static int GetDeltaNumOfExchangeDiamond(int exchangeCount)
    {
        return GetArrayValue(DeltaNumOfExchangeDiamonds, exchangeCount);
    }

    public static int GetSpeedUpOfPillageDiamond(int speedUpCount)
    {
        return GetArrayValue(CostMoneySpeedUpOfPillages, speedUpCount);
    }

    public static int GetCoinNumOfPillageSearch(int searchUpCount)
    {
        return GetArrayValue(CoinNumOfPillageSearch, searchUpCount);
    }

    public static int GetSailorTokenSwitchDiamod(int switchCount)
    {
        return GetArrayValue(SailorTokenSwitchDiamods, switchCount);
    }

    public static int GetSailorTokenSwitchCoin(int switchCount)
    {
        return GetArrayValue(SailorTokenSwitchCoins, switchCount);
    }

    public static int GetSailorTokenSwitchArray1Star(int switchCount)
    {
        return GetArrayValue(SailorTokenSwitchCoinArray1Star, switchCount);
    }

    public static int GetSailorTokenSwitchArray2Star(int switchCount)
    {
        return GetArrayValue(SailorTokenSwitchCoinArray2Star, switchCount);
    }

    public static int GetSailorTokenSwitchArray3Star(int switchCount)
    {
        return GetArrayValue(SailorTokenSwitchCoinArray3Star, switchCount);
    }

    public static int GetStoreRefreshDiamod(int switchCount)
    {
        return GetArrayValue(MoneyOfRefreshStore, switchCount);
    }

    public static int GetPillageShieldTime(int switchCount)
    {
        return GetArrayValue(PillageShieldTimes, switchCount);
    }

    /// <summary>
    /// Clamps any index at or past the end to the last element: with {10, 20, 30}, index 1 gives 20
    /// and index 7 gives 30. The list must hold at least one value, and a negative index is not
    /// clamped, so it throws.
    /// </summary>
    public static int GetArrayValue(List<int> values, int index)
    {
        if (index >= values.Count)
        {
            return values[values.Count - 1];
        }
        return values[index];
    }

    public static bool ShouldAppRate(int level)
    {
        // Linear scan for an exact match; a level between two listed levels returns false.
        // AppRateLevels must have been loaded.
        for (int i = 0; i < AppRateLevels.Length; ++i)
        {
            if (AppRateLevels[i] == level)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Builds a new object instead of changing the input. Each pair's value is taken with
    /// GetString, so every flat entry is a string that the later GetInt, GetFloat and
    /// comma-splitting calls have to interpret.
    /// </summary>
    public static JsonValue ToFlatJson(JsonValue configs)
    {
        JsonValue root = new JsonValue();
        for (int i = 0; i < configs.GetLength(); ++i)
        {
            JsonValue one = configs.Get(i);
            root.Add(one.Get("key").GetString(), one.Get("value").GetString());
        }
        return root;
    }
    public static int GetStarResetMoney(int Count)
    {
        // With the default costs, count 0 gives 10, and any count of 4 or more gives 50.
        return GetArrayValue(CostOfBuyStarCount, Count);
    }

    public static int GetResetMaxCount(int vip)
    {
        // The VIP level is used as the index. With the defaults, VIP 3 gives 1, VIP 12 gives 2,
        // and VIP 20 clamps to the last entry, 2.
        return GetArrayValue(BattleStarVIPLevelBuyCount, vip);
    }

    public static int GetEliteStorys(int index)
    {
        // With the defaults {4, 9, 14, 18, 25, 30, 32}, index 2 gives 14, and any index of 6 or
        // more gives 32.
        return GetArrayValue(EliteStorys, index);
    }

    public static bool GetGuideLevel(int level)
    {
        // Exact-match scan like ShouldAppRate. GuideLevel must have been loaded from guideLevel
        // before this is called.
        for (int i = 0; i < GuideLevel.Length; ++i)
        {
            if (GuideLevel[i] == level)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 进阶开放
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static bool GetPromotionLevel(int level)
    {
        // Open from promotionLevel upward: with 15, level 14 gives false, while 15 and 20 give
        // true.
        if (level < promotionLevel)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 进阶开放
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static bool GetPromotionLevelInStory(int level)
    {
        // Unlike GetPromotionLevel, this is true only at exactly promotionLevel: with 15, level 16
        // returns false.
        if (level == promotionLevel)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取进阶结束时间
    /// </summary>
    /// <returns></returns>
    public static long GetPromotionTime()
    {
        // Adds promotionTime hours, converted to seconds, to the player's stored promotion time.
        // With 12 hours that adds 43200.
        return PlayerInfo.GetInstance().GetPromotionTime() + promotionTime * 3600L;
    }

    public static int GetMilitaryOpenLevel(int index)
    {
        return GetArrayValue(MilitaryOpenLevel, index);
    }

    public static List<int> GetMilitaryOpenLevelList()
    {
        // This and the list getters below return the live list rather than a copy. Callers see
        // later reloads, and any change they make alters the shared configuration.
        return MilitaryOpenLevel;
    }

    public static List<int> GetTimeRangeOfBreakfastList()
    {
        return TimeRangeOfBreakfast;
    }

    public static List<int> GetTimeRangeOfLunchList()
    {
        return TimeRangeOfLunch;
    }

    public static List<int> GetTimeRangeOfDinnerList()
    {
        return TimeRangeOfDinner;
    }

    public static List<int> GetStarRateOfBattleStoryList()
    {
        return StarRateOfBattleStory;
    }

    public static int GetHalloweenBuyCost(KnapsackType type)
    {
        int cost = 0;
        // Only the three candy types have a cost here; any other KnapsackType returns 0.
        switch(type)
        {
            case KnapsackType.HalloweenFamily:
                {
                    cost = buyHalloweenCandyCost_701;
                }
                break;
            case KnapsackType.HalloweenFriendship:
                {
                    cost = buyHalloweenCandyCost_702;
                }
                break;
            case KnapsackType.HalloweenLove:
                {
                    cost = buyHalloweenCandyCost_703;
                }
                break;
            default:break;
        }
        return cost;
    }

    public static PetTrain GetPetTrain(int index)
    {
        // No clamping here. The index must lie within 0 to GetPetTrainCount() minus 1, or the List
        // indexer throws.
        return petTrains_[index];
    }

    public static int GetPetTrainCount()
    {
        return petTrains_.Count;
    }

    public static int GetOccupyStorys(int index)
    {
        // Clamps like the other GetArrayValue getters: with the default maps, index 4 or more
        // gives 32.
        return GetArrayValue(OccupyStorys, index);
    }
}
