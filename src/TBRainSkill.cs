/*
 * Skill that mounts its buffs as usual, then makes every fire-category buff still active on the
 * target or the owner disappear; this is what lets Rain clear fire effects. The two agents' lists
 * are combined into a new list before the loop.
 */
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

public class TBRainSkill : TBLogicSkill
{
    public TBRainSkill(SkillInfo skillInfo, TBLogicAgent owner)
        : base(skillInfo, owner)
    {
    }

    protected override void CastBuff(TBLogicAgent target)
    {
        base.CastBuff(target);
        List<TBLogicBuff> buffList = target.GetBuffList();
        List<TBLogicBuff> buffList1 = owner_.GetBuffList();
        List<TBLogicBuff> allBuffList = new List<TBLogicBuff>();
        allBuffList.AddRange(buffList);
        allBuffList.AddRange(buffList1);
        BJDebug.Log("rain now ");
        foreach (var buff in allBuffList)
        {   
            if (buff.IsRemoved())
                continue;
            if(buff.GetSkill().GetSkillInfo().GetSkillCategory() == BattleSkillCategory.fire)
            {
                buff.Disappear();
            }
        }
    }
}
