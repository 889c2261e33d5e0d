/*
 * Runtime bridge that plays a chain of battles from TBLogicBattleWrap. StartBattle creates the
 * context, seeds the random generator and starts DoPlayGame. For each battle, DoPlayGame destroys
 * the old performers, sets up the next battle, plays the camera intro and waits out any pause. It
 * then runs the tick loop in DoUpdateImpl until a result appears. The logic battle reports events
 * to DoReceive, which plays them on performers as coroutines. While an effect plays, new events
 * queue and ticks stop advancing the battle, so the logic waits for the visuals. Afterwards it
 * writes the total logs and broadcasts BATTLE_FINISH.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJson;

public class TBMagellanPlayer : TBMagellanBridge, ITBEventReceiver
{
    protected TBLogicBattle battle_;
    protected TBLogicBattleWrap allBattle_;
    /// <summary>
    /// Performers keyed by their id, destroyed and rebuilt for every battle.
    /// </summary>
    protected Dictionary<int, TBShipPerformer> agentsMap_ = new Dictionary<int, TBShipPerformer>();
    protected float gameRunTime_;
    
    public GameObject sceneObj;

    public BattleCameraController cameraObj;
    
    public float timePerTurn = 0.15f;
    /// <summary>
    /// Seconds per logic tick at speed rate 1; it is divided by the global speed rate.
    /// </summary>
    protected float curTimePerTurn_ = 0.15f;
    
    /// <summary>
    /// Events that arrive while isEffectPause_ is set; they are replayed one by one from
    /// DoReceiveImpl.
    /// </summary>
    protected Queue<TBLogicEvent> eventQueue_ = new Queue<TBLogicEvent>();
    /// <summary>
    /// True while a skill effect or death sequence plays. It makes DoReceive queue events, stops
    /// battle_.DoUpdate, and keeps CheckIsOneBattleEnd false.
    /// </summary>
    protected bool isEffectPause_;
    public float dieWaitTime = 1.5f;
    /// <summary>
    /// Skip mode. It disables effect playback and makes DoUpdateImpl run the rest of the battle
    /// without waiting.
    /// </summary>
    protected bool isInstant_;
    protected TBAIHandler aiHandler_;
    protected TBBattleResult lastResult_;
    protected TBBattleResult finalResult_ = TBBattleResult.win;
    /// <summary>
    /// Starts at -1 so the first InitNextBattle gives index 0, which is used to fetch the battle
    /// log in video mode.
    /// </summary>
    protected int curBattleCount_ = -1;
    /// <summary>
    /// Coroutine handles are kept so that pause, resume and skip-all can stop or restart them.
    /// </summary>
    protected IEnumerator updateCoroutine_;
    protected IEnumerator playCoroutine_;

    protected bool isPause_ = false;

    /// <summary>
    /// Ensures the death sequence plays once per battle; InitNextBattle clears it.
    /// </summary>
    protected bool isDie_ = false;

    protected bool isBattleBegin_;
    
    public void DoReceive(TBLogicEvent tbEvent) {
        if (isEffectPause_) {
            eventQueue_.Enqueue(tbEvent);
            return;
        }
        StartCoroutine(DoReceiveImpl(tbEvent));
    }
    
    /// <summary>
    /// In instant mode the whole playback block is skipped, and only the death handling and queue
    /// draining below run.
    /// </summary>
    private IEnumerator DoReceiveImpl(TBLogicEvent tbEvent) {
        TBShipSkillPlayer skillPlayer = null;
        if (!isInstant_) {
            switch (tbEvent.GetType()) {
            case TBEventType.skill:
                skillPlayer = agentsMap_[tbEvent.GetCastAgentId()].DoAttack((TBSkillEvent)tbEvent);
                break;
            case TBEventType.buffPlay:
            case TBEventType.postDefend:
                skillPlayer = agentsMap_[tbEvent.GetCastAgentId()].DoBuffPlay((TBSkillEvent)tbEvent);
                break;
            case TBEventType.buffMount:
            case TBEventType.buffUnmount:
                agentsMap_[tbEvent.GetCastAgentId()].DoBuffMount((TBSkillEvent)tbEvent);
                EventNotificationCenter.GetInstance().Broadcast<TBSkillEvent>("BUFF_MOUNT_EVENT", (TBSkillEvent)tbEvent);
                break;
            case TBEventType.die:
                // A death first clears every buff on the logic battle; the death animation plays
                // further down.
                battle_.DestoryAllBuff();
                break;
            }

            // Die events are kept out of this block because the broadcasts and GetSkillInfo cast
            // the event to TBSkillEvent.
            if (tbEvent.GetType() != TBEventType.die)
            {
                EventNotificationCenter.GetInstance().Broadcast<TBSkillEvent>("PLAYING_EFFECT_EVENT", (TBSkillEvent)tbEvent);
                if (skillPlayer != null)
                {
                    // Polls every 0.1 s. While the flag is set, incoming events queue and ticks do
                    // not advance the battle.
                    isEffectPause_ = true;
                    while (!skillPlayer.IsFinish())
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                    isEffectPause_ = false;
                }
                
                EventNotificationCenter.GetInstance().Broadcast<TBSkillEvent>("SKILL_ANIM_COMPELET", (TBSkillEvent)tbEvent);
                bool isGuide = TBBattleContext.GetInstance().IsGuide();
                // A skill ID of 0 counts as the normal skill. In guide battles outside the dragon
                // scene, a finished normal skill calls guide handler 100000 on total turn 1 with
                // continuity off, and handler 300000 on turn 2 with continuity on.
                bool isNormalSkill = ((TBSkillEvent)tbEvent).GetSkillInfo().GetID() == 0;

                int totalTurn = battle_.GetTotalTurnCount();

                if (isGuide && isNormalSkill)
                {
                    if (totalTurn == 1 || totalTurn == 2)
                    {
                        if (!HTSceneManager.GetInstance().IsDragonScene())
                        {
                            if (totalTurn == 1)
                            {
                                BattleGuideManager.GetInstance().CallHandlerById(100000);
                                BattleGuideManager.GetInstance().SetContinuty(false);
                            }
                            else if (totalTurn == 2)
                            {
                                BattleGuideManager.GetInstance().CallHandlerById(300000);
                                BattleGuideManager.GetInstance().SetContinuty(true);
                            }
                        }
                    }

                }


            }
        }
        
        // The death sequence runs only once per battle. The effect pause is held until OnDie's
        // coroutine ends, so no event plays over it.
        if (tbEvent.GetType() == TBEventType.die && !isDie_) {
            isEffectPause_ = true;
            TBDieEvent dieEvent = (TBDieEvent)tbEvent;
            yield return StartCoroutine(agentsMap_[tbEvent.GetCastAgentId()].OnDie());
            isDie_ = true;
            isEffectPause_ = false;
        }
        // Each finished event starts one queued event. The queue therefore drains in order, with
        // each event starting only after the previous one's playback.
        if (eventQueue_.Count > 0) {
            TBLogicEvent nextEvent = eventQueue_.Dequeue();
            StartCoroutine(DoReceiveImpl(nextEvent));
        }
    }

    /// <summary>
    /// A null agent is skipped, and a repeated performer id overwrites the earlier entry.
    /// </summary>
    protected void InitAgents(TBLogicAgent agent)
    {
        if (agent == null) {
            return;
        }
        TBShipPerformer shipPerformer = TBShipPerformer.Create(agent);
        agentsMap_[shipPerformer.GetId()] = shipPerformer;
    }
    
    /// <summary>
    /// Returns null for ids not in the current battle.
    /// </summary>
    public override TBShipPerformer GetViewAgent(int id){
        if (!agentsMap_.ContainsKey(id)) {
            return null;
        }
        return agentsMap_[id];
    }
    
    /// <summary>
    /// The context must be created before its battle seed is read to seed the random generator.
    /// </summary>
    private void DoInit(JsonValue json)
    {
        TBBattleContext.GetInstance().Create(json);
        ulong battleSeed = TBBattleContext.GetInstance().GetBattleSeed();
        TBBattleRandGenerator.CreateInstance(battleSeed);

        allBattle_ = new TBLogicBattleWrap(); 
    }
    
    private void InitNextBattle(TBBattleResult battleResult)
    {
        isDie_ = false;
        curBattleCount_++;
        battle_ = allBattle_.CreateNextBattle(battleResult);   
        JsonValue battleLog = null;

        // In video mode there is no AI, and the log stored for this battle index is passed to
        // InitLogs. Live battles get an AI handler instead.
        if (TBBattleContext.GetInstance().IsVideo()) {
            aiHandler_ = null;
            battleLog = TBBattleContext.GetInstance().GetBattleLog(curBattleCount_);
        } else {
            aiHandler_ = new TBAIHandler(battle_, true);
        }

        // The receiver and performers are set before InitLogs.
        battle_.SetEventReceiver(this);

        InitAgents(battle_.GetAttackAgent());
        InitAgents(battle_.GetDefendAgent());

        battle_.InitLogs(battleLog);
        
        EventNotificationCenter.GetInstance().Broadcast("INIT_USER_INTERFACE");
        TBActionPlayer actionPlayer = battle_.GetActionPlayer();
        TBBattleContext.GetInstance().AddActionPlayer(actionPlayer);
    }

    /// <summary>
    /// The play coroutine is kept so that RestartUpdateCoroutine and PassAllBattle can reach it.
    /// </summary>
    public override void StartBattle(JsonValue json)
    {
        DoInit(json);
        playCoroutine_ = DoPlayGame();
        StartCoroutine(playCoroutine_);
        isBattleBegin_ = true;
    }

    /// <summary>
    /// Only the update coroutine is stopped. Before the first tick loop exists, the pause is
    /// honoured by the wait loop in DoPlayGame.
    /// </summary>
    public void PauseGame()
    {
        BJDebug.LogCR("pause game ");
        isPause_ = true;
        if (updateCoroutine_ != null)
        {
            StopCoroutine(updateCoroutine_);
        }
    }

    public void RecoveryGame()
    {
        // Does nothing unless paused. When a tick loop exists, it is resumed through
        // RestartUpdateCoroutine.
        if (!isPause_) {
            return;
        }
        if (updateCoroutine_ != null)
        {
            StartCoroutine(RestartUpdateCoroutine());
        }
        isPause_ = false;

    }

    /// <summary>
    /// Resumes the same updateCoroutine_ enumerator from its saved position. Once that finishes, it
    /// starts playCoroutine_ again, which continues after its last yield.
    /// </summary>
    public IEnumerator RestartUpdateCoroutine()
    {
        if (updateCoroutine_ != null)
        {
            yield return StartCoroutine(updateCoroutine_);
            if (playCoroutine_ != null)
            {
                StartCoroutine(playCoroutine_);
            }
        }
    }
    
    private IEnumerator DoPlayGame()
    {
        // On the first pass lastResult_ still holds its default value. After that it holds the
        // result recorded by CheckIsOneBattleEnd.
        while (allBattle_.HasNextBattle(lastResult_)) {
            isInstant_ = false;
            ResetBattle();
            InitNextBattle(lastResult_);
            // The camera intro always finishes before a pause is checked, so a pause during the
            // intro delays battle_.StartBattle.
            yield return StartCoroutine(cameraObj.DoStartAnim());

            while (isPause_)
            {
                yield return new WaitForSeconds(0.1f);
            }

            battle_.StartBattle();
            updateCoroutine_ = DoUpdateImpl();
            yield return StartCoroutine(updateCoroutine_);
            cameraObj.Stop();
        }
        
        finalResult_ = lastResult_;
        // A tie counts as a win only if the attack side still has ships; every other tie is a
        // loss.
        if (lastResult_ == TBBattleResult.tied) {
            if (allBattle_.HasNextAttackShip()) {
                finalResult_ = TBBattleResult.win;
            } else if (allBattle_.HasNextDefendShip()) {
                finalResult_ = TBBattleResult.lose;
            } else {
                finalResult_ = TBBattleResult.lose;
            }
        }
        
        JsonValue result = TBBattleContext.GetInstance().GetBattleTotalLogs();
        // Logs are written before BATTLE_FINISH is broadcast, so listeners can read the file.
        HTUtility.WriteFile("Battle_logs", MiniJson.JsonUtility.ToString(result));

        EventNotificationCenter.GetInstance().Broadcast("BATTLE_FINISH");

        isBattleBegin_ = false;
    }
    
    /// <summary>
    /// Fixed-step loop with drift correction. gameRunTime_ tracks the ideal schedule, and each wait
    /// is shortened by how far real time ran ahead. For example, with a tick of 0.15 and speed 2,
    /// tempTime is 0.075. If the last wait overran by 0.01, the next wait is 0.065.
    /// </summary>
    public IEnumerator DoUpdateImpl()
    {
        gameRunTime_ = Time.time;
        float offsetTime = 0f;

        while (!CheckIsOneBattleEnd() && !isInstant_) {

            // While an effect plays, time still advances, but the battle logic does not.
            if (!isEffectPause_) {
                if (aiHandler_ != null) {
                    aiHandler_.SetAuto(TBBattleContext.GetInstance().IsAuto());
                    aiHandler_.Process();
                }
                
                battle_.DoUpdate();                        
            }
            float tempTime = curTimePerTurn_/GetGlobalSpeedRate();
            yield return new WaitForSeconds(tempTime - offsetTime);
            gameRunTime_ += tempTime;
            offsetTime = Time.time - gameRunTime_;
        }

        // After PassBattle, the first loop exits and this loop runs the rest of the ticks in one
        // frame, ignoring effects, until a result appears.
        while (!CheckIsOneBattleEnd() && isInstant_) {
            if (aiHandler_ != null) {
                aiHandler_.SetAuto(TBBattleContext.GetInstance().IsAuto());
                aiHandler_.Process();
            }

            battle_.DoUpdate();
        }

        // Holds for dieWaitTime before DoPlayGame moves on to the next battle.
        yield return new WaitForSeconds(dieWaitTime);
    }


    /// <summary>
    /// Skips only the current battle; DoPlayGame clears isInstant_ at the start of the next one.
    /// </summary>
    public void PassBattle()
    {
        isInstant_ = true;

    }

    /// <summary>
    /// Ignored before start or after a previous call. It stops both coroutines, so no further
    /// battles run and no logs are written. It then sets the result from isWin and broadcasts the
    /// finish.
    /// </summary>
    public void PassAllBattle(bool isWin)
    {
        if (!isBattleBegin_)
        {
            return;
        }
        
        isBattleBegin_ = false;

        isInstant_ = true;

        if (updateCoroutine_ != null)
        {
            StopCoroutine(updateCoroutine_);
        }

        if (playCoroutine_ != null)
        {
            StopCoroutine(playCoroutine_);
        }

        updateCoroutine_ = null;
        playCoroutine_ = null;

        finalResult_ = isWin ? TBBattleResult.win : TBBattleResult.lose;

        EventNotificationCenter.GetInstance().Broadcast("BATTLE_FINISH");
    }
    
    private void ResetBattle()
    {
        foreach (TBShipPerformer agent in agentsMap_.Values)
        {
            // Destroyed immediately so that the new performers created by InitNextBattle do not
            // coexist with the old ones.
            DestroyImmediate(agent.gameObject);
        }

        agentsMap_.Clear();
        aiHandler_ = null;
    }

    public override void ReserveSkill(int skillId)
    {
        // aiHandler_ exists only in live battles; video mode and ResetBattle set it to null.
        aiHandler_.ReserveSkill(skillId);
    }

    public override int GetReserveSkill()
    {
        // Returns -1 when no skill is reserved.
        TBLogicSkill skill = aiHandler_.GetReserveSkill();
        if (skill == null) {
            return -1;
        }
        return skill.GetId();
    }
    
    private bool IsEffectPlaying() 
    {
        if (eventQueue_.Count > 0 || isEffectPause_) {
            return true;
        }
        return false;
    }

    private bool CheckIsOneBattleEnd()
    {
        // Outside instant mode, the result is read only once no effect is playing or queued. The
        // result found is stored in lastResult_ for DoPlayGame.
        if (!isInstant_ && IsEffectPlaying())
        {
            return false;
        }
        
        TBBattleResult result = battle_.GetBattleResult();
        if (result != TBBattleResult.normal)
        {
            lastResult_ = result;
            return true;
        }
            
        return false;
        
    }
    
    public float GetRegularTimePerTurn(){
        return timePerTurn;
    }
    
    private void InitTimeTurn(){
        curTimePerTurn_ = timePerTurn;
    }
    
    public override TBLogicBattle GetBattle(){
        return battle_;
    }

    public override float GetGlobalSpeedRate(){
        return TBBattleContext.GetInstance().GetSpeedRate();
    }
    
    public override bool IsPause()
    {
        return isPause_;
    }
    
    public void OnSpeedUp()
    {
    }

    /// <summary>
    /// Only hides the performers and the scene and disables camera control; nothing is destroyed.
    /// </summary>
    public override void CloseAll()
    {
        foreach (KeyValuePair<int, TBShipPerformer> kv in agentsMap_)
        {
            NGUITools.SetActive(kv.Value.gameObject, false);
        }

        NGUITools.SetActive(sceneObj, false);
        CameraManager.GetInstance().EnabledControl(false);
    }
}
