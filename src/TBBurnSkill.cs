/*
 * Skill whose buff step shifts the target's power by a per-mille share of that power and records
 * the applied change on the cast event.
 */
using MiniJson;
using UnityEngine;

public class TBBurnSkill : TBLogicSkill
{
    private int burnPowerRate_;//燃烧能量百分比
    
    public TBBurnSkill(SkillInfo skillInfo, TBLogicAgent owner):base(skillInfo, owner)
    {
        burnPowerRate_ = skillInfo_.GetPropInt(SkillInfoKey.skillPowerRate.ToString());
    }

    protected override void CastBuff(TBLogicAgent target)
    {
        TBSkillEvent curEvent = battle_.GetEventGroup().GetCastEvent();
        // E.g. power 400 and rate 250 give 400*250/1000 = 100.
        int addPower = target.GetPower() * burnPowerRate_ / 1000;
        int powerOffset = target.AddPower(addPower);
        curEvent.SetPowerOffset(powerOffset);
    }
}
