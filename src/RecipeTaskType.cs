/// <summary>
/// Value 7 is skipped on purpose, so numbers jump from CabinLvMax 6 to GoldBoxNum 8.
/// </summary>
public enum RecipeTaskType
{
    CoinCapacity = 1,//金币上限
    SailorNums = 2,//船员数量
    SkillLvMax = 3,//技能等级
    LikeCount = 4,//点赞数
    EquipStrongerLvMax = 5,//装备强化等级
    CabinLvMax = 6,//船舱等级
    GoldBoxNum = 8,//黄金宝箱数量
    PlayFish = 9,//累计钓鱼
    StoreBuy = 10,//商城购买
    FishCoinMax = 11,//钓鱼资金
    SlotExchangeCountMax = 12,//次元兑换
    RobCount = 13,//累计掠夺
    EliteCount = 14,//累计精英副本
    PetTotalStars = 15,//宠物星级累计
    PetLvMax = 16,//宠物最高等级
    WarShipLvMax = 17,//战船最高等级
    BuyStoreItem = StoreBuy,
    TASK_SAILOR_EMPLOY_COUNT = SailorNums,
}
