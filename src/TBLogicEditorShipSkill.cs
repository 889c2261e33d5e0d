/*
 * Builds test skill and buff events for one SkillInfo and hands them straight to
 * TBMagellanEditor.DoReceive, with no battle logic in between. Each method takes view agent 0 from
 * TBMagellanData's bridge as the performer. In both editor bridges shown, only id 1 maps to the
 * own ship, so view agent 0 is the enemy ship. The target is the enemy agent from TBMagellanEditor
 * when the skill's cast target is Enemy, and otherwise the own agent or the performer. The payload
 * JSON holds the target id and a fixed hp value. Both singletons must have run Awake, and the
 * editor must have run StartBattle, before any call.
 */
using UnityEngine;
using MiniJson;

public class TBLogicEditorShipSkill {
    protected SkillInfo skillInfo_;

    public TBLogicEditorShipSkill(SkillInfo skillInfo) {
        this.skillInfo_ = skillInfo;
    }

    public void DoCast(){
        TBShipPerformer performer  = TBMagellanData.GetInstance().GetBridge().GetViewAgent(0);
        // The help payload is the default, and it is replaced only for the Enemy cast target, so
        // every other cast target heals the own agent.
        JsonValue targets = WrapSingleHelp();
        BattleCastTarget castTarget = skillInfo_.GetCastTarget();
        if (castTarget == BattleCastTarget.Enemy) {
            targets = WrapSingleAttack();
        }
        TBSkillEvent skillEvent = new TBSkillEvent(performer.GetId(), TBEventType.skill, 
            skillInfo_, targets);
        TBMagellanEditor.GetInstance().DoReceive(skillEvent);
    }

    private JsonValue WrapSingleAttack() {
        TBShipPerformer performer = TBMagellanEditor.GetInstance().GetEnemyAgent();
        JsonValue targets = JsonValue.Object();
        targets.Add("target", performer.GetId());
        // The hp values are fixed test numbers: attacks carry -100 and helps carry +100.
        targets.Add("hp", -100);
        return targets;
    }
    
    private JsonValue WrapSingleHelp() {
        JsonValue targets = JsonValue.Object();
        TBShipPerformer performer = TBMagellanEditor.GetInstance().GetMyAgent();
        targets.Add("target", performer.GetId());
        targets.Add("hp", 100);
        return targets;
    }
    
    /// <summary>
    /// The event's cast agent id is the target's id, not the performer's, so DoReceive plays the
    /// buff on the target. The hp is -100 for every cast target.
    /// </summary>
    public void DoBuffPlay() {
        TBShipPerformer performer  = TBMagellanData.GetInstance().GetBridge().GetViewAgent(0);
        BattleCastTarget castTarget = skillInfo_.GetCastTarget();
        TBShipPerformer targetAgent = performer;
        if (castTarget == BattleCastTarget.Enemy) {
            targetAgent =  TBMagellanEditor.GetInstance().GetEnemyAgent();
        }
        JsonValue targetJson = JsonValue.Object();
        targetJson.Add("target", targetAgent.GetId());
        targetJson.Add("hp", -100);
        TBSkillEvent skillEvent = new TBSkillEvent(targetAgent.GetId(), TBEventType.buffPlay,  
            skillInfo_, targetJson);
        TBMagellanEditor.GetInstance().DoReceive(skillEvent);
    }
    
    /// <summary>
    /// Mounting and unmounting differ only in the event type chosen below, and the payload holds
    /// just the target id, with no hp.
    /// </summary>
    public void DoBuffMount(bool isMount){
        TBShipPerformer performer  = TBMagellanData.GetInstance().GetBridge().GetViewAgent(0);
        BattleCastTarget castTarget = skillInfo_.GetCastTarget();
        TBShipPerformer targetAgent = performer;
        if (castTarget == BattleCastTarget.Enemy) {
            targetAgent =  TBMagellanEditor.GetInstance().GetEnemyAgent();
        }
        JsonValue targetJson = JsonValue.Object();
        targetJson.Add("target", targetAgent.GetId());
        TBEventType type = isMount ? TBEventType.buffMount : TBEventType.buffUnmount;
        TBSkillEvent skillEvent = new TBSkillEvent(targetAgent.GetId(), type,  
            skillInfo_, targetJson);
        TBMagellanEditor.GetInstance().DoReceive(skillEvent);
    }
}
