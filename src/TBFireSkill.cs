/*
 * Skill whose buffs are mounted only when neither the target nor the owner carries an active Rain
 * buff; otherwise its buff step does nothing. When there is no Rain, mounting follows the base
 * rule: on the enemy, on the owner, or on both, depending on the cast target type.
 */
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

public class TBFireSkill : TBLogicSkill
{
    public TBFireSkill(SkillInfo skillInfo, TBLogicAgent owner)
        : base(skillInfo, owner)
    {
    }

    protected override void CastBuff(TBLogicAgent target)
    {
        List<TBLogicBuff> buffList = target.GetBuffList();
        List<TBLogicBuff> buffList1 = owner_.GetBuffList();
        if(!IsBuff())
        {
            return;
        }
        BattleCastTarget targetType = GetCastTarget();
        if (!Find(buffList, BattleSkillID.Rain) && !Find(buffList1,BattleSkillID.Rain))//没有下雨
        {
            if (targetType == BattleCastTarget.Enemy)
            {
                BuffMount(owner_, target);
            }
            else if (targetType == BattleCastTarget.Self)
            {
                BuffMount(owner_, owner_);
            }
            else if (targetType == BattleCastTarget.Both)
            {
                BuffMount(owner_, target);
                BuffMount(owner_, owner_);
            }
            
        }
    }

    /// <summary>
    /// Returns true if a buff in the list that has not been removed came from the given skill id.
    /// Removed buffs are skipped, so a Rain buff that has been dispelled no longer blocks.
    /// </summary>
    private bool Find(List<TBLogicBuff> buffList,BattleSkillID id)//检索是否有buff
    {
        foreach (var buff in buffList)
        {
            if (buff.IsRemoved())
                continue;
            if(buff.GetSkillId()==(int)id)
            {
                return true;
            }
        }
        return false;
    }
}
