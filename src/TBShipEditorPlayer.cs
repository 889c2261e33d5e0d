/*
 * Editor bridge for previewing a ship's skills. StartBattle builds the own ship (id 1) and the
 * enemy (id 101) from the first member of the first "attacks" and "defends" entries. It collects
 * the own ship's skills plus the normal skill from BattleParam. Buttons named with an index call
 * DoCastSkill, which builds a TBLogicEditorShipSkill. That class delivers its event to
 * TBMagellanEditor, so that singleton must also exist. Pause and speed changes are broadcast so
 * that listeners can react.
 */
using UnityEngine;
using System.Linq;
using MiniJson;
using System.Collections.Generic;

public class TBShipEditorPlayer : TBMagellanBridge, ITBEventReceiver
{
    private static TBShipEditorPlayer instance_;
    
    private TBShipPerformer myShip_;
    private TBShipPerformer enemyShip_;
    
    private bool isPause_ = false;
    public float speedRate_ = 1;
    
    List<SkillInfo> skills_ = new List<SkillInfo>();
    
    void Awake(){
        instance_ = this;
    }

    public static TBShipEditorPlayer GetInstance()
    {
        return instance_;
    }

    public override TBShipPerformer GetViewAgent(int id)
    {
        // Only id 1 gives the own ship; every other id gives the enemy.
        if (id == 1) {
            return myShip_;
        }
        return enemyShip_;
    }
    
    public TBShipPerformer GetMyAgent(){
        return myShip_;
    }

    public TBShipPerformer GetEnemyAgent(){
        return enemyShip_;
    }

    public override void StartBattle(JsonValue json)
    {
        this.myShip_ = InitAgent(json, true);
        this.enemyShip_ = InitAgent(json, false);
        skills_.Clear();
        // The list order is the ship's own skills first and the normal skill last. With three ship
        // skills, for example, button "3" casts the normal skill.
        skills_.AddRange(myShip_.GetSkillInfos());
        skills_.Add(new SkillInfo(new BattleParam().normalSkillJson));
    }

    public void DoReceive(TBLogicEvent tbEvent) {
        TBEventType type = tbEvent.GetType();
        // Only skill events are played, and always on the own ship; other event types are ignored.
        switch (type) {
        case TBEventType.skill:
            myShip_.DoAttack((TBSkillEvent)tbEvent);
            break;
        }
    }

    public override float GetGlobalSpeedRate(){
        return speedRate_;
    }

    public override bool IsPause()
    {
        return isPause_;
    }

    public void Pause()
    {
        // Toggles the pause instead of setting it, so two calls resume.
        isPause_ = !isPause_;
        BJDebug.Log("turn to pause "+isPause_);
        EventNotificationCenter.GetInstance().Broadcast<bool>("PAUSE_GLOBAL_EVENT", isPause_);
    }

    public void SetSpeedRate1X()
    {
        speedRate_ = 1;
        EventNotificationCenter.GetInstance().Broadcast("SPEED_CHANGE_EVENT");
    }

    public void SetSpeedRate2X()
    {
        speedRate_ = 2;
        EventNotificationCenter.GetInstance().Broadcast("SPEED_CHANGE_EVENT");
    }
    
    protected void CastSkill(SkillInfo castSkillInfo)
    {
        TBLogicEditorShipSkill skill = new TBLogicEditorShipSkill(castSkillInfo);
        skill.DoCast();
    }

    public void DoCastSkill(GameObject skillObj)
    {
        // The button's name must parse as an integer. Indexes at or above the list size are
        // ignored.
        int index = int.Parse(skillObj.name);
        BJDebug.Log(skills_.Count + " index is " + index);
        if (index >= skills_.Count) {
            return;
        }
        CastSkill(skills_[index]);
    }

    private SkillInfo[] GetSkillInfos(JsonValue json)
    {
        JsonValue skillsJson = json.Get("skills");
        SkillInfo[] skillInfos = new SkillInfo[skillsJson.GetLength()];
        for (int i=0; i<skillsJson.GetLength(); i++) {
            skillInfos[i] = new SkillInfo(skillsJson.Get(i));
        }
        
        return skillInfos;
    }
    
    
    private TBShipPerformer InitAgent(JsonValue json, bool isAttack)
    {
        string key = isAttack ? "attacks" : "defends";
        JsonValue attacksJson = json.Get(key);
        // The ship sits one level deeper here than in TBMagellanEditor: attacks[0].members[0], not
        // attacks[0].
        attacksJson = attacksJson.Get(0);

        // Member        
        JsonValue shipJson = attacksJson.Get("members").Get(0);
        AgentInfo agentInfo = new AgentInfo(shipJson);
        SkillInfo[] skillInfos = GetSkillInfos(shipJson);

        int id = isAttack ? 1 : 101;
        return TBShipPerformer.Create(id,
                agentInfo, skillInfos, isAttack);
    }

    public override TBLogicBattle GetBattle()
    {
        return null;
    }

    public override void ReserveSkill(int skillId)
    {
    }

    public override int GetReserveSkill()
    {
        // -1 means no reserved skill.
        return -1;
    }

    public override void CloseAll()
    {
    }
}
