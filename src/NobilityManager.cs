/*
 * Lazily created singleton that loads nobility reward rows from the world-reward config and
 * indexes them by level in data_, by display-rank string in rankWorldMap_, and in file order in
 * rankWorldReward_. Init rebuilds the list and fills all three from the config root array; Clear
 * empties only the level table.
 */
using System.Collections.Generic;
using MiniJson;

public class NobilityManager : RootManager
{
    static NobilityManager instance_;

    static string CONFIG_FILE = "GameConfigNobility";
    static string PILLAGE_WOLRD_REWARD_CONFIG_PATH = "GameConfigPillageWorldReward";
    static string CONFIG_JSON_ROOT = "root";
    Dictionary<int, NobilityInfo> data_ = new Dictionary<int, NobilityInfo>();
    #region 等级对应世界排名的奖励
    // 在local中的数据
    List<NobilityInfo> rankWorldReward_ = new List<NobilityInfo>();
    // rank和奖励的对应表
    Dictionary<string, NobilityInfo> rankWorldMap_ = new Dictionary<string, NobilityInfo>();
    #endregion

    public NobilityManager()
    {
    }

    public static NobilityManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new NobilityManager();
        }
        return instance_;
    }

    #region Interface with RootManager
    public override void Clear()
    {
        data_.Clear();
    }

    public override void Init()
    {
        rankWorldReward_.Clear();
        JsonValue json = HTUtility.LoadJsonConfig(PILLAGE_WOLRD_REWARD_CONFIG_PATH);
        JsonValue infoValue = json.Get(CONFIG_JSON_ROOT);
        // Each row enters all three indexes. A repeated level replaces the earlier entry and logs
        // an error, and a repeated display rank replaces the earlier map entry without logging,
        // while both rows stay in the list.
        for (int i = 0; i < infoValue.GetLength(); ++i)
        {
            NobilityInfo info = new NobilityInfo();
            info.Init(infoValue.Get(i));
            rankWorldReward_.Add(info);
            AddNobility(info);
            rankWorldMap_[info.GetDisplayRank()] = info;
        }

    }
    #endregion

    #region Interface of Data
    public void AddNobility(NobilityInfo nobility)
    {
        if (data_.ContainsKey(nobility.GetLevel()))
        {
            data_[nobility.GetLevel()] = nobility;
            BJDebug.LogError("[NobilityManager] dirty data level:" + nobility.GetLevel());
        }
        else
        {
            data_.Add(nobility.GetLevel(), nobility);
        }
    }

    public NobilityInfo Get(int key)
    {
        // Returns null when no row has this level, since TryGetValue leaves the out value at its
        // default.
        NobilityInfo nobility;
        data_.TryGetValue(key, out nobility);
        return nobility;
    }

    public List<NobilityInfo> GetRankWorldRewards()
    {
        return rankWorldReward_;
    }

    public Dictionary<int, NobilityInfo> GetData()
    {
        return data_;
    }

    #endregion

    #region Interface of Logic

    /// <summary>
    /// 根据世界排名,返回奖励的等级
    /// </summary>
    public NobilityInfo GetRankWorldReward(string key)
    {
        // An unknown rank yields a new, uninitialized NobilityInfo instead of null; it is not
        // stored, so each miss returns a fresh object.
        if(!rankWorldMap_.ContainsKey(key))
        {
            NobilityInfo info = new NobilityInfo();
            return info;
        }

        return rankWorldMap_[key];
    }

    #endregion
}
