/*
 * Runs one timed fishing session. Init loads the fish and scene configs for one scene id.
 * StartGame or ContinueGame then builds the session state in fishInfo_ and starts two coroutines,
 * and Update counts down time and checks that state every frame. Fish groups are spawned by
 * weighted random choice and stacked at decreasing depths; catches add score and, in scene 2, may
 * ask the server for a material. The session ends through CommitImpl when time runs out, bullets
 * run out or the check fails, and ToMainScene clears the saved log and shows the result panel.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class FishManager : MonoBehaviour
{
    static string FISH_CONFIG_PATH = "GameConfigFish";
    static string FISH_SCENE_CONFIG_PATH = "GameConfigFishScene";
    static string FISH_MATERIAL_CONFIG_PATH = "GameConfigMaterial";

    public FishGroupManager groupManager_;
    public FishPathManager pathManager_;
    
    public FishPanelController fishController_;
    public Camera uiCamera_;

    public Transform toolHolder_;
    public Transform fishHolder_;
    public GameObject[] fishBacks_;

    public Vector2 depthRange_;
    public float backZDepth_;
    public GameObject preFishTipEffect_;

    /// <summary>
    /// When set, for instance from the Inspector, the next Update calls IncFishCount with 0 or 1
    /// and clears the flag; Random.Range on ints excludes the upper bound.
    /// </summary>
    public bool isChangeValue_;

    /// <summary>
    /// Set by Awake; a second FishManager only logs a message and then replaces it.
    /// </summary>
    static FishManager instance_;

    [Serializable]
    public class RatePair
    {
        public float rate_;
        public int id_;
        public RatePair(int id, float rate)
        {
            rate_ = rate;
            id_ = id;
        }
    }

    /// <summary>
    /// Z depth for the next spawned group; starts at depthRange_.x in Awake and moves toward
    /// depthRange_.y as groups are stacked.
    /// </summary>
    float curDepth_ = 0;

    Dictionary<int, FishConfig> fishConfigMap_ = new Dictionary<int, FishConfig>();
    FishConfig fishDefaultConfig_;
    /// <summary>
    /// Sum of genRate_ over every fish of the current scene; the upper bound of the spawn roll in
    /// GenFishGroup.
    /// </summary>
    float fishProCount_ = 0;

    FishInfo fishInfo_;

    FishSceneConfig fishSceneConfig_ = new FishSceneConfig();
    FishCannonConfig fishCannonConfig_ = new FishCannonConfig();

    GameObject back_;
    int sceneId_;
    List<RatePair> fishRates_ = new List<RatePair>();
    string userId_;

    FishRankData fishRankData_;
    /// <summary>
    /// Treasure ids from the start message, kept in the order the server sent them; filled by
    /// OnGetTreasures.
    /// </summary>
    Queue<long> treasureIds_ = new Queue<long>();
    bool isSuccessFish_;


    /// <summary>
    /// Starts true, so Update and AutoGenFish do nothing until a game starts; this also keeps
    /// Update's countdown branch away from a null fishInfo_.
    /// </summary>
    bool isPause_ = true;

    /// <summary>
    /// MD5 of fishInfo_'s check info plus FISH_KEY, refreshed by GenCheckValue and compared by
    /// CheckData.
    /// </summary>
    string dataCheckValue_;

    bool isCheat_;

    FishMaterialRewardConfig fishMaterialRewardConfig_ = new FishMaterialRewardConfig();

    Dictionary<int, int> materialCountMap_ = new Dictionary<int, int>();

    public FishManager()
    {
        
    }

    public void Awake()
    {
		if (instance_ != null)
        {
            BJDebug.Log("Constructor twice!!!" + gameObject.name);
        }
		instance_ = this;
        curDepth_ = depthRange_.x;
    }

    public static FishManager GetInstance()
    {
        return instance_;
    }

    #region message

    //启动游戏
    public void StartGame(MiniJson.JsonValue json)
    {
        // Builds a new session from the scene config, the "id" field of json and the cannon caught
        // rate; Init must have run first so fishSceneConfig_ and sceneId_ belong to the right
        // scene.
        fishInfo_ = new FishInfo();
        fishInfo_.Init(fishSceneConfig_,
                       json.Get("id").GetString(),
                       fishCannonConfig_.caughtRate_);
        fishController_.StartGame();
        StartCoroutine(DelayCompute());
        StartCoroutine(AutoGenFish());
        // Unpausing lets Update count down time and AutoGenFish spawn groups.
        isPause_ = false;
        isCheat_ = false;
        OnGetTreasures(json);
        this.Save();
        // GenCheckValue runs last, so the stored hash matches fishInfo_ after every set-up step
        // and the next Update's CheckData passes.
        GenCheckValue();

        // Rewrites the per-user material log from a fresh counter set; ContinueGame loads that log
        // instead.
        fishMaterialRewardConfig_.Init();
    }

    //得到返回值
    public void ContinueGame(MiniJson.JsonValue fishJson)
    {
        fishInfo_ = new FishInfo();
        fishInfo_.Load(fishJson);

        // A saved session from another scene is rejected: the method returns before anything
        // starts, so isPause_ keeps its value and no coroutines run.
        if (fishInfo_.GetSceneId() != sceneId_)
        {
            //make a fake data
            BJDebug.LogError("the player make a fake fish info ");
            return;
        }

        fishController_.StartGame();
        StartCoroutine(DelayCompute());
        StartCoroutine(AutoGenFish());
        isPause_ = false;
        isCheat_ = false;
        // ContinueGame neither reloads treasure ids nor saves; it only hashes the loaded state so
        // CheckData accepts it.
        GenCheckValue();

        fishMaterialRewardConfig_.Load();
    }
    #endregion

    #region data

    //生成效验数据
    public void GenCheckValue()
    {
        // Two-level check: dataCheckValue_ is MD5(check info + FISH_KEY), and a second MD5 of it
        // is kept in GlobalConfig, so CheckData fails when either copy stops matching. Each
        // legitimate change to state covered by GetCheckInfo must be followed by this call, as
        // Shoot does after DecBullets.
        string value = fishInfo_.GetCheckInfo();
        value += GlobalConfig.FISH_KEY;
        dataCheckValue_ = Md5Sum.Encode(value);
        GlobalConfig.fishDataRecheckValue_ = Md5Sum.Encode(dataCheckValue_);
    }

    bool CheckData()
    {
        // Recomputes the hash from the current fishInfo_; returns false when it differs from
        // dataCheckValue_, or when the global recheck value no longer equals MD5 of
        // dataCheckValue_.
        string value = fishInfo_.GetCheckInfo();
        value += GlobalConfig.FISH_KEY;

        string encodeValue = Md5Sum.Encode(value);
        if (dataCheckValue_ != encodeValue)
        {
            return false;
        }

        if (Md5Sum.Encode(dataCheckValue_) != GlobalConfig.fishDataRecheckValue_)
        {
            return false;
        }

        return true;
    }

    public void Init(int sceneId, string userId)
    {
        // Must run before StartGame or ContinueGame; BaseInit filters all config rows by this
        // scene id.
        sceneId_ = sceneId;
        userId_ = userId;
        BaseInit();
    }

    //c层初始化func
    public void BaseInit()
    {
        //fish info
        var root = HTUtility.LoadJsonConfig(FISH_CONFIG_PATH).Get("root");
        // Clearing both collections lets BaseInit run again for another scene without keeping old
        // entries.
        fishConfigMap_.Clear();
        fishRates_.Clear();

        float pro = 0;
        for (int i = 0; i < root.GetLength(); ++i)
        {
            var fishJson = root.Get(i);
            int id = fishJson.Get("sceneId").GetInt();
            if (id != sceneId_)
            {
                continue;
            }

            var groupInfo = new FishConfig();
            groupInfo.Init(fishJson);
            // A later row with the same id overwrites the map entry but still adds its own step to
            // fishRates_.
            fishConfigMap_[groupInfo.id_] = groupInfo;

            //fish rate
            pro +=groupInfo.genRate_;
            fishRates_.Add(new RatePair(groupInfo.id_, pro));
        }

        fishProCount_ = pro;
        // The fallback config for unknown ids is the entry with id 2; if this scene has no such
        // entry, the dictionary indexer throws KeyNotFoundException.
        fishDefaultConfig_ = fishConfigMap_[2];

        //scene info
        root = HTUtility.LoadJsonConfig(FISH_SCENE_CONFIG_PATH).Get("root");
        for (int i = 0; i < root.GetLength(); ++i)
        {
            var sceneJson = root.Get(i);
            int id = sceneJson.Get("sceneId").GetInt();
            if (id != sceneId_)
            {
                continue;
            }

            // Only the first scene row with a matching sceneId is used; if none matches, the
            // instances created in the field initializers remain.
            fishSceneConfig_ = new FishSceneConfig();
            fishSceneConfig_.Init(sceneJson);
            fishCannonConfig_ = new FishCannonConfig();
            fishCannonConfig_.Init(sceneJson);
            break;
        }
    }

    //保存数据
    public void Save()
    {
        //将没有到的时间清零
        if(fishInfo_.IsNoTime())
        {
            fishInfo_.SetNoTime();
        }

        // Writes {"root": fishInfo_.Save()} to the log path for this user and scene, then
        // registers that same path with ConfigFileManager.AddMd5File.
        var saveJson = new MiniJson.JsonValue();
        saveJson.Add("root", fishInfo_.Save());
        HTUtility.WriteJsonToFile(saveJson, GlobalConfig.GetFishLogPath(userId_, sceneId_));

        ConfigFileManager.GetInstance().AddMd5File(GlobalConfig.GetFishLogPath(userId_, sceneId_));
    }

    public void SaveNull()
    {
        // Replaces the session log for this user and scene with an empty JSON value and registers
        // the path again.
        var saveJson = new MiniJson.JsonValue();
        HTUtility.WriteJsonToFile(saveJson, GlobalConfig.GetFishLogPath(userId_, sceneId_));
        ConfigFileManager.GetInstance().AddMd5File(GlobalConfig.GetFishLogPath(userId_, sceneId_));
    }

    public void SetRankData(FishRankData fishRankData)
    {
        fishRankData_ = fishRankData;
    }

    public FishRankData GetRankData()
    {
        return fishRankData_;
    }
    
    public void Update()
    {
        if(isChangeValue_)
        {
            fishInfo_.IncFishCount(UnityEngine.Random.Range(0, 2));
            isChangeValue_ = false;
        }

        //check data every frame
        if (fishInfo_ != null && !fishInfo_.IsFinish() && !CheckData())
        {
            // A failed check while the session is still running ends it: the state is emptied with
            // SetNull, committed and paused, and return skips this frame's countdown.
            BJDebug.Log("cheated");
            isCheat_ = true;
            fishInfo_.SetNull();
            CommitImpl();
            Pause(true);
            return;
        }
 
        if (!isPause_ && !fishInfo_.IsFinish())
        {
            // Time.deltaTime is scaled frame time, so the countdown follows Time.timeScale.
            fishInfo_.CutDownTime(Time.deltaTime);
            fishController_.AssignTime();

            if (fishInfo_.IsNoTime())
            {
                // On time out the state is saved first, then paused so the countdown stops, then
                // committed.
                Save();
                Pause(true);
                CommitImpl();
            }
        }
    }

    public void SetCheat(bool val)
    {
        isCheat_ = val;
    }

    public bool IsCheat()
    {
        return isCheat_;
    }

    public void Pause(bool isPause)
    {
        isPause_ = isPause;
        if(isPause)
        {
            // iTween.Pause and iTween.Resume act on every running tween, so swimming groups freeze
            // and resume with the game.
            iTween.Pause();
        }
        else
        {
            iTween.Resume();
        }
    }
    #endregion

    #region inner
    //初始化的时候增加的内容
    IEnumerator DelayCompute()
    {
        // Yielding a plain number in a Unity coroutine waits one frame, not five seconds. The
        // background index is sceneId_ - 1, so scene 1 uses fishBacks_[0].
        yield return 5;
        back_ = HTUtility.BuildPrefab(fishBacks_[sceneId_ - 1], toolHolder_);
    }

    void OnGetTreasures(MiniJson.JsonValue json)
    {
        var ids = json.Get("ids");
        // Without an "ids" field the existing queue is kept; otherwise the queue is replaced by
        // the ids in array order.
        if (ids.IsNull())
        {
            return;
        }

        treasureIds_.Clear();
        for (int i = 0; i < ids.GetLength(); ++i)
        {
            treasureIds_.Enqueue(ids.Get(i).GetLong());
        }
    }
    #endregion

    #region fish
    //gen
    IEnumerator AutoGenFish()
    {
        // Runs for the life of the component: while unpaused it spawns one group every
        // generateTime_ seconds, and while paused it checks again each frame. Each call of
        // StartGame or ContinueGame starts another copy of this loop.
        while (true)
        {
            //auto gen fish idle
            if (!isPause_)
            {
                GetInstance().GenFishGroup();
                yield return new WaitForSeconds(fishSceneConfig_.generateTime_);
            }
            else
            {
                yield return 1;
            }
        }
    }

    public FishGroup GenFishGroup()
    {
        // Weighted pick; Random.Range with floats can return both 0 and fishProCount_. With
        // cumulative rates 2, 5 and 10, a roll of 4.2 picks the second id, and a roll of exactly
        // 10 matches no entry and keeps the first id. fishRates_ must not be empty.
        float rate = UnityEngine.Random.Range(0, fishProCount_);

        int id = fishRates_[0].id_;
        foreach (var item in fishRates_)
        {
            if (rate < item.rate_)
            {
                id = item.id_;
                break;
            }
        }

        // The group comes from groupManager_ and is reparented under fishHolder_ before it starts
        // swimming.
        GameObject go = groupManager_.GetGroup(id);
        var group = go.GetComponent<FishGroup>();
        go.transform.parent = fishHolder_;

        //初始化动画
        group.StartSwim(pathManager_.GetPath(), curDepth_, GetSceneSpeedRate());
        // Groups are stacked front to back. With depthRange_ (0, -100) and groups 30 deep, they
        // start at 0, -30, -60 and -90; curDepth_ then becomes -120, falls below -100 and wraps
        // back to 0.
        curDepth_ -= group.GetZSize();

        curDepth_ = (curDepth_ < depthRange_.y) ? depthRange_.x : curDepth_;
       return group;
    }

    #endregion

    #region control
    public FishSceneConfig GetFishSceneConfig()
    {
        return fishSceneConfig_;
    }

    public FishCannonConfig GetFishCannonConfig()
    {
        return fishCannonConfig_;
    }

    //get current cannon rate
    public float GetCannonRate()
    {
        return fishInfo_.GetCannonRate();
    }

    public int GetSceneId()
    {
        return sceneId_;
    }

    public float GetSceneRate()
    {
        // Returns the smaller of sceneDampFactor_ divided by the score and the cannon rate, so the
        // value shrinks as score grows. Factor 50, score 200 and cannon rate 0.5 give min(0.25,
        // 0.5) = 0.25. The 1f makes the division floating point, so at score 0 a positive factor
        // gives infinity and the cannon rate is returned.
        return Mathf.Min(fishSceneConfig_.sceneDampFactor_ / (1f * fishInfo_.GetScore()),
               fishInfo_.GetCannonRate());
    }

    public FishPanelController GetFishController()
    {
        return fishController_;
    }

    public Camera GetCamera()
    {
        return uiCamera_;
    }

    public Transform GetFishHolder()
    {
        return fishHolder_;
    }

    public Transform GetToolHolder()
    {
        return toolHolder_;
    }

    public FishInfo GetFishInfo()
    {
        return fishInfo_;
    }

    public GameObject GetPreFishTipEffect()
    {
        return preFishTipEffect_;
    }

    public FishConfig GetFishConfig(int id)
    {
        // Unknown ids are logged and fall back to the id 2 config chosen in BaseInit.
        if (fishConfigMap_.ContainsKey(id))
        {
            return fishConfigMap_[id];
        }
        BJDebug.Log("no fish configf found error " + id); 
        return fishDefaultConfig_;
    }

    public float GetSceneSpeedRate()
    {
        return fishSceneConfig_.sceneSpeedRate_;
    }

    public float GetDropMaterialRate()
    {
        // Same formula and result as GetSceneRate.
        return Mathf.Min(fishSceneConfig_.sceneDampFactor_ / (1f * fishInfo_.GetScore()),
               fishInfo_.GetCannonRate());
    }

    #endregion

    #region biz

    //caught fish
    public void CaughtFish(Fish fish)
    {
        var config = GetFishConfig(fish.id_);

        fishInfo_.IncFishCount(fish.id_);

        // The score before adding is passed to AddCoin together with the gained amount, so the
        // panel can count up from the old total.
        int oldScore = fishInfo_.GetScore();
        fishInfo_.AddScore(config.score_);

        //effect
        fishController_.AddCoin(oldScore, config.score_);

        //fetch material
        if (sceneId_ == 2 &&
            config.treasureRate_ > UnityEngine.Random.value)
        {
            // Material drops are rolled only in scene 2; Random.value lies in [0, 1], so a
            // treasureRate_ of 0.25 requests a material on about a quarter of catches.
            FetchMaterial(fish.id_);
        }
    }

    //鱼的材料
    void FetchMaterial(int fishId)
    {
        // Asks the server for a material from this fish; ResMaterialSuccess records it locally and
        // ResMaterialFail pauses the game.
        var command = new SocketNetCommand(NetProtocol.ON_FISH_GET_MATERIAL, ResMaterialSuccess, ResMaterialFail);
        command.AddField("id", fishId);
        command.AddField("sceneId", sceneId_);
        SocketManager.GetInstance().Send(command);
    }
    void ResMaterialSuccess(MiniJson.JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);

        // Only the first entry of rewardInfo is read, and its type is added to the material log
        // with a count increase of one.
        var id = json.Get("rewardInfo").Get(0).Get("type").GetInt();
        var num = json.Get("rewardInfo").Get(0).Get("num").GetInt();

        FishMaterialConfigManager.GetInstance().AddMaterial(id);
    }

    void ResMaterialFail(MiniJson.JsonValue json)
    {
        Pause(true);
    }

    void FetchTreasure(long treasureId)
    {
        // Marked non-blocking with global handling turned off; a successful reply goes to
        // OnResponseTreasure, which applies the currency changes.
        var command = new SocketNetCommand(NetProtocol.ON_FISH_OPEN_TREASURES, OnResponseTreasure, OnResponseTreasureFail);
        command.AddField("id", treasureId);
        command.SetIsBlock(false);
        command.SetDoGlobalHandle(false);
        SocketManager.GetInstance().Send(command);
    }

    void OnResponseTreasure(MiniJson.JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);
    }

    void OnResponseTreasureFail(MiniJson.JsonValue json)
    {

    }

    public void Shoot()
    {
        // Each shot decrements bullets and re-hashes so CheckData keeps passing; after the last
        // shot, the commit follows two seconds later through DelayFinish.
        fishInfo_.DecBullets();
        GenCheckValue();

        if (fishInfo_.IsFinish())
        {
            StartCoroutine(DelayFinish());
        }
    }

    public IEnumerator DelayFinish()
    {
        // WaitForSeconds uses scaled time, so the delay stretches when Time.timeScale is lowered.
        yield return new WaitForSeconds(2);
        CommitImpl();
    }

    public  void CommitImpl()
    {
        // Shared end of a session, reached from the failed check, the time out and DelayFinish;
        // FishCommitHelper sends fishInfo_ and calls ToMainScene when done.
        var fishCommitHelper = new FishCommitHelper(fishInfo_, PlayerInfo.GetInstance().GetUserId());
        fishCommitHelper.SetFinishCallback(ToMainScene);
        fishCommitHelper.Send(null);
    }

    //finish callback
    public void ToMainScene(MiniJson.JsonValue json)
    {
        // The session log is emptied before the results are shown.
        GetInstance().SaveNull();

        int lastMaterialReward = GetInstance().GetFishSceneConfig().costCoin_;
        long score = json.Get("score").GetLong();

        GetInstance().SetIsSuccesFish();

        if(sceneId_ == 1)
        {
	        // Scene 1 pays coins: score × (player level + FishCoinParam) × FishCoinRate, truncated
	        // by the int cast. Score 100, level 4, param 1 and rate 0.5 give 250 coins.
	        int addCoin = (int)(score * (1.0f * (PlayerInfo.GetInstance().GetLevel() + GlobalConfigManager.FishCoinParam))
	                            * GlobalConfigManager.FishCoinRate);

	        PlayerInfo.GetInstance().AddCoin(addCoin);
	        FishResultPanel.Create(score);
        }
        else if (sceneId_ == 2)
        {
            // Scene 2 shows the material result panel, with the long score cast to int.
            FishMaterialResultController.Create((int)score);
        }
    }

    public void SetIsSuccesFish()
    {
        isSuccessFish_ = true;
    }

    public int GetRemainTime()
    {
        return fishInfo_.GetRemainTime();
    }

    public bool GetIsPause()
    {
        return isPause_;
    }

    #endregion
}
