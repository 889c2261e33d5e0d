/*
 * Attack skill that heals its owner by a per-mille share of the damage its attack dealt, and
 * attaches the heal to the cast event as an "absorb" extra.
 */
using MiniJson;
using UnityEngine;

public class TBVampireSkill : TBLogicSkill//自身回血技能 吸血
{
    public TBVampireSkill(SkillInfo skillInfo, TBLogicAgent owner)
        : base(skillInfo, owner)
    {
    }

    protected override void CastImpl(TBLogicAgent target)
    {
        owner_.Attack(this, target);
        TBEventGroup eventGroup = battle_.GetEventGroup();
        TBSkillEvent curSkillEvent = eventGroup.GetCastEvent();
        int hpOffset = curSkillEvent.GetHpOffset();
        // There is no heal when the hit left hp unchanged or raised it.
        if (hpOffset>=0)
        {
            return;
        }
        int absorbRate = skillInfo_.GetPropInt("absorbRate");
        // E.g. an offset of -400 with absorbRate 250 heals 100.
        int hpAdd =  -hpOffset * absorbRate / 1000;
        int eventHpOffset = owner_.AddHp(hpAdd);
        TBSkillEvent absobEvent = new TBSkillEvent(curSkillEvent);
        absobEvent.SetTarget(owner_.GetId());
        absobEvent.SetHpOffset(eventHpOffset);
        curSkillEvent.AddExtra("absorb", absobEvent);
    }
}
