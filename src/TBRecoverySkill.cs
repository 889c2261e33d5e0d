/*
 * Two self-healing skills. The recovery skill restores per-mille shares of the owner's max hp and
 * max power, both multiplied by an active Curse buff's recover rate, and reports the applied
 * offsets in one event. The revive skill first lifts hp that is below zero, then adds a per-mille
 * share of max hp.
 */
using System;
using MiniJson;
using UnityEngine;

public class TBRecoverySkill : TBLogicSkill
{
    public TBRecoverySkill(SkillInfo skillInfo, TBLogicAgent owner)
        : base(skillInfo, owner)
    {
    }

    protected override void CastImpl(TBLogicAgent target)
    {
        TBLogicBuff curseBuff = owner_.GetBuff((int)BattleSkillID.Curse);//减益buff
        // A factor of 1 means there is no Curse, so the full amount is restored.
        double recoverRate = 1;
        if(curseBuff != null)
        {
            recoverRate = (curseBuff as TBCurseBuff).GetRecoverRate();
        }
        int hpRate = skillInfo_.GetValueData().Get(SkillInfoKey.skillHpRate.ToString()).GetInt();
        // E.g. max hp 2000, rate 150 and recover rate 0.5 give 2000*150/1000 = 300, then 150
        // restored. The per-mille step truncates before the rate applies.
        int hpAdd = owner_.GetHpMax() * hpRate / 1000;
        double hpTotalValue = hpAdd * recoverRate;
        // Rounding to 3 decimals and then casting to int truncates, so 150.7 still gives 150.
        int hpOffset = owner_.AddHp( (int)Math.Round(hpTotalValue,3) );//回血量
        
        int powerRate = skillInfo_.GetValueData().Get(SkillInfoKey.skillPowerRate.ToString()).GetInt();
        int powerAdd = owner_.GetPowerMax() * powerRate / 1000;
        double powerTotalValue = powerAdd * recoverRate;
        int powerOffset = owner_.AddPower((int)Math.Round(powerTotalValue, 3));//回能量
        TBSkillEvent curSkillEvent = new TBSkillEvent(owner_.GetId(),TBEventType.skill ,skillInfo_);
        curSkillEvent.SetTarget(owner_.GetId());
        curSkillEvent.SetHpOffset(hpOffset);
        curSkillEvent.SetPowerOffset(powerOffset);
        battle_.AddEvent(curSkillEvent);
    }

    
}

public class TBReviveSkill : TBLogicSkill
{
    private int hpRate_;

    public TBReviveSkill(SkillInfo skillInfo, TBLogicAgent owner)
        : base(skillInfo, owner)
    {
        hpRate_ = skillInfo_.GetPropInt(SkillInfoKey.skillHpRate.ToString());
    }

    protected override void CastImpl(TBLogicAgent target)
    {
        int hpAdd = owner_.GetHpMax() * hpRate_ / 1000;
        // hp is the negated current hp, so it is positive only when hp is below zero; adding it
        // raises hp toward zero before the revive amount, e.g. hp -80 gets +80 first.
        int hp = -owner_.GetHp();
        if (hp > 0)
        {
            owner_.AddHp(hp);
        }
        hpAdd = owner_.AddHp(hpAdd);
        TBSkillEvent curSkillEvent = new TBSkillEvent(owner_.GetId(), TBEventType.skill, skillInfo_);
        curSkillEvent.SetTarget(owner_.GetId());
        curSkillEvent.SetHpOffset(hpAdd);
        battle_.AddEvent(curSkillEvent);
        BJDebug.LogCG("happen revive");
    }
}
