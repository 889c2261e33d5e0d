/*
 * Holds one arena leaderboard row parsed from JSON and sorts by rank, ascending. Init fills the
 * identity fields and takes the level directly or converts "exp" through PlayerManager. It then
 * sets value_ from the first present of pillageCoin, count and seaId, and falls back to the rank's
 * reward money.
 */
using UnityEngine;
using System;
using MiniJson;

public class ArenaRankData : IComparable
{
    public int rank_;
    public string id_;
    public string name_;
    public int nobility_;
    public int level_;      // char level;
    public int icon_;
    public long coin_;
    public long value_;
    public int fame_;
    public string area_;
    public int isRobot_;

    public virtual void Init(JsonValue json)
    {
        icon_ = json.Get("icon").GetInt();
        id_ = json.Get("gpId").GetString();
        name_ = json.Get("name").GetString();
        nobility_ = json.Get("nobility").GetInt();
        rank_ = json.Get("rank").GetInt();
        isRobot_ = json.Get("isRobot").GetInt();
        if (!json.Get("level").IsNull())
        {
            level_ = json.Get("level").GetInt();
        }
        else
        {
            int exp = json.Get("exp").GetInt();
            level_ = PlayerManager.GetInstance().GetLevelByExp(exp);
        }
        fame_ = json.Get("fame").GetInt();
        if (!json.Get("pillageCoin").IsNull())
        {
            // With pillageCoin present, coin_ keeps the raw amount and value_ holds
            // GlobalConfig.CalRobCoin applied to it.
            coin_ = json.Get("pillageCoin").GetLong();
            value_ = GlobalConfig.CalRobCoin(coin_);
        }
        else if (!json.Get("count").IsNull())
        {
            value_ = json.Get("count").GetInt();
        }
        else if (!json.Get("seaId").IsNull())
        {
            value_ = json.Get("seaId").GetInt();
        }
        else
        {
            GetDiamond();        
        }
    }

    private void GetDiamond()
    {
        // When there is no reward config for this rank, the value is 0.
        ArenaRewardConfig config = ArenaManager.GetInstance().GetArenaReward(rank_);
        if (config != null)
        {
            value_ = config.money_;
        }
        else
        {
            value_ = 0;
        }

    }


    /// <summary>
    /// Objects that are not ArenaRankData compare equal. Otherwise rank 3 against rank 5 returns
    /// -1, so lower ranks sort first.
    /// </summary>
    public int CompareTo(object other)
    {
        if (!(other is ArenaRankData))
        {
            return 0;
        }
        ArenaRankData rankData = other as ArenaRankData;
        if (rank_ < rankData.rank_)
        {
            return -1;
        }
        else if (rank_ == rankData.rank_)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

}
