/*
 * Singleton that loads per-chapter occupy reward configs from a JSON table and keeps per-chapter
 * battle logs along with their last fetch time. The logs live in size-limited queues in memory and
 * are mirrored to a JSON file for each user. LoginPostInit loads that file once after login, and
 * AddOccupyLogs adds logs from the server, trims each queue and rewrites the file. GetRewardConfig
 * falls back to the first loaded config for an unknown chapter, so InitConfig must run first.
 * Clear empties all three maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MiniJson;

public class OccupyConfigManager
{
    private static OccupyConfigManager instance_;

    /// <summary>
    /// Formatted with the user id, so each user has a separate log file.
    /// </summary>
    private const string SAVE_FILE_FORMAT = "OccupyData{0}";
    private const string LOGS_KEY = "logs";
    private const string TIMESTAMP_KEY = "timestamp";
    private const string CHAPTERID_KEY = "chapterId";
    protected const string OCCUPY_CONFIG_REWARD_PATH = "GameConfigStoryBigMap";

    private Dictionary<int, OccupyRewardConfig> rewardConfigMap_ = new Dictionary<int, OccupyRewardConfig>();
    private Dictionary<int, Queue<OccupyLogInfo>> occupyLogCache_ = new Dictionary<int, Queue<OccupyLogInfo>>();
    /// <summary>
    /// Game time of the last log fetch for each chapter; 0 when unknown.
    /// </summary>
    private Dictionary<int, long> lastLogTimeMap_ = new Dictionary<int, long>();

    public OccupyConfigManager() 
    {
    }

    public void InitConfig() 
    {
        JsonValue jsonData = HTUtility.LoadJsonConfig(OCCUPY_CONFIG_REWARD_PATH).Get("root");
        for(int i=0; i<jsonData.GetLength(); ++i)
        {
            OccupyRewardConfig rewardConfig = new OccupyRewardConfig();
            rewardConfig.Init(jsonData.Get(i));
            // A repeated chapter id overwrites the earlier entry.
            rewardConfigMap_[rewardConfig.GetChapterId()] = rewardConfig;
        }
    }


    /// <summary>
    /// Login后,所有buildingControler已经初始化过.因此可以开始缓存数据的初始化;
    /// </summary>
    public void LoginPostInit() {
        // Runs only while the cache is empty; if no file was found, the cache stays empty and a
        // later call tries again.
        if (occupyLogCache_.Count > 0)
        {
            //已经缓存过.通常情况下不该有这种情况发生;
            BJDebug.Log("[OccupyConfigManager] Don't invoke this method again");
            return;
        }

        //尝试读取之前存储过的数据
        JsonValue savedLog = null;
        // Any read exception is swallowed and handled the same as a missing file.
        try
        {
            savedLog = HTUtility.ReadJsonFromFile(String.Format(SAVE_FILE_FORMAT,
                PlayerInfo.GetInstance().GetUserId()));
        }
        catch (Exception)
        {
   
        }
        if (savedLog == null)
        {
            return;
        }

        occupyLogCache_.Clear();
        lastLogTimeMap_.Clear();
        JsonValue logList = savedLog.Get("root");
        for (int i = 0; i < logList.GetLength(); ++i)
        {
            JsonValue logStr = logList.Get(i);
            int chapt = logStr.Get(CHAPTERID_KEY).GetInt();
            // Entries without a timestamp load as 0.
            long lastTs = 0;
            //确保时间戳有效(老版本数据可能没有时间戳);
            if (!logStr.Get(TIMESTAMP_KEY).IsNull())
            {
                lastTs = logStr.Get(TIMESTAMP_KEY).GetLong();
            }
            lastLogTimeMap_[chapt] = lastTs;
            occupyLogCache_[chapt] = LoadLog(logStr.Get(LOGS_KEY));
        }
        rewardConfigMap_.Values.First();
    }


    /// <summary>
    /// 清理数据
    /// </summary>
    public void Clear() 
    {
        rewardConfigMap_.Clear();
        occupyLogCache_.Clear();
        lastLogTimeMap_.Clear();
    }

    /// <summary>
    /// 将战报保存到本地
    /// </summary>
    public JsonValue SaveLogs()
    {
        JsonValue jsonDatas = JsonValue.Object();
        JsonValue logList = JsonValue.Array();
        // Every cached chapter is written, including empty queues, with timestamp 0 when none is
        // stored.
        foreach(int chapt in occupyLogCache_.Keys)
        {
            Queue<OccupyLogInfo> logs = occupyLogCache_[chapt];
            //获取上次获取战报的时间
            long lastTs = lastLogTimeMap_.ContainsKey(chapt) ? lastLogTimeMap_[chapt] : 0;
            JsonValue item = SaveLogItem(logs, chapt, lastTs);
            logList.Add(item);
        }
        jsonDatas.Add("root", logList);
        // Rewrites the whole file on every call.
        HTUtility.WriteJsonToFile(jsonDatas, String.Format(SAVE_FILE_FORMAT, PlayerInfo.GetInstance().GetUserId()));
        return jsonDatas;
    }

    private JsonValue SaveLogItem(Queue<OccupyLogInfo> logs, int id, long lastTime)
    {
        JsonValue result = JsonValue.Object();
        JsonValue logList = JsonValue.Array();

        foreach (OccupyLogInfo log in logs)
        {
            logList.Add(log.Save());
        }
        result.Add(LOGS_KEY, logList);
        result.Add(CHAPTERID_KEY, id);
        result.Add(TIMESTAMP_KEY, lastTime);
        return result;
    }


    private Queue<OccupyLogInfo> LoadLog(JsonValue json)
    {
        Queue<OccupyLogInfo> logs = new Queue<OccupyLogInfo>();
        // A null or JSON-null log list yields an empty queue.
        if (json == null || json.IsNull())
        {
            return logs;
        }

        for (int i = 0; i < json.GetLength(); ++i)
        {
            OccupyLogInfo log = new OccupyLogInfo();
            log.Load(json.Get(i));
            logs.Enqueue(log);
        }
        return logs;
    }

    /// <summary>
    /// 将战报加到缓存中，并保存本地
    /// </summary>
    public bool AddOccupyLogs(JsonValue jsonData, int chapterId)
    {
        if (jsonData.IsNull() || jsonData.GetLength() < 1)
        {
            return false;
        }

        Queue<OccupyLogInfo> logQueue = GetLogQueue(chapterId);

        // Walks the server array from last to first, so [a, b, c] is enqueued as c, b, a; once the
        // queue passes LimitOccupyLogCount, each enqueue drops the entry at the front.
        for (int i = jsonData.GetLength() - 1; i >= 0; --i)
        {
            JsonValue json = jsonData.Get(i);
            OccupyLogInfo log = new OccupyLogInfo();
            log.Init(json);
            logQueue.Enqueue(log);
            if (logQueue.Count > GlobalConfigManager.LimitOccupyLogCount)
            {
                logQueue.Dequeue();
            }
        }

        // The fetch time is updated only when at least one log was received.
        lastLogTimeMap_[chapterId] = GameManager.GetInstance().GetCurrentTime();
        SaveLogs();
        return true;
    }

    /// <summary>
    /// Creates and registers an empty queue for a chapter not seen before.
    /// </summary>
    private Queue<OccupyLogInfo> GetLogQueue(int chapterId)
    {
        if (occupyLogCache_.ContainsKey(chapterId))
        {
            return occupyLogCache_[chapterId];
        }
        Queue<OccupyLogInfo> queue = new Queue<OccupyLogInfo>();
        occupyLogCache_[chapterId] = queue;
        return queue;
    }

    public static OccupyConfigManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new OccupyConfigManager();
        }
        return instance_;
    }

    public long GetLastFetchLogTime(int chapterId)
    {
        if (lastLogTimeMap_.ContainsKey(chapterId))
        {
            return lastLogTimeMap_[chapterId];
        }
        return 0;
    }

    /// <summary>
    /// Returns null for an unknown chapter, otherwise a new array in queue order that callers can
    /// change without touching the queue.
    /// </summary>
    public OccupyLogInfo[] GetOccupyLogs(int chapterId)
    {
        if (!occupyLogCache_.ContainsKey(chapterId))
        {
            return null;
        }
        Queue<OccupyLogInfo> queue = occupyLogCache_[chapterId];
        OccupyLogInfo[] result = new OccupyLogInfo[queue.Count];
        queue.CopyTo(result, 0);
        return result;
    }


    public OccupyRewardConfig GetRewardConfig(int chapterId)
    {
        if (rewardConfigMap_.ContainsKey(chapterId))
        {
            return rewardConfigMap_[chapterId];
        }
        // Linq First throws when no configs are loaded.
        return rewardConfigMap_.Values.First();
    }
}
