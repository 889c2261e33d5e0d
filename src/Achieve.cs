using UnityEngine;

/// <summary>
/// Implemented by pages that can be opened with a single parameterless call.
/// </summary>
public interface BaseCustomPage
{
    void OpenPage();
}
//成就任务类型
public enum AchieveTaskType
{
    /// <summary>
    /// Numbers are sparse and not in declaration order (Level is 7, ArtifactEnchantCount is 86), so
    /// don't loop over a range or treat the largest value plus one as free. AchieveType has the
    /// same 35 names under different numbers: Toll is 18 here and 2 there. Convert between them by
    /// name, e.g. Enum.Parse(typeof(AchieveType), task.ToString()), not by casting.
    /// </summary>
    Level = 7,//船长等级
    Invalid = 0,//无

    /// <summary>
    ///累计己方船舱值达到10000
    /// </summary>
    ShipCabinMax = 4,
    /// <summary>
    ///战船的最大抢夺金币
    /// </summary>
    WarShipMax = 17,
    /// <summary>
    ///累计获得关税达到500
    /// </summary>
    Toll = 18,
    /// <summary>
    ///在一键梭哈中抽中5个金宝箱
    /// </summary>
    TreasureChest = 19,
    /// <summary>
    ///在一键梭哈中累计10000点鱼雷获得点
    /// </summary>
    FloatingBox = 20,
    /// <summary>
    ///角斗场累计胜利达到200场
    /// </summary>
    LocksLike = 21,
    /// <summary>
    ///竞技场累计胜利达到300场
    /// </summary>
    ArenaWin = 25,
    /// <summary>
    ///累计打碎100个金币箱子
    /// </summary>
    GoldBox = 8,
    /// <summary>
    ///累计使用钻石100个
    /// </summary>
    BuyDiamond = 23,
    /// <summary>
    ///击败生物类战船100艘
    /// </summary>
    BattleWin = 24,
    /// <summary>
    ///类水晶获得累计达到20
    /// </summary>
    SparLevel = 26,
    /// <summary>
    ///类战船枪炮累计获得30门
    /// </summary>
    SyntheticSpar = 27,
    /// <summary>
    ///降落船员船票累计获得20张
    /// </summary>
    DropSailor = 29,
    /// <summary>
    ///船员酒馆累计刷新40次
    /// </summary>
    RefreshSailor = 30,
    /// <summary>
    /// 船员酒馆累计招募100名船员
    /// </summary>
    HavaSailor = 31,
    /// <summary>
    /// 累计拥有10个达到10级的技能
    /// </summary>
    TenLevelSkill = 34,
    /// <summary>
    ///使用船员锻炼馆抽卡累计获得30次
    /// </summary>
    TrainSailorCount = 33,
    /// <summary>
    ///累计造成多少金币的恢复复仇之心的型型造成提升
    /// </summary>
    RevengeMax = 36,
    /// <summary>
    ///单次复仇达到多少的提升
    /// </summary>
    MaxCoinOfSingleRevenge = 35,
    /// <summary>
    ///累计击败自己的商团船只10次
    /// </summary>
    BeatByBusinessShip = 38,
    /// <summary>
    ///累计获得强化升级成功2次
    /// </summary>
    StrengthenSuccess = 37,
    /// <summary>
    ///将其中一件炮装备强化达到5级
    /// </summary>
    MaxLevelOfArmament = 41,
    /// <summary>
    ///挑战藏宝图失败20次
    /// </summary>
    TreasureHuntFail = 39,
    /// <summary>
    ///钓鱼活动获得分数1000
    /// </summary>
    FishScore = 11,
    /// <summary>
    ///获得船舱技能buff效果3次
    /// </summary>
    SocietyUpgradeBuffCount = 64,
    /// <summary>
    ///一次性购买30件商品
    /// </summary>
    BuyGoodsCount = 10,
    /// <summary>
    ///一次性拥有3个战船宠物
    /// </summary>
    ThreeStarPet = 42,
    /// <summary>
    ///海盗王活动仓库累计获得1000单位金币或材料
    /// </summary>
    PirateKing = 43,
    /// <summary>
    ///完成迷宫活动30次
    /// </summary>
    FinishMaze = 44,
    /// <summary>
    ///累计分解20件炮装备
    /// </summary>
    DecomposeCount = 45,
    /// <summary>
    ///累计解炼20件金色炮装备
    /// </summary>
    DisdecomposeCount = 46,
    /// <summary>
    ///赌场活动单次游戏获得的分数超过1000
    /// </summary>
    MaxScoreOfSingleGambl = 47,
    /// <summary>
    ///附魔水晶附魔300次
    /// </summary>
    ArtifactEnchantCount = 86,
}
//成就类型
public enum AchieveType
{
    /// <summary>
    /// Runs without gaps from 0 to 34, one value per name in AchieveTaskType. Casting a value
    /// straight across lands on a different achievement: 7 is BuyDiamond here but Level in
    /// AchieveTaskType.
    /// </summary>
    Invalid = 0,
    Level = 1,
    Toll = 2,//累计获得的关税
    TreasureChest = 3,//一键梭哈中抽中的宝箱
    FloatingBox = 4,//一键梭哈中累计获得鱼雷
    LocksLike = 5,//角斗场
    ShipCabinMax = 6,//船舱值
    BuyDiamond = 7,
    BattleWin = 8,
    SparLevel = 9,
    SyntheticSpar = 10,
    DropSailor = 11,
    RefreshSailor = 12,
    HavaSailor = 13,
    TenLevelSkill = 14,
    TrainSailorCount = 15,
    RevengeMax = 16,
    MaxCoinOfSingleRevenge = 17,
    BeatByBusinessShip = 18,
    StrengthenSuccess = 19,
    MaxLevelOfArmament = 20,
    ArenaWin = 21,
    FishScore = 22,
    SocietyUpgradeBuffCount = 23,
    TreasureHuntFail = 24,
    GoldBox = 25,
    WarShipMax = 26,
    BuyGoodsCount = 27,
    ThreeStarPet = 28,
    PirateKing = 29,
	FinishMaze = 30,
    DecomposeCount = 31,
    DisdecomposeCount = 32,
    MaxScoreOfSingleGambl = 33,
    ArtifactEnchantCount = 34,
}
