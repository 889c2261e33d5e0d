/*
 * AI that picks main skills for one agent each time Execute runs. A skill reserved by the player
 * comes first and waits until it is available and affordable. Otherwise, in auto mode, the
 * recovery skill is cast when HP is low; failing that, main skills are tried in round-robin order
 * starting at castIndex_. Casting only records the chosen skill id with the battle.
 */
using UnityEngine;
using System.Collections.Generic;

public class TBNormalStrategy : ITBAIStrategy {

	protected bool isAuto_ = false;
	protected TBLogicAgent owner_ = null;
	protected TBLogicSkill reserveSkill_ = null;

	protected int castIndex_ = 0;
	protected List<TBLogicSkill> mainSkills_ = null;
	protected TBLogicSkill recoverySkill_ = null;
	protected TBLogicBattle battle_ = null;

	public TBNormalStrategy(TBLogicAgent owner, bool isAuto) {
		isAuto_ = isAuto;
		owner_ = owner;
		mainSkills_ = owner_.GetMainSkills();
		battle_ = owner_.GetBattle();
		// The recovery skill is the main skill with id 105, or null if the agent has none.
		int idx = FindIndex(105);
		if (idx < 0) {
			recoverySkill_ = null;
		} else {
			recoverySkill_ = mainSkills_[idx];
		}
	}

	public TBLogicSkill GetReserveSkill() {
		return reserveSkill_;
	}

	public void ReserveSkill(int skillId) {

		// An id of -1 clears the reservation; an id not among the main skills leaves the current
		// reservation unchanged.
		if (skillId == -1) {
			reserveSkill_ = null;
		} else {
			foreach (TBLogicSkill skill in mainSkills_) {
				if (skill.GetId() == skillId) {
					reserveSkill_ = skill;
					return;
				}
			}
		}
	}

	public void SetAuto(bool isAuto) {
		isAuto_ = isAuto;
	}

	public void Execute() {

		// While a skill is reserved nothing else is cast, even in auto mode, until the reserved
		// skill fires.
		if (reserveSkill_ != null) {
			if (reserveSkill_.IsMainSkillAvailable() 
				&& reserveSkill_.GetSkillInfo().GetCostPower() <= owner_.GetPower()) {
				CastSkill(reserveSkill_);
				// The rotation resumes after the reserved skill. For example, with three skills
				// and the reserved skill at index 2, castIndex_ becomes 0.
				castIndex_ = FindIndex(reserveSkill_.GetId());
				IncCastIndex();
				reserveSkill_ = null;
			}
			return;
		}

		if (!isAuto_) {
			return;
		}

		if (IsBelowMinHPRate()) {
			CastSkill(recoverySkill_);
			return;
		}

		// The scan starts at castIndex_ and wraps around. It stops at the first skill that is
		// either cast or available but unaffordable, so the rotation waits for power rather than
		// skipping ahead.
		for (int i = 0; i < mainSkills_.Count; ++i) {
			TBLogicSkill skill = mainSkills_[(castIndex_+i)%mainSkills_.Count];
			if (!JudgeSkill(skill)) {
				return;
			}
		}
	}

	private void CastSkill(TBLogicSkill skill) {
		battle_.RecordMainSkill(owner_, skill.GetId());
	}

	private bool JudgeSkill(TBLogicSkill skill) {
		
		// The rotation skips the recovery skill while HP is above aiMaxRecoveryHpRate.
		if (skill == recoverySkill_ && GetRemainHpRate() 
			> battle_.GetBattleParam().aiMaxRecoveryHpRate) {
			return true;
		}

		bool isAvailabe = skill.IsMainSkillAvailable();
		bool powerOk = skill.GetSkillInfo().GetCostPower() <= owner_.GetPower();
		if (isAvailabe && powerOk) {
			CastSkill(skill);
			IncCastIndex();
			return false;
		} else if (isAvailabe && !powerOk) {
			return false;
		} else {
			return true;
		}

	}

	bool IsBelowMinHPRate() {
		if (recoverySkill_ == null) {
			return false;
		}
		if (!recoverySkill_.IsMainSkillAvailable()) {
			return false;
		}
		if (recoverySkill_.GetSkillInfo().GetCostPower() > owner_.GetPower()) {
			return false;
		}
		return GetRemainHpRate() < battle_.GetBattleParam().aiRecoveryHpRate;
	}

	float GetRemainHpRate() {
		// For example, 300 of 1200 HP gives 0.25.
		return (1.0f*owner_.GetHp()/(1.0f*owner_.GetHpMax()));
	}

	void IncCastIndex() {
		++castIndex_;
		// The modulo wraps the index, so with three skills index 2 goes back to 0.
		castIndex_ = castIndex_%mainSkills_.Count;
	}

	private int FindIndex(int skillId) {
		for (int i = 0; i < mainSkills_.Count; ++i) {
			if (mainSkills_[i].GetId() == skillId) {
				return i;
			}
		}
		return -1;
	}
}
