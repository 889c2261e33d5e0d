/// <summary>
/// 任务类型
/// </summary>
public enum TaskType
{
    /// <summary>
	/// 无效
	/// </summary>
	Invalid = 0,
    /// <summary>
    /// 领取等级奖励
    /// </summary>
    Level = 1,
    /// <summary>
    /// 完成所有副本普通难度通关
    /// </summary>
    Transcript = 2,
    /// <summary>
    /// 船舱数量达到x
    /// </summary>
    CabinCount= 3,
    /// <summary>
    /// 当个船舱等级达到x
    /// </summary>
    CabinLevel = 4,
    /// <summary>
    /// 竞技场累计胜利x
    /// </summary>
    ArenaWinCount = 5,
    /// <summary>
    /// 单个技能等级达到x
    /// </summary>
    SkillLevel = 6,
    /// <summary>
    /// 招募x个船员
    /// </summary>
    SailorCount = 7,
    /// <summary>
    /// 船员总获取level达到x
    /// </summary>
    SailorAllStar = 8,
    /// <summary>
    /// 玩家贵族等级达到x
    /// </summary>
    NobilityLevel = 9,
    /// <summary>
    /// 首领挑战令等级达到x
    /// </summary>
    RewardTokenLevel = 10,

    /// <summary>
    /// 新手登录
    /// </summary>
    NewbieLoginReward = 1001,
    /// <summary>
    /// 累计签到
    /// </summary>
    TotalSignInReward = 1002,
    /// <summary>
    /// 首次充值
    /// </summary>
    FirstPayReward = 1003,//领取任务奖励次数1，每日只显示第一条
    /// <summary>
    /// 向服务器同步宝箱解密信息
    /// </summary>
    RegisterUcubeReward = 1004,

    // 日常任务，根据日常领取次数判定任务奖励次数，重置时间：0点
    /// <summary>
    /// 获取x个金币（普通or精英   获取都算）
    /// </summary>
    DailyCoin = 100001,//领取任务奖励次数1，每日只显示第一条
    /// <summary>
    /// 获取x个点券（普通or精英   获取都算）
    /// </summary>
    DailyMoney = 100002,//领取任务奖励次数1，每日只显示第一条
    /// <summary>
    /// 完成x次体力副本（普通or精英   获取都算）
    /// </summary>
    DailyPhysicalPower = 100003,//领取任务奖励次数1，每日只显示第一条
    /// <summary>
    /// 完成x次每日签到
    /// </summary>
    DailySignIn = 100004,//领取任务奖励次数1，每日只显示第一条
    ContinuitySignInEnd = DailySignIn,
    /// <summary>
    /// 完成x局竞技场（PVP、PK都算）
    /// </summary>
    DailyArenaCount = 100005,//领取任务奖励次数5
    /// <summary>
    /// 每次开启贵族宝箱，完成，累加
    /// </summary>
    DailyNobility = 200001,//领取任务奖励次数10
    /// <summary>
    /// 使用VIP点券购买物品，每获取1次VIP点券算一个任务次数
    /// </summary>
    DailyVipMoney = 200002,//领取任务奖励次数10
    /// <summary>
    /// 每获得一个贵族声望，完成累加，累计获得个贵族声望点
    /// </summary>
    DailyNobilityPp = 200003,//领取任务奖励次数10
    /// <summary>
    /// 每次通过脸谱邀请新玩家（玩家数量大于等于1个），算一个等级，累计邀请x个玩家
    /// </summary>
    DailyFBInvite = 200004,//领取任务奖励次数1
}
