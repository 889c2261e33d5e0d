/*
 * Buff that builds up over time. Every turns_ plays, it adds the configured rate and value bonuses
 * onto accumulators and republishes the totals to the owner under the skill's id. The accumulators
 * start empty and are never cleared, so each cycle stacks on the last.
 */
using MiniJson;
using UnityEngine;

public class TBVortexBuff : TBLogicBuff
{
    private int turns_;//持续配置回合数
    private AgentInfo buffEffectRate_;//buff效果百分比
    private AgentInfo curEffectRate_;//当前buff效果百分比
    private AgentInfo buffEffectValue_;//buff效果值
    private AgentInfo curEffectValue_;//当前buff效果值

    private int curTurnsDown_;//当前回合数
    
    public TBVortexBuff(  TBLogicSkill ownerSkill,TBLogicAgent owner,TBLogicAgent cast):base(ownerSkill,owner,cast)
    {
        turns_ = ownerSkill.GetSkillInfo().GetPropInt("turns");
        curTurnsDown_ = turns_;
        JsonValue property = ownerSkill.GetSkillInfo().GetValueData();
        buffEffectRate_ = new AgentInfo (property.Get ("buffAddRate"));
        curEffectRate_ = new AgentInfo();
        buffEffectValue_ = new AgentInfo (property.Get ("buffAddValue"));
        curEffectValue_ = new AgentInfo ();
    }
    

    protected override TBSkillEvent OnPlayImpl()
    {
        // Counts down from turns_: with turns 2 it fires on plays 2, 4, 6, and so on. With turns 0
        // or less it fires on every play.
        curTurnsDown_--;
        if (curTurnsDown_ <= 0)
        {
            curEffectRate_.Add (buffEffectRate_);
            owner_.SetBuffEffectRate (ownerSkill_.GetId (), curEffectRate_);
            curEffectValue_.Add (buffEffectValue_);
            owner_.SetBuffEffectValue (ownerSkill_.GetId (), curEffectValue_);
            curTurnsDown_ = turns_;
        }
        return null;
    }
}
