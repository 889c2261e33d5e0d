/*
 * Declares enums and three interfaces for battle, cabin, crew, shop, guide and tournament state,
 * with no logic. Many enums number implicitly from 0, so declaration order fixes their values, and
 * several give one value two names. ITBEventReceiver, ITBAIStrategy and ITBSkillPlayer each
 * declare a single method. Receiving events, running a strategy and supplying a speed rate are
 * left to their implementers.
 */
using UnityEngine;
using System;


public enum AbilityInfoType
{
    storyEnemy = 0,
    player = 1,
    robPlayer = 2,
    other = 3,
}

public enum ArmamentQuality
{
    White = 1,
    Green = 2,
    Blue = 3,
    Purple = 4,
    Gold = 5,
}

/// <summary>
/// hurt is 0, and normal is an alias of it, so a tip set to normal is the same value as hurt.
/// </summary>
public enum BattleTipType
{
    hurt,
    heal,
    crit,
    dodge,
    normal = hurt,
}
//记录船体状态
public enum CabinState
{
    closed,
    reset,
    building,
    working,
    upgrading,
}

public enum CabinType
{
    bigBusiness,
    business,
    military
}

public enum Dir
{
    forward,
    back,
    right,
    left
}

//时段
public enum FoodStatus
{
    /// <summary>
    /// Each Show value is the negation of its meal: ShowBreakfast −3 pairs with Breackfast 3,
    /// ShowDinner −2 with Dinner 2 and ShowLunch −1 with Lunch 1. None 0 sits between the two
    /// halves.
    /// </summary>
    ShowBreakfast = -3,
    ShowDinner = -2,
    ShowLunch = -1,
    None = 0,
    Lunch = 1,
    Dinner = 2,
    Breackfast = 3
}

//装备类型
public enum EquipType
{
    /// <summary>
    /// Values are implicit, from body 0 to stern 5, so inserting a member shifts every value after
    /// it.
    /// </summary>
    body,
    cannon,
    sail,
    flag,
    statue,
    stern
}

public enum EngType
{
    Food = 1,
    Bell = 2,
}

public enum BindType
{
    None = 0,
    SytaLia = 1,
    Galrotra = 2,
}

public enum ChatType
{
    None = 0,
    World = 1,
    Society = 2,
    System = 3,
    PrivateChat = 4,
}

//船员技能
public enum BattleSkillID
{
    Normal = 0,//普通攻击
    //以下是主动技
    Vampire = 101,//吸血
    Ambush = 102,//伏击
    TimeBomb = 103,//定时炸弹
    FireBall = 104,//火球
    HolyLight = 105,//桑塔露奇亚
    ChainGun = 106,//武装连射
    Desperate = 107,//孤注一掷
    Sacrifice = 108,//牺牲
    Sulfuric = 109,//硫酸
    Burn = 110,//点燃
    Silence = 111,//沉默
    Curse = 112,//诅咒
    IronWall = 113,//铁壁
    Invincible = 114,//无敌
    Rain = 115,//降雨
    FireShield = 116,//获得火焰盾
    Net = 117,//滑轮组
    FightSong = 118,//战歌
    Roar = 119,//咆哮在
    Petro = 120,//石化
    Rage = 121,//暴怒
    Stand = 122,//站立
    Wake = 123,//苏醒
    ShieldAttack = 124,//超强冲击
    //被动技
    Vortex = 201,//漩涡
    //触发技
    CounterAttack = 202,//反击
    Guard = 203,//守护
    Encourage = 204,//鼓舞
    Anger = 205,//怒气
    Purge = 206,//净化
    Revive = 207,//复活
    Revenge = 208,//复仇
    Fever = 209,  //狂热	
    ICU = 211,    //重症监护室
    Lighting = 212, //落雷
}

public enum BarBuyType
{
    CoinSingle = 1,
    DiamonSingle = 2,
    DiamonTen = 3,
}
//船员吧货币类型
public enum BarMoneyType
{
    Coin = 1,
    DiamonS = 2,
}
public enum ActionType
{
    BuildFirstMilitary=36,
    BuildLibrary=42,
    GetMainReward1=63,
    BuildBar=71,
    BarBuy=75,
    MitilaryUpgrade=125,
    GetMainReward2=151,
    SailorUpgrade =162 ,
    SailorTrain = 165,
}

public enum BGState
{
    None,
    All,
    Left,
    Right
}

public enum CrystalType
{
    None=0,
    Attack=1,
    Armor=2,
    Hp=3,
    Motion=4,
    Crit=5,
    Tenacity=6,
    Dodge=7,
    Hit=8,
}
public enum BattleSkillCastTime
{
    Preload = 0,//预置
    PreAttack = 1,//攻击前(加buff)
    Attack = 2,//攻击(放技能)
    PostAttack = 3,//攻击后
    PostDefend = 4,//防御后
    PreDefend = 5,//防御前
    Dead = 6,//死亡
    MainSkill = 7,//主动
    NullNow = 8,//除了特殊情况外技能不放
}
public enum BattleSkillCategory
{
    no = 0,
    fire = 1,
    water = 2,
    recovery = 3,
}


public enum Attr
{
	/// <summary>
	/// Hp is 0 here but 3 in CrystalType, which also adds Motion. The two enums list the same stats
	/// in different orders, so their integers do not correspond.
	/// </summary>
	Hp =0,
    Attack = 1,
    Armor = 2,
	Crit = 3,
	Tenacity = 4,
    Dodge = 5,
	Hit = 6
}

public enum FriendSocialLogType
{
    helpTA = 1,
    buy = 2,
    steal = 3,
    like = 4,
    time = 5,
}
public enum BattleBuffType
{
    None,
    Buff,
    BuffEffect,
    TurnPlay,
    InVisibleBuff,
}
public enum Language
{
    ZH = 1,
    TW = 2,
    R2_EN = 3,
    GV_EN=4,
    RU=5,
    TR=6,
    FR=7,
    DE=8,
    TH=9,
    PT = 10,
    ES = 11,
}
[System.Serializable]
public enum DivineMapNodeType
{
    fight,
    locked,
    cleared,
}

public enum FishSceneType
{
    Coin = 1,
    Material =2,
}
[System.Serializable]
public enum EffectMountID
{
    null_key = 0,
    root = 1,
    head=2,
    body=3,
    leftHand = 4,
    rightHand = 5,
    bullet1=6,
    bullet2=7
}

/// <summary>
/// Attack and Defend are aliases of Negative (0) and Positive (1), and Eternal is 2.
/// </summary>
public enum BattleBuffPurgeType
{
    Negative,
    Positive,
    Eternal,
    Attack = Negative,
    Defend = Positive,
}

public enum HelpSkipType
{
    BuyPP = 1,
    DailyFish = 2,
    Rob = 3,
    DailyTreasure = 4,
    DailySailorToken = 5,
    Maze = 6,
    DailyCasino = 7,
    EndlessSea = 8,
    DailyArena = 9
}

public enum GuideTouchType
{
    Click=0,
    Drag=1,
}
public enum GuideType
{
    Normal=0,
    MainTask=1,
    ArenaPre=2,
    Arena=3,
    Armament=4,
    SendShip=5,
    /// <summary>
    /// Event aliases Normal, so both are 0.
    /// </summary>
    Event = Normal,
}

public interface ITBEventReceiver
{
    void DoReceive(TBLogicEvent drEvent);
}
/// <summary>
/// Apart from Stage_apply 0, values halve as the bracket advances: 16, 8, 4, 2, 1. Each Into value
/// equals the second number in its name, for example Stage_16Into8 is 8. Later stages therefore
/// have smaller values.
/// </summary>
public enum BudoStage
{
    Stage_apply = 0,
    Stage_qualifier = 16,
    Stage_16Into8 = 8,
    Stage_8Into4 = 4,
    Stage_4Into2 = 2,
    Stage_2Into1 = 1
}
public enum BudoRewardOpe
{
    bet=1,
    rise=2,
    box=3,
}

/// <summary>
/// Uses the same numbers as BudoStage, stage for stage.
/// </summary>
public enum GVGStage
{
    Stage_apply = 0,
    Stage_qualifier = 16,
    Stage_16Into8 = 8,
    Stage_8Into4 = 4,
    Stage_4Into2 = 2,
    Stage_2Into1 = 1
}

[System.Serializable]
public enum GvgStateType
{

    /// <summary>
    /// blank −1 sits below close 0, and the remaining values skip around (2, 6, 7, 8, 100), so they
    /// cannot serve as array indices.
    /// </summary>
    blank=-1,
    close = 0,
    apply = 2,
    game = 6,
    over=7,
    leve_over = 8,
    cancel = 100
}

public interface ITBAIStrategy
{
    void Execute();
}


public interface ITBSkillPlayer
{
    float GetSpeedRate();
}
/// <summary>
/// Both is 0, so default(BattleCastTarget) means both sides.
/// </summary>
public enum BattleCastTarget
{
    Both,
    Enemy,
    Self,
}
