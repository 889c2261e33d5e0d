/*
 * Runs a two-agent battle on a frame clock. Each DoUpdate advances one frame: a recorded
 * main-skill action for that frame is replayed first; otherwise the agent whose next turn time has
 * arrived plays a turn in the phases PreAttack, PreDefend, Attack and PostAttack. A turn stops at
 * the first phase that leaves an agent dead. Agents add events to curEventGroup_, which is flushed
 * to the receiver and cleared after each step.
 */
using System.Collections.Generic;
using UnityEngine;

public class TBLogicBattle
{
	/// <summary>
	/// GetAgent treats id 1 as the attacker and any other id as the defender.
	/// </summary>
	public const int ATTACK_START_ID = 1;
	
	public const int DEFEND_START_ID = 101;
	
	private BattleParam param_;

	private List<TBLogicAgent> agents_ = new List<TBLogicAgent> ();
	
	private TBLogicAgent attackAgent_;
	
	private TBLogicAgent defendAgent_;

	private bool isAttackTurn_;

	private int totalTurnCount_;

	private int curFrame_;

	private TBEventGroup curEventGroup_ = new TBEventGroup ();

	private ITBEventReceiver eventReceiver_;

	private TBActionPlayer actionPlayer_;
	
	public TBLogicBattle(MiniJson.JsonValue attackJson, MiniJson.JsonValue defendJson, BattleParam param)
	{
		param_ = param;
		attackAgent_ = new TBLogicAgent (this, ATTACK_START_ID, attackJson);
		defendAgent_ = new TBLogicAgent (this, DEFEND_START_ID, defendJson);
		agents_.Add (attackAgent_);
		agents_.Add (defendAgent_);
	}
	
	public BattleParam GetBattleParam() {
		return param_;
	}

	/// <summary>
	/// Example: at frame 5 with timePerFrame 0.1, the current time is 0.5.
	/// </summary>
	public double GetCurrentTime() {
		return curFrame_ * param_.timePerFrame;
	}

	public int GetCurrentFrame() {
		return curFrame_;
	}

	/// <summary>
	/// Runs a whole match at once; it loops until someone dies or the turn cap is reached.
	/// </summary>
	public void CalGame() {
		attackAgent_.StartBattle ();
		defendAgent_.StartBattle ();
		curFrame_ = 0;
		while (!DoCheckDead (false) && totalTurnCount_ < GetBattleParam().maxTurns) {
			DoUpdate();
		}
	}
    
    public void StartBattle()
    {
        attackAgent_.StartBattle ();
		defendAgent_.StartBattle ();
    }

	/// <summary>
	/// Must be called before DoUpdate or CalGame, because both read actionPlayer_.
	/// </summary>
	public void InitLogs(MiniJson.JsonValue logs = null) {
		actionPlayer_ = new TBActionPlayer (logs);
	}
	
	public TBActionPlayer GetActionPlayer() {
		return actionPlayer_;
	}

	public void RecordMainSkill(TBLogicAgent agent, int skillId) {
		// The action is scheduled for the next frame, which is the one DoUpdate will process next.
		TBSkillAction action = new TBSkillAction (agent.GetId (), curFrame_ + 1, skillId);

		actionPlayer_.PutAction (action);
	}

	public bool HasNextMainSkill() {
		return actionPlayer_.IsAction(curFrame_ + 1);
	}

	public void DoUpdate() {
		curFrame_++;
		TBSkillAction action = actionPlayer_.GetAction (curFrame_);
		if (action != null) {
			int castId = action.GetCastId();
			TBLogicAgent agent = GetAgent(castId);
            YLDebug.LogCR("curFrame_ is "+curFrame_.ToString() + " agent.GetId() is "+agent.GetId().ToString());
			// If the main skill cannot be cast, the frame falls through to a normal turn.
			if (agent.CastMainSkill(action.GetSkillId())) {
				if(agent == attackAgent_) {
					isAttackTurn_ = true;
				} else {
					isAttackTurn_ = false;
				}
				DoCheckDead ();
				FlushEvents();
				curEventGroup_.Clear();
				return;
			}
		}
        YLDebug.Log("DoUpdate ChooseAttackAgent");
		TBLogicAgent turnPlayAgent = ChooseAttackAgent();
		if (turnPlayAgent != null) {
			DoProcessTurn(turnPlayAgent);
		}
	}

	/// <summary>
	/// The turn count rises before anything else, so the cap also counts turns that end early.
	/// </summary>
	private void DoProcessTurn(TBLogicAgent turnPlayAgent) {
		totalTurnCount_ ++;
		turnPlayAgent.PlayBuff ();
		isAttackTurn_ = turnPlayAgent == attackAgent_;
		// Buff ticks can kill an agent, which ends the turn before any skill is cast.
		if (DoCheckDead ()) {
			return;
		}

		if (CastSkill(turnPlayAgent, BattleSkillCastTime.PreAttack)) {
			return;
		}
		
		if (CastSkill (GetTargetAgent(turnPlayAgent), BattleSkillCastTime.PreDefend)) {
			return;
		}
		
		if (CastSkill (turnPlayAgent, BattleSkillCastTime.Attack)) {
			return;
		}
		
		if (CastSkill (turnPlayAgent, BattleSkillCastTime.PostAttack)) {
			return;
		}

		turnPlayAgent.TurnFinish ();

		// Marks a time-up when this turn reaches the cap. This is the same >= check
		// GetBattleResult uses to report a tie.
		if (totalTurnCount_ >= GetBattleParam().maxTurns) {
			TBDieEvent endEvent = new TBDieEvent(turnPlayAgent.GetId(), true);
			AddEvent(endEvent);
		}

		FlushEvents ();
		curEventGroup_.Clear ();
	}

	public void DestoryAllBuff() {
		foreach(TBLogicAgent agent in agents_) {
		    agent.DestroyBuffs();
		}
	}

	/// <summary>
	/// Ties keep the earlier agent in agents_. The attacker is added first, so it acts first at
	/// time 0.
	/// </summary>
	private TBLogicAgent ChooseAttackAgent() {
		TBLogicAgent EarliestAgent = agents_ [0];
		
		foreach(TBLogicAgent agent in agents_) {
			if (agent == EarliestAgent) {
				continue;
			}

			if(agent.GetNextTurnTime() < EarliestAgent.GetNextTurnTime()) {
				EarliestAgent = agent;
			}
		}

        YLDebug.Log("1 [ErrorCheck] ID is"+EarliestAgent.GetId().ToString());
        YLDebug.Log("2 [ErrorCheck] : EarliestAgent.GetNextTurnTime() is "+ EarliestAgent.GetNextTurnTime().ToString());
        YLDebug.Log("3 [ErrorCheck] : GetCurrentTime() is ");
        // Example: at a current time of 0.5, an agent due at 0.6 waits, and the frame passes with
        // no turn.
        if (EarliestAgent.GetNextTurnTime() > GetCurrentTime()) {
			return null;
		}
		
		return EarliestAgent;
	}

	/// <summary>
	/// Returns true only when an agent died. For Attack and PostAttack, an attack skill also gives
	/// its target a PostDefend cast. PostDefend is not one of those phases, so this recursion goes
	/// one level deep.
	/// </summary>
	private bool CastSkill(TBLogicAgent cast, BattleSkillCastTime castTime) {
		TBLogicSkill skill = cast.CastSkill (castTime);

		FlushEvents ();

		TBSkillEvent skillEvent = curEventGroup_.GetCastEvent ();

		curEventGroup_.Clear ();

		bool isDead = DoCheckDead ();
		if(isDead) {
			return true;
		}

		if(skillEvent != null) {
			if(castTime == BattleSkillCastTime.Attack || castTime == BattleSkillCastTime.PostAttack) {
				if(skillEvent.GetSkillInfo().IsAttack()) {
					TBLogicAgent target = GetAgent(skillEvent.GetTarget());
					return CastSkill (target, BattleSkillCastTime.PostDefend);
				}
			}
		}

		return false;
	}

	public void FlushEvents() {
		curEventGroup_.FlushEvents (this);
	}

	public void ClearEvents() {
		curEventGroup_.Clear();
	}

	public void SendEvent(TBLogicEvent skillEvent)
	{
		if(skillEvent == null) {
			return;
		}
		if (eventReceiver_ != null) {
			eventReceiver_.DoReceive(skillEvent);
		}
	}

	public void AddEvent(TBLogicEvent skillEvent) {
		if(skillEvent == null)
		{
		    return;
		}
		curEventGroup_.AddEvent (skillEvent);
	}

	public TBBattleResult GetBattleResult() {
		TBBattleResult result = TBBattleResult.normal;
		if (!DoCheckDead (false)) {
			// The turn cap is checked with >=, matching where DoProcessTurn emits the time-up event.
			if(totalTurnCount_ >= GetBattleParam().maxTurns) {
				return TBBattleResult.tied;
			}
			return result;
		}
		// Bit 0x01 marks a dead attacker and 0x02 a dead defender. TBLogicBattleWrap reads the
		// same bits to decide which side moves on.
		int flag = 0x00;
		flag |= (!attackAgent_.CheckAlive())?0x01:0x00;
		flag |= (!defendAgent_.CheckAlive())?0x02:0x00;
		result = (TBBattleResult)flag;
		return result;
	}

	/// <summary>
	/// With isCastDeadSkill, each dead agent first casts its Dead skills, and then is checked
	/// again. A die event is emitted only if it is still dead after that.
	/// </summary>
	private bool DoCheckDead(bool isCastDeadSkill = true) {
		bool result = false;
		foreach(TBLogicAgent agent in agents_) {
			if(!agent.CheckAlive() && isCastDeadSkill) {
				agent.CastSkill(BattleSkillCastTime.Dead);
				FlushEvents();
				curEventGroup_.Clear();
			}
			if(!agent.CheckAlive()) {
				result = true;
				TBDieEvent skillEvent = new TBDieEvent(agent.GetId(), false);
				AddEvent(skillEvent);
				FlushEvents();
				curEventGroup_.Clear();
				YLDebug.Log(agent.GetHp() + " some one is dead " + agent.GetId());
			}
		}
		return result;
	}

	public TBLogicAgent GetTargetAgent(TBLogicAgent castAgent) {
		if (castAgent == attackAgent_) {
			return defendAgent_;
		} else {
			return attackAgent_;
		}
	}

	public TBLogicAgent GetAgent(int id) {
		if (id == 1) {
			return attackAgent_;
		} else {
			return defendAgent_;
		}
	}
	
	public int GetTotalTurnCount() {
		return totalTurnCount_;
	}

	public TBEventGroup GetEventGroup() {
		return curEventGroup_;
	}

	public void SetEventReceiver(ITBEventReceiver eventReceiver) {
		eventReceiver_ = eventReceiver;
	}

	public TBLogicAgent GetAttackAgent() {
		return attackAgent_;
	}

	public TBLogicAgent GetDefendAgent() {
		return defendAgent_;
	}
	
	public bool IsAttack(TBLogicAgent agent) {
		return agent == attackAgent_;
	}

	public bool IsAttackTurn() {
		return isAttackTurn_;
	}

}
