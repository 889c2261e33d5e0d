/*
 * Editor bridge for testing one skill against two ships. StartBattle writes the inspector ship
 * fields into the player view info and builds my ship (id 1) and the enemy (id 101) from the first
 * "attacks" and "defends" entries. It then loads the skill template list and selects skillId. The
 * public Do* methods go through a TBLogicEditorShipSkill, whose events come back into DoReceive
 * and are dispatched to the performers. Pause, battle and reserved-skill members are fixed stubs.
 */
using UnityEngine;
using MiniJson;

public class TBMagellanEditor : TBMagellanBridge, ITBEventReceiver
{
    public int skillId;
    public int clothId;
    public int shipId;
    public int shipLevel;
    public int petId;
    public int petStar;
    
    private TBShipPerformer myShip_;
    private TBShipPerformer enemyShip_;
    private JsonValue skillsJson_;
    private SkillInfo skillInfo_ = null;
    private TBLogicEditorShipSkill editorSkill_  = null;
    private static TBMagellanEditor instance_;

    public int TimeScale = 1;
    
    /// <summary>
    /// Only id 1 gives the own ship; any other id, including 0 and 101, gives the enemy.
    /// </summary>
    public override TBShipPerformer GetViewAgent(int id){
        if (id == 1) {
            return  myShip_;
        }
        return enemyShip_;
    }
    
    public override void StartBattle(JsonValue json)
    {
        Debug.Log("starrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrrr");
        ShipFixed();
        this.myShip_ = InitAgent(json, true);
        this.enemyShip_ = InitAgent(json, false);
        // The template must be loaded before SelectSkill, because GetSkillInfoById scans
        // skillsJson_.
        skillsJson_ =  HTUtility.ReadJsonFromFile("BattleTest/SkillsTemplate").Get("skills");
        
        SelectSkill(skillId);
    }
    
    /// <summary>
    /// Linear scan that returns the first entry whose "id" matches. It returns null when none
    /// matches, and SelectSkill then wraps that null in the editor skill.
    /// </summary>
    public SkillInfo GetSkillInfoById(int id)
    {
        SkillInfo skillInfo = null;
        for (int i=0; i<skillsJson_.GetLength(); i++) {
            JsonValue skill = skillsJson_.Get(i);
            int id_ = skill.Get("id").GetInt();
            if (id_ == id) {
                return new SkillInfo(skill);
            }
        }
        
        return null;
    }
    
    /// <summary>
    /// Zero-valued ship fields are omitted through AddShipJson, but petId is always added to the
    /// pet array, even when it is zero.
    /// </summary>
    public void ShipFixed(){
        Debug.Log("ShipFixed");
        TBPlayerBattleViewInfo info = TBBattleContext.GetInstance().GetViewInfo(true);
        JsonValue shipNode = JsonValue.Object();
        shipNode = AddShipJson(shipNode, "id", shipId);
        shipNode = AddShipJson(shipNode, "level", shipLevel);
        shipNode = AddShipJson(shipNode, "clothId", clothId);
        JsonValue petNode = JsonValue.Array();
        petNode.Add(petId);
        shipNode.Add("pet", petNode);
        info.SetShipJson(shipNode);
        
    }
    
    /// <summary>
    /// A value of zero is skipped unless ingore is true, which forces it to be written.
    /// </summary>
    protected JsonValue AddShipJson(JsonValue targetJson, string attrName, int val, bool ingore=false){
        if (val != 0 || ingore) {
            targetJson.Add(attrName, val);
        }
        return targetJson;
    }

    public void SelectSkill(int id)
    {
        skillInfo_ = GetSkillInfoById(id);
        editorSkill_ = new TBLogicEditorShipSkill(skillInfo_);
    }
    
    public override float GetGlobalSpeedRate()
    {
        return TimeScale;
    }
    
    public override bool IsPause(){
        return false;
    }
    
    public override TBLogicBattle GetBattle(){
        return null;
    }

    public override void ReserveSkill(int skillId)
    {
    }

    public override int GetReserveSkill()
    {
        return 0;
    }

    public override void CloseAll()
    {
    }

    /// <summary>
    /// Skill events always play on myShip_, whatever the cast agent id. Buff events go to the view
    /// agent for the cast agent id. Nothing here waits for the playback to finish.
    /// </summary>
    public void DoReceive(TBLogicEvent tbEvent) {
        TBShipSkillPlayer skillPlayer = null;
        switch (tbEvent.GetType()) {
        case TBEventType.skill:
            skillPlayer =  myShip_.DoAttack((TBSkillEvent)tbEvent);
            break;
        case TBEventType.buffPlay:
        case TBEventType.postDefend:
            skillPlayer = GetViewAgent(tbEvent.GetCastAgentId()).DoBuffPlay((TBSkillEvent)tbEvent);
            break;
        case TBEventType.buffMount:
        case TBEventType.buffUnmount:
            GetViewAgent(tbEvent.GetCastAgentId()).DoBuffMount((TBSkillEvent)tbEvent);
            break;
        }
    }

    public static TBMagellanEditor GetInstance() 
    {
        return instance_;
    }
    
    void Awake(){
        instance_ = this;
    }

    private TBShipPerformer InitAgent(JsonValue json, bool isAttack)
    {
        string key = isAttack ? "attacks" : "defends";
        JsonValue attacksJson = json.Get(key);

        // Only element 0 of each side is used. The ids 1 and 101 match the mapping in
        // GetViewAgent.
        JsonValue attackJson = attacksJson.Get(0);
        AgentInfo agentInfo = new AgentInfo(attackJson);
        SkillInfo[] skillInfos = GetSkillInfos(attackJson);

        int id = isAttack ? 1 : 101;
        return TBShipPerformer.Create(id,
                agentInfo, skillInfos, isAttack);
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
    
    public TBShipPerformer GetMyAgent(){
        return myShip_;
    }
    
    public TBShipPerformer GetEnemyAgent(){
        return enemyShip_;
    }
    
    /// <summary>
    /// These buttons need StartBattle to have run, because editorSkill_ is created only in
    /// SelectSkill.
    /// </summary>
    public void DoCast(){
        editorSkill_.DoCast();
    }
    
    public void DoBuffMount(){
        editorSkill_.DoBuffMount(true);
    }
    
    public void DoBuffUnmount(){
        editorSkill_.DoBuffMount(false);
    }
    
    public void DoBuffPlay(){
        editorSkill_.DoBuffPlay();
    }
}
