/// <summary>
/// Skill type names plus keys naming skill fields; SkillInfoKey counts implicitly from id at 0 to
/// desc at 25.
/// </summary>
public enum SkillType
{
    normal,
    main,
    nullnow,
}

public enum SkillInfoKey
{
    id = 0,
    level,
    name,
    pro,
    baseAttackRatio,
    useLimitCount,
    costPower,
    buffTurnsCount,
    buffPro,
    data,
    isAttack,
    skillType,
    purgeType,
    castTarget,
    castTime,
    buffType,
    skillCategory,//主动技能

    /// <summary>
    /// Priority is 17, so inserting a member above it shifts this value.
    /// </summary>
    priority,//优先级
    skillHpRate,
    skillPowerRate,
    buffAddValue,
    buffAddRate,
    buffTurnPowerRate,
    buffTurnHpRate,
    useCD,
    desc,

}
