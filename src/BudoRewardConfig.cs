/*
 * Holds one bet-cost and reward configuration read from JSON. Load copies the operation id, type,
 * coin cost and pirate-coin cost, then parses the string field rewardInfo as JSON. GetRewardInfo
 * wraps that JSON under a rewardInfo key and builds a RewardInfo from it.
 */
using System;
using MiniJson;

/// <summary>
/// 奖励配置类
/// </summary>
public class BudoRewardConfig
{
    private int id_;
    private int type_;
    private JsonValue rewardInfo_;

    //竞猜需要的金币
    private int costCoin_;
    //竞猜需要的海贼币
    private int costPirateCoin_;

    public BudoRewardConfig()
    {
    }

    public void Load(JsonValue json)
    {
        id_               = json.Get("operation").GetInt();
        type_             = json.Get("type").GetInt();
        costCoin_         = json.Get("costCoin").GetInt();
        costPirateCoin_   = json.Get("costPirateCoin").GetInt();

        JsonValue rewardJson = MiniJson.JsonUtility.ToObjectFromJS(json.Get("rewardInfo").GetString());
        // When the parsed reward is null or JSON null, rewardInfo_ keeps its earlier value (null
        // on a fresh instance), while id, type and costs are already set.
        if (rewardJson == null || rewardJson.IsNull())
        {
            return;
        }
        rewardInfo_ = rewardJson;
    }

    public int ID
    {
        get { return id_; }
        set { id_ = value; }
    }
    
    public int Type
    {
        get { return type_; }
        set { type_ = value; }
    }
    
    public JsonValue RewardInfo
    {
        get { return rewardInfo_; }
    }

    //需要的金币
    public int CostCoin
    {
        get { return costCoin_; }
        set { costCoin_ = value; }
    }
    
    //需要的海贼币
    public int CostPirateCoin
    {
        get { return costPirateCoin_; }
        set { costPirateCoin_ = value; }
    }

    public RewardInfo GetRewardInfo()
    {
        // RewardInfo.Init is given an object with a rewardInfo key, so the stored JSON is wrapped
        // again first.
        JsonValue json = JsonValue.Object();
        json.Add("rewardInfo", rewardInfo_);
        RewardInfo rewardInfo = new RewardInfo();
        rewardInfo.Init(json);
        return rewardInfo;
    }
}
