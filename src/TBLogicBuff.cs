/*
 * Implements the battle buffs. TBLogicBuff holds the owner, caster and owning skill and counts
 * down turns, and each subclass overrides hooks to change a fight. OnPlay runs the turn-start
 * countdown and then OnPlayImpl, and any event produced is passed to the owner's OnGuard.
 * OnTurnFinish removes the buff through DestroyBuff once its count reaches zero. OnAttack edits a
 * copy of the attacker's stats, OnGuard rewrites the hp offset of an incoming skill event, and
 * OnPostDefend reads the battle's current cast event after a defence.
 */
using System;
using MiniJson;

public class TBAngerBuff : TBLogicBuff
{
    int powerAdd_;
    public TBAngerBuff(TBLogicSkill ownerSkill, TBLogicAgent owner, TBLogicAgent cast) :
        base(ownerSkill, owner, cast)
    {
        powerAdd_ = ownerSkill.GetSkillInfo().GetPropInt("powerAdd");
        BJDebug.Log("TBAngerBuff start up " + powerAdd_);
    }

    /// <summary>
    /// Acts only when the current cast event was a crit. The postDefend event it records carries
    /// the amount the owner's AddPower returned, not powerAdd_ itself.
    /// </summary>
    public override void OnPostDefend()
    {
        TBSkillEvent skillEvent = ownerSkill_.GetBattle().GetEventGroup().GetCastEvent();
        if (skillEvent.IsCrit())
        {
            int addPower = owner_.AddPower(powerAdd_);
            BJDebug.Log("add power " + addPower);

            TBSkillEvent event2 = new TBSkillEvent(owner_.GetId(), TBEventType.postDefend, ownerSkill_.GetSkillInfo(), null);
            event2.SetTarget(owner_.GetId());
            event2.SetPowerOffset(addPower);
            ownerSkill_.GetBattle().AddEvent(event2);
        }
    }
}

public class TBCurseBuff : TBLogicBuff
{
    int harmReduceRate_;
    int recoveryReduceRate_;
    public TBCurseBuff(TBLogicSkill ownerSkill, TBLogicAgent owner, TBLogicAgent cast) :
        base(ownerSkill, owner, cast)
    {
        harmReduceRate_ = ownerSkill.GetSkillInfo().GetPropInt("harmReduceRate");
        recoveryReduceRate_ = ownerSkill.GetSkillInfo().GetPropInt("recoveryReduceRate");
    }

    /// <summary>
    /// Returns 1 plus the permille prop: harmReduceRate 200 gives 1.2, and -200 gives 0.8. This
    /// method and GetRecoverRate only return the factor and change nothing.
    /// </summary>
    public double GetHarmRate()
    {
        return 1 + BattleParam.GetRealRate(harmReduceRate_);
    }

    public double GetRecoverRate()
    {
        return 1 + BattleParam.GetRealRate(recoveryReduceRate_);
    }
}

public class TBEncourageBuff : TBLogicBuff
{
    int addAttakRate_;
    
    public TBEncourageBuff(TBLogicSkill ownerSkill, TBLogicAgent owner, TBLogicAgent cast) :
        base(ownerSkill, owner, cast)
    {
        addAttakRate_ = ownerSkill.GetSkillInfo().GetPropInt("addAttackRate"); 
    }

    /// <summary>
    /// Raises attack in proportion to missing hp. With hpMax 1000, hp 600 and addAttackRate 50, the
    /// missing share 0.4 times 10 times 0.05 gives 0.2, so attack 500 becomes 600. At full hp
    /// attack is unchanged.
    /// </summary>
    public override void OnAttack(AgentInfo copyBattleInfo)
    {
        double attackRate = (copyBattleInfo.GetHpMax() - copyBattleInfo.GetHp()) * 1.0 / (copyBattleInfo.GetHpMax() * 1.0);
        double addRate = attackRate * 10;
        
        addRate *= (addAttakRate_ * 1.0 / 1000);
        double tempAttack = (1.0 + addRate) * copyBattleInfo.GetAttack();
        // Rounds to three decimals before the int cast, which then truncates the remaining
        // fraction.
        tempAttack = System.Math.Round(tempAttack, 3);
        copyBattleInfo.SetAttack((int)tempAttack);
    }
}

public class TBFeverBuff : TBLogicBuff
{
    int addAttackRate_;
    int maxRate_;
    int curAttackRate_;

    public TBFeverBuff(TBLogicSkill ownerSkill, TBLogicAgent owner, TBLogicAgent cast) :
        base(ownerSkill, owner, cast)
    {
        addAttackRate_ = ownerSkill.GetSkillInfo().GetPropInt("addAttackRate");
        maxRate_ = ownerSkill.GetSkillInfo().GetPropInt("maxRate");
        curAttackRate_ = 0;
    }

    /// <summary>
    /// Each defence that lowered hp, shown by a negative hp offset, raises the bonus by
    /// addAttackRate_ up to maxRate_. With 100 and 250 the bonus goes 100, 200, 250 and then stays.
    /// Defences without hp loss leave it unchanged.
    /// </summary>
    public override void OnPostDefend()
    {
        TBSkillEvent skillEvent = ownerSkill_.GetBattle().GetEventGroup().GetCastEvent();
        if (skillEvent.GetHpOffset() >= 0)
        {
            return;
        }

        if (curAttackRate_ >= maxRate_)
        {
            return;
        }

        curAttackRate_ += addAttackRate_;

        if (curAttackRate_ > maxRate_)
        {
            curAttackRate_ = maxRate_;
        }
    }

    public override void OnAttack(AgentInfo copyBattleInfo)
    {
        // Attack 400 with an accumulated bonus of 250 becomes 1250 * 400 / 1000 = 500.
        int newAttack = (1000 + curAttackRate_) * copyBattleInfo.GetAttack() / 1000;
        copyBattleInfo.SetAttack(newAttack);
    }
}

//超级保护
public class TBGuardBuff : TBLogicBuff
{
    int guardCount_;
    public TBGuardBuff(TBLogicSkill ownerSkill, TBLogicAgent owner, TBLogicAgent cast) :
        base(ownerSkill, owner, cast)
    {
        guardCount_ = ownerSkill.GetSkillInfo().GetPropInt("guardCount");
    }

    //override the gurad method to implement the reduceharm logic.
    public override bool OnGuard(TBSkillEvent castSkillEvent)
    {
        // Only skillCast events with a positive damage amount are absorbed; any other event
        // returns false untouched.
        if (castSkillEvent.GetType() != TBEventType.skillCast)
        {
            return false;
        }

        // Damage arrives as a negative hp offset and is negated here.
        int hpOffset = -castSkillEvent.GetHpOffset();
        if (hpOffset <= 0)
        {
            return false;
        }

        BJDebug.Log("guard......" + hpOffset);

        // Heals the owner by the full damage and then zeroes the event's offset, cancelling the
        // hit completely. Each absorbed hit uses one charge and the buff leaves when none remain.
        // The event is still marked guarded after Disappear.
        owner_.AddHp(hpOffset);

        guardCount_--;
        if (guardCount_ <= 0)
        {
            BJDebug.Log("disappear......" + hpOffset);
            Disappear();
        }

        castSkillEvent.SetGuard(true);
        castSkillEvent.SetHpOffset(0);

        return true;
    }
}

//霸体 target免死
public class TBInvincibleBuff : TBLogicBuff
{
    int guardCurHp_;
    public TBInvincibleBuff(TBLogicSkill ownerSkill, TBLogicAgent owner, TBLogicAgent cast) :
        base(ownerSkill, owner, cast)
    {
        int rate = ownerSkill.GetSkillInfo().GetPropInt("guardHpRate");
        // Pool of damage this buff can cancel: hpMax 1000 with guardHpRate 300 gives 300.
        guardCurHp_ = owner.GetHpMax() * rate / 1000;
        BJDebug.LogCR("could resist " + guardCurHp_);
    }

    /// <summary>
    /// Cancels damage up to the remaining pool. A 500 hit against a pool of 300 heals 300, leaves
    /// the event at 300 - 500 = -200, and sets the pool to -200, which removes the buff. A 100 hit
    /// against 300 heals 100, zeroes the event's offset and leaves 200 in the pool.
    /// </summary>
    public override bool OnGuard(TBSkillEvent castSkillEvent)
    {
        int hpOffset = -castSkillEvent.GetHpOffset();
        BJDebug.LogCR(guardCurHp_ + " guard......" + hpOffset);

        if (hpOffset <= 0)
        {
            return false;
        }

        // A pool already used up removes the buff without guarding the hit.
        if (guardCurHp_ <= 0)
        {
            Disappear();
            return false;
        }

        int recoverHp = 0;
        if (hpOffset > guardCurHp_)
        {
            recoverHp = guardCurHp_;
        }
        else
        {
            recoverHp = hpOffset;
        }

        guardCurHp_ -= hpOffset;

        BJDebug.LogCR(guardCurHp_ + " could recovery " + recoverHp);
        owner_.AddHp(recoverHp);

        castSkillEvent.SetGuard(true);
        castSkillEvent.SetHpOffset(recoverHp - hpOffset);
        if (guardCurHp_ <= 0)
        {
            Disappear();
        }

        return true;
    }
}

public class TBLightingBuff : TBLogicBuff
{
    public TBLightingBuff(TBLogicSkill ownerSkill, TBLogicAgent owner, TBLogicAgent cast) :
        base(ownerSkill, owner, cast)
    {
    }

    //override the default implentment.
    protected override TBSkillEvent OnPlayImpl()
    {
        int buffPro = ownerSkill_.GetSkillInfo().GetPropInt(SkillInfoKey.buffPro.ToString());
        double rand = TBBattleRandGenerator.GetInstance().GetRanValue();

        int turnAddHpRate = ownerSkill_.GetSkillInfo().GetPropInt(SkillInfoKey.buffTurnHpRate.ToString());
        // Rolls on every play; with buffPro 300 the heal happens only when the roll is below 0.3.
        if (rand < BattleParam.GetRealRate(buffPro))
        {
            // Heals a permille share of hpMax and records a buffPlay event holding the amount
            // AddHp actually applied.
            int hpOffset = owner_.GetHpMax() * turnAddHpRate / 1000;

            int realHpOffset = owner_.AddHp(hpOffset);

            //add life back event.
            TBSkillEvent skillEvent = new TBSkillEvent(owner_.GetId(), TBEventType.buffPlay, ownerSkill_.GetSkillInfo(), null);
            skillEvent.SetHpOffset(realHpOffset);
            skillEvent.SetTarget(owner_.GetId());
            ownerSkill_.GetBattle().AddEvent(skillEvent);
            return skillEvent;
        }

        return null;
    }
}

/**
 * Logic Data for Logic Battle
 * Init the logic data base on agentInfo data.
 * 
 * */
public class TBLogicBuff : IComparable
{
    protected int turnStart_;                //开始回合
    protected TBLogicAgent owner_;               //buff拥有者
    protected TBLogicAgent cast_;                //释放技能的人
    protected TBLogicSkill ownerSkill_;          //所属技能
    protected int curTurnCount_;             //当前回合数
    protected bool isRemoved_;
    /// <summary>
    /// True when the skill's buffTurnsCount is zero. Such buffs never count down and CheckUnmount
    /// never reports them finished, so they leave only through Disappear.
    /// </summary>
    protected bool isExternal_;

    public TBLogicBuff(TBLogicSkill ownerSkill, TBLogicAgent owner, TBLogicAgent cast)
    {
        owner_ = owner;
        cast_ = cast;
        ownerSkill_ = ownerSkill;

        InitTurnCount();
    }

    void InitTurnCount()
    {
        // Called from the constructor, OnMount and RestTurnCount, so remounting a buff restarts
        // its full duration.
        curTurnCount_ = ownerSkill_.GetSkillInfo().GetPropInt(SkillInfoKey.buffTurnsCount.ToString());
        isExternal_ = false;
        if (curTurnCount_ == 0)
        {
            isExternal_ = true;
        }
    }

    protected virtual void OnTurnStart()
    {
        CutDownTurn(1);
    }

    /// <summary>
    /// The countdown runs before OnPlayImpl, so a subclass such as the time bomb sees the already
    /// decremented count when it calls CheckUnmount.
    /// </summary>
    public void OnPlay()
    {
        OnTurnStart();

        TBSkillEvent skillEvent = OnPlayImpl();
        if (skillEvent != null)
        {
            owner_.OnGuard(skillEvent);
        }
    }

    protected virtual TBSkillEvent OnPlayImpl()
    {
        // Only TurnPlay buffs act by default. They heal hpMax * buffTurnHpRate / 1000, for example
        // 1000 * 50 / 1000 = 50, and record a buffPlay event with the amount applied. Other types
        // return null, so OnPlay skips the guard step.
        if (ownerSkill_.GetSkillInfo().GetBuffType() == BattleBuffType.TurnPlay)
        {
            int turnAddHpRate = ownerSkill_.GetSkillInfo().GetPropInt(SkillInfoKey.buffTurnHpRate.ToString());
            int hpOffset = owner_.GetHpMax() * turnAddHpRate / 1000;

            int realHpOffset = owner_.AddHp(hpOffset);

            //add life back event.
            TBSkillEvent skillEvent = new TBSkillEvent(owner_.GetId(), TBEventType.buffPlay, ownerSkill_.GetSkillInfo(), null);
            skillEvent.SetTarget(owner_.GetId());
            skillEvent.SetHpOffset(realHpOffset);
            ownerSkill_.GetBattle().AddEvent(skillEvent);

            return skillEvent;
        }

        return null;
    }

    public virtual void OnAttack(AgentInfo copyBattleInfo)
    {

    }

    public virtual bool OnGuard(TBSkillEvent attackEvent)
    {
        return false;
    }

    public virtual void OnPostDefend()
    {

    }

    public virtual void OnTurnFinish()
    {
        // A count of 3 reaches 0 after three OnPlay calls, and the next OnTurnFinish then removes
        // the buff.
        if (CheckUnmount())
        {
            Disappear();
        }
    }

    /// <summary>
    /// Only sets the removed flag; unlike Disappear it does not call the owner's DestroyBuff.
    /// </summary>
    public void Die()
    {
        isRemoved_ = true;
    }

    public bool IsRemoved()
    {
        return isRemoved_;
    }

    public virtual void RestTurnCount()
    {
        InitTurnCount();
    }

    public virtual void OnMount()
    {
        //重置时间
        InitTurnCount();

        // BuffEffect buffs register their skill with the owner while mounted, and OnUnMount
        // removes it for the same type.
        if (ownerSkill_.GetSkillInfo().GetBuffType() == BattleBuffType.BuffEffect)
        {
            owner_.AddBuffEffect(ownerSkill_);
        }

        TBLogicBattle battle = owner_.GetBattle();
    }

    public virtual void OnUnMount()
    {
        if (ownerSkill_.GetSkillInfo().GetBuffType() == BattleBuffType.BuffEffect)
        {
            owner_.RemoveBuffEffect(ownerSkill_);
        }

        TBLogicBattle battle = owner_.GetBattle();
    }
    //当自身被攻击之后，是否生效
    public virtual bool PostDefend(TBLogicSkill castSkill, bool hasCounter)
    {
        return false;
    }
    /**
     * 消失，主动消失，其他情况导致的消失
     * */
    public virtual void Disappear()
    {
        owner_.DestroyBuff(this);
    }

    ////减去一定的回合数
    public virtual void CutDownTurn(int turn)
    {
        if (isExternal_)
        {
            return;
        }

        curTurnCount_ -= turn;
    }

    ////获取当前回合数
    public int GetCurTurnCount()
    {
        return curTurnCount_;
    }

    public BattleBuffPurgeType GetPurgeType()
    {
        return ownerSkill_.GetPurgeType();
    }

    ////检查是否应该卸载
    public bool CheckUnmount()
    {
        if (isExternal_)
        {
            return false;
        }

        return curTurnCount_ <= 0;
    }

    public TBLogicSkill GetSkill()
    {
        return ownerSkill_;
    }

    public int GetSkillId()
    {
        return ownerSkill_.GetId();
    }

    public TBLogicAgent GetCastAgent()
    {
        return cast_;
    }

    public BattleBuffType GetBuffType()
    {
        return ownerSkill_.GetBuffType();
    }

    public TBLogicAgent GetOwner()
    {
        return owner_;
    }

    /// <summary>
    /// Orders buffs by ascending skill id; comparing with anything that is not a buff returns 0.
    /// </summary>
    public int CompareTo(object other)
    {
        if (!(other is TBLogicBuff))
        {
            return 0;
        }

        TBLogicBuff otherBuff = (TBLogicBuff)other;
        if (otherBuff.GetSkillId() > GetSkillId())
        {
            return -1;
        }
        else if (otherBuff.GetSkillId() == GetSkillId())
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }
}


public class TBNetBuff : TBLogicBuff
{
    int hpRate_;
    public TBNetBuff(TBLogicSkill ownerSkill, TBLogicAgent owner, TBLogicAgent cast) :
        base(ownerSkill, owner, cast)
    {
        hpRate_ = ownerSkill.GetSkillInfo().GetPropInt(SkillInfoKey.skillHpRate.ToString());
    }

    public override void OnPostDefend()
    {
        TBSkillEvent skillEvent = ownerSkill_.GetBattle().GetEventGroup().GetCastEvent();
        // On a dodge, heals hpMax * hpRate_ / 1000, for example 2000 * 100 / 1000 = 200, and
        // records a postDefend event with the applied amount.
        if (skillEvent.IsDodge())
        {
            int hp = owner_.GetHpMax() * hpRate_ / 1000;
            int realHpOffset = owner_.AddHp(hp);

            TBSkillEvent event2 = new TBSkillEvent(owner_.GetId(), TBEventType.postDefend, ownerSkill_.GetSkillInfo(), null);
            event2.SetTarget(owner_.GetId());
            event2.SetHpOffset(realHpOffset);
            ownerSkill_.GetBattle().AddEvent(event2);
        }
    }
}

public class TBReboundBuff : TBLogicBuff
{
    int reboundRate_;
    int buffPro_;
    public TBReboundBuff(TBLogicSkill ownerSkill, TBLogicAgent owner, TBLogicAgent cast) :
        base(ownerSkill, owner, cast)
    {
        reboundRate_ = ownerSkill.GetSkillInfo().GetPropInt("reboundRate");
        buffPro_ = ownerSkill_.GetSkillInfo().GetPropInt(SkillInfoKey.buffPro.ToString());
    }

    public override bool OnGuard(TBSkillEvent castSkillEvent)
    {
        if (castSkillEvent.GetType() != TBEventType.skillCast)
        {
            return false;
        }

        int hpOffset = -castSkillEvent.GetHpOffset();
        if (hpOffset <= 0)
        {//客户端可能会有血量回复的效果
            return false;
        }

        // The roll happens only after the event checks pass, and the rebound proceeds only when
        // the roll is below buffPro/1000.
        double rand = TBBattleRandGenerator.GetInstance().GetRanValue();
        if (rand >= BattleParam.GetRealRate(buffPro_))
        {
            return false;
        }

        if (owner_.GetHp() <= 0)
        {
            return false;
        }

        // Returns part of the damage. A 400 hit with reboundRate 250 heals the owner 100 and cuts
        // the event's damage to 300. It then takes 100 hp from the casting agent.
        int recoverHpOffset = hpOffset * reboundRate_ / 1000;
        owner_.AddHp(recoverHpOffset);
        castSkillEvent.SetHpOffset(recoverHpOffset - hpOffset);

        TBSkillEvent event2 = new TBSkillEvent(owner_.GetId(), TBEventType.postDefend, ownerSkill_.GetSkillInfo(), null);

        //权宜之计，锁定了技能释放的唯一性
        TBLogicAgent castAgent = owner_.GetBattle().GetAgent(castSkillEvent.GetCastAgentId());
        int realHpOffset = castAgent.AddHp(-recoverHpOffset);
        event2.SetHpOffset(realHpOffset);
        event2.SetTarget(castAgent.GetId());

        owner_.GetBattle().AddEvent(event2);

        // Returns false on every path, including after a rebound.
        return false;
    }

}

public class TBTimeBombBuff : TBLogicBuff
{
    int startHp_;
    int hurtRate_;
    public TBTimeBombBuff(TBLogicSkill ownerSkill, TBLogicAgent owner, TBLogicAgent cast) :
        base(ownerSkill, owner, cast)
    {
        // Owner hp at construction is the baseline for the final damage.
        startHp_ = owner_.GetHp();
        hurtRate_ = ownerSkill_.GetSkillInfo().GetPropInt("hurtRate");
    }

    protected override TBSkillEvent OnPlayImpl()
    {
        // Fires only on the play where the countdown reaches zero. With start hp 1000, current hp
        // 700 and hurtRate 500, it deals (700 - 1000) * 500 / 1000 = -150. If hp has risen, the
        // offset is clamped to 0 and an event is still recorded.
        if (CheckUnmount())
        {
            BJDebug.Log("unmount now ");
            int hpOffset = (owner_.GetHp() - startHp_) * hurtRate_ / 1000;
            if (hpOffset > 0)
            {
                hpOffset = 0;
            }

            int realHpOffset = owner_.AddHp(hpOffset);

            TBSkillEvent event2 = new TBSkillEvent(owner_.GetId(), TBEventType.buffPlay, ownerSkill_.GetSkillInfo(), null);
            event2.SetHpOffset(realHpOffset);
            event2.SetTarget(owner_.GetId());
            ownerSkill_.GetBattle().AddEvent(event2);
            return event2;
        }

        return null;
    }

}
