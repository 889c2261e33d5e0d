/// <summary>
/// 战斗技能事件类型
/// </summary>
public enum TBEventType
{
    /// <summary>
    /// Implicit values from 0 in the order listed.
    /// </summary>
    skill,
    buffMount, //添加buff事件
    buffPlay, //buff执行事件
    buffUnmount, //buff删除事件
    postDefend, //受到攻击后 buff发动事件
    die,
    skillCast,
}

/// <summary>
/// 战斗技能施放条件
/// </summary>
public enum TBSkillItemCastCondition
{
    /// <summary>
    /// normal is 0 and so is the default condition.
    /// </summary>
    normal, //真实伤害
    castWhenDodge, //回避后发动
    castWhenCrit, //必杀时发动
    castWhenNormal = normal,
}

/// <summary>
/// 战斗Anim触发器
/// </summary>
public enum TBBattleAnimTrigger
{
    attack,
    run,
    die,
    victory,
    attacked,
    stand,
    skill1,
    skill2,
    skill3,
    enemyAttack,
    underattack
}

public enum TBBattleResult
{
    /// <summary>
    /// Not in number order: lose is 1 and win 2; normal is -1, below init at 0.
    /// </summary>
    init = 0,
    win = 2,
    lose = 1,
    tied = 3,
    normal = -1,

}
