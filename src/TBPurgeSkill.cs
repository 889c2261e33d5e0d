/*
 * Skill that removes one positive buff picked at random from the two agents. IsAvailable refills
 * buffs_ with the enemy's and the owner's positive buffs, sorts them, and reports whether any
 * exist. CastImpl picks from that list, so it needs an IsAvailable call that found buffs just
 * before it.
 */
using System;
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

public class TBPurgeSkill : TBLogicSkill
{
    private List<TBLogicBuff> buffs_ = new List<TBLogicBuff>();//可驱散buffs

    public TBPurgeSkill(SkillInfo skillInfo, TBLogicAgent owner)
        : base(skillInfo, owner)
    {
    }

    public override bool IsAvailable()
    {
        if (!CheckEnable())
        {
            return false;
        }
        buffs_.Clear();
        TBLogicAgent enemy = owner_.GetBattle().GetTargetAgent(owner_);
        List<TBLogicBuff> enemyBuffs = enemy.GetPositiveBuff(true);
        List<TBLogicBuff> ownBuffs = owner_.GetPositiveBuff(false);
        buffs_.AddRange(enemyBuffs);
        buffs_.AddRange(ownBuffs);
        // Sorting uses TBLogicBuff's default comparison, which fixes the order that the random
        // index maps into.
        buffs_.Sort();
        if (buffs_.Count > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    protected override void CastImpl(TBLogicAgent target)
    {
        double randVal = TBBattleRandGenerator.GetInstance().GetRanValue();
        int count = buffs_.Count;
        // The random value is scaled by the count to choose an index. The event targets the buff's
        // owner, which may be either agent.
        int index = HTUtility.DoubleToInt(randVal * count ,count );
        TBLogicBuff buff = buffs_[index];
        TBSkillEvent curSkillEvent = new TBSkillEvent(owner_.GetId(), TBEventType.skill, skillInfo_);
        curSkillEvent.SetTarget(buff.GetOwner().GetId());
        battle_.AddEvent(curSkillEvent);
        Debug.Log("remove "+buff.GetSkillId());
        buff.Disappear();
    }
}
