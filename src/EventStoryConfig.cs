/*
 * Holds one event story's config: its story ID, a reward read from the entry itself, and an
 * exchange whose items and costs come from a JSON string field. The target list and the need list
 * are both read from exchangeInfo_, not from the separate lists declared here.
 */
using System.Collections.Generic;
using MiniJson;

public class EventStoryConfig
{
    private List<KnapsackItem> targetItem_ = new List<KnapsackItem>();
    private List<KnapsackItem> needItem_ = new List<KnapsackItem>();
    private int storyId_;
    private RewardInfo reward_;
    private RewardInfo exchangeInfo_;
    private RewardInfo needInfo_;

    private JsonValue targetData_;
    private JsonValue needData_;

    public EventStoryConfig()
    {

    }

    public void Init(JsonValue json)
    {
        storyId_ = json.Get("storyId").GetInt();
        reward_ = new RewardInfo();
        reward_.InitWithConfig(json);

        // exchangeInfo is JSON stored as a string, so it is parsed before RewardInfo reads it.
        JsonValue exchangeData = MiniJson.JsonUtility.ToObjectFromJS(json.Get("exchangeInfo").GetString());
        exchangeInfo_ = new RewardInfo();
        exchangeInfo_.Init(exchangeData);
    }

    public int GetStoryId()
    {
        return storyId_;
    }

    public RewardInfo GetReward()
    {
        return reward_;
    }

    //索要获得的奖励
    public RewardInfo GetExchangeInfo()
    {
        return exchangeInfo_;
    }

    public List<KnapsackItem> GetTargetInfo()
    {
        return exchangeInfo_.GetItems();
    }

    public List<KnapsackItem> GetNeedInfo()
    {
        return exchangeInfo_.GetCostItems();
    }
}
