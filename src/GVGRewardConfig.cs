/// <summary>
/// Holds one reward tier's settings read from a JSON object: a type number, two cost amounts and a
/// reward description that arrives as a JSON-encoded string and is parsed a second time on load. If
/// that parse yields null or a JSON null, the earlier reward value is kept. GetRewardInfo wraps the
/// stored value under a "rewardInfo" key and builds a new RewardInfo from it on every call.
/// </summary>
public class GVGRewardConfig
{
    int type_;
    int costCoin_;
    int costPirateCoin_;
    MiniJson.JsonValue rewardInfo_;

    public GVGRewardConfig()
    {
    }

    public void Load(MiniJson.JsonValue json)
    {
        type_ = json.Get("type").GetInt();
        costCoin_ = json.Get("costCoin").GetInt();
        costPirateCoin_ = json.Get("costPirateCoin").GetInt();

        MiniJson.JsonValue temp = MiniJson.JsonUtility.ToObjectFromJS(json.Get("rewardInfo").GetString());
        if (temp == null || temp.IsNull())
        {
            return;
        }
        rewardInfo_ = temp;
    }
    public int GetGVGType()
    {
        return type_;
    }
    public int GetCostCoin()
    {
        return costCoin_;
    }
    public int GetCostPirateCoin()
    {
        return costPirateCoin_;
    }
    public MiniJson.JsonValue GetJsonRewardInfo()
    {
        return rewardInfo_;
    }
    public RewardInfo GetRewardInfo()
    {
        MiniJson.JsonValue json = MiniJson.JsonValue.Object();
        json.Add("rewardInfo", rewardInfo_);

        RewardInfo info = new RewardInfo();
        info.Init(json);
        return info;
    }
}
