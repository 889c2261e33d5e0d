/*
 * Base logic for a battle skill owned by one agent. Cast counts the use, runs CastImpl (an attack
 * through the owner, or a non-attack event followed by buffs), then deducts the cost power; skill
 * id 0 also grants both sides their per-attack power. CheckEnable enforces the use limit, while
 * main skills also need to be off cooldown and the owner not silenced. Subclasses override
 * IsAvailable, CastImpl or CastBuff to change one step and keep the rest.
 */
using MiniJson;

public class TBLogicSkill
{
    protected TBLogicAgent owner_;//技能归属
    protected double trigglePro_;//出现概率
    protected int limitUseCount_;//已使用次数
    protected SkillInfo skillInfo_;//技能数据
    protected TBLogicBattle battle_;//战斗体
    protected int nextCD_;//下一次使用时间

    /// <summary>
    /// owner is dereferenced at once, so it cannot be null. nextCD_ stays 0 until AssignNextUseTime
    /// is called.
    /// </summary>
    public TBLogicSkill(SkillInfo skillInfo, TBLogicAgent owner)
    {
        skillInfo_ = skillInfo;
        owner_ = owner;
        battle_ = owner_.GetBattle();
        trigglePro_ = skillInfo_.GetPro();
        limitUseCount_ = 0;
    }

    public virtual bool IsAvailable()
    {
        if (!CheckEnable())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Usable once the battle's total turn count reaches the turn set by AssignNextUseTime. Use
    /// limits are not checked here.
    /// </summary>
    public bool IsMainSkillAvailable()//是不是主动技能能用
    {
        if (owner_.IsSilence())
        {
            return false;
        }
        return GetNextUseTurn() <= owner_.GetBattle().GetTotalTurnCount(); 
    }

    /// <summary>
    /// The use counter rises before CastImpl and the cost power is deducted after it, so effects
    /// inside CastImpl see the owner's power before the cost is taken.
    /// </summary>
    public void Cast(TBLogicAgent target)
    {
        limitUseCount_++;
        CastImpl(target);
        owner_.AddPower(-skillInfo_.GetCostPower());
        YLDebug.Log("owner " + owner_.GetId() + " cur power is " + owner_.GetPower());
        // Skill id 0 gives extra power to both sides, but only when the event group holds a
        // current cast event.
        if(skillInfo_.GetID() == 0 ) 
        {
            TBSkillEvent curSkillEvent = battle_.GetEventGroup().GetCastEvent();
            if (curSkillEvent != null)
            {
                owner_.AddPower(battle_.GetBattleParam().attackAddPower);
                target.AddPower(battle_.GetBattleParam().defendAddPower);
                YLDebug.Log("owner " + owner_.GetId() + " owner_ power is " + owner_.GetPower());
                YLDebug.Log("target " + target.GetId() + " target power is " + target.GetPower());
            }
        }
    }

    public int GetCostPower()
    {
        return skillInfo_.GetCostPower();
    }

    /// <summary>
    /// The cast event is read right after owner_.Attack without a null check, so Attack must leave
    /// one in the event group; buffs follow only if that event is not a dodge. Non-attack skills
    /// build their own event, aimed at the target for Enemy and at the owner for every other target
    /// type, then apply buffs.
    /// </summary>
    protected virtual void CastImpl(TBLogicAgent target)
    {
        if (IsAttack())
        {
            owner_.Attack(this, target);
            TBSkillEvent curSkillEvent = battle_.GetEventGroup().GetCastEvent();
            if (!curSkillEvent.IsDodge())
            {
                CastBuff(target);
            }
        }
        else
        {
            TBSkillEvent curSkillEvent = new TBSkillEvent(owner_.GetId(), TBEventType.skill, skillInfo_);
            BattleCastTarget targetType = GetCastTarget();
            if (targetType == BattleCastTarget.Enemy)
            {
                curSkillEvent.SetTarget(target.GetId());
            }
            else 
            {
                curSkillEvent.SetTarget(owner_.GetId());
            }
            battle_.AddEvent(curSkillEvent);
            CastBuff(target);
        }
    }

    /// <summary>
    /// Does nothing for skills without a buff type. Each mount creates a fresh buff from this
    /// skill, so Both gives the target and the owner separate buffs.
    /// </summary>
    protected virtual void CastBuff(TBLogicAgent target)
    {
        BattleCastTarget targetType = GetCastTarget();
        if(!IsBuff())
        {
            return;
        }
        if (targetType == BattleCastTarget.Enemy)
        {
            BuffMount(owner_,target);
        }
        else if (targetType == BattleCastTarget.Self)
        {
            BuffMount(owner_,owner_);
        }
        else if (targetType == BattleCastTarget.Both)
        {
            BuffMount(owner_,target);
            BuffMount(owner_,owner_);
        }
    }

    protected void BuffMount(TBLogicAgent castShip, TBLogicAgent target)
    {
        TBLogicBuff buff = TBLogicBuffFactory.GetInstance().CreateBuff(this, target);
        target.MountBuff(buff);
    }

    /// <summary>
    /// E.g. with a limit of 3, the check passes until three casts have been counted and fails from
    /// then on.
    /// </summary>
    protected bool CheckEnable()//限备条件检查
    {
        int maxCount = skillInfo_.GetUseLimitCount();
        if (maxCount == 0)//0是无限次
        {
            return true;
        }
        if (limitUseCount_ >= maxCount)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Cooldown is relative to the current total turn count: at turn 5 with a cooldown of 2, the
    /// skill is usable again from turn 7.
    /// </summary>
    public void AssignNextUseTime()
    {
        nextCD_ = owner_.GetBattle().GetTotalTurnCount() + skillInfo_.GetUseCD();
    }

    public int GetNextUseTurn()
    {
        return nextCD_;
    }

    public SkillInfo GetSkillInfo()
    {
        return skillInfo_;
    }

    public int GetId()
    {
        return skillInfo_.GetID();
    }

    public BattleSkillCategory GetCategory()
    {
        return skillInfo_.GetSkillCategory();
    }

    public TBLogicAgent GetOwnerAgent()
    {
        return owner_;
    }

    public double GetTrigglePro()
    {
        return trigglePro_;
    }

    public double GetBaseAttackRatio()
    {
        return skillInfo_.GetBaseAttackRatio();
    }

    public int GetLevel()
    {
        return skillInfo_.GetLevel();
    }

    public bool IsAttack()
    {
        return skillInfo_.IsAttack();
    }

    public BattleBuffType GetBuffType()
    {
        return skillInfo_.GetBuffType();
    }

    public bool IsBuff()
    {
        return  GetBuffType() != BattleBuffType.None;
    }

    public BattleBuffPurgeType GetPurgeType()
    {
        return skillInfo_.GetPurgeType();
    }

    public BattleCastTarget GetCastTarget()
    {
        return skillInfo_.GetCastTarget();
    }

    public BattleSkillCastTime GetCastTime()
    {
        return skillInfo_.GetCastTime();
    }

    public TBLogicBattle GetBattle()
    {
        return battle_;
    }
}
