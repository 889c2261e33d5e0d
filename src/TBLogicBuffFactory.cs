/*
 * A lazily created single factory that maps a skill id to a buff class. Ids without a case get a
 * plain TBLogicBuff. Each buff is built with the agent that carries it and the skill's owner
 * agent.
 */
using UnityEngine;

public class TBLogicBuffFactory
{
	private static TBLogicBuffFactory instance_ = null;

	private TBLogicBuffFactory ()
	{
	}
	
	public static TBLogicBuffFactory GetInstance() {
		if (instance_ == null) {
			instance_ = new TBLogicBuffFactory();
		}
		return instance_;
	}

	/// <summary>
	/// Each call returns a new buff. MountBuff on the target agent then decides whether it replaces
	/// an existing buff.
	/// </summary>
	public TBLogicBuff CreateBuff(TBLogicSkill skill, TBLogicAgent mountAgent) {
		int skillId = skill.GetId ();
		switch (skillId) {
		case 212: // 雷电伤害
			return new TBLightingBuff(skill, mountAgent, skill.GetOwnerAgent());
		case 114: // 无敌时间
			return new TBInvincibleBuff (skill, mountAgent, skill.GetOwnerAgent ());
		case 203: // 神秘猫栅栏
			return new TBGuardBuff (skill, mountAgent, skill.GetOwnerAgent ());
		case 205: // 愤怒
			return new TBAngerBuff (skill, mountAgent, skill.GetOwnerAgent ());
		case 208: // 反弹屏障
			return new TBReboundBuff (skill, mountAgent, skill.GetOwnerAgent ());
		case 209: // 泡泡发烧
			return new TBFeverBuff (skill, mountAgent, skill.GetOwnerAgent ());
		case 103:
			return new TBTimeBombBuff(skill, mountAgent, skill.GetOwnerAgent());
		case 112:
			return new TBCurseBuff(skill, mountAgent, skill.GetOwnerAgent());
		case 201:
			return new TBVortexBuff(skill, mountAgent, skill.GetOwnerAgent());	
		case 117:
			return new TBNetBuff(skill, mountAgent, skill.GetOwnerAgent());	
		case 204:
			return new TBEncourageBuff(skill, mountAgent, skill.GetOwnerAgent());
		default:
			return new TBLogicBuff(skill, mountAgent, skill.GetOwnerAgent());
		}
	}

}
