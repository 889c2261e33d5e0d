/*
 * Holds the state of one battle in a single shared instance. Create takes the battle JSON, and
 * ParseData splits it into teams, player view infos, logs, scene info, reward and an optional
 * session block; the getters then serve those pieces to the battle. Action players registered
 * through AddActionPlayer during the fight are serialized by ToBattleLogs. GetBattleTotalLogs and
 * GetBattlVideoLogs merge them into a copy of the input so the fight can be saved and replayed.
 * ToSessionJson writes the auto, speed, detail-panel and camera settings under the keys ParseData
 * reads back from "session". Because the instance is reused, fields that ParseData leaves
 * untouched keep their values from the previous battle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗数据 of the json
/// </summary>
public class TBBattleContext
{
    /// <summary>
    /// Top-level keys of the battle JSON; BATTLE_EXTEND_INFO ("battleInfo") is the block stored as
    /// sceneInfo_ and read for the fight type and the enemy id.
    /// </summary>
    public const string BATTLE_ID = "battleId";
    public const string BATTLE_SEED = "seed";
    public const string BATTLE_TYPE = "battleType";
    public const string BATTLE_EXTEND_INFO = "battleInfo";
    public const string BATTLE_ACTION_LOGS = "logs";
    public const string BATTLE_PARAM = "param";
    public const string BATTLE_SCENE_INFO = "sceneInfo";
    public const string BATTLE_TIME_OUT = "timeOut";
    
    /// <summary>
    /// Keys inside the "session" object, which ToSessionJson writes and ParseData reads back;
    /// SPEED_RATE holds the multiplier itself, not a 0/1 flag.
    /// </summary>
    public const string IS_VIDEO_KEY = "isVideo";
    public const string IS_REVERT_KEY = "isRevert";
    public const string IS_AUTO_KEY = "isAuto";
    public const string SPEED_RATE = "isSpeedUp";
    public const string DETAIL_OPEN_KEY = "detailOpens";
    public const string SESSION_KEY = "session";

    public const string REWARD_KEY = "reward";
        
    public const string TREASURES_KEY = "treasures";

    public const string FB_ID = "fbId";

    /// <summary>
    /// The three multipliers SetNextSpeed cycles through.
    /// </summary>
    public const int X1_SPEED = 1;
    public const int X2_SPEED = 2;
    public const int X4_SPEED = 4;

    /// <summary>
    /// Slots of detailOpens_ for the left and right detail panels.
    /// </summary>
    public const int LEFT_OPEN_INDEX = 0;
    public const int RIGHT_OPEN_INDEX = 1;

    /// <summary>
    /// 战斗种子
    /// </summary>
    private ulong battleSeed_;
    private string battleId_;

    public float pauseTime = 0.8f;

    private bool isVideo_;
    private bool isRevert_;
    private bool isLocalVideo_;
    private bool isAuto_;
    /// <summary>
    /// Overwritten by each parse with the number of defending teams, so the default of 1 only
    /// applies before the first Create.
    /// </summary>
    private int totalBattleCount_ = 1;
    /// <summary>
    /// Returned by GetBattleMaxTime; nothing in this class changes it from 120.
    /// </summary>
    private int curMaxBattleTime_ = 120;
    private bool isSoundOn_ = true;
    /// <summary>
    /// Starts at 2x; ParseData only overwrites it when the session carries a positive value, so
    /// otherwise the previous battle's speed carries over.
    /// </summary>
    private int speedRate_ = 2;
    /// <summary>
    /// Create never resets this array, so a panel flag missing from the session keeps its last
    /// value.
    /// </summary>
    private bool[] detailOpens_ = new bool[2];

    private MiniJson.JsonValue battleJsonData_;
    /// <summary>
    /// 所有攻击方
    /// </summary>
    private MiniJson.JsonValue attacks_;
    /// <summary>
    /// 所有防守方
    /// </summary>
    private MiniJson.JsonValue defends_;

    /// <summary>
    /// 所有攻击方角色信息，用于攻击界面展示
    /// </summary>
    private MiniJson.JsonValue attackPlayers;
    /// <summary>
    /// 所有防守方角色信息，用于攻击界面展示
    /// </summary>
    private MiniJson.JsonValue defendPlayers;

    private List<TBActionPlayer> allBattleActions_ = new List<TBActionPlayer>();

    private List<string> treasureList_ = new List<string>();

    private TBPlayerBattleViewInfo[] attackInfos;
    private TBPlayerBattleViewInfo[] defendInfos;
    /// <summary>
    /// 战斗log
    /// </summary>
    private MiniJson.JsonValue battleLogs_;
    private MiniJson.JsonValue battleResult_;

    private MiniJson.JsonValue reward_;

    private int sceneTypeId_ = 0;
    private MiniJson.JsonValue sceneInfo_;

    private BattleParam battleParam_;

    /// <summary>
    /// -1 means no stored camera position; ParseData also maps zero, negative or NaN stored values
    /// to -1.
    /// </summary>
    private float cameraPos_ = -1;

    private bool isTalk_ = true;
    /// <summary>
    /// Index of the team currently fighting on each side, used for attacks_/defends_ and for the
    /// view-info arrays; Create resets both to 0 and callers advance them through SetAttackIndex
    /// and SetDefendIndex.
    /// </summary>
    private int attackIndex_;
    private int defendIndex_;

    /// <summary>
    /// -1 means not recorded; IsLevelUp needs both to be set, and ParseData resets them for each
    /// new battle.
    /// </summary>
    private int beforeLevel_ = -1;
    private int afterLevel_ = -1;

    /// <summary>
    /// Seeded in Create from the battle seed, so parsing the saved JSON again, which keeps the
    /// seed, gives the same sequence.
    /// </summary>
    public System.Random random;

    private static TBBattleContext instance_ = null;

    private string fbId_ = string.Empty;

    public TBBattleContext() {}

    public static TBBattleContext GetInstance()
    {
        if (instance_ == null) {
            instance_ = new TBBattleContext();
        }
        return instance_;
    }

    /// <summary>
    /// Starts a new battle. Registered actions and both team indices are cleared before parsing, so
    /// the new fight's log starts empty. The generator is built after ParseData because it needs
    /// the parsed seed. The seed is shifted right by 10 and the cast keeps only the low 32 bits;
    /// for example, a seed of 5120 gives 5.
    /// </summary>
    public void Create(MiniJson.JsonValue json)
    {
        allBattleActions_.Clear();
        attackIndex_ = 0;
        defendIndex_ = 0;
        battleJsonData_ = json;
        ParseData();
        isTalk_ = true;
        random = new System.Random((int)(battleSeed_ >> 10));
    }

    public void SetIsTalk(bool value)
    {
        isTalk_ = value;
    }

    public bool IsTalk()
    {
        return isTalk_;
    }

    /// <summary>
    /// Reads every field from battleJsonData_ in turn. The view-info arrays are rebuilt with one
    /// entry per player in attackUserInfos and defendUserInfos. The battle count equals the number
    /// of defending teams, so three defends entries make GetBattleCount return 3.
    /// </summary>
    private void ParseData()
    {
        if (attackInfos != null) attackInfos.Initialize();
        if (defendInfos != null) defendInfos.Initialize();
        beforeLevel_ = -1;
        afterLevel_  = -1;

        fbId_ = battleJsonData_.Get(FB_ID).GetString();
        
        battleId_ = battleJsonData_.Get(BATTLE_ID).GetString();
        // Integer flags in the JSON count as true only when greater than zero.
        isSoundOn_ = battleJsonData_.Get("IsSoundOn").GetInt() > 0;

        MiniJson.JsonValue treasures = battleJsonData_.Get(TREASURES_KEY);

        // Rebuilt in place; GetTreasures returns this same list, so callers holding it see the new
        // contents.
        treasureList_.Clear();

        for (int i = 0; i < treasures.GetLength(); i ++) {
            treasureList_.Add(treasures.Get(i).GetString());
        }
         
        attacks_ = battleJsonData_.Get("attacks");
        defends_ = battleJsonData_.Get("defends");
        battleParam_ = new BattleParam(battleJsonData_.Get(BATTLE_PARAM));
        battleSeed_ = battleJsonData_.Get(BATTLE_SEED).GetULong();

        sceneInfo_ = battleJsonData_.Get(BATTLE_EXTEND_INFO);
        BJDebug.Log("battleJsonData_:" + MiniJson.JsonUtility.ToString(sceneInfo_));
        attackPlayers = battleJsonData_.Get("attackUserInfos");
        defendPlayers = battleJsonData_.Get("defendUserInfos");
        attackInfos = new TBPlayerBattleViewInfo[attackPlayers.GetLength()];
        defendInfos = new TBPlayerBattleViewInfo[defendPlayers.GetLength()];
        InitInfos(attackInfos, attackPlayers);
        InitInfos(defendInfos, defendPlayers);
        totalBattleCount_ = defends_.GetLength();

        battleLogs_ = battleJsonData_.Get(BATTLE_ACTION_LOGS);
               
        isVideo_ = battleJsonData_.Get(IS_VIDEO_KEY).GetInt() > 0;
   
        isRevert_ = battleJsonData_.Get(IS_REVERT_KEY).GetInt() > 0;

        isLocalVideo_ = battleJsonData_.Get("isLocalVideo").GetInt() > 0;


        MiniJson.JsonValue gameSession = battleJsonData_.Get(SESSION_KEY);
        // The session block is optional; without it, isAuto_, speedRate_, cameraPos_ and
        // detailOpens_ keep their current values.
        if (gameSession != null && !gameSession.IsNull()) {
            isAuto_ = gameSession.Get(IS_AUTO_KEY).GetInt() > 0;

            // A zero or missing speed keeps the current rate. Any positive number is taken as it
            // is, even one other than 1, 2 or 4, and SetNextSpeed then maps such a value to 2x.
            if (gameSession.Get(SPEED_RATE).GetInt() > 0) {
                speedRate_ = gameSession.Get(SPEED_RATE).GetInt();
            }

            cameraPos_ = gameSession.Get("CameraPos").GetFloat();
            // Written as !(x > 0) so that NaN, zero and negatives all become -1.
            if (!(cameraPos_ > 0)) {
                cameraPos_ = -1;
            }

            MiniJson.JsonValue openInfo = gameSession.Get(DETAIL_OPEN_KEY);
            // Each panel flag is only updated when its array slot is present.
            if (!openInfo.IsNull()) {
                MiniJson.JsonValue leftOpen = openInfo.Get(LEFT_OPEN_INDEX);
                if (!leftOpen.IsNull()) {
                    detailOpens_[LEFT_OPEN_INDEX] = leftOpen.GetInt() > 0;
                }
                MiniJson.JsonValue rightOpen = openInfo.Get(RIGHT_OPEN_INDEX);
                if (!rightOpen.IsNull()) {
                    detailOpens_[RIGHT_OPEN_INDEX] = rightOpen.GetInt() > 0;
                }
            }
        }
        
        reward_ = battleJsonData_.Get(REWARD_KEY);

    }



    /// <summary>
    /// 获取战场物体的摄像机位置
    /// </summary>
    /// <returns></returns>
    public float GetBattleCameraPos()
    {
        return cameraPos_;
    }

    public List<string> GetTreasures()
    {
        return treasureList_;
    }

    public string GetBattleId()
    {
        return battleId_;
    }

    public int GetSceneType()
    {
        return sceneTypeId_;
    }

    public bool IsVideo()
    {
        return isVideo_;
    }

    public bool IsRevert()
    {
        return isRevert_;
    }

    /// <summary>
    /// Same integer multiplier as GetIntSpeed, widened to float.
    /// </summary>
    public float GetSpeedRate() {
        return speedRate_;
    }

    public int GetIntSpeed() {
        return speedRate_;
    }

    public bool IsLeftOpen() 
    {
        return detailOpens_[LEFT_OPEN_INDEX];
    }
     
    public bool IsRightOpen()
    {
        return detailOpens_[RIGHT_OPEN_INDEX];
    }
    
    public bool IsBarOpen(bool isLeft) 
    {
        return detailOpens_[isLeft ? LEFT_OPEN_INDEX : RIGHT_OPEN_INDEX];
    }

    public bool IsAuto()
    {
        return isAuto_;
    }

    public void SetIsVideo(bool isVideo)
    {
        isVideo_ = isVideo;
    }
    public void SetIsRevert(bool isRevert)
    {
        isRevert_ = isRevert;
    }
    public void SetIsAuto( bool isAuto)
    {
        isAuto_ = isAuto;
    }

    /// <summary>
    /// Cycles 1x to 2x to 4x and back to 1x. Going past 2x needs the player level to reach
    /// X4SPEED_LEVEL_LIMIT; below it a tip is shown and the speed drops to 1x, so a low-level
    /// player alternates between 1x and 2x. Any other stored value resets to 2x.
    /// </summary>
    public void SetNextSpeed() {
        switch (speedRate_) {
            // 1X => 2X
            case X1_SPEED: {
                speedRate_ = X2_SPEED;
            } break;
            // 2X => 4X
            case X2_SPEED: {
                if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.X4SPEED_LEVEL_LIMIT) {
                    //弹出速度没解锁提示
                    WeakTipController.Create(
                        string.Format(LanguageManager.GetInstance().GetText("dialog_level_no_enough_10"),
                                      GlobalConfigManager.X4SPEED_LEVEL_LIMIT));
                    speedRate_ = X1_SPEED;
                }
                else {
                    speedRate_ = X4_SPEED;
                }
            } break;
            // 4X => 1X
            case X4_SPEED: {
                speedRate_ = X1_SPEED;
            } break;
            default: {
                speedRate_ = X2_SPEED;
            } break;
        }
    }

    public void SetSpeed() {
        SetNextSpeed();
    }

    /// <summary>
    /// Toggles one panel's flag; the new state reaches the saved session through ToSessionJson.
    /// </summary>
    public void FlipBarOpen(bool IsLeft)
    {
        detailOpens_[IsLeft ? LEFT_OPEN_INDEX : RIGHT_OPEN_INDEX] = !detailOpens_[IsLeft ? LEFT_OPEN_INDEX : RIGHT_OPEN_INDEX];
    }
    /// <summary>
    /// Builds the session block that ParseData reads back: auto as 0/1, the speed multiplier, and a
    /// two-element panel array in left, right order. The camera percentage comes from the live
    /// scene's camera bridge, so this must run while that bridge holds a TBMagellanPlayer.
    /// </summary>
    public MiniJson.JsonValue ToSessionJson()
    {
        MiniJson.JsonValue json = new MiniJson.JsonValue();
        
        json.Add(IS_AUTO_KEY, isAuto_ ? 1 : 0);
        json.Add(SPEED_RATE, speedRate_);
        
        MiniJson.JsonValue detailOpens = MiniJson.JsonValue.Array();
        detailOpens.Add(detailOpens_[LEFT_OPEN_INDEX] ? 1 : 0);
        detailOpens.Add(detailOpens_[RIGHT_OPEN_INDEX] ? 1 : 0);
        json.Add(DETAIL_OPEN_KEY, detailOpens);
        
        json.Add("CameraPos", ((TBMagellanPlayer)TBMagellanData.GetInstance().GetBridge()).cameraObj.percentage);
        
        return json;
    }
    
    public ulong GetBattleSeed() {
        return battleSeed_;
    }

    public MiniJson.JsonValue GetJsonData() {
        return battleJsonData_;
    }

    public int GetBattleMaxTime() {
        return curMaxBattleTime_;
    }
    
    public int GetBattleCount() {
        return totalBattleCount_;
    }

    public BattleParam GetBattleParam() {
        return battleParam_;
    }

    /// <summary>
    /// 获取攻击队伍
    /// </summary>
    /// <param name="index">根据战斗规则获取到的数据下表</param>
    /// <returns></returns>
    public MiniJson.JsonValue GetAttackTeamData(int index)
    {
        return SafeGetJson(attacks_, index);
    }

    /// <summary>
    /// 获取防守队伍
    /// </summary>
    /// <param name="index">根据战斗规则获取到的数据下表</param>
    /// <returns></returns>
    public MiniJson.JsonValue GetDefendTeamData(int index)
    {
        return SafeGetJson(defends_, index);
    }
    /// <summary>
    /// 当前攻击方角色
    /// </summary>
    /// <returns></returns>
    public MiniJson.JsonValue GetAttackTeamData()
    {
        return SafeGetJson(attacks_, attackIndex_);
    }

    /// <summary>
    /// 当前防守方角色
    /// </summary>
    /// <returns></returns>
    public MiniJson.JsonValue GetDefendTeamData()
    {
        return SafeGetJson(defends_, defendIndex_);
    }

    public void SetAttackIndex(int attackIndex)
    {
        attackIndex_ = attackIndex;
    }

    public void SetDefendIndex(int defendIndex)
    {
        defendIndex_ = defendIndex;
    }

    /// <summary>
    /// 每当生成ActionPlayer（行动）的时候，调用这个函数。
    /// </summary>
    /// <param name="actionPlayer"></param>
    public void AddActionPlayer(TBActionPlayer actionPlayer)
    {
        allBattleActions_.Add(actionPlayer);
    }


    /// <summary>
    /// 获取双方战斗流程数据
    /// </summary>
    /// <returns></returns>
    public MiniJson.JsonValue GetActionsData()
    {
        return battleLogs_;
    }

    /// <summary>
    /// 根据下标获取战斗流程数据
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public MiniJson.JsonValue GetBattleLog(int index)
    {
        return battleLogs_.Get(index);
    }

    /// <summary>
    /// Serializes each registered action in the order AddActionPlayer received it.
    /// </summary>
    public MiniJson.JsonValue ToBattleLogs()
    {
        MiniJson.JsonValue ret = MiniJson.JsonValue.Array();
        foreach (var xit in allBattleActions_) {
            ret.Add(xit.ToJson());
        }
        BJDebug.Log("battleJson:" + MiniJson.JsonUtility.ToString(ret));
        return ret;
    }

    /// <summary>
    /// Makes an independent object by serializing battleJsonData_ and parsing the string back, so
    /// adding the fresh logs and the current reward changes the copy and not the stored input.
    /// </summary>
    public MiniJson.JsonValue GetBattleTotalLogs(){
        BJDebug.Log("battleJsonData_:" + MiniJson.JsonUtility.ToString(battleJsonData_));
        string str       = MiniJson.JsonUtility.ToString(battleJsonData_);
        MiniJson.JsonValue temp = MiniJson.JsonUtility.ToObject(str);

        temp.Add(
            BATTLE_ACTION_LOGS,
            ToBattleLogs()
            );
        temp.Add(REWARD_KEY, reward_);

        return temp;
    }

    /// <summary>
    /// Adds the current session to the total logs and sets isLocalVideo and isVideo to 1. Passing
    /// this JSON to Create later gives a replay in which IsVideo and IsLocalVideo are true, so both
    /// IsFakeBattle and IsPositiveBattle return false.
    /// </summary>
    public MiniJson.JsonValue GetBattlVideoLogs() {
        MiniJson.JsonValue temp = GetBattleTotalLogs();
        temp.Add(SESSION_KEY,ToSessionJson());        

        temp.Add("isLocalVideo",1);
        temp.Add(IS_VIDEO_KEY,1);
        BJDebug.Log( " video json is : " + MiniJson.JsonUtility.ToString(temp));
        return temp;
    }

    public MiniJson.JsonValue GetSceneInfo()
    {
        return sceneInfo_;
    }

    public BattleFightId GetBattleFightId() {
        // The fight type is the integer "type" inside the battleInfo block, cast directly to
        // BattleFightId.
        return (BattleFightId) battleJsonData_.Get(BATTLE_EXTEND_INFO).Get("type").GetInt();
    }

    /// <summary>
    /// 是否是攻击方
    /// </summary>
    /// <returns></returns>
    public TBPlayerBattleViewInfo GetViewInfo(bool isAttack)
    {
        int curIndex = isAttack ? attackIndex_ : defendIndex_;
        return GetViewInfo(isAttack, curIndex);
    }

    /// <summary>
    /// 判断是否是团队模式
    /// </summary>
    /// <returns></returns>
    public bool IsTeamMode()
    {
        // Team mode means more than one player on either side; it is only valid after Create has
        // built the arrays.
        return attackInfos.Length > 1 || defendInfos.Length > 1;
    }

    public MiniJson.JsonValue GetReward()
    {
        return reward_;
    }

    public void SetReward(MiniJson.JsonValue rewardJson) {
        reward_ = rewardJson;
    }

    /// <summary>
    /// 获取敌方头像 id
    /// </summary>
    /// <param name="isAttack"></param>
    /// <returns></returns>
    public int[] GetIcons(bool isAttack)
    {
        // Collects the icons of every player on that side except the current fighter, matched by
        // reference. For example, with three attackers and index 1 current, it returns the icons
        // of entries 0 and 2.
        TBPlayerBattleViewInfo[] infos = GetInfos(isAttack);
        TBPlayerBattleViewInfo curView = GetViewInfo(isAttack);
        List<int> icons = new List<int>();
        for (int i=0;i < infos.Length; i++) {
            if (infos[i] == curView)
                continue;
            icons.Add(infos[i].GetIcon());
        }
        return icons.ToArray();
    }

    /// <summary>
    /// 获取当前攻击角色的下标
    /// </summary>
    /// <returns></returns>
    public int GetCurAttackIdx() {
        return attackIndex_;
    }

    /// <summary>
    /// 获取当前防守角色的下标
    /// </summary>
    /// <returns></returns>
    public int GetCurDefendIdx() {
        return defendIndex_;
    }

    public int GetIdx(bool isAttack) {
        return isAttack ? attackIndex_ : defendIndex_;
    }

    /// <summary>
    /// A player counts as alive when its index is past the current fighter's: with current index 1,
    /// index 2 is alive and indices 0 and 1 are not. When isRevert_ is set, the index of the
    /// opposite side is used instead.
    /// </summary>
    public bool IsAlive(bool isAttack,int idx) {
        int curIdx = isRevert_ ? GetIdx(!isAttack) : GetIdx(isAttack);
        return idx > curIdx;
    }

    public TBPlayerBattleViewInfo[] GetInfos(bool isAttack) {
        return isAttack ? attackInfos : defendInfos;
    }

    private void InitInfos(TBPlayerBattleViewInfo[] infos,MiniJson.JsonValue json) {
        for (int i = 0; i < json.GetLength(); i++) {
            infos[i] = new TBPlayerBattleViewInfo(json.Get(i));
        }
    }

    /// <summary>
    /// Returns null when the array is null or the index is not below its length, for example index
    /// 2 on a two-team list, so the team getters can hand back null instead of throwing.
    /// </summary>
    private MiniJson.JsonValue SafeGetJson(MiniJson.JsonValue json,int index) {
        MiniJson.JsonValue result = null;
        if (json != null && json.GetLength()>index) {
            result = json.Get(index);
        }
        return result;
    }

    private TBPlayerBattleViewInfo GetViewInfo(bool isAttack,int idx) {
        UnityEngine.Debug.Log("attack info is " +( attackInfos == null) );
        TBPlayerBattleViewInfo[] infos = GetInfos(isAttack);
        // Returns null when idx is past the end of that side's array.
        if (infos != null && idx >= infos.Length) {
            return null;
        }
        TBPlayerBattleViewInfo info = infos[idx];
        return info;
    }

    public int GetEnemyId()
    {
        // Returns 0 when there is no scene info.
        return sceneInfo_ == null ? 0 : sceneInfo_.Get("enemyId").GetInt();
    }

    public bool IsLocalVideo()
    {
        return isLocalVideo_;
    }

    /// <summary>
    /// 是否是玩家手动触发的战斗
    /// </summary>
    /// <returns></returns>
    public bool IsHandBattle()
    {
        BattleFightId fightId = GetBattleFightId();
        return fightId == BattleFightId.story ||
               fightId == BattleFightId.eliteStory ||
               fightId == BattleFightId.star ||
               fightId == BattleFightId.endless ||
               fightId == BattleFightId.treasure ||
               fightId == BattleFightId.guide || 
               fightId == BattleFightId.halloween;
    }
    /// <summary>
    /// 是否是玩家想达到的目的
    /// </summary>
    /// <returns></returns>
    public bool IsPositiveBattle()
    {
        // True for an arena, occupy or rob fight that is not a local replay, or for a listed hand
        // battle that is not a video.
        bool fakeBattle = IsFakeBattle();
        bool handBattle = IsHandBattle() && !isVideo_;
        return fakeBattle || handBattle;
    }

    public bool IsFakeBattle()
    {
        BattleFightId fightId = GetBattleFightId();
        bool isFake = fightId == BattleFightId.arena ||
               fightId == BattleFightId.occupy ||
               fightId == BattleFightId.rob;
        return isFake && !isLocalVideo_;
    }

    public bool IsGuide()
    {
        return GetBattleFightId() == BattleFightId.guide;
    }

    public bool IsVideoWin()
    {
        // Rebuilds the whole video JSON on every call only to read isWin from the current reward_.
        return GetBattlVideoLogs().Get(REWARD_KEY).Get("isWin").GetBoolean();
    }

    public bool IsSoundOn() {
        return isSoundOn_;
    }

    public void SetBeforeLevel(int level)
    {
        beforeLevel_ = level;
    }

    public int GetBeforeLevel()
    {
        return beforeLevel_;
    }

    public void SetAfterLevel(int level) {
        afterLevel_ = level;
    }

    public int GetAfterLevel() {
        return afterLevel_;
    }

    public bool IsLevelUp()
    {
        // Needs both levels recorded and a strict increase: 9 to 10 is a level-up, while 10 to 10,
        // or either level at -1, is not.
        return afterLevel_ != -1 && beforeLevel_ != -1 && beforeLevel_ < afterLevel_;
    }

    public bool IsDragonGuideBattle()
    {
        return IsGuide() && HTSceneManager.GetInstance().IsDragonScene();
    }

    public string GetFBId() {
        return fbId_;
    }
}
