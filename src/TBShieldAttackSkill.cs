using MiniJson;
using UnityEngine;

public class TBShieldAttackSkill : TBLogicSkill
{
    private int useArmorRate_;

    public TBShieldAttackSkill(SkillInfo skillInfo, TBLogicAgent owner)
        : base(skillInfo, owner)
    {
        useArmorRate_ = skillInfo_.GetPropInt("useArmorRate");
    }

    /// <summary>
    /// Replaces attack with a per-mille share of armor, e.g. armor 400 and rate 1500 give 600.
    /// </summary>
    public void OnAttack(AgentInfo attackBattleInfo)
    {
        int attack = useArmorRate_ * attackBattleInfo.GetArmor() / 1000;
        attackBattleInfo.SetAttack(attack);
    }
}
