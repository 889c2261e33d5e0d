/*
 * Chains battles across the teams in TBBattleContext. A result's bits decide whether the attack
 * index, the defend index or both move to the next entry. The surviving side's stats are cloned
 * from the finished battle and synced into the new one. HasNextBattle uses the same index rule
 * without changing state, so it can be asked before CreateNextBattle.
 */
using UnityEngine;

public class TBLogicBattleWrap {
	private int curBattleCount_ = 0 ;

	private int defendIndex_ = 0 ;

	private int attackIndex_ = 0 ;

	private AgentInfo curAttackAgentInfo_;

	private AgentInfo curDefendAgentInfo_;

	private TBLogicBattle curBattle_;

	public TBLogicBattleWrap()
	{
		
	}


	public bool HasNextBattle(TBBattleResult battleResult) {
		// Example: with only bit 0x01 set, the attack index advances by one and the defend index
		// stays the same.
		int aIndex = this.attackIndex_ + (((int) battleResult & 0x01) > 0 ? 1 : 0);
		int dIndex = this.defendIndex_ + (((int) battleResult & 0x02) > 0 ? 1 : 0);
		BJDebug.Log((int)battleResult +" init ");
		BJDebug.Log(dIndex+" defend "+((int) battleResult & 0x01));
		BJDebug.Log(aIndex+" attack "+((int) battleResult & 0x02));
		MiniJson.JsonValue attackJson = TBBattleContext.GetInstance().GetAttackTeamData(aIndex);
		MiniJson.JsonValue defendJson = TBBattleContext.GetInstance().GetDefendTeamData(dIndex);
		return attackJson != null && defendJson != null; 
	}

	/// <summary>
	/// Keeps the defender's stats for lose and the attacker's for win. Any other result clears
	/// both, and then curBattle_ is not read.
	/// </summary>
	public void SaveAgentInfo(TBBattleResult battleResult) {
		if(battleResult == TBBattleResult.lose) {
			curAttackAgentInfo_ = null;
			curDefendAgentInfo_ = curBattle_.GetDefendAgent().GetAgentInfo().Clone();
		} else if(battleResult == TBBattleResult.win) {
			curDefendAgentInfo_ = null;
			curAttackAgentInfo_ = curBattle_.GetAttackAgent().GetAgentInfo().Clone();
		} else {
			curAttackAgentInfo_ = null;
			curDefendAgentInfo_ = null;
		}
	}

	public TBLogicBattle CreateNextBattle(TBBattleResult battleResult) {
		int aIndex = this.attackIndex_ + (((int) battleResult & 0x01) > 0 ? 1 : 0);
		int dIndex = this.defendIndex_ + (((int) battleResult & 0x02) > 0 ? 1 : 0);
		MiniJson.JsonValue attackJson = TBBattleContext.GetInstance().GetAttackTeamData(aIndex);
		MiniJson.JsonValue defendJson = TBBattleContext.GetInstance().GetDefendTeamData(dIndex);
		// Must run before curBattle_ is replaced, because it reads the finished battle's agents.
		SaveAgentInfo(battleResult);
		curBattle_ = new TBLogicBattle (attackJson, defendJson, TBBattleContext.GetInstance ().GetBattleParam ());
		if (battleResult != TBBattleResult.normal) {
			if(curDefendAgentInfo_!= null) {
				curBattle_.GetDefendAgent().SyncInfo(curDefendAgentInfo_);
			}

			if(curAttackAgentInfo_ != null) {
				curBattle_.GetAttackAgent().SyncInfo(curAttackAgentInfo_);
			}
		}
		this.attackIndex_= aIndex;
		this.defendIndex_ = dIndex;
		TBBattleContext.GetInstance().SetAttackIndex(this.attackIndex_);
		TBBattleContext.GetInstance().SetDefendIndex(this.defendIndex_);
		return curBattle_;
	}
    
    public bool HasNextAttackShip()
    {
        MiniJson.JsonValue attackJson = TBBattleContext.GetInstance().GetAttackTeamData(this.attackIndex_ + 1);
        return attackJson != null;
    }
    
    public bool HasNextDefendShip()
    {
        MiniJson.JsonValue defendJson = TBBattleContext.GetInstance().GetDefendTeamData(this.defendIndex_ + 1);
        return defendJson != null;
    }

}
