/*
 * Singleton that owns arena state for the current user. It holds the comparer-sorted battle
 * records, the four cached opponents with their fetch time and rank, the reward table, and
 * counters set by other code. Records and the last fetch time are written to a per-user file by
 * Save and read back by Load. Init and InitConfig rebuild the reward table from a JSON config. The
 * record list is capped at GlobalConfigManager.LimitArenaRankInfoCount, and the records that sort
 * first are evicted and destroyed first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiniJson;
using SystemDelegate;
using UnityEngine;
using Object = UnityEngine.Object;

public class ArenaManager : RootManager 
{

    const string ARENA_REWARD_CONFIG_PATH = "ClientConfigArenaReward";
    const string CONFIG_JSON_ROOT = "root";
	/// <summary>
	/// Created lazily on the first GetInstance call.
	/// </summary>
	private static ArenaManager instance_ = null;
	private long lastFetchEnemyTime_ = 0;
	/// <summary>
	/// -1 means no opponents have been fetched in this session. This value is never saved or
	/// loaded, so IsRequestRefresh returns true until LoadArenaEnemies runs.
	/// </summary>
	private int lastFetchEnemyRank_ = -1;
	/// <summary>
	/// Each record is both key and value. LogInfoComparer sets the order and decides which records
	/// count as duplicates.
	/// </summary>
	private SortedDictionary<LogInfo, ArenaInfo> arenaSortedInfoMaps_ = new SortedDictionary<LogInfo, ArenaInfo>(new LogInfoComparer());
	private int battleTimes_ = 0;
	private ArenaRewardConfig[] arenaRewardArray_;
	private int maxBattleCount_ = 10;
	private JsonValue rewardJson_;
	private long lastRewardTime_ = 0;
    /// <summary>
    /// Four opponent slots. Slots with no data stay null.
    /// </summary>
    private ArenaRankData[] enemiesList_ = new ArenaRankData[4];
    private long arenaRecoverTime_ = -1;
    private int arenaRecoverCount_ = 0;
    private JsonValue arenaJson_;
    private static string ARENA_MSG_PATH_PREFIX = "BattleMsg";
    
	public static ArenaManager GetInstance()
	{
	    if (instance_ == null)
	    {
	        instance_ = new ArenaManager();
	    }
		return instance_;
	}
	
	public override void Clear() 
	{
		arenaSortedInfoMaps_.Clear();
		rewardJson_ = null;
	}
	
	/// <summary>
	/// Unlike Load, this resets the records and opponents without reading the file.
	/// </summary>
	public override void Init()
	{
		
		InitConfig();
		rewardJson_ = null;
        arenaSortedInfoMaps_.Clear();
		enemiesList_ = new ArenaRankData[4];
	}
	
	/// <summary>
	/// The per-user file is read, and any read exception is treated as no saved data. Records the
	/// comparer counts as equal are skipped. lastFetchEnemyTime is read with GetInt even though
	/// Save writes a long.
	/// </summary>
	public void Load()
	{
		InitConfig();
		arenaSortedInfoMaps_.Clear();
		JsonValue allJson = null;
		try
		{
		    allJson = HTUtility.ReadJsonFromFile(GetBattleLogPath());
		}
		catch(Exception)
		{
		    ;
		}

	    if (allJson == null)
	    {
	        return;
	    }
		
		JsonValue arenaMap = allJson.Get("arenaMsg");
	    if (!arenaMap.IsNull())
	    {
	        for(int i = 0; i < arenaMap.GetLength(); i++)
	        {
	            ArenaInfo arenaInfo = new ArenaInfo();
	            arenaInfo.Load(arenaMap.Get(i));
	            if (!arenaSortedInfoMaps_.ContainsKey(arenaInfo))
	            {
	                arenaSortedInfoMaps_[arenaInfo] = arenaInfo;
	            }
	        }
	    }
		lastFetchEnemyTime_ = allJson.Get("lastFetchEnemyTime").GetInt();
	}
	
	/// <summary>
	/// Each entry is stored at index rank - 1. Ranks must therefore run from 1 to the entry count
	/// with no repeats; otherwise the index goes out of range or slots stay null.
	/// </summary>
	public override void InitConfig()
	{
		JsonValue arenaRewardInfoJson = HTUtility.LoadJsonConfig(ARENA_REWARD_CONFIG_PATH);
	    JsonValue allArenaInfoJson = arenaRewardInfoJson.Get(CONFIG_JSON_ROOT);
		arenaRewardArray_ = new ArenaRewardConfig[allArenaInfoJson.GetLength()];
        for (int i = 0; i < allArenaInfoJson.GetLength(); i++)
        {
            ArenaRewardConfig arenaReward = new ArenaRewardConfig();
            arenaReward.Init(allArenaInfoJson.Get(i));
            arenaRewardArray_[arenaReward.rank_ - 1] = arenaReward;
        }
	}
	
	/// <summary>
	/// "arenaMsg" is left out when there are no records, and Load then finds it null and loads
	/// none.
	/// </summary>
	public void Save()
	{
	    JsonValue currentMap = new JsonValue();
		if (arenaSortedInfoMaps_.Count != 0)
        {
            JsonValue array = JsonValue.Array();
            foreach (var pair in arenaSortedInfoMaps_.Values)
            {
                array.Add(pair.Save());
            }
            currentMap.Add("arenaMsg", array);
        }
	    currentMap.Add("lastFetchEnemyTime", lastFetchEnemyTime_);
        HTUtility.WriteJsonToFile(currentMap, GetBattleLogPath());
	}
	
	public long GetLastFetchEnemyTime()
	{
	    return lastFetchEnemyTime_;
	}
	
	public long GetLastRewardTime()
	{
		return lastRewardTime_;
	}
	
	public JsonValue GetRewardJson()
	{
		return rewardJson_;
	}
	
	public void SetLastRewardTime()
	{
		lastRewardTime_ = GameManager.GetInstance().GetCurrentTime();
	}
	
	public bool IsReward()
	{
		return rewardJson_ != null;
	}
	
	public void SetRewardJson(JsonValue rewardJson)
	{
		rewardJson_ = rewardJson;
		lastRewardTime_ = GameManager.GetInstance().GetCurrentTime();
		BJDebug.Log("last reward time is " + lastRewardTime_);
	}
	
	/// <summary>
	/// A refresh is needed when no fetch rank is recorded or the player's rank number has dropped
	/// since the fetch (fetched at 120, now 95). Otherwise it is needed once the elapsed time
	/// exceeds LimitArenaFetchTime.
	/// </summary>
	public bool IsRequestRefresh()
	{
	    if (lastFetchEnemyRank_ < 0 || lastFetchEnemyRank_ > PlayerInfo.GetInstance().GetRank())
	    {
	        BJDebug.Log(PlayerInfo.GetInstance().GetRank() + " rank is not equal " + lastFetchEnemyRank_);
            return true;
	    }
		return (GameManager.GetInstance().GetCurrentTime() - lastFetchEnemyTime_) > GlobalConfigManager.LimitArenaFetchTime;
	}
	
	public ArenaRankData[] GetArenaEnemies()
	{
		return enemiesList_;
	}
	
	/// <summary>
	/// More than four entries in enemiesJson would index past the array. The fetch time and rank
	/// are recorded and saved here.
	/// </summary>
	public ArenaRankData[] LoadArenaEnemies(JsonValue enemiesJson, int rank)
	{
		enemiesList_ = new ArenaRankData[4];
		for(int i = 0; i < 4; i ++)
		{
			enemiesList_[i] = null;
		}
		    
		for(int i = 0; i < enemiesJson.GetLength(); i ++)
		{
			JsonValue temp = enemiesJson.Get(i);
			enemiesList_[i] = new ArenaRankData();
			enemiesList_[i].Init(temp);
		}
		    
		lastFetchEnemyTime_ = GameManager.GetInstance().GetCurrentTime();
		lastFetchEnemyRank_ = rank;
		Save();
		return enemiesList_;
	}
	
	/// <summary>
	/// Each entry's log string is parsed and stored back under LOG_KEY before Init. needToSave
	/// becomes true for any entry, even a duplicate that is not added.
	/// </summary>
	public  void AddArenaInfos(JsonValue infosJson)
	{
	    bool needToSave = false;
	    for (int i = infosJson.GetLength() -1; i >= 0; i--)
	    {
	        JsonValue logStrJson = MiniJson.JsonUtility.ToObjectFromJS(infosJson.Get(i).Get(ArenaInfo.LOG_KEY).GetString());
            infosJson.Get(i).Add(ArenaInfo.LOG_KEY, logStrJson);
            ArenaInfo arenaInfo = new ArenaInfo();
			arenaInfo.Init(infosJson.Get(i));
	        needToSave = true;
			if (!arenaSortedInfoMaps_.ContainsKey(arenaInfo))
            {
                arenaSortedInfoMaps_[arenaInfo] = arenaInfo;
            }
	    }

	    // Trims the records that sort first down to the limit. With a limit of 50 and 53 records,
	    // the first 3 are removed and destroyed.
	    if (arenaSortedInfoMaps_.Count > GlobalConfigManager.LimitArenaRankInfoCount)
	    {
	        ICollection<ArenaInfo> all = arenaSortedInfoMaps_.Values;
	        ArenaInfo[] removes = new ArenaInfo[arenaSortedInfoMaps_.Count - GlobalConfigManager.LimitArenaRankInfoCount];
	        int index = 0;
	        foreach (ArenaInfo item in all)
	        {
	            if (index >= arenaSortedInfoMaps_.Count - GlobalConfigManager.LimitArenaRankInfoCount)
	            {
	                break;
	            }
	            removes[index++] = item;
	        }
            
			foreach (ArenaInfo item in removes)
	        {
	            arenaSortedInfoMaps_.Remove(item);
	            DestroyArenaInfo(item);
	        }
	    }
        
	    if (needToSave)
	    {
	        Save();
	    }
	}

	/// <summary>
	/// Evicts one record before inserting when the list is already at the limit. A record the
	/// comparer counts as equal to an existing one overwrites it.
	/// </summary>
	public void AddArenaInfos(ArenaInfo arenaInfo)
	{
	    if (arenaSortedInfoMaps_.Count >= GlobalConfigManager.LimitArenaRankInfoCount)
	    {
			ArenaInfo first = arenaSortedInfoMaps_.Values.First();
			arenaSortedInfoMaps_.Remove(first);
			DestroyArenaInfo(first);
	    }
		arenaSortedInfoMaps_[arenaInfo] = arenaInfo;
	    Save();
	}

    private void DestroyArenaInfo(ArenaInfo arenaInfo)
    {
        arenaInfo.OnDestroy();
    }
	
	/// <summary>
	/// Returns a snapshot array in comparer order, so later changes to the map do not affect it.
	/// </summary>
	public ArenaInfo[] GetArenaInfoList()
	{
	    ArenaInfo[] rankList = new ArenaInfo[arenaSortedInfoMaps_.Count];
	    arenaSortedInfoMaps_.Values.CopyTo(rankList, 0);
	    return rankList;
	}
	
	public int GetArenaInfoCount()
	{
	    return arenaSortedInfoMaps_.Count;
	}
	
	public bool IsPermitArena()
	{
	    return battleTimes_ > 0;
	}

	public void SetBattleTimes(int battleTimes)
	{
	    battleTimes_ = battleTimes;
	}
	
	public int GetBattleTimes()
	{
	    return battleTimes_;
	}
	
	public int GetMaxBattleCount()
	{
	    return maxBattleCount_;
	}

	/// <summary>
	/// Ranks are 1-based. Rank 1 reads index 0, and ranks below 1 or past the table return null.
	/// </summary>
	public ArenaRewardConfig GetArenaReward(int rank)
	{
	    if (rank > arenaRewardArray_.Length)
	    {
	        return null;
	    }

	    if (rank < 1)
	    {
	        return null;
	    }

	    return arenaRewardArray_[rank - 1];
	}
	
	private string GetBattleLogPath()
	{
		return ARENA_MSG_PATH_PREFIX + "_" + PlayerInfo.GetInstance().GetUserId();
	}

	private bool IsNpc(string id)
	{
	    // Needs an id of at least three characters, or Substring throws.
	    string s = id.Substring(0, 3);
	    if (s.Equals("npc"))
	    {
	        return true;
	    }
	    
	    return false;
	}

    public void SetRecoverTime(long recoverTime)
    {
        arenaRecoverTime_ = recoverTime;
    }

    public long GetRecoverTime()
    {
        return arenaRecoverTime_;
    }

    public void SetRecoverCount(int recoverCount)
    {
        arenaRecoverCount_ = recoverCount;
    }

    public int GetRecoverCount()
    {
        return arenaRecoverCount_;
    }

    public void SetArenaJson(JsonValue json)
    {
        arenaJson_ = json;
    }

    public JsonValue GetArenaJson()
    {
        return arenaJson_;
    }
}
