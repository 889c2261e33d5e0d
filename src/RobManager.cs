using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rob manager.
/// </summary>
public class RobManager : RootManager
{
    private static RobManager instance_;
    private static string PIRATE_EXCHANGE_CONFIG_PATH = "GameConfigFameReward";
    private static string PILLAGE_REWARD_CONFIG_PATH = "GameConfigPillageReward";

    private RobPlayerInfo myRobPlayerInfo_;

    private static string ROB_MSG_PATH_PREFIX = "RobMsg";
    private static string ROB_MSG_KEY = "robMsg";

    private long lastFetchBasicTime_;

    private UnityEngine.MonoBehaviour fetchInfoMono_;

    private MonoBehaviour shipHeadMono_;

    private Queue<string> queryEnemyIDs_ = new Queue<string>();

    private RobEnemyInfo robEnemyInfo_;

    /// <summary>
    /// Ordered by LogInfoComparer; CheckAndRemoveMap removes from the front of this order when
    /// trimming.
    /// </summary>
    private SortedDictionary<LogInfo, RobLogInfo> robAttackInfoMap_ = new SortedDictionary<LogInfo, RobLogInfo>(new LogInfoComparer());
    private SortedDictionary<LogInfo, RobLogInfo> robDefendInfoMap_ = new SortedDictionary<LogInfo, RobLogInfo>(new LogInfoComparer());
	private SortedDictionary<LogInfo, RobLogInfo> robConvoyInfoMap_ = new SortedDictionary<LogInfo, RobLogInfo>(new LogInfoComparer());
    private long robLastTime_;
    private bool isRobOver_;

    private EventCallback fetchInfoCallback_ = new CSharpEventCallback(null);

    private EventCallback shipHeadRobMsg_ = new CSharpEventCallback(null);

    private PirateExchangeConfig[] pirateExchangeConfigs_;

    private UIEndlessList wrapContentList_;

    private List<StoreTradeInfo> msg_ = new List<StoreTradeInfo>();

    private List<RobRankRewarkConfig> rankReward_ = new List<RobRankRewarkConfig>();
    private List<RobRankRewarkConfig> rankWorldReward_ = new List<RobRankRewarkConfig>();
    private Dictionary<string, RobRankRewarkConfig> rankWorldMap_ = new Dictionary<string, RobRankRewarkConfig>();

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <returns>The instance.</returns>
    public static RobManager GetInstance()
    {
        // Lazy singleton with no locking, so it is only used from the main thread.
        if (instance_ == null)
        {
            instance_ = new RobManager();
        }
        return instance_;
    }


    /// <summary>
    /// Clear this instance.
    /// </summary>
    public override void Clear()
    {
        this.myRobPlayerInfo_ = null;
        this.lastFetchBasicTime_ = 0;
        this.queryEnemyIDs_.Clear();
        this.robAttackInfoMap_.Clear();
        this.robDefendInfoMap_.Clear();
		this.robConvoyInfoMap_.Clear();
        this.shipHeadMono_ = null;
        this.shipHeadRobMsg_ = new CSharpEventCallback(null);
        this.fetchInfoCallback_ = new CSharpEventCallback(null);
        this.fetchInfoMono_ = null;
        this.pirateExchangeConfigs_ = null;
        this.rankWorldMap_.Clear();
        isRobOver_ = false;
        robEnemyInfo_ = null;
        this.msg_.Clear();
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    public override void Init()
    {
        this.Clear();
    }

    /// <summary>
    /// Inits the config.
    /// </summary>
    public void InitConfig()
    {
        // rankWorldReward_ and rankWorldMap_ are never filled here, so GetRankWorldReward returns
        // a new empty config for every key unless they are filled elsewhere.
        this.rankReward_.Clear();
        this.rankWorldReward_.Clear();

        MiniJson.JsonValue pirateExchangeJson = HTUtility.LoadJsonConfig(PIRATE_EXCHANGE_CONFIG_PATH).Get("root");
        this.pirateExchangeConfigs_ = new PirateExchangeConfig[pirateExchangeJson.GetLength()];
        for (int i = 0; i < pirateExchangeJson.GetLength(); i++)
        {
            PirateExchangeConfig config = new PirateExchangeConfig();
            config.Init(pirateExchangeJson.Get(i));
            this.pirateExchangeConfigs_[i] = config;
        }

        MiniJson.JsonValue pillageRewardJson = HTUtility.LoadJsonConfig(PILLAGE_REWARD_CONFIG_PATH).Get("root");

        for (int i = 0; i < pillageRewardJson.GetLength(); i++)
        {
            RobRankRewarkConfig config = new RobRankRewarkConfig();
            config.Init(pillageRewardJson.Get(i));
            this.rankReward_.Add(config);
        }

    }

    /// <summary>
    /// Load raids.
    /// </summary>
    public void Load()
    {
        // A missing or unreadable file is treated as no saved records; the failure is swallowed
        // and nothing else is changed.
        MiniJson.JsonValue data = null;
        try
        {
            data = HTUtility.ReadJsonFromFile(GetBattleLogPath());
        }
        catch (Exception)
        {
        }

        if (data == null)
        {
            return;
        }

        MiniJson.JsonValue jsonArray = data.Get(ROB_MSG_KEY);
        if (jsonArray != null && !jsonArray.IsNull())
        {
            for (int i = 0; i < jsonArray.GetLength(); i++)
            {
                RobLogInfo info = new RobLogInfo();
                info.Load(jsonArray.Get(i));

                // A record goes to the convoy, attack or defend map according to its flags. If two
                // records are equal under the comparer, the one read later replaces the earlier
                // one.
                SortedDictionary<LogInfo, RobLogInfo> infoMap = this.GetRobLogInfoMap(info);
                infoMap[info] = info;
            }
        }
        // Restores the fetch time so the next 21904 request only asks for logs after it.
        this.lastFetchBasicTime_ = data.Get("lastFetchBasicTime").GetLong();
    }

    /// <summary>
    /// Load the specified jsonData.
    /// </summary>
    /// <param name="jsonData">Json data.</param>
    public void Load(MiniJson.JsonValue jsonData)
    {
        MiniJson.JsonValue json = jsonData.Get("exchangeRecordsInfo");
        // An empty or missing exchange list keeps the messages already held rather than clearing
        // them.
        if (!json.IsNull() && json.GetLength() > 0)
        {
            msg_.Clear();
            for (int i = 0; i < json.GetLength(); i++)
            {
                StoreTradeInfo info = new StoreTradeInfo();
                info.Init(json.Get(i));
                msg_.Add(info);
            }
            
        }
    }

    /// <summary>
    /// Save raids.
    /// </summary>
    public void Save()
    {
        // Writes all three maps into one robMsg array; Load splits them again by each record's
        // flags.
        MiniJson.JsonValue jsonData = new MiniJson.JsonValue();
        MiniJson.JsonValue jsonArray = MiniJson.JsonValue.Array();
        if (this.robAttackInfoMap_.Count != 0)
        {
            foreach (RobLogInfo info in this.robAttackInfoMap_.Values)
            {
                jsonArray.Add(info.Save());
            }
        }

        if (this.robDefendInfoMap_.Count != 0)
        {
            foreach (RobLogInfo info in this.robDefendInfoMap_.Values)
            {
                jsonArray.Add(info.Save());
            }
        }

		if (this.robConvoyInfoMap_.Count != 0)
		{
			foreach (RobLogInfo info in this.robConvoyInfoMap_.Values)
			{
				jsonArray.Add(info.Save());
			}
		}

        if (jsonArray.GetLength() > 0)
        {
            jsonData.Add(ROB_MSG_KEY, jsonArray);
        }

        jsonData.Add("lastFetchBasicTime", this.lastFetchBasicTime_);

        // The file name includes the user id, so each account on a device keeps its own records.
        HTUtility.WriteJsonToFile(jsonData, this.GetBattleLogPath());
    }

    /// <summary>
    /// Sets the ship head rob msg callback.
    /// </summary>
    /// <param name="shipHeadMono">Ship head mono.</param>
    /// <param name="refreshCallback">Refresh callback.</param>
    public void SetShipHeadRobMsgCallback(MonoBehaviour shipHeadMono, EventCallback refreshCallback)
    {
        this.shipHeadMono_ = shipHeadMono;
        this.shipHeadRobMsg_ = refreshCallback;
    }
    /// <summary>
    /// Fetchs the now.
    /// </summary>
    /// <param name="json">Json.</param>
    public void FetchNow(MiniJson.JsonValue json)
    {
        this.myRobPlayerInfo_ = new RobPlayerInfo();
        this.myRobPlayerInfo_.InitMyself(json);
        // Stored 2 s early so logs created right at the fetch time are still requested next time.
        this.lastFetchBasicTime_ = GameManager.GetInstance().GetCurrentTime() - 2; // roll back 2s for safe.
        this.AddRobLogInfos(json.Get("pillageLogs"));
    }

    /// <summary>
    /// Adds the enemy info.
    /// </summary>
    /// <param name="robPlayerInfo">Rob player info.</param>
    public void AddEnemyInfo(RobPlayerInfo robPlayerInfo)
    {
        // Robot opponents are not remembered.
        if (robPlayerInfo.GetUserId() == "robot")
        {
            return;
        }
        // Keeps only the last 20 opponent ids; the oldest is dropped first.
        if (this.queryEnemyIDs_.Count >= 20)
        {
            this.queryEnemyIDs_.Dequeue();
        }
        this.queryEnemyIDs_.Enqueue(robPlayerInfo.GetUserId());
    }

    /// <summary>
    /// Adds the rob log infos.
    /// </summary>
    /// <param name="infosJson">Infos json.</param>
    public void AddRobLogInfos(MiniJson.JsonValue infosJson)
    {
        bool isChanged = false;
        // Walks the array from the end. A record already in its map under the comparer keeps the
        // existing copy, so saved logs are not lost.
        for (int i = infosJson.GetLength() - 1; i >= 0; i--)
        {
            RobLogInfo info = new RobLogInfo();
            info.Init(infosJson.Get(i));

            SortedDictionary<LogInfo, RobLogInfo> infoMap = this.GetRobLogInfoMap(info);
            // Set for any non-empty input even if nothing new was added, so a non-empty fetch
            // always rewrites the file.
            isChanged = true;
            if (!infoMap.ContainsKey(info))
                infoMap[info] = info;
        }

        this.CheckAndRemoveMap(robAttackInfoMap_);
        this.CheckAndRemoveMap(robDefendInfoMap_);
		this.CheckAndRemoveMap(robConvoyInfoMap_);

        if (isChanged)
        {
            this.Save();
        }
    }

    private void CheckAndRemoveMap(SortedDictionary<LogInfo, RobLogInfo> robInfoMap)
    {
        // Removes the first Count minus LimitRobRankInfoCount entries in comparer order. For
        // example, with 35 entries and a limit of 30, the first 5 are removed.
        if (robInfoMap.Count > GlobalConfigManager.LimitRobRankInfoCount)
        {
            SortedDictionary<LogInfo, RobLogInfo>.ValueCollection infos = robInfoMap.Values;
            RobLogInfo[] removes = new RobLogInfo[robInfoMap.Count - GlobalConfigManager.LimitRobRankInfoCount];
            int cnt = 0;
            foreach (RobLogInfo info in infos)
            {
                if (cnt >= robInfoMap.Count - GlobalConfigManager.LimitRobRankInfoCount)
                {
                    break;
                }
                removes[cnt++] = info;
            }

            // Entries are collected before removal because a SortedDictionary cannot be changed
            // while it is being enumerated.
            foreach (RobLogInfo info in removes)
            {
                robInfoMap.Remove(info);
                this.DestroyArenaInfo(info);
            }
        }
    }
    /// <summary>
    /// Gets the last fetch time.
    /// </summary>
    /// <returns>The last fetch time.</returns>
    public long GetLastFetchTime()
    {
        return this.lastFetchBasicTime_;
    }

    /// <summary>
    /// Gets the my rob player info.
    /// </summary>
    /// <returns>The my rob player info.</returns>
    public RobPlayerInfo GetMyRobPlayerInfo()
    {
        return this.myRobPlayerInfo_;
    }

    /// <summary>
    /// Gets the attack rob log info list.
    /// </summary>
    /// <returns>The attack rob log info list.</returns>
    public RobLogInfo[] GetAttackRobLogInfoList()
    {
        RobLogInfo[] robLogInfos = new RobLogInfo[this.robAttackInfoMap_.Count];
        this.robAttackInfoMap_.Values.CopyTo(robLogInfos, 0);
        return robLogInfos;
    }

    /// <summary>
    /// Gets the defend rob log info list.
    /// </summary>
    /// <returns>The defend rob log info list.</returns>
    public RobLogInfo[] GetDefendRobLogInfoList()
    {
        RobLogInfo[] robLogInfos = new RobLogInfo[this.robDefendInfoMap_.Count];
        this.robDefendInfoMap_.Values.CopyTo(robLogInfos, 0);
        return robLogInfos;
    }

    /// <summary>
    /// Gets the defend win rob log.
    /// </summary>
    /// <returns>The defend win rob log.</returns>
    public List<RobLogInfo> GetDefendWinRobLog()
    {
        List<RobLogInfo> robInfos = new List<RobLogInfo>();
        foreach (RobLogInfo info in this.robDefendInfoMap_.Values)
        {
            if (info.IsWin())
            {
                robInfos.Add(info);
            }
        }
        return robInfos;
    }

	/// <summary>
	/// Gets the convoy rob log info list.
	/// </summary>
	/// <returns>The convoy rob log info list.</returns>
	public RobLogInfo[] GetConvoyRobLogInfoList()
	{
		RobLogInfo[] robLogInfos = new RobLogInfo[this.robConvoyInfoMap_.Count];
		this.robConvoyInfoMap_.Values.CopyTo(robLogInfos, 0);
		return robLogInfos;
	}

    /// <summary>
    /// Gets the rob log info count.
    /// </summary>
    /// <returns>The rob log info count.</returns>
    public int GetRobLogInfoCount()
    {
		return this.robAttackInfoMap_.Count + this.robDefendInfoMap_.Count + this.robConvoyInfoMap_.Count;
    }

    /// <summary>
    /// Gets the attack log info count.
    /// </summary>
    /// <returns>The attack log info count.</returns>
    public int GetAttackLogInfoCount()
    {
        return this.robAttackInfoMap_.Count;
    }

    /// <summary>
    /// Gets the defend log info count.
    /// </summary>
    /// <returns>The defend log info count.</returns>
    public int GetDefendLogInfoCount()
    {
        return this.robDefendInfoMap_.Count;
    }

    /// <summary>
    /// Determines whether this instance is permit rob.
    /// </summary>
    /// <returns><c>true</c> if this instance is permit rob; otherwise, <c>false</c>.</returns>
    public bool IsPermitRob()
    {
        return PlayerInfo.GetInstance().GetRobAvailableCount() > 0;
    }

    /// <summary>
    /// Determines whether this instance is require fetch.
    /// </summary>
    /// <returns><c>true</c> if this instance is require fetch; otherwise, <c>false</c>.</returns>
    public bool IsRequireFetch()
    {
        // A fetch is needed before the first server data arrives, or once more than
        // LimitRobFetchTime seconds have passed.
        return this.myRobPlayerInfo_ == null
            || (GameManager.GetInstance().GetCurrentTime() - this.lastFetchBasicTime_) > GlobalConfigManager.LimitRobFetchTime;
    }

    /// <summary>
    /// Gets the available count.
    /// </summary>
    /// <returns>The available count.</returns>
    public int GetAvailableCount()
    {
        return PlayerInfo.GetInstance().GetRobAvailableCount();
    }

    /// <summary>
    /// Sets the available count.
    /// </summary>
    /// <param name="count">Count.</param>
    public void SetAvailableCount(int count)
    {
        PlayerInfo.GetInstance().SetRobAvailableCount(count);
    }
    /// <summary>
    /// Gets the recover time.
    /// </summary>
    /// <returns>The recover time.</returns>
    public long GetRecoverTime()
    {
        // PeriodOfPillageTime is in minutes and is turned into seconds. For example, a period of
        // 30 adds 1800 to the last recover time.
        return PlayerInfo.GetInstance().GetRobRecoverTime() + GlobalConfigManager.PeriodOfPillageTime * 60;
    }

    /// <summary>
    /// Sets the recover time.
    /// </summary>
    /// <param name="recoverTime">Recover time.</param>
    public void SetRecoverTime(long recoverTime)
    {
        PlayerInfo.GetInstance().SetRobRecoverTime(recoverTime);
    }

    /// <summary>
    /// Clears the pre enemies.
    /// </summary>
    public void ClearPreEnemies()
    {
        this.queryEnemyIDs_.Clear();
    }

    /// <summary>
    /// Gets the pre enemies json.
    /// </summary>
    /// <returns>The pre enemies json.</returns>
    public MiniJson.JsonValue GetPreEnemiesJson()
    {
        string[] ids = this.queryEnemyIDs_.ToArray();
        MiniJson.JsonValue json = MiniJson.JsonValue.Array();
        for (int i = 0; i < ids.Length; i++)
        {
            json.Add(ids[i]);
        }
        return json;
    }

    /// <summary>
    /// Pulls the local info.
    /// </summary>
    /// <param name="mono">Mono.</param>
    /// <param name="successCallback">Success callback.</param>
    public void PullLocalInfo(UnityEngine.MonoBehaviour mono, EventCallback successCallback)
    {
        // A null callback keeps the earlier callback and mono, which FetchInfoSuccess may still
        // call.
        if (successCallback != null)
        {
            this.fetchInfoCallback_ = successCallback;
            this.fetchInfoMono_ = mono;
        }
        SocketNetCommand command = new SocketNetCommand(mono, NetProtocol.ON_FETCH_ROB_INFO, this.FetchInfoSuccess);
        command.AddField("lastLogTime", GetInstance().GetLastFetchTime());
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// Fetchs the info success.
    /// </summary>
    /// <param name="json">Json.</param>
    private void FetchInfoSuccess(MiniJson.JsonValue json)
    {
		BJDebug.Log("FetchInfoSuccess json: " + MiniJson.JsonUtility.ToStringForJS(json));
        this.FetchNow(json);
        this.Save();
        // The success callback runs only once; it is set to null afterwards, so the next pull
        // needs a new one.
        if (this.fetchInfoMono_ != null && this.fetchInfoCallback_ != null)
        {
            this.fetchInfoCallback_.Call();
        }

        if (this.shipHeadMono_ != null)
        {
            // Runs whenever a ship head mono is registered, even for pulls that passed no
            // callback.
            this.shipHeadRobMsg_.Call();
        }
        this.fetchInfoCallback_ = null;

    }

    /// <summary>
    /// Destroies the arena info.
    /// </summary>
    /// <param name="robLogInfo">Rob log info.</param>
    private void DestroyArenaInfo(RobLogInfo robLogInfo)
    {
        robLogInfo.OnDestroy();
    }

    /// <summary>
    /// Gets the battle log path.
    /// </summary>
    /// <returns>The battle log path.</returns>
    private string GetBattleLogPath()
    {
        return ROB_MSG_PATH_PREFIX + "_" + PlayerInfo.GetInstance().GetUserId();
    }

    /// <summary>
    /// Gets the rob log info map.
    /// </summary>
    /// <returns>The rob log info map.</returns>
    /// <param name="robLogInfo">Rob log info.</param>
    private SortedDictionary<LogInfo, RobLogInfo> GetRobLogInfoMap(RobLogInfo robLogInfo)
    {
        SortedDictionary<LogInfo, RobLogInfo> infoMap = this.robDefendInfoMap_;
		if (robLogInfo.IsConvoyLog())
		{
			infoMap = this.robConvoyInfoMap_;
		}
		else if (robLogInfo.IsAttack())
        {
            infoMap = this.robAttackInfoMap_;
        }
        return infoMap;
    }

    public void AddRobEnemyInfo(RobEnemyInfo info)
    {
        robEnemyInfo_ = info;
    }

    public RobEnemyInfo GetRobEnemyInfo()
    {
        return robEnemyInfo_;
    }


    /// <summary>
    /// Gets the pirate exchange configs.
    /// </summary>
    /// <returns>The pirate exchange configs.</returns>
    public PirateExchangeConfig[] GetPirateExchangeConfigs()
    {
        return this.pirateExchangeConfigs_;
    }

    /// <summary>
    /// Gets the msgs.
    /// </summary>
    /// <returns>The msgs.</returns>
    public List<StoreTradeInfo> GetMsgs()
    {
        return this.msg_;
    }

    /// <summary>
    /// Gets the rank rewards.
    /// </summary>
    /// <returns>The rank rewards.</returns>
    public List<RobRankRewarkConfig> GetRankRewards()
    {
        return this.rankReward_;
    }

    /// <summary>
    /// Gets the rank world rewards.
    /// </summary>
    /// <returns>The rank world rewards.</returns>
    public List<RobRankRewarkConfig> GetRankWorldRewards()
    {
        return this.rankWorldReward_;
    }

    /// <summary>
    /// Gets the rank world reward.
    /// </summary>
    /// <returns>The rank world reward.</returns>
    /// <param name="key">Key.</param>
    public RobRankRewarkConfig GetRankWorldReward(string key)
    {
        // An unknown key gets a new default config instead of null, so callers do not need a null
        // check.
        if (!this.rankWorldMap_.ContainsKey(key))
        {
            RobRankRewarkConfig tmpConfig = new RobRankRewarkConfig();
            return tmpConfig;
        }
        return this.rankWorldMap_[key];
    }

    ///<param name="time">last robbed time</param>
    public void SetRobLastTime(long time)
    {
        robLastTime_ = time;
    }

    ///<returns>last robbed time</returns>
    public long GetRobLastTime()
    {
        return robLastTime_;
    }

    public void SetIsRobOver(bool state)
    {
        isRobOver_ = state;
    }

    public bool GetIsRobOver()
    {
        return isRobOver_;
    }
}
