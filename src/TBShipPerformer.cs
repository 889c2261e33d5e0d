/*
 * Builds and drives the on-screen side of one battle ship. A static Create makes the ship object
 * and calls Init. Init reads that side's ship JSON and builds either a boss or a regular ship with
 * a matching skill-view factory, adds pets and a surf effect, moves the ship into the
 * placeholder's place, and scales it. Battle code then calls the attack, buff, hit and death
 * methods to play animations and effects. Damage tips arrive through the SKILL_CAST_UI_EVENT
 * listener registered in Awake, filtered by id_.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TBShipPerformer : MonoBehaviour {
    /// <summary>
    /// Base resource path; Init appends "Cloth" plus a cloth id, or "Ship" plus a resource id,
    /// "Level" and a level.
    /// </summary>
    private const string SHIP_SURF_PATH = "TBShipBattle/ShipSurf/ShipSurf";
    
    public GameObject tipParent;
    public AudioClip shipFallenEffect;
    public GameObject preFallenWater;
    public GameObject shipReplaced;
    public RuntimeAnimatorController defaultShipAnimController;
    public GameObject defaultSurf;
    public GameObject currentSurf;
    public GameObject petNode;
    

    /// <summary>
    /// Divided by the battle speed rate in DoFallenEffect, so faster battles wait less.
    /// </summary>
    public float waitForFallen = 0.3f;
    /// <summary>
    /// Gap between the crit label and the damage number that follows it.
    /// </summary>
    public float waitCreateTime = 0.4f;
    public float dieAnimTime = 1.2f;
    /// <summary>
    /// Replaced in Init by the JSON "shipScale" value, or by 1 when that is missing.
    /// </summary>
    public float shipScale = 1.0f;
    /// <summary>
    /// Duration of the pet shrink in OnDie.
    /// </summary>
    public float petScaleTime = 0.5f;
    

    private AgentInfo agentInfo_;
    private SkillInfo[] skillInfos_;
    private ShipBehaviour shipBeh_;
    private bool isAttack_;
    private int id_;
    private TBShipSkillPlayer curSkillPlayer_;
    private TBBaseViewSkillFactory viewFactory_;
    /// <summary>
    /// Looping buff objects keyed by skill id, at most one per id; added on mount and destroyed on
    /// unmount.
    /// </summary>
    private Dictionary<int, GameObject> buffLoopMap_ = new Dictionary<int, GameObject>();
    /// <summary>
    /// Overwritten for each pet added in Init, so only the last pet is kept here and shrunk in
    /// OnDie.
    /// </summary>
    private GameObject petObject_;

    /// <summary>
    /// Same as the other overload, with id, infos and side read from the logic agent.
    /// </summary>
    public static TBShipPerformer Create(TBLogicAgent logicAgent) {
        GameObject ship = TBMagellanData.GetInstance().CreateShip(logicAgent.IsAttack());
        TBShipPerformer shipPerf = ship.GetComponent<TBShipPerformer>();
        shipPerf.Init(logicAgent.GetId(), logicAgent.GetAgentInfo(), logicAgent.GetSkillInfos(), logicAgent.IsAttack());

        return shipPerf;
    }

    public static TBShipPerformer Create(int id, AgentInfo agentInfo, SkillInfo[] skillInfos, bool isAttack) {
        GameObject ship = TBMagellanData.GetInstance().CreateShip(isAttack);
        TBShipPerformer shipPerf = ship.GetComponent<TBShipPerformer>();
        shipPerf.Init(id, agentInfo, skillInfos, isAttack);

        return shipPerf;
    }

    private void Init(int id, AgentInfo agent, SkillInfo[] skillInfos, bool isAttack) {
        // Tips fall back to the ship's own object when no parent is assigned.
        if (tipParent == null) {
            tipParent = gameObject;
        }
        id_ = id;
        isAttack_ = isAttack;
        agentInfo_ = agent;
        skillInfos_ = skillInfos;
        // The placeholder is hidden; its parent and local transform are copied onto the real ship
        // further down.
        shipReplaced.SetActive(false);
        TBPlayerBattleViewInfo viewInfo = TBBattleContext.GetInstance().GetViewInfo(isAttack_);
        MiniJson.JsonValue shipJson = viewInfo.GetShipJson();

        // A non-null "boss" value selects the boss path and boss view factory; only the regular
        // path preloads skill views.
        if (!shipJson.Get("boss").IsNull()) {
            shipBeh_ = BossFactory.GetInstance().CreateBoss(shipJson.Get("boss").GetString());
            viewFactory_ = new TBBossViewSkillFactory();
        } else {
            shipBeh_ = ShipFactory.GetInstance().BuildShip(shipJson);
            viewFactory_ = new TBShipViewSkillFactory();

            viewFactory_.PreLoad(skillInfos_);
        }

        // 创建宠物
        MiniJson.JsonValue petNode = shipJson.Get("pet");
        // Pets with no prefab are logged and skipped, and none are attached when the petNode field
        // is unassigned.
        if (petNode != null && !petNode.IsNull()) {
            for (int i = 0; i < petNode.GetLength(); i++) {
                int petId = petNode.Get(i).GetInt();
                GameObject petPrefab = PetFactoryImpl.GetPrefab(PetEffect.Battle, petId);
                if(null == petPrefab) {
                    Debug.LogWarning("do not contains pet witch petId is " + petId);
                    continue;
                }
                if(null != this.petNode) {
                    this.petObject_ = NGUITools.AddChild(this.petNode, petPrefab);
                }
            }
        }

        // Surf is only added to regular ships. A clothId of 0 uses the ship and level path, so id
        // 3 at level 2 loads "TBShipBattle/ShipSurf/ShipSurfShip3Level2"; a missing resource falls
        // back to defaultSurf.
        if (!shipBeh_.IsBoss()) {
            int resId = shipJson.Get("id").GetInt();
            int clothId = shipJson.Get("clothId").GetInt();
            int level = shipJson.Get("level").GetInt();
            GameObject surfPrefab = null;
            if (clothId != 0) {
                surfPrefab = Resources.Load(SHIP_SURF_PATH + "Cloth" + clothId) as GameObject;
            } else {
                surfPrefab = Resources.Load(SHIP_SURF_PATH + "Ship" + resId + "Level" + level) as GameObject;
            }
            if (null == surfPrefab) {
                surfPrefab = defaultSurf;
            }
            currentSurf = NGUITools.AddChild(gameObject, surfPrefab);
        }

        // Parent is set before the local values, so those values are taken relative to the
        // placeholder's parent.
        shipBeh_.transform.parent = shipReplaced.transform.parent;
        shipBeh_.transform.localPosition = shipReplaced.transform.localPosition;
        shipBeh_.transform.localRotation = shipReplaced.transform.localRotation;
        shipBeh_.transform.localScale = shipReplaced.transform.localScale;


        // The factor multiplies the current scale; a shipScale of 1.5 on a scale of 2 gives 3.
        var scaleObj = shipJson.Get("shipScale");
        if (null == scaleObj || scaleObj.IsNull()) {
            shipScale = 1;
        } else {
            shipScale = scaleObj.GetFloat();
        }

        // 根据shipScale配置, 调整船只缩放
        transform.localScale = transform.localScale * shipScale;
        // Run last, so a ship without its own Animator gets one with the default controller before
        // any trigger is set.
        CreateShipAnimator();
    }

    void Awake() {
        EventNotificationCenter.GetInstance().AddListener<TBSkillEvent, int>("SKILL_CAST_UI_EVENT", OnPumpUITip);
    }

    void OnDestroy() {
        EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent, int>("SKILL_CAST_UI_EVENT", OnPumpUITip);
    }

    /// <summary>
    /// Every performer hears every cast event, and only the one whose id_ matches the target shows
    /// a tip. Dodge is checked before crit, and a crit shows its label first, then the number after
    /// waitCreateTime.
    /// </summary>
    private void OnPumpUITip(TBSkillEvent skillEvent, int cutDownHp) {
        int targetId = skillEvent.GetTarget();

        if (targetId != id_) {
            return;
        }

        if (skillEvent.IsDodge()) {
            CreateDodgeTip();
        } else if (skillEvent.IsCrit()) {
            CreateCritTip(cutDownHp);
        } else {
            CreateNormalCutTip(cutDownHp);
        }
    }

    private void CreateNormalCutTip(int cutDownHp) {
        // Positive values are heals shown with a plus, e.g. 50 becomes "+50"; zero and negatives
        // are normal hits shown as is, e.g. -120.
        BattleTipType type = cutDownHp > 0 ? BattleTipType.heal : BattleTipType.normal;
        BattleTip tip = BattleTip.Create(tipParent, cutDownHp > 0 ? "+" + cutDownHp : cutDownHp.ToString(), type, shipBeh_.GetShipId().Contains("boss1"));
    }

    private void CreateDodgeTip() {
        BattleTip tip = BattleTip.Create(tipParent, LanguageManager.GetInstance().GetText("battle_miss"), BattleTipType.dodge, shipBeh_.GetShipId().Contains("boss1"));
    }

    private void CreateCritTip(int cutDownHp) {
        BattleTip tip = BattleTip.Create(tipParent, LanguageManager.GetInstance().GetText("battle_crit_dialog"), BattleTipType.crit, shipBeh_.GetShipId().Contains("boss1"));

        StartCoroutine(WaitToCreateNormalCutTip(cutDownHp));
    }

    private IEnumerator WaitToCreateNormalCutTip(int cutDownHp) {
        yield return new WaitForSeconds(waitCreateTime);

        CreateNormalCutTip(cutDownHp);
    }

    /// <summary>
    /// An Animator is added only when the ship has none; an existing one keeps its own controller.
    /// </summary>
    private void CreateShipAnimator() {
        Animator shipAnimator = shipBeh_.GetAnimator();

        if (shipAnimator == null) {
            shipAnimator = shipBeh_.gameObject.AddComponent<Animator>();
            shipBeh_.SetAnimator(shipAnimator);
            shipAnimator.runtimeAnimatorController = defaultShipAnimController;
        }
    }

    public Animator GetShipAnimator() {
        return shipBeh_.GetAnimator();
    }

    /// <summary>
    /// The trigger depends on the side and fires 0.1 seconds later through DelayPlayAnim.
    /// </summary>
    public void OnPreAttack() {
        string triggerName = isAttack_ ? TBBattleAnimTrigger.attack.ToString() : TBBattleAnimTrigger.enemyAttack.ToString();
        StartCoroutine(DelayPlayAnim(0.1f, triggerName));
    }

    public void OnUnderattack() {
        GetShipAnimator().SetTrigger(TBBattleAnimTrigger.underattack.ToString());
    }

    public IEnumerator DelayPlayAnim(float delayTime, string trigger) {
        yield return new WaitForSeconds(delayTime);

        GetShipAnimator().SetTrigger(trigger);
    }

    /// <summary>
    /// Returned as a coroutine so callers can run it, but it yields once and does not wait for the
    /// water effect or the pet shrink.
    /// </summary>
    public IEnumerator OnDie() {
        if (preFallenWater != null) {
            StartCoroutine(DoFallenEffect());
        }
        GetShipAnimator().SetTrigger(TBBattleAnimTrigger.die.ToString());
        if(null != currentSurf) {
            currentSurf.SetActive(false);
        }
        if (audio != null && shipFallenEffect != null && TBBattleContext.GetInstance().IsSoundOn()) {
            audio.clip = shipFallenEffect;
            audio.Play();
        }
        if(null != petObject_) {
            iTween.ScaleTo(petObject_, Vector3.zero, petScaleTime);
        }

        yield return 0;
    }

    /// <summary>
    /// Both the delay and the animation follow the battle speed: at rate 2 with waitForFallen 0.3
    /// it waits 0.15 seconds and the water animator runs twice as fast.
    /// </summary>
    public IEnumerator DoFallenEffect() {
		float rate = TBBattleContext.GetInstance().GetSpeedRate();
        yield return new WaitForSeconds(waitForFallen / rate);
        GameObject obj = NGUITools.AddChild(this.gameObject, preFallenWater);
		float speed = obj.GetComponent<Animator>().speed;
		speed *= rate;
		obj.GetComponent<Animator>().speed = speed;
    }

    public void DoPostAttack() {
    }

    /// <summary>
    /// this == null uses Unity's overloaded equality, which is true for a destroyed component; the
    /// result is also true before Init has set viewFactory_.
    /// </summary>
    private bool IsDestroied() {
        return this == null || viewFactory_ == null || this.gameObject == null || this.gameObject.GetComponent<TBShipPerformer>() == null;
    }

    /// <summary>
    /// Returns null when the ship is destroyed or the factory makes no player; otherwise the player
    /// runs as a coroutine on this object and is kept as curSkillPlayer_.
    /// </summary>
    public TBShipSkillPlayer DoAttack(TBSkillEvent skillEvent) {
        if (IsDestroied()) {
            return null;
        }

        TBShipSkillPlayer player = viewFactory_.CreateSkillPlayer(skillEvent.GetSkillInfo(), gameObject, TBBattleContext.GetInstance().GetViewInfo(isAttack_).GetShipJson());
        if (player != null) {
            player.Init(this, skillEvent);
            curSkillPlayer_ = player;
            StartCoroutine(player.Play());
        }
        

        return player;
    }

    public TBShipSkillPlayer DoBuffPlay(TBSkillEvent skillEvent) {
        TBShipSkillPlayer player = viewFactory_.CreateBuffPlayPlayer(skillEvent.GetSkillInfo(), gameObject);
        if (player != null) {
            player.Init(this, skillEvent);
            curSkillPlayer_ = player;
            StartCoroutine(player.Play());
        }

        return player;
    }

    /// <summary>
    /// A repeated mount for an id already in the map is ignored, and an unmount for an unknown id
    /// does nothing.
    /// </summary>
    public void DoBuffMount(TBSkillEvent skillEvent) {
        SkillInfo info = skillEvent.GetSkillInfo();

        if (skillEvent.GetType() == TBEventType.buffMount) {
            if (!buffLoopMap_.ContainsKey(info.GetID())) {
                // ship已被删除了, 但依旧有循环的skill还在调用这个方法
                if (IsDestroied()) {
                    return;
                }
                GameObject buffGo = viewFactory_.CreateBuffLoopGo(info, gameObject);
                if (buffGo != null) {
                    buffLoopMap_[info.GetID()] = buffGo;
                }
            }
        } else if (skillEvent.GetType() == TBEventType.buffUnmount) {
            if (buffLoopMap_.ContainsKey(info.GetID())) {
                GameObject go = buffLoopMap_[info.GetID()];
                // DestroyImmediate removes the buff object at once, before the map entry is
                // dropped.
                DestroyImmediate(go);
                buffLoopMap_.Remove(info.GetID());
            }
        }
    }

    public AgentInfo GetInfo() {
        return agentInfo_;
    }

    public SkillInfo[] GetSkillInfos() {
        return skillInfos_;
    }

    public ShipBehaviour GetShipBehaviour() {
        return shipBeh_;
    }

    public bool IsAttack() {
        return isAttack_;
    }

    public int GetId() {
        return id_;
    }
    
    public void SetShipBehaviour(ShipBehaviour shipBeh) {
        shipBeh_ = shipBeh;
    }

    public void SetIsAttack(bool isAttack) {
        isAttack_ = isAttack;
    }

    public void SetId(int id) {
        id_ = id;
    }

    /// <summary>
    /// The attacking side fires from its left cannons and the defending side from its right ones.
    /// </summary>
    public GameObject[] GetForts() {
        if (isAttack_) {
            return shipBeh_.GetLeftCannons();
        } else {
            return shipBeh_.GetRightCannons();
        }
    }
}
