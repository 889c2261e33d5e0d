/*
 * Holds one endless-sea floor's config row, read from a JSON object. The fields are id, skip cost,
 * added coin, pp cost and scene index, and the reward is built from the same object. Until Init
 * runs, the getters return zero and a null reward.
 */
using MiniJson;
using UnityEngine;

    public class EndlessSeaInfo
    {
    private int id_;
    private int costMoney_;
    private int addCoin_;
    private int costPp_;
    private int scene_;

    private RewardInfo reward_;
    
    public void Init(JsonValue json)
    {
        id_ = json.Get("seaId").GetInt();
        // The cost returned by GetCostMoney comes from the "skipCostCoin" key.
        costMoney_ = json.Get("skipCostCoin").GetInt();
        addCoin_ = json.Get("addCoin").GetInt();
        costPp_ = json.Get("costPp").GetInt();
        scene_ = json.Get("scene").GetInt();

        reward_ = new RewardInfo();
        reward_.InitWithConfig(json);
    }

    public int GetID()
    {
        return id_;
    }

    public int GetCostMoney()
    {
        return costMoney_;
    }

    public int GetAddCoin()
    {
        return addCoin_;
    }

    public int GetCostPp()
    {
        return costPp_;
    }

    public RewardInfo GetRewardInfo()
    {
        return reward_;
    }

    public int GetScene()
    {
        return scene_;
    }

}
