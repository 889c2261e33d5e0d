/*
 * Lazily created singleton that turns skill JSON into a skill object. Ids with their own behavior
 * map to a dedicated subclass, other fire-category skills become TBFireSkill, and everything else
 * becomes a plain TBLogicSkill. CreateNormalSkill builds the basic attack from the battle
 * parameters' normalSkillJson.
 */
using UnityEngine;
using MiniJson;

public class TBLogicSkillFactory {

	private TBLogicSkillFactory() {

	}

	//-----------------------------
	#region [instance]

	private static TBLogicSkillFactory instance_ = null;

	public static TBLogicSkillFactory GetInstance() {
		// The instance is created on the first call and reused after that.
		if (instance_ == null) {
			instance_ = new TBLogicSkillFactory();
		}
		return instance_;
	}
	#endregion

	//-----------------------------

	public TBLogicSkill CreateSkill(JsonValue skillJson, TBLogicAgent owner) {

		SkillInfo skillInfo = new SkillInfo(skillJson);
		BattleSkillID skillId = (BattleSkillID)skillInfo.GetID();
		switch (skillId) {
		case BattleSkillID.HolyLight:
		// HolyLight and ICU share the recovery implementation.
		case BattleSkillID.ICU:
			return new TBRecoverySkill(skillInfo, owner);
		case BattleSkillID.Vampire:
			return new TBVampireSkill(skillInfo, owner);
		case BattleSkillID.Sacrifice:
			return new TBSacrificeSkill(skillInfo, owner);
		case BattleSkillID.Burn:
			return new TBBurnSkill(skillInfo, owner);
		case BattleSkillID.Purge:
			return new TBPurgeSkill(skillInfo, owner);
		case BattleSkillID.Revive:
			return new TBReviveSkill(skillInfo, owner);
		case BattleSkillID.ShieldAttack:
			return new TBShieldAttackSkill(skillInfo, owner);
		case BattleSkillID.Rain:
			return new TBRainSkill(skillInfo, owner);
		default:
			// The category is checked only for ids not listed above, so a listed skill keeps its
			// own class even if its category is fire.
			if (skillInfo.GetSkillCategory() == BattleSkillCategory.fire) {
				BJDebug.Log("fire now ");
				return new TBFireSkill(skillInfo, owner);
			}
			
			break;
		}
		return new TBLogicSkill(skillInfo, owner);
	}

	public TBLogicSkill CreateNormalSkill(TBLogicAgent owner) {

		SkillInfo skillInfo = new SkillInfo(owner.GetBattle().GetBattleParam().normalSkillJson);
		return new TBLogicSkill(skillInfo, owner);
	}
}
