/*
 * Models one combatant in a turn-based battle. It builds its skills from JSON and groups them by
 * cast time, keeps live stats in agentInfo_ with a base copy in originAgentInfo_, and holds the
 * buffs mounted on it. TBLogicBattle drives it by asking it to cast a skill for a phase; the
 * chosen skills then call back into Attack, MountBuff and the buff-effect methods. Buff removals
 * are queued in waitRemoveBuffList_ and applied after each pass over buffList_ or each cast. Buff
 * stat changes are rebuilt from originAgentInfo_, so that copy must be refreshed whenever base
 * stats change.
 */
using UnityEngine;
using System.Collections.Generic;

public class TBLogicAgent
{
	protected SkillInfo[] skillInfos_;

	protected TBLogicSkill normalSkill_;

	/// <summary>
	/// After Init this map has a list for every BattleSkillCastTime value, so indexing it by any
	/// phase never misses, even when no skill uses that phase.
	/// </summary>
	protected Dictionary<BattleSkillCastTime, List<TBLogicSkill>> castTimeSkillMap_ = new Dictionary<BattleSkillCastTime, List<TBLogicSkill>> ();

	protected int id_;

	protected MiniJson.JsonValue json_;

	protected AgentInfo agentInfo_;

	protected AgentInfo originAgentInfo_;

	protected TBLogicSkill skill_;

	protected TBLogicBattle battle_;

	protected List<TBLogicBuff> buffList_ = new List<TBLogicBuff> ();

	protected List<TBLogicBuff> waitRemoveBuffList_ = new List<TBLogicBuff> ();

	protected Dictionary<int, AgentInfo> addRateAgentInfos_ = new Dictionary<int, AgentInfo> ();

	protected Dictionary<int, AgentInfo> addValueAgentInfos_ = new Dictionary<int, AgentInfo> ();

	/// <summary>
	/// Absolute battle time of this agent's next turn. It starts at 0 and grows by the attack
	/// cooldown each time TurnFinish runs.
	/// </summary>
	protected double nextTurnTime_;

	protected int curAttackCount_;

	/// <summary>
	/// AgentInfo is built from the JSON before Init runs, because Init sets power on it and reads
	/// the battle's parameters. The battle therefore needs its param_ set before it creates agents.
	/// </summary>
	public TBLogicAgent (TBLogicBattle battle, int id, MiniJson.JsonValue json)
	{
		this.battle_ = battle;
		this.id_ = id;
		this.json_ = json;
		this.agentInfo_ = new AgentInfo (json);
		
		Init ();
	}

	private void Init ()
	{
		nextTurnTime_ = 0;
		this.curAttackCount_ = 0;
		MiniJson.JsonValue skillJsonArray = json_.Get ("skills");
		skillInfos_ = new SkillInfo[skillJsonArray.GetLength ()];
		agentInfo_.SetPower (0);
		agentInfo_.SetPowerMax(this.battle_.GetBattleParam().maxPower);

		waitRemoveBuffList_ = new List<TBLogicBuff> ();
		buffList_ = new List<TBLogicBuff> ();

		// Pre-fills one empty list per cast time so the loop below can add to any bucket without
		// checking.
		foreach (BattleSkillCastTime time in System.Enum.GetValues(typeof(BattleSkillCastTime))) {
			castTimeSkillMap_ [time] = new List<TBLogicSkill> ();
		}
		for (int i = 0; i < skillJsonArray.GetLength(); i ++) {
			MiniJson.JsonValue skillJson = skillJsonArray.Get(i);
			// Each skill is created with this agent as its owner. skillInfos_ keeps the JSON
			// order, while the skill's own cast time decides which bucket it goes into.
			TBLogicSkill skill = TBLogicSkillFactory.GetInstance().CreateSkill(skillJson, this);
			skillInfos_ [i] = skill.GetSkillInfo ();
			BattleSkillCastTime castTime = skill.GetCastTime ();
			castTimeSkillMap_ [castTime].Add (skill);
		}
		normalSkill_ = TBLogicSkillFactory.GetInstance().CreateNormalSkill(this);

		addRateAgentInfos_.Clear ();
		addValueAgentInfos_.Clear ();
		// The snapshot is taken last so the base copy already has the power reset. CalBuffEffect
		// starts from this copy every time.
		originAgentInfo_ = this.agentInfo_.Clone();

	}

	/// <summary>
	/// Casts every Preload skill once at the opposing agent. Events are flushed and cleared after
	/// each cast so each preload's events go out as their own group.
	/// </summary>
	public void StartBattle() {
		List<TBLogicSkill> skills = castTimeSkillMap_ [BattleSkillCastTime.Preload];

		for (int i = 0; i < skills.Count; i ++) {
			TBLogicSkill skill = skills[i];
			skill.Cast (battle_.GetTargetAgent(this));
			battle_.FlushEvents();
			battle_.ClearEvents();
		}
	}

	/// <summary>
	/// Only hp is taken from the carried-over info. The base copy is re-cloned afterwards;
	/// otherwise the next CalBuffEffect would restore the old hp from originAgentInfo_.
	/// </summary>
	public void SyncInfo(AgentInfo info) {
		agentInfo_.SetHp (info.GetHp ());
		this.originAgentInfo_ = this.agentInfo_.Clone ();
	}

	public void AssignNextTurnTime() {
		this.nextTurnTime_ += GetAttackCD ();
	}

	public double GetNextTurnTime() {
		return this.nextTurnTime_;
	}

	/// <summary>
	/// The cooldown comes from the motion stat through BattleParam.CalCD. It is read fresh on each
	/// call, so buffs that change motion affect the next turn time.
	/// </summary>
	public double GetAttackCD() {
		double motion = battle_.GetBattleParam ().CalCD (agentInfo_.GetMotion ());
		return motion;
	}
	
	public bool IsSilence() {
		return GetBuff(111) != null;
	}

	public void IncAttackTurn() {
		this.curAttackCount_ ++;
	}
	public int GetCurAttackTurn() {
		return this.curAttackCount_;
	}
	/// <summary>
	/// Looks for a main skill with the given id. Because a failed check uses continue, a later
	/// skill with the same id is still tried. Power is only compared here and is not deducted. The
	/// method returns false when nothing was cast.
	/// </summary>
	public bool CastMainSkill(int skillId) {
		List<TBLogicSkill> mainSkills = GetMainSkills();
    	foreach (TBLogicSkill skill in mainSkills) {
    		if(skill.GetId() == skillId) {
    			if(skill.IsMainSkillAvailable() == false) {
    				continue;
    			}
    			if(GetPower() < skill.GetSkillInfo().GetCostPower()) {
    				continue;
    			}
    			TBLogicAgent targetAgent = battle_.GetTargetAgent(this);
    			skill.Cast(targetAgent);
    			skill.AssignNextUseTime();
    			RemoveWaitRemoveBuff();
    			targetAgent.RemoveWaitRemoveBuff();
    			return true;
    		}
    	}
    	return false;
	}

	/// <summary>
	/// Returns the skill that was cast, or null. For the Attack phase, the normal skill is the
	/// fallback when no phase skill triggers, so a normal attack always happens in that phase
	/// unless JudgeSkill returns a skill.
	/// </summary>
	public TBLogicSkill CastSkill(BattleSkillCastTime castTime) {
		TBLogicSkill skill = JudgeSkill (castTime);
		if (skill == null) {
			if(castTime == BattleSkillCastTime.Attack) {
				skill = normalSkill_;
			}
			if(skill == null) {
				return null;
			}
		}
		TBLogicAgent targetAgent = battle_.GetTargetAgent (this);
		skill.Cast (targetAgent);
		// Buffs destroyed during the cast are dropped from both agents only now, after the cast
		// has finished.
		RemoveWaitRemoveBuff ();
		targetAgent.RemoveWaitRemoveBuff();
		return skill;
	}

	/// <summary>
	/// Returns null when silenced. Otherwise it picks a random start slot and a random direction,
	/// then walks the list trying each slot's trigger chance.
	/// </summary>
	protected TBLogicSkill JudgeSkill(BattleSkillCastTime castTime) {
		if (IsSilence()) {
			return null;
		}
		List<TBLogicSkill> skills = castTimeSkillMap_ [castTime];
		
		double startPosPro = TBBattleRandGenerator.GetInstance ().GetRanValue ();
		bool isLeftSearch = startPosPro >= 0.5 ? true : false;

		int size = skills.Count;
		if (size > 0) {
			double range = TBBattleRandGenerator.GetInstance ().GetRanValue () * size;
			// Example: with 3 skills and a draw of 0.9, range is 2.7 and the index is 2. With a
			// draw of 0.9999, range is 2.9997, which rounds to 3.0 and is clamped to 2.
			int skillIndex = (int)System.Math.Round(range, 3);
			skillIndex = System.Math.Max (0, System.Math.Min (skillIndex, size - 1));
			// Each step either returns or moves one slot, so each skill is checked at most once
			// per call.
			for (int i = 0; i < size; i ++) {
				TBLogicSkill skill = skills [skillIndex];
				// An unavailable skill is skipped and the index moves on in the search direction.
				if (skill.IsAvailable () == false) {
					skillIndex = isLeftSearch ? (skillIndex + 1) % size : (skillIndex + size - 1) % size;
					continue;
				} else {
					double pro = skill.GetTrigglePro ();
					// A fresh draw for each skill checked. The skill triggers when the draw is
					// below its chance.
					double curPro = TBBattleRandGenerator.GetInstance ().GetRanValue ();
					bool isTriggle = curPro < pro;
					if (isTriggle) {
						return skill;
					} else {
						if(isLeftSearch) {
							skillIndex = (skillIndex + 1) % size;
						} else {
							// Stepping down wraps from 0 to size - 1. This matches the modulo used
							// for unavailable skills.
							skillIndex -= 1;
							skillIndex = skillIndex < 0 ? size - 1 : skillIndex;
						}
					}
				}
			}
		}
		return null;
	}
    
    /// <summary>
    /// Switches the scene first and then destroys the given object.
    /// </summary>
    public void CallBackFunc(GameObject go) 
    {     
     	GameManager.GetInstance().SceneToShipOutSide();  
    	GameObject.Destroy(go); 
    }
    
    #region Buff

	/// <summary>
	/// Only one live buff per skill id is kept. A new buff replaces an equal- or higher-level one,
	/// and is ignored when its skill level is lower. An ignored buff raises no mount event.
	/// </summary>
	public void MountBuff(TBLogicBuff mountBuff) {

		TBLogicBuff oldBuff = null;

		foreach(TBLogicBuff buff in buffList_) {
			if(buff.IsRemoved()) {
				continue;
			}
			if(oldBuff == null && buff.GetSkillId() == mountBuff.GetSkillId()) {
				oldBuff = buff;
				break;
			}
		}

		if(oldBuff != null) {
			if(mountBuff.GetSkill().GetLevel() < oldBuff.GetSkill().GetLevel()) {
				return;
			} else {
				// The replaced buff is unmounted and removed at once, not queued, because no loop
				// over buffList_ is running here.
				oldBuff.OnUnMount ();
				buffList_.Remove(oldBuff);
			}
		}

		buffList_.Add (mountBuff);
		mountBuff.OnMount ();

		TBSkillEvent skillEvent = new TBSkillEvent (id_, TBEventType.buffMount, mountBuff.GetSkill().GetSkillInfo(), null);
		battle_.AddEvent (skillEvent);
	}

	/// <summary>
	/// Removal is deferred through waitRemoveBuffList_, so buffList_ does not change while a
	/// foreach over it is running, which List&lt;T&gt; would reject.
	/// </summary>
	public void DestroyBuff(TBLogicBuff destroyBuff) {
		destroyBuff.OnUnMount ();
		waitRemoveBuffList_.Add (destroyBuff);
		destroyBuff.Die ();
		TBSkillEvent skillEvent = new TBSkillEvent (id_, TBEventType.buffUnmount, destroyBuff.GetSkill().GetSkillInfo(), null);
		battle_.AddEvent (skillEvent);
	}

	/// <summary>
	/// Every entry is queued and then removed in one pass after the loop.
	/// </summary>
	public void DestroyBuffs() {
		foreach(TBLogicBuff buff in buffList_) {
			DestroyBuff(buff);
		}
		RemoveWaitRemoveBuff ();
	}

	/// <summary>
	/// The buffs adjust the attacker's cloned stats, so their changes apply only to the current
	/// hit.
	/// </summary>
	private void OnAttack(AgentInfo copyBattleInfo) {
		foreach(TBLogicBuff buff in buffList_) {
			if(buff.IsRemoved()) {
				continue;
			}
			buff.OnAttack(copyBattleInfo);
		}
		RemoveWaitRemoveBuff ();
	}
    
	public void OnPostDefend() {
		foreach(TBLogicBuff buff in buffList_) {
			if(buff.IsRemoved()) {
				continue;
			}
			buff.OnPostDefend();
		}
		RemoveWaitRemoveBuff ();
	}
    
    /// <summary>
    /// An agent never dodges its own attack. A dodge happens when the random draw is at or above
    /// the value from CalHitPro, so that value acts as the chance to be hit.
    /// </summary>
    protected bool HandleDodge(AgentInfo attackBattleInfo, AgentInfo defendBattleInfo, TBLogicAgent target) {
		if(this == target) {
			return false;
		}

		double dodgePro = battle_.GetBattleParam().CalHitPro(defendBattleInfo.GetDodge(), attackBattleInfo.GetHit());

		double ranPro = TBBattleRandGenerator.GetInstance ().GetRanValue ();

		if (ranPro < dodgePro) {
			return false;
		}
		
		return true;
	}
    
    /// <summary>
    /// Called on the target: it combines the defender's armor with the attacker's attack and armor
    /// into a damage multiplier.
    /// </summary>
    protected double Hurt(AgentInfo attackInfo, AgentInfo copyBattleInfo) {
		double ratio = battle_.GetBattleParam().CalDefendHurtRate(copyBattleInfo.GetArmor(), 
		                                                 attackInfo.GetAttack(), 
		                                                 attackInfo.GetArmor());
		return ratio;
	}
    
    /// <summary>
    /// Returns -1 for no critical hit, otherwise the crit multiplier. The target's tenacity is read
    /// from a fresh copy of its stats.
    /// </summary>
    protected double HandleCritical(AgentInfo attackBattleInfo, TBLogicAgent target) {
		double selfCrit = attackBattleInfo.GetCrit ();
		AgentInfo copyBattleInfo = target.GetCopiedBattleInfo ();
		double otherTenacity = copyBattleInfo.GetTenacity ();
		double pro = battle_.GetBattleParam().CalCriPro (otherTenacity, selfCrit);
		double ranPro = TBBattleRandGenerator.GetInstance ().GetRanValue ();
		if (ranPro > pro) {
			return -1;
		}

		double criRatio = battle_.GetBattleParam().baseCritRatio + battle_.GetBattleParam().CalCriRatio (otherTenacity, selfCrit);

		// A multiplier below 1 would shrink damage, so it is treated as no crit.
		if (criRatio < 1) {
			BJDebug.Log("{error***************} no any effect for crit");
			return -1;
		}

		return criRatio;
	}

	#endregion

	public bool CheckAlive() {
		return agentInfo_.GetHp() > 0;
	}

	/// <summary>
	/// The next turn time is pushed forward before the buff hooks run, so a buff that reads it
	/// already sees the new value.
	/// </summary>
	public void TurnFinish() {
		AssignNextTurnTime ();
		foreach(TBLogicBuff buff in buffList_) {
			if(buff.IsRemoved()) {
				continue;
			}
			buff.OnTurnFinish();
		}
		RemoveWaitRemoveBuff ();
	}

	public void PlayBuff() {
		foreach(TBLogicBuff buff in buffList_) {
			if(buff.IsRemoved()) {
				continue;
			}
			buff.OnPlay();
		}
		RemoveWaitRemoveBuff ();
	}

	#region Adapt

	public double GetCurrentTime() {
		return battle_.GetCurrentTime ();
	}
    
    public TBLogicBattle GetBattle()
    {
        return battle_;
    }

	/// <summary>
	/// A true argument selects buffs with the Defend purge type, and false selects Attack. Buffs
	/// whose CheckUnmount is true are left out.
	/// </summary>
	public List<TBLogicBuff> GetPositiveBuff(bool isPositive) {
		List<TBLogicBuff> resultList = new List<TBLogicBuff> (battle_.GetBattleParam().skillCount);
		BattleBuffPurgeType purgeType = isPositive ? BattleBuffPurgeType.Defend : BattleBuffPurgeType.Attack;
		foreach (TBLogicBuff buff in buffList_) {
			if(buff.IsRemoved()) {
				continue;
			}
			if (buff.GetPurgeType () == purgeType) {
				if(buff.CheckUnmount() == true) {
					BJDebug.Log("do not add a buff which have been unmounted ");
					continue;
				}
				resultList.Add(buff);
			}
		}
		return resultList;
	}

	public TBLogicBuff GetBuff(int skillId) {
		foreach (TBLogicBuff buff in buffList_) {
			if(buff.IsRemoved()) {
				continue;
			}
			if (buff.GetSkillId () == skillId) {
				return buff;
			}
		}
		return null;
	}

	/// <summary>
	/// Must run after each loop over buffList_ so that queued buffs do not survive into the next
	/// pass.
	/// </summary>
	protected void RemoveWaitRemoveBuff() {
		foreach (TBLogicBuff buff in waitRemoveBuffList_) {
			BJDebug.Log("remove the buff "+buff.GetSkillId());
			buffList_.Remove (buff);
		}
		waitRemoveBuffList_.Clear ();
	}

	/// <summary>
	/// The guard buffs are tried in the fixed order 203, 208, 114. The first buff whose OnGuard
	/// returns true stops the rest.
	/// </summary>
	public void OnGuard(TBSkillEvent castEvent) {
        TBLogicBuff buffBarrier = GetBuff (208);
        TBLogicBuff buffKittyFence = GetBuff (203);
        TBLogicBuff buffInvincible = GetBuff (114);
        TBLogicBuff[] buffs = {buffKittyFence, buffBarrier, buffInvincible};
        
        foreach (TBLogicBuff buff in buffs) {
            if(buff == null) {
				continue;
			}
			
			if(buff.IsRemoved()) {
				continue;
			}
			
			if(buff.OnGuard(castEvent) == true) {
				return;
			}
        }
	}

	public void Attack(TBLogicSkill skill, TBLogicAgent target) {
		// Example: with attackRange 0.2 and a draw of 0.75, ranPro is 0.15 - 0.1 = 0.05 and
		// attackRandom is 1.05. A draw in [0,1) gives a factor in [0.9, 1.1).
		double ranPro = TBBattleRandGenerator.GetInstance ().GetRanValue () * battle_.GetBattleParam().attackRange;
		ranPro -= battle_.GetBattleParam().attackRange/2;
		double attackRandom = 1+ranPro;

		// Both sides work on clones, so buff changes made for this hit do not touch live stats.
		AgentInfo attackBattleInfo = agentInfo_.Clone ();
		AgentInfo defendBattleInfo = target.GetCopiedBattleInfo ();

		YLDebug.LogCG("[Begin]attackBattleInfo JSON IS " + MiniJson.JsonUtility.ToString(attackBattleInfo.ToJson()));
		YLDebug.LogCG("[Begin]defendBattleInfo JSON IS " + MiniJson.JsonUtility.ToString(defendBattleInfo.ToJson()));

		OnAttack (attackBattleInfo);
		// Skill 124 is cast to TBShieldAttackSkill for an extra stat adjustment. The as-cast means
		// any other type with this id would give null.
		if(skill.GetId() == 124) {
			TBShieldAttackSkill shieldSkill = skill as TBShieldAttackSkill;
			shieldSkill.OnAttack(attackBattleInfo);
		}
		bool isDodge = HandleDodge (attackBattleInfo, defendBattleInfo, target);

		double crit = HandleCritical (attackBattleInfo, target);
	
		bool isCrit = true;
		if (crit < 0) {
			crit = 1;
			isCrit = false;
		}

		// The curse buff is looked up on the attacker's own buff list and scales its outgoing
		// damage.
		TBLogicBuff buffCurse = GetBuff (112);
		double curseValue = 1;
		if (buffCurse != null) {
			curseValue = (buffCurse as TBCurseBuff).GetHarmRate ();
		}
		
		double hurt = target.Hurt (attackBattleInfo, defendBattleInfo);	
		// Example: attack 100, random 1.05, base ratio 1, no crit (1), hurt 0.8 and no curse give
		// 84.0, so 84 hp is removed. A dodge sets the offset to 0 but still emits an event.
		double attack = attackBattleInfo.GetAttack() * attackRandom * skill.GetBaseAttackRatio() * crit * hurt * curseValue;
		attack = System.Math.Round(attack, 3);
		int hpOffset = (int)attack;
		hpOffset = (isDodge == true ? 0 : hpOffset);

		// realOffset is the hp change that AgentInfo actually applied, and it goes into the event.
		int realOffset = target.AddHp (-hpOffset);

		TBSkillEvent skillEvent = new TBSkillEvent (id_, TBEventType.skill, skill.GetSkillInfo (), null);
		skillEvent.SetTarget (target.GetId ());
		skillEvent.SetHpOffset (realOffset);
		skillEvent.SetDodge (isDodge);
		skillEvent.SetCrit (isCrit);
		
		battle_.AddEvent (skillEvent);

		// Guard buffs react only to hits that landed, but post-defend hooks always run.
		if(!isDodge) {
			target.OnGuard (skillEvent);
		}
		
		target.OnPostDefend ();
	}

	/// <summary>
	/// The indexer overwrites any earlier entry with the same id, and the stats are recomputed at
	/// once.
	/// </summary>
	public void SetBuffEffectRate(int id, AgentInfo addRate) {
		addRateAgentInfos_ [id] = addRate;
		CalBuffEffect ();
	}

	public void SetBuffEffectValue(int id, AgentInfo addRate) {
		addValueAgentInfos_ [id] = addRate;
		CalBuffEffect ();
	}

	/// <summary>
	/// Dictionary.Add throws when the skill id is already present, so the same skill must go
	/// through RemoveBuffEffect before it is added again.
	/// </summary>
	public void AddBuffEffect(TBLogicSkill skill) {
		SkillInfo skillInfo = skill.GetSkillInfo ();
		bool isChanged = false;
		if(skillInfo.IsBuffAddRate()) {
			AgentInfo addRate = skillInfo.GetBuffAddRate();
			addRateAgentInfos_.Add (skill.GetId (), addRate);
			isChanged = true;
		}

		if(skillInfo.IsBuffAddValue()) {
			AgentInfo addValue = skillInfo.GetBuffAddValue();
			addValueAgentInfos_.Add (skill.GetId (), addValue);
			isChanged = true;
		}

		if (isChanged) {
			CalBuffEffect ();
		}
	}

	public void RemoveBuffEffect(TBLogicSkill skill) {

		if (addRateAgentInfos_.ContainsKey (skill.GetId ())) {
			this.addRateAgentInfos_.Remove(skill.GetId());
		}

		if (addValueAgentInfos_.ContainsKey (skill.GetId ())) {
			this.addValueAgentInfos_.Remove(skill.GetId());
		}

		CalBuffEffect ();
		
	}

	/// <summary>
	/// Starts from the base copy, combines all rate entries through AgentInfo.Add, applies them in
	/// one Multi, and then adds the flat values. Flat values are added after the Multi, so rates do
	/// not scale them.
	/// </summary>
	private void CalBuffEffect() {
		AgentInfo newInfo = this.originAgentInfo_.Clone ();
		AgentInfo newInfoRate = new AgentInfo ();

		foreach (AgentInfo info in this.addRateAgentInfos_.Values) {
			newInfoRate.Add(info);
		}

		newInfo.Multi (newInfoRate);

		foreach(AgentInfo info in this.addValueAgentInfos_.Values) {
			newInfo.Add(info);
		}

		this.agentInfo_.SetInfo (newInfo);
	}

	#endregion

	#region Get && Set

	public int GetId() {
		return id_;
	}
	
	public bool IsAttack() {
		return battle_.IsAttack (this);
	}
	
	public List<TBLogicSkill> GetMainSkills() {
		return castTimeSkillMap_ [BattleSkillCastTime.MainSkill];
	}
	
	/// <summary>
	/// Returns a clone, so callers can change it without affecting the live stats.
	/// </summary>
	protected AgentInfo GetCopiedBattleInfo() {
		return agentInfo_.Clone ();
	}
    
    public AgentInfo GetAgentInfo()
    {
        return agentInfo_;
    }
    
    public List<TBLogicBuff> GetBuffList()
    {
        return buffList_;
    }
    
    public SkillInfo[] GetSkillInfos()
    {
        return skillInfos_;
    }
    
    public int GetHp()
    {
        return agentInfo_.GetHp();
    }
    
    public int GetHpMax()
    {
        return agentInfo_.GetHpMax();
    }

	/// <summary>
	/// Returns the hp change that was actually applied, which can differ from the request if
	/// AgentInfo limits hp.
	/// </summary>
	public int AddHp(int hpOffset) {
		int preHp = agentInfo_.GetHp ();
		agentInfo_.AddHp (hpOffset);
		return agentInfo_.GetHp () - preHp;
	}
    
    public void SetHp(int hp)
    {
        agentInfo_.SetHp (hp);
    }

    public int AddPower(int powerOffset)
    {
        int preValue = agentInfo_.GetPower();
        agentInfo_.AddPower(powerOffset);
        return agentInfo_.GetPower() - preValue;
    }
    
    public int GetPower()
    {
        return agentInfo_.GetPower();
    }
    
    public int GetPowerMax()
    {
        return agentInfo_.GetPowerMax();
    }
    #endregion
}
