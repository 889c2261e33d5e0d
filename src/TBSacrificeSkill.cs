/*
 * Skill that moves hp from owner to target: the target gains a per-mille share of the owner's max
 * hp and the owner loses the same amount. The owner's own offset travels as a "self" extra on the
 * target's event, which goes through target.OnGuard before being added to the battle.
 */
using MiniJson;
using UnityEngine;

public class TBSacrificeSkill : TBLogicSkill
{
    public TBSacrificeSkill(SkillInfo skillInfo, TBLogicAgent owner)
        : base(skillInfo, owner)
    {
    }

    protected override void CastImpl(TBLogicAgent target)
    {
        int hpRate = skillInfo_.GetPropInt(SkillInfoKey.skillHpRate.ToString());
        int hpAdd = owner_.GetHpMax() * hpRate / 1000;
        int targetHpOffset = target.AddHp(hpAdd);
        //给目标回血
        TBSkillEvent curSkillEvent = new TBSkillEvent(owner_.GetId(), TBEventType.skill, skillInfo_);
        curSkillEvent.SetTarget(target.GetId());
        curSkillEvent.SetHpOffset(targetHpOffset);
        target.OnGuard(curSkillEvent);
        //自己扣血
        int selfHpOffset = owner_.AddHp(-hpAdd);
        TBSkillEvent selfSkillEvent = new TBSkillEvent(owner_.GetId(), TBEventType.skill, skillInfo_);
        selfSkillEvent.SetTarget(owner_.GetId());
        selfSkillEvent.SetHpOffset(selfHpOffset);
        curSkillEvent.AddExtra("self", selfSkillEvent);
        battle_.AddEvent(curSkillEvent);
    }
}
