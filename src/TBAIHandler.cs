/*
 * Wraps one TBNormalStrategy per battle side. The attack side follows the isAuto flag, which
 * SetAuto can change later, and it receives skill reservations; the defend side is built with auto
 * always on. Process lets the strategies act.
 */
using MiniJson;

public class TBAIHandler
{
    TBNormalStrategy attackStrategy_;
    TBNormalStrategy defendStrategy_;
    TBLogicBattle battle_;

    bool isAuto_;
    public TBAIHandler(TBLogicBattle battle, bool isAuto)
    {
        battle_ = battle;
        attackStrategy_ = new TBNormalStrategy(battle.GetAttackAgent(),isAuto);
        defendStrategy_ = new TBNormalStrategy(battle.GetDefendAgent(), true);
    }

    public TBNormalStrategy GetAttackStrategy()
    {
        return attackStrategy_;
    }

    public TBNormalStrategy GetDefendStrategy()
    {
        return defendStrategy_;
    }

    public TBLogicSkill GetReserveSkill() { 
        return attackStrategy_.GetReserveSkill();
    }

    public void ReserveSkill(int skillId)
    {  
        attackStrategy_.ReserveSkill(skillId);
    }

    public void Process()//相当于规则检查
    { 
        TBNormalStrategy[] strArr = {attackStrategy_,defendStrategy_};
        // On the attack turn the defend strategy runs first. Before each Execute the loop stops if
        // a next main skill is already pending, so the second strategy is skipped when one is
        // pending after the first has run.
        if (battle_.IsAttackTurn())//在谁的回合自己就是攻击方
        {
            strArr[0] = defendStrategy_;
            strArr[1] = attackStrategy_;
        }
        foreach (var str in strArr)
        {
            if (battle_.HasNextMainSkill())//回合
            { 
                break;
            }
            str.Execute();
        }
    }

    public void SetAuto(bool isAuto)
    {
        attackStrategy_.SetAuto(isAuto);
    }
}
